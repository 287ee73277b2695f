using System.Collections.Generic;
using ChemiJson;
using UnityEngine;

/// <summary>
/// Shelter rooms and floors: the room, level and unlock tables, the blank floor layout, and the
/// player's floors with the citizens working in their slots.
/// </summary>
public class RoomManager
{
	// Room types with a look of their own; 4 is also the gate panel's type.
	public enum RoomType
	{
		Gate = 4,
		Train = 6,
		Event = 7,
	}

	public class RoomsData
	{
		public int m_iId;
		public int m_iType;				// 1 living, 2 gold production, 3 cure, 5 item production, or RoomType
		public int m_iTypeKind;
		public int m_iRelationJobId;	// a worker with this job gets m_iPlusHappiness
		public int m_iPlusHappiness;
	}

	public class RoomLevelData
	{
		public int m_iShelterRoomId;
		public int m_iLevel;
		public int[] m_aSlot;
		public int m_iHp;
		public int m_iPlusHappiness;
		public string m_strSkinName;
	}

	public class FloorUnlockCondition
	{
		public int m_iId;
		public int m_iType;
		public int m_iRefId;
		public int m_iRef;
	}

	public class RoomFloorData
	{
		public int m_iId;
		public int m_iNowFloor;
		public int m_iShelterRoomId;
		public int m_iUnlockGold;
		public int[] m_aUnlockConditionId;
		public int m_iLevel = 1;
		public bool m_isLock = true;
		public Dictionary<int, CharacterManager.CharacterOwn> m_dWorkSlotList = new Dictionary<int, CharacterManager.CharacterOwn>();	// slot -> worker
	}

	private static RoomManager m_pInst;

	public List<RoomsData> m_lRoomsDataList = new List<RoomsData>();
	public List<RoomLevelData> m_lRoomLevelDataList = new List<RoomLevelData>();
	public List<FloorUnlockCondition> m_lFloorUnlockConditionList = new List<FloorUnlockCondition>();
	public List<RoomFloorData> m_lOriginalRoomFloorData = new List<RoomFloorData>();		// blank layout
	public List<RoomFloorData> m_lRoomFloorData = new List<RoomFloorData>();

	public static RoomManager GetInst()
	{
		if (m_pInst == null)
		{
			m_pInst = new RoomManager();
		}
		return m_pInst;
	}

	public void Destroy()
	{
		m_pInst = null;
	}

	public RoomsData GetRoomData(int shelterRoomId)
	{
		return m_lRoomsDataList.Find(d => d.m_iId == shelterRoomId);
	}

	public RoomLevelData GetRoomLevelDataByLevel(int shelterRoomId, int level)
	{
		return m_lRoomLevelDataList.Find(d => d.m_iShelterRoomId == shelterRoomId && d.m_iLevel == level);
	}

	public RoomLevelData GetRoomNowLevelData(RoomFloorData floorData)
	{
		return GetRoomLevelDataByLevel(floorData.m_iShelterRoomId, floorData.m_iLevel);
	}

	public FloorUnlockCondition GetFloorUnlockCondition(int id)
	{
		return m_lFloorUnlockConditionList.Find(d => d.m_iId == id);
	}

	public RoomFloorData GetRoomFloorData(int roomFloorId)
	{
		return GetRoomFloorData(m_lRoomFloorData, roomFloorId);
	}

	public RoomFloorData GetRoomFloorData(List<RoomFloorData> list, int shelterFloorId)
	{
		return list.Find(d => d.m_iId == shelterFloorId);
	}

	// The floor where this citizen holds a work slot, or null.
	public RoomFloorData GetIsCharacterFloorData(int id)
	{
		foreach (RoomFloorData floorData in m_lRoomFloorData)
		{
			foreach (CharacterManager.CharacterOwn worker in floorData.m_dWorkSlotList.Values)
			{
				if (worker != null && worker.m_iId == id)
				{
					return floorData;
				}
			}
		}
		return null;
	}

