using System.Collections.Generic;
using ChemiJson;
using UnityEngine;

/// <summary>
/// Mission table and the progress of the player's active missions (PlayerManager.m_pMissionList).
/// Progress is counted here and kept in PlayerPrefs as it changes, under the logged-in account.
/// </summary>
public class MissionManager
{
	public enum MissionType
	{
		TotalMonster = 1,
		SpecificMonster,
		TotalItem,
		SpecificItem,
		NormalGetItem,
		RareGetItem,
		UniqueGetItem,
		ClothGetItem,
		ClothNormalGetItem,
		ClothRareGetItem,
		ClothUniqueGetItem,
		MaskGetItem,
		MaskNormalGetItem,
		MaskRareGetItem,
		MaskUniqueGetItem,
		BotGetItem,
		BotNormalGetItem,
		BotRareGetItem,
		BotUniqueGetItem,
		RescueMutant,
		AccRescueMutant,
		CureMutant,
		EquipCloth,
		EquipMask,
		EquipBot,
		MakeItem,
		MakeCloth,
		MakeMask,
		MakeBot,
		DecomItem,
		DecomCloth,
		DecomMask,
		DecomBot,
		SellItem,
		SellMaterial,
		SellCloth,
		SellMask,
		SellBot,
		ProductionGold,
	}

	public class MissionData
	{
		public int m_iId;
		public int m_iType;				// MissionType
		public int m_iRefId;			// item or monster id; 0 counts any
		public int m_iMapId;			// map where it counts; 0 counts any
		public int m_iRewardRef;		// reward gold
		public int m_iGoalCount;		// the count that completes it
		public int m_iNowCount;
	}

	private static MissionManager m_pInst;

	public List<MissionData> m_lMissionDataList = new List<MissionData>();
	public int m_iLastFreeMissionChangeTs = 0;

	public static MissionManager GetInst()
	{
		if (m_pInst == null)
		{
			m_pInst = new MissionManager();
		}
		return m_pInst;
	}

	public void Destroy()
	{
		m_pInst = null;
	}

	/// <summary>
	/// Fills the player's active missions from [{id}] with the table rows, each from the account's saved progress;
	/// a closed one's progress goes.
	/// </summary>
	public void ParseMissionData(JsonArrayCollection jsonArrayCollection)
	{
		List<MissionData> missionList = PlayerManager.GetInst().m_pMissionList;
		List<MissionData> closedList = new List<MissionData>(missionList);
		missionList.Clear();
		for (int i = 0; i < jsonArrayCollection.Count; i++)
		{
			JsonObjectCollection obj = (JsonObjectCollection)jsonArrayCollection[i];
			int id = int.Parse(obj["id"].GetValue().ToString());
			MissionData missionData = m_lMissionDataList.Find(d => d.m_iId == id);
			closedList.Remove(missionData);
			missionData.m_iNowCount = PlayerPrefs.GetInt(CountKey(id), 0);
			missionList.Add(missionData);
		}
		foreach (MissionData missionData in closedList)
		{
			missionData.m_iNowCount = 0;
			PlayerPrefs.SetInt(CountKey(missionData.m_iId), 0);
		}
	}

	public void IncreaseActiveMissionData(MissionType missionType, int refId, int count, int lastQuestId = 0)
	{
		foreach (MissionData missionData in PlayerManager.GetInst().m_pMissionList)
		{
			if (IsTarget(missionData, missionType, refId, lastQuestId))
			{
				missionData.m_iNowCount += count;
				PlayerPrefs.SetInt(CountKey(missionData.m_iId), missionData.m_iNowCount);
			}
		}
	}

	// Sets the progress; with isMax only a higher count replaces it (a best-of-one-explore record).
	public void SetActiveMissionData(MissionType missionType, int count, int refId, int lastQuestId, bool isMax)
	{
		foreach (MissionData missionData in PlayerManager.GetInst().m_pMissionList)
		{
			if (IsTarget(missionData, missionType, refId, lastQuestId) && (!isMax || count > missionData.m_iNowCount))
			{
				missionData.m_iNowCount = count;
				PlayerPrefs.SetInt(CountKey(missionData.m_iId), missionData.m_iNowCount);
			}
		}
	}

	public void SaveMissionProgressAfterExplore()
	{
		foreach (MissionData missionData in PlayerManager.GetInst().m_pMissionList)
		{
			PlayerPrefs.SetInt(CountKey(missionData.m_iId), missionData.m_iNowCount);
		}
	}

	// The prefs key of a mission's progress for the logged-in account.
	private string CountKey(int id)
	{
		return PlayerManager.GetInst().UserSrl + "MissionCount_" + id;
	}

	private bool IsTarget(MissionData missionData, MissionType missionType, int refId, int lastQuestId)
	{
		return missionData.m_iType == (int)missionType
			&& (missionData.m_iRefId == 0 || missionData.m_iRefId == refId)
			&& (missionData.m_iMapId == 0 || missionData.m_iMapId == lastQuestId);
	}
}
