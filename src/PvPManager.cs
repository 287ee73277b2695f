/*
 * Holds one shared PvP session state and fills its public fields from server JSON for matchmaking,
 * attack setup, battle end and season ranking. ParsePvPAttackData updates the player's own
 * characters from "updateCharacters", builds fresh room floor copies from RoomManager's originals,
 * lets RoomManager fill them from the enemy's floors, sums the gate HP of unlocked rooms, and
 * hands only the enemy's inside characters to CharacterManager. SaveStrikers snapshots
 * m_lBattleUnitList, and ParsePvPBattleEnd records reward gold and taken items, adding them to
 * those units after a live win. SetSeed must run before either RandomRange, since m_pRandom is
 * only created there.
 */
using System.Collections.Generic;
using UnityEngine;
using ChemiJson;
using MiniJSON;

public class PvPManager
{
	/// <summary>
	/// Created on first GetInst; Destroy drops it so the next GetInst builds an empty instance.
	/// </summary>
	private static PvPManager m_pInst;

	/// <summary>
	/// Null when the last matching response carried no "matched" value.
	/// </summary>
	public PvPUserData m_pMachedData;
	public List<CharacterManager.CharacterOwn> m_lCharacterList;
	public List<CharacterManager.CharacterOwn> m_lExploreList;
	public List<CharacterManager.CharacterOwn> m_lWaitCharList;
	public List<RoomManager.RoomFloorData> m_lRoomFloorData;
	public List<CharacterManager.CharacterOwn> m_lBattleUnitList;
	/// <summary>
	/// Sum of room HP over unlocked enemy floors, computed in ParsePvPAttackData.
	/// </summary>
	public int m_iGateHp;

	/// <summary>
	/// Null until SetSeed; the same seed replays the same sequence of values.
	/// </summary>
	System.Random m_pRandom;
	int m_iSeed;

	public bool m_isWin;
	/// <summary>
	/// Replaced by each SaveStrikers call with one exported dictionary per battle unit.
	/// </summary>
	public List<Dictionary<string, object>> m_pMyStrikers;
	/// <summary>
	/// Plain dictionary holding the enemy's inside characters, their shelter floors and the
	/// computed gate HP.
	/// </summary>
	public Dictionary<string, object> m_pEnemyData;
	public string m_strStrikerName;
	public int m_iRewardGold;
	public int m_iResultDeltaBP;
	/// <summary>
	/// Tells whether the last battle end carried "deltaBP"; when false, m_iResultDeltaBP still
	/// holds an older value.
	/// </summary>
	public bool m_isResultDeltaBP;
	/// <summary>
	/// Item id to total count taken in the last battle end, summed across entries.
	/// </summary>
	public Dictionary<int, int> m_dStolenItemDic;

	public List<RankData> m_lNowSeasonTop5RankList;
	public RankData m_pNowSeasonMyRank;
	public int m_iNowSeasonEndTs;
	/// <summary>
	/// Only written when "myRanks" is present, so it keeps its previous value otherwise.
	/// </summary>
	public int m_iMyBestBp;
	public PrevSeasonRankData m_pPrevSeasonRankData;

	public bool isAdPVP = false;
	
	public PvPManager()
	{
		m_pMachedData = null;
		m_lCharacterList = new List<CharacterManager.CharacterOwn>();
		m_lExploreList = new List<CharacterManager.CharacterOwn>();
		m_lWaitCharList = new List<CharacterManager.CharacterOwn>();
		m_lRoomFloorData = new List<RoomManager.RoomFloorData>();
		m_lBattleUnitList = new List<CharacterManager.CharacterOwn>();
		m_lNowSeasonTop5RankList = new List<PvPManager.RankData>();
		m_dStolenItemDic = new Dictionary<int, int>();
	}

	/// <summary>
	/// Summary of the matched opponent, built by ParsePvPMatchingData.
	/// </summary>
	public class PvPUserData
	{
		public int m_iUserSrl;
		public string m_strName;
		public int m_iCitizenCount;
		public int m_iGold;
		public int m_iRoomCount;
		public int m_iGateLevel;
		public int m_iGateCitizenCount;
		public int m_iBP;
	}
	