	public void RemoveCitizenFromRoom(CharacterManager.CharacterOwn characterOwn)
	{
		foreach (RoomFloorData floorData in m_lRoomFloorData)
		{
			foreach (KeyValuePair<int, CharacterManager.CharacterOwn> pair in floorData.m_dWorkSlotList)
			{
				if (pair.Value != null && pair.Value.m_iId == characterOwn.m_iId)
				{
					floorData.m_dWorkSlotList.Remove(pair.Key);
					break;
				}
			}
		}
	}

	// Highest unlocked floor number, 0 if none.
	public int GetLastOpenFloor()
	{
		int lastFloor = 0;
		foreach (RoomFloorData floorData in m_lRoomFloorData)
		{
			if (!floorData.m_isLock && floorData.m_iNowFloor > lastFloor)
			{
				lastFloor = floorData.m_iNowFloor;
			}
		}
		return lastFloor;
	}

	// Floor number of a random unlocked floor.
	public int GetRandomFloor()
	{
		List<RoomFloorData> openList = m_lRoomFloorData.FindAll(d => !d.m_isLock);
		return openList[Random.Range(0, openList.Count)].m_iNowFloor;
	}

	// Coin icons for a gold effect: one per 100 gold, 1 to 10.
	public int GetGoldIconCnt(int gold)
	{
		return Mathf.Clamp(gold / 100, 1, 10);
	}

	// Gold one production round gives: each worker in an open gold room, by happiness.
	public int GetTotalProductionAmount()
	{
		int total = 0;
		foreach (RoomFloorData floorData in m_lRoomFloorData)
		{
			if (floorData.m_isLock || GetRoomData(floorData.m_iShelterRoomId).m_iType != 2)
			{
				continue;
			}
			total += GetProductionAmount(floorData);
		}
		return total;
	}

	// A round's gold waits: the production rooms make some and CREATE_GOLD_TIME seconds have passed (by the server's
	// time) since the last round (PlayerManager.m_iLastCreateTime, the record's lastProductTs).
	public bool IsCreateGoldTime()
	{
		return GetTotalProductionAmount() > 0 && SubUtill.GetServerTime() - PlayerManager.GetInst().m_iLastCreateTime >= GlobalManager.GetInst().GetConstValue_Int("CREATE_GOLD_TIME");
	}

	// The gold a floor's workers make a round, by their happiness.
	public int GetProductionAmount(RoomFloorData floorData)
	{
		int total = 0;
		foreach (CharacterManager.CharacterOwn worker in floorData.m_dWorkSlotList.Values)
		{
			if (worker != null)
			{
				total += CharacterManager.GetInst().GetCreateGoldByHappinessRate(CharacterManager.GetInst().GetNowHappinessRate(worker));
			}
		}
		return total;
	}

	/// <summary>
	/// Rebuilds the list from the blank layout (every floor locked at level 1, no workers), then
	/// opens the floors of [{id, level}].
	/// </summary>
	public void ParseRoomsData(JsonArrayCollection jsonArrayCollection, List<RoomFloorData> roomFloorData)
	{
		roomFloorData.Clear();
		foreach (RoomFloorData layout in m_lOriginalRoomFloorData)
		{
			RoomFloorData floorData = new RoomFloorData();
			floorData.m_iId = layout.m_iId;
			floorData.m_iNowFloor = layout.m_iNowFloor;
			floorData.m_iShelterRoomId = layout.m_iShelterRoomId;
			floorData.m_iUnlockGold = layout.m_iUnlockGold;
			floorData.m_aUnlockConditionId = layout.m_aUnlockConditionId;
			roomFloorData.Add(floorData);
		}

		for (int i = 0; i < jsonArrayCollection.Count; i++)
		{
			JsonObjectCollection obj = (JsonObjectCollection)jsonArrayCollection[i];
			RoomFloorData floorData = GetRoomFloorData(roomFloorData, int.Parse(obj["id"].GetValue().ToString()));
			floorData.m_isLock = false;
			floorData.m_iLevel = int.Parse(obj["level"].GetValue().ToString());
		}
	}
}
