using System.Collections.Generic;
using ChemiJson;

/// <summary>
/// Explore maps and themes with the player's progress on them, the auto explores under way, and
/// the map and play type chosen for the next explore.
/// </summary>
public class MapManager
{
	public class MapData
	{
		public int m_iId;
		public int m_iThemaId;
		public int m_iNextId;				// map unlocked after this one
		public int m_iUnlockGold;
		public bool m_isActive;
		public int m_iBossId;
		public int m_iBossRate;				// non-zero on a boss map
		public long m_iBossClearPackageId;
		public int[] m_aStageData;
		public int[,] m_aFirstClearItemSetRate;
		public int[,] m_aFirstClearItemCntRate;
		public int[,] m_aSecondClearItemSetRate;
		public int[,] m_aSecondClearItemCntRate;
		public int[] m_aChallengeRecordData;
		public int[] m_aChallengeLockPrepareBuff;
		public long m_iChallengeSuit;
		public long m_iChallengeMask;
		public long m_iChallengeBot;
		public bool m_isLock = true;
		public bool m_isClear;
		public int m_iNowChallengeRecord;
		public int m_iNowStar;
	}

	public class ThemaData
	{
		public int m_iId;
		public int m_iAEDamageValue;		// auto explore: hp + rp spent per run
		public int m_iAEFuel;
		public int m_iAEGold;
		public bool m_isClear;
		public List<int> m_lChallengeRewardIds = new List<int>();		// challenge rewards taken
	}

	public class AutoExploreInfo
	{
		public int m_iCharacterSrl;
		public int m_iThemaId;
	}

	private static MapManager m_pInst;

	public List<MapData> m_lMapDataList = new List<MapData>();
	public List<ThemaData> m_lThemaDataList = new List<ThemaData>();
	public List<AutoExploreInfo> m_lAutoExploreInfoList = new List<AutoExploreInfo>();

	public int selectPlayType;			// 1 explore, 2 challenge, 3 infinity shelter
	private int m_iNowSelectMapId;

	public static MapManager GetInst()
	{
		if (m_pInst == null)
		{
			m_pInst = new MapManager();
		}
		return m_pInst;
	}

	public void Destroy()
	{
		m_pInst = null;
	}

	public MapData GetMapData(int mapId)
	{
		return m_lMapDataList.Find(d => d.m_iId == mapId);
	}

	public void SetNowSelectMap(int mapId)
	{
		m_iNowSelectMapId = mapId;
	}

	public MapData GetNowSelectMap()
	{
		return GetMapData(m_iNowSelectMapId);
	}

	public ThemaData GetNowSelectThema()
	{
		int themaId = GetNowSelectMap().m_iThemaId;
		return m_lThemaDataList.Find(d => d.m_iId == themaId);
	}

	// Follows the unlock chain from the first map to the last unlocked one.
	public MapData GetLastOpenMapData()
	{
		MapData mapData = m_lMapDataList[0];
		MapData nextData = GetMapData(mapData.m_iNextId);
		while (nextData != null && !nextData.m_isLock)
		{
			mapData = nextData;
			nextData = GetMapData(mapData.m_iNextId);
		}
		return mapData;
	}

	// A map can be unlocked once the map before it in the chain is cleared.
	public bool IsUnlockConditionCheck(MapData mapData)
	{
		MapData prevData = m_lMapDataList.Find(d => d.m_iNextId == mapData.m_iId);
		return prevData == null || prevData.m_isClear;
	}

	public bool IsAutoExploreCharacter(int id)
	{
		return m_lAutoExploreInfoList.Exists(d => d.m_iCharacterSrl == id);
	}

	// A theme is clear when every map of it is.
	public void ThemaClearCheck()
	{
		foreach (ThemaData themaData in m_lThemaDataList)
		{
			themaData.m_isClear = !m_lMapDataList.Exists(d => d.m_iThemaId == themaData.m_iId && !d.m_isClear);
		}
	}

	/// <summary>
	/// Unlocks the maps the player has opened, from [{mapId, isClear, challengeTime, star}].
	/// </summary>
	public void ParseMapData(JsonArrayCollection jsonArrayCollection)
	{
		for (int i = 0; i < jsonArrayCollection.Count; i++)
		{
			JsonObjectCollection obj = (JsonObjectCollection)jsonArrayCollection[i];
			MapData mapData = GetMapData(int.Parse(obj["mapId"].GetValue().ToString()));
			mapData.m_isLock = false;
			mapData.m_isClear = bool.Parse(obj["isClear"].GetValue().ToString());
			mapData.m_iNowChallengeRecord = int.Parse(obj["challengeTime"].GetValue().ToString());
			mapData.m_iNowStar = int.Parse(obj["star"].GetValue().ToString());
		}
		ThemaClearCheck();
	}

	/// <summary>
	/// Replaces the auto explores under way, from [{characterSrl, themaId}].
	/// </summary>
	public void ParseAutoExploresData(JsonArrayCollection jsonAutoExploreCollection)
	{
		m_lAutoExploreInfoList.Clear();
		for (int i = 0; i < jsonAutoExploreCollection.Count; i++)
		{
			JsonObjectCollection obj = (JsonObjectCollection)jsonAutoExploreCollection[i];
			AutoExploreInfo info = new AutoExploreInfo();
			info.m_iCharacterSrl = int.Parse(obj["characterSrl"].GetValue().ToString());
			info.m_iThemaId = int.Parse(obj["themaId"].GetValue().ToString());
			m_lAutoExploreInfoList.Add(info);
		}
	}

	/// <summary>
	/// Replaces the challenge rewards taken, from [{themaId, challengeReward}].
	/// </summary>
	public void ParseChallengeReward(JsonArrayCollection jsonArrayCollection)
	{
		foreach (ThemaData themaData in m_lThemaDataList)
		{
			themaData.m_lChallengeRewardIds.Clear();
		}
		for (int i = 0; i < jsonArrayCollection.Count; i++)
		{
			JsonObjectCollection obj = (JsonObjectCollection)jsonArrayCollection[i];
			int themaId = int.Parse(obj["themaId"].GetValue().ToString());
			m_lThemaDataList.Find(d => d.m_iId == themaId).m_lChallengeRewardIds.Add(int.Parse(obj["challengeReward"].GetValue().ToString()));
		}
	}
}