	public static PvPManager GetInst()
	{
		if(m_pInst == null)
			m_pInst = new PvPManager();

		return m_pInst;
	}
	
	/// <summary>
	/// Only clears the static reference; objects already obtained from GetInst stay usable.
	/// </summary>
	public void Destroy()
	{
		m_pInst = null;
	}
	
	public void SetSeed(int iSeed)
	{
		m_iSeed = iSeed;

		m_pRandom = new System.Random(m_iSeed);
	}
	
	public int GetSeed()
	{
		return m_iSeed;
	}

	/// <summary>
	/// The max is inclusive: RandomRange(1, 3) calls Next(1, 4) and returns 1, 2 or 3. An iMax of
	/// int.MaxValue wraps iMax + 1 to int.MinValue, and Next then throws because the max is below
	/// the min.
	/// </summary>
	public int RandomRange(int iMin, int iMax)
	{
		return m_pRandom.Next(iMin, iMax + 1);
	}

	/// <summary>
	/// NextDouble is below 1, so fMax itself is never returned; RandomRange(2f, 4f) with a draw of
	/// 0.5 gives 0.5 * 2 + 2 = 3.
	/// </summary>
	public float RandomRange(float fMin, float fMax)
	{
		double fRandom;
		fRandom = m_pRandom.NextDouble();

		return (float)(fRandom * (fMax - fMin)) + fMin;
	}
	public void ParsePvPAttackData(JsonObjectCollection pData)
	{
		// m_lBattleUnitList is left untouched here; only the lists rebuilt from the enemy data are
		// cleared.
		m_lCharacterList.Clear();
		m_lExploreList.Clear();
		m_lWaitCharList.Clear();
		m_lRoomFloorData.Clear();

		if(pData["updateCharacters"] != null)
		{
			JsonArrayCollection aUpdateCharArray = (JsonArrayCollection)pData["updateCharacters"];

			for (int i = 0; i < aUpdateCharArray.Count; i++)
			{
				JsonObjectCollection pUpdateCharData = (JsonObjectCollection)aUpdateCharArray[i];

				// Linear search over the player's characters by "srl"; only the first match is
				// updated, and unknown srl values are skipped.
				for(int i2 = 0; i2 < PlayerManager.GetInst().m_lCharacterList.Count; ++i2)
				{
					if(PlayerManager.GetInst().m_lCharacterList[i2].m_iId == int.Parse(pUpdateCharData["srl"].GetValue().ToString()))
					{
						if(pUpdateCharData["hp"] != null)
							PlayerManager.GetInst().m_lCharacterList[i2].m_iHp = int.Parse(pUpdateCharData["hp"].GetValue().ToString());

						if(pUpdateCharData["exp"] != null)
						{
							// Levels are compared before and after the new exp so the analytics
							// event fires once, only when the level rises.
							var iPrevLevel = CharacterManager.GetInst().GetCitizenLevelByExp(PlayerManager.GetInst().m_lCharacterList[i2].GetExp());
							PlayerManager.GetInst().m_lCharacterList[i2].SetExp(int.Parse(pUpdateCharData["exp"].GetValue().ToString()));
							PlayerManager.GetInst().m_lCharacterList[i2].m_iPlusExp = 0;
							var iCurrLevel = CharacterManager.GetInst().GetCitizenLevelByExp(PlayerManager.GetInst().m_lCharacterList[i2].GetExp());
							if(iPrevLevel < iCurrLevel)
								AnalyticsManager.GetInst().RetentionCitizenLevelUp("ShelterEntry", iCurrLevel);
						}

						break;
					}
				}
			}
		}

		//각 방 data 초기화..
		foreach(RoomManager.RoomFloorData pFloorData in RoomManager.GetInst().m_lOriginalRoomFloorData)
		{
			// Copies are made so the enemy's rooms never write into RoomManager's originals; every
			// floor starts locked at level 1 with no workers until ParseRoomsData fills it.
			RoomManager.RoomFloorData pNewData = new RoomManager.RoomFloorData();
			pNewData.m_iId = pFloorData.m_iId;
			pNewData.m_iNowFloor = pFloorData.m_iNowFloor;
			pNewData.m_iShelterRoomId = pFloorData.m_iShelterRoomId;
			pNewData.m_iUnlockGold = pFloorData.m_iUnlockGold;
			pNewData.m_aUnlockConditionId = pFloorData.m_aUnlockConditionId;
			pNewData.m_iLevel = 1;
			pNewData.m_isLock = true;
			pNewData.m_dWorkSlotList = new Dictionary<int, CharacterManager.CharacterOwn>();

			m_lRoomFloorData.Add(pNewData);
		}

		JsonObjectCollection pEnemyData = (JsonObjectCollection)pData["enemy"];
		RoomManager.GetInst().ParseRoomsData((JsonArrayCollection)pEnemyData["shelterFloors"], m_lRoomFloorData);

		//gate hp 계산은 별도로 해주어야 한다.
		int iGateHp = 0;
		// Locked rooms add nothing: two unlocked rooms with 100 and 150 HP and one locked room
		// give m_iGateHp = 250.
		for(int i = 0; i < m_lRoomFloorData.Count; i++)
		{
			if(m_lRoomFloorData[i].m_isLock == false)
				iGateHp += RoomManager.GetInst().GetRoomLevelDataByLevel(m_lRoomFloorData[i].m_iShelterRoomId, m_lRoomFloorData[i].m_iLevel).m_iHp;
		}

		m_iGateHp = iGateHp;

		//npc data를 parsing하면서 json array만 뽑아온다.
		//지금 이렇게 됐을 때 jsonArray를 다시 파싱에서 구조를 변경하면서 enemy data를 추가해 넣어야 하는데 하기 어려우므로 문제가 없도록 엡데이트한다.
		JsonArrayCollection pEnemyCharArray = (JsonArrayCollection)pEnemyData["characters"];
		JsonArrayCollection pInsideCharArray = new JsonArrayCollection();

		// Only characters whose "isInside" parses as true are kept; bool.Parse throws
		// FormatException on text other than true or false.
		for(int i = 0; i < pEnemyCharArray.Count; ++i)
		{
			JsonObjectCollection pEnemyCharData = (JsonObjectCollection)pEnemyCharArray[i];

			if(bool.Parse(pEnemyCharData["isInside"].GetValue().ToString()) == true)
				pInsideCharArray.Add(pEnemyCharData);
		}

		// The name becomes the key "characters" when the combined object is serialized below.
		pInsideCharArray.Name = "characters";

		JsonObjectCollection pCombineCharArray = new JsonObjectCollection();
		pCombineCharArray.Add(pInsideCharArray);
		pCombineCharArray.Add(pEnemyData["shelterFloors"]);
		pCombineCharArray.Add(new JsonNumericValue("gateHp", m_iGateHp));

		// Round-trips through JSON text so the enemy data is available as a plain dictionary.
		m_pEnemyData = (Dictionary<string, object>)MiniJSON.Json.Deserialize(pCombineCharArray.ToString());

		CharacterManager.GetInst().ParseCharacterData(pInsideCharArray, m_lCharacterList, m_lExploreList, m_lWaitCharList, m_lRoomFloorData);
	}

	/// <summary>
	/// Snapshots the current battle units; later changes to them do not reach m_pMyStrikers unless
	/// this is called again.
	/// </summary>
	public void SaveStrikers()
	{
		//battlecharacter를 저장합니다.
		List<Dictionary<string, object>> pList = new List<Dictionary<string, object>>();

		foreach(CharacterManager.CharacterOwn pChar in m_lBattleUnitList)
		{
			pList.Add(pChar.ExportDictionary());
		}

		m_pMyStrikers = pList;
	}

	public void ParsePvPBattleEnd(JsonObjectCollection pData, bool isLive)
	{
		m_iRewardGold = 0;
		m_dStolenItemDic.Clear();

		//리플레일 때는 승패 표시가 없습니다. 그냥 표시한 상태 그대로 해줘야 합니다.
		if(isLive == false)
			m_isWin = bool.Parse(pData["isWin"].GetValue().ToString());

		m_isResultDeltaBP = false;
		if(pData["deltaBP"] != null)
		{
			m_isResultDeltaBP = true;
			m_iResultDeltaBP = int.Parse(pData["deltaBP"].GetValue().ToString());
		}

		//승리 보상 가져옵니다.
		if((isLive == true && m_isWin == true) || (isLive == false && m_isWin == false))
		{
			if(pData["rewardGold"] != null)
				m_iRewardGold = int.Parse(pData["rewardGold"].GetValue().ToString());

			if(pData["takeItems"] != null)
			{
				JsonArrayCollection aTakeArr = (JsonArrayCollection)pData["takeItems"];
				foreach(JsonObjectCollection pTakeData in aTakeArr)
				{
					int itemId = int.Parse(pTakeData["itemId"].GetValue().ToString());
					int iCnt = int.Parse(pTakeData["cnt"].GetValue().ToString());
					int iCitizenId = int.Parse(pTakeData["characterSrl"].GetValue().ToString());

					// Repeated item ids are summed: entries (5, 2) and (5, 3) leave
					// m_dStolenItemDic[5] = 5.
					if(m_dStolenItemDic.ContainsKey(itemId) == true)
						m_dStolenItemDic[itemId] += iCnt;
					else
						m_dStolenItemDic.Add(itemId, iCnt);

					//라이브 승리시는 리플레이 때처럼 모두 뺏어가지 못하게 한다.
					if(isLive == true && m_isWin == true)
					{
						//소유중인 아이템에다 더해준다.
						foreach(CharacterManager.CharacterOwn pChar in m_lBattleUnitList)
						{
							// Only on a live win are items added to the battle unit whose id
							// equals "characterSrl"; with no such unit the item is counted in the
							// dictionary but given to no one.
							if(pChar.m_iId == iCitizenId)
							{
								pChar.AddHaveItem(itemId, iCnt);
								break;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// A null "matched" value means no opponent was found, and m_pMachedData becomes null.
	/// </summary>
	public void ParsePvPMatchingData(JsonObjectCollection pData)
	{
		if(pData["matched"].GetValue() == null)
		{
			m_pMachedData = null;
		}
		else
		{
			JsonObjectCollection pMatchData = (JsonObjectCollection)pData["matched"];
			JsonObjectCollection pUserData = (JsonObjectCollection)pMatchData["user"];

			PvPUserData pPvPData = new PvPUserData();
			
			pPvPData.m_iUserSrl = int.Parse(pUserData["srl"].GetValue().ToString());
			pPvPData.m_strName = pUserData["name"].GetValue().ToString();
			pPvPData.m_iGold = int.Parse(pUserData["gold"].GetValue().ToString());
			pPvPData.m_iBP = int.Parse(pUserData["bp"].GetValue().ToString());
			pPvPData.m_iCitizenCount = int.Parse(pUserData["insideCharacterCnt"].GetValue().ToString());
			// Gate level, gate entry count and room count come from the match object, not from its
			// "user" child.
			pPvPData.m_iGateLevel = int.Parse(pMatchData["shelterRoomGateLevel"].GetValue().ToString());
			pPvPData.m_iGateCitizenCount = int.Parse(pMatchData["shelterRoomGateEntryCharacterCnt"].GetValue().ToString());
			pPvPData.m_iRoomCount = int.Parse(pMatchData["roomCnt"].GetValue().ToString());

			m_pMachedData = pPvPData;
		}
	}

	/// <summary>
	/// Each call replaces the top-5 list, my rank and the previous season data.
	/// </summary>
	public void ParsePvPRankData(JsonObjectCollection data)
	{
		//현재 시즌..
		m_iNowSeasonEndTs = int.Parse(data["endTs"].GetValue().ToString());

		//현재 시즌 top5 rank..
		m_lNowSeasonTop5RankList.Clear();

		JsonArrayCollection aTop5List = (JsonArrayCollection)data["top5Ranks"];
		for(int i = 0; i < aTop5List.Count; i++)
		{
			JsonObjectCollection pTop5Data = (JsonObjectCollection)aTop5List[i];
			
			RankData pRankData = new RankData();
			
			pRankData.m_iSrl = int.Parse(pTop5Data["userSrl"].GetValue().ToString());
			pRankData.m_iRank = int.Parse(pTop5Data["rank"].GetValue().ToString());
			pRankData.m_iBp = int.Parse(pTop5Data["bp"].GetValue().ToString());
			pRankData.m_strName = pTop5Data["name"].GetValue().ToString();
			// A null "countryCode" becomes nation code 0.
			if(pTop5Data["countryCode"].GetValue() != null)
				pRankData.m_iNationCode = int.Parse(pTop5Data["countryCode"].GetValue().ToString());
			else
				pRankData.m_iNationCode = 0;
			
			m_lNowSeasonTop5RankList.Add(pRankData);
		}

		//정렬도 보여주는 순서대로 한다.
		m_lNowSeasonTop5RankList.Sort(delegate(RankData A, RankData B)
		                              { 
			// Ascending by rank, so ranks 3, 1, 2 end up as 1, 2, 3; equal ranks return 0 and may
			// end in any order.
			if(A.m_iRank > B.m_iRank)
			{
				return 1;
			}
			else if(A.m_iRank < B.m_iRank)
			{
				return -1;
			}
			
			return 0;
		});

		//현재 시즌내 나의 rank 정보.
		m_pNowSeasonMyRank = null;
		// Without "myRanks", m_pNowSeasonMyRank stays null.
		if(data["myRanks"] != null)
		{
			m_pNowSeasonMyRank = new RankData();
			
			JsonObjectCollection pMyRankData = (JsonObjectCollection)data["myRanks"];
			m_pNowSeasonMyRank.m_iSrl = int.Parse(pMyRankData["userSrl"].GetValue().ToString());
			m_pNowSeasonMyRank.m_iRank = int.Parse(pMyRankData["rank"].GetValue().ToString());
			m_pNowSeasonMyRank.m_iBp = int.Parse(pMyRankData["bp"].GetValue().ToString());
			m_pNowSeasonMyRank.m_strName = pMyRankData["name"].GetValue().ToString();
			m_iMyBestBp = int.Parse(pMyRankData["bestBp"].GetValue().ToString());
		}

		//지난 시즌 결과.
		m_pPrevSeasonRankData = null;
		// When "prevSeasonRewards" has "rewards", RewardManager parses and applies them at once,
		// replacing its parsed reward list.
		if(data["prevSeasonRewards"] != null)
		{
			m_pPrevSeasonRankData = new PrevSeasonRankData();

			JsonObjectCollection pPrevData = (JsonObjectCollection)data["prevSeasonRewards"];

			m_pPrevSeasonRankData.m_iRank = int.Parse(pPrevData["rank"].GetValue().ToString());
			m_pPrevSeasonRankData.m_iBp = int.Parse(pPrevData["bp"].GetValue().ToString());
			
			//지난시즌 보상 물건들 add해줍니다.
			if(pPrevData["rewards"] != null)
				RewardManager.GetInst().ParseRewardData((JsonArrayCollection)pPrevData["rewards"]);
		}
	}

	/// <summary>
	/// One leaderboard row; m_iNationCode is only filled for top-5 rows.
	/// </summary>
	public class RankData
	{
		public int m_iRank;
		public int m_iBp;
		public int m_iSrl;
		public string m_strName;
		public int m_iNationCode;
	}

	public class PrevSeasonRankData
	{
		public int m_iRank;
		public int m_iBp;
	}
}
