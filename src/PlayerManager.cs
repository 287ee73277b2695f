/*
 * Holds the signed-in player's state on a lazily created singleton and fills it from the server's
 * login response. That state covers currencies, the login channel, owned characters, missions, PvP
 * and ad counters, and cure counts. ParseLoginData reads scalar fields from the "user" object and
 * a few top-level keys. It hands sub-arrays to other managers' parsers in an order where shelter
 * floors come before characters and characters before items, and then sets collection, occupation
 * and market flags on their table records directly. ParseAssetBundleVer raises versions to the
 * server minimums, ParseUpdateChannel rewrites the stored login channel after an account switch,
 * and the counting methods walk the owned-character list keeping grade 2 only.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ChemiJson;
using DG.Tweening;

public class PlayerManager
{
    public class TopRankData
    {
        public int m_iRank;
        public int m_iValue;
        public string m_strUserId;
        public string m_strNickName;

        public int m_iNationCode;
    }

    /// <summary>
    /// One entry per job code; login parsing creates entries 0 through 14 with a count of 0, and
    /// SetCureList overwrites the counts.
    /// </summary>
    public class CureListData
    {
        public int job;        // 직업 코드
        public int count;       // 큐어 할 수 있는 갯수
    }

    /// <summary>
    /// Stays null until the first ParseLoginData. After that it is created only once, so later
    /// logins keep the same list and only overwrite the counts the response names.
    /// </summary>
    public List<CureListData> list_CureList;

    #region private Field

    /// <summary>
    /// Private; read and written only through the Get/Set pairs below, whose setters store any
    /// value, negative included, without checks.
    /// </summary>
    int m_iGold      = 0;                // 보유 골드 
    int m_iRuby      = 0;                // 보유 루비
    int m_iFuel      = 0;                //보유 연료

    int m_iBanishPoint = 0;
    string m_strNickName;
    public int m_iGuideStep = 0;
    public bool m_isGuideClear = false;

    /// <summary>
    /// Set to -1 when the login response has a null countryCode.
    /// </summary>
    public int m_iNationCode = -1;
    public int m_iPlusBanishPoint = 0;
    #endregion


    static PlayerManager m_pInst = null;
    public string m_strSessionId;

    //점령군 데이터
    public List<CharacterManager.CharacterOwn> m_lCharacterList = new List<CharacterManager.CharacterOwn>();         //보유중인 캐릭터 리스트
    public List<CharacterManager.CharacterOwn> m_lWaitCharacterList = new List<CharacterManager.CharacterOwn>();          //대기중인 캐릭터 리스트
    public List<CharacterManager.CharacterOwn> m_lExploreWaitList = new List<CharacterManager.CharacterOwn>();      //탐험준비 캐릭터 리스트
    public CharacterManager.CharacterOwn m_pSelectCharacter;        //선택한 캐릭터
    public List<MissionManager.MissionData> m_pMissionList;         //수신한 미션 리스트

    public int m_iMissionClearCnt = 0;
    public int m_iShelterUpgradeCnt = 0;

    public int m_iTempLastCharacterSrl = 0;


    int m_iChannelType;
    string m_strChannelId;
    string m_strChannelEmail;
    string m_strSrl;

    public int m_iLastCreateTime = 0;
    public int m_iLastDesireTime = 0;
    public int m_iLastQuestId = 0;
    public int m_iGateHP = 0;


    public int m_iPvPWin = 0;
    public int m_iPvPLose = 0;
    public int m_iPvPBP = 0;
    public int m_iProtectTime; 

    public int m_pvpSearchCnt = 0;
    public int m_InfinityTryCnt = 0;                            //무한 모드에서 회생의룬을 사용 하지 않을 시 최대 도달 B층을 기록하기 위한 변수
    public bool m_isPvPMatch;
    public bool m_isPvPMatchAlram; 

    public bool m_isEndExplore = false;

    public bool m_isLobbyRandomAdBox;               //로비 광고 보상 UI 오픈 조건 확인.
    public int m_iLastLobbyRandomAdBoxTs = 0;       //로비 광고 보상 UI 마지막 타임스탬프
    public int m_iTodayLobbyAdCnt = 0;              //오늘 로비 광고 시청횟수
    public int m_iLastLobbyAdTs = 0;
    public int m_iCreateGoldCount = 0;              //무한 지하수 생산 시간 누적 카운트 없으면 0 있으면 50으로 분배
                                                    //1000 초과시 배수 시 출현 확률 10% 증가 최대 100% 까지

    public bool m_isSkipAdVideo = false;            //true:장면 스킵 광고 스킵.
    public int m_skipAdCount = 0;                  //장면 스킵 광고 스킵 한 횟수

    public bool m_isShowIgaworksPopup = false;

    /// <summary>
    /// Starts at 1 and is replaced by ParseAssetBundleVer, which never lets it drop below the
    /// server minimum.
    /// </summary>
    public uint m_iAssetBundleVer = 1;
    public int m_iClientVer = 1;

    public bool m_isClearTutorial = false;              //튜토리얼 클리어 체크
    public bool m_isAllClear = false;                   //2층 연구개방 까지 완료 했을 때
    public bool m_isClear = false;                      //최초 시작 최종 클리어 했는지 여부 확인

    public string m_strTempNickName;                  //튜토리얼 시작 후 임시 닉네임 설정

    public bool m_isLobbySceneRandomEventCheck = false;    //클리어 팝업을 출력하고 있으면 더이상 팝업이 출력되지 못하도록.

    public int m_iRandomEventGold = 0;
    public bool m_isGetDailyReward = false;
    public int m_iLastDailyRewardDay = 0;

    public int m_iLevelUpFailCount = 0;
    public bool m_isChallengeExplore = false;

    public List<TopRankData> m_lTopRankList;
    public TopRankData m_pMyRankData;
    #region Init

    /// <summary>
    /// Re-creates the three character lists already built by their initializers; the mission list
    /// and the rank list get their instances only here, while list_CureList stays null.
    /// </summary>
    public PlayerManager()
    {
        m_lCharacterList = new List<CharacterManager.CharacterOwn>();
        m_lWaitCharacterList = new List<CharacterManager.CharacterOwn>();
        m_lExploreWaitList = new List<CharacterManager.CharacterOwn>();
        m_pMissionList = new List<MissionManager.MissionData>();

        m_lTopRankList = new List<TopRankData>();
    }

    /// <summary>
    /// Values used in this class: 0 guest, 1 Google, 2 Game Center, judging by the PlayerPrefs keys
    /// written for each.
    /// </summary>
    public int ChannelType
    {
        get { return m_iChannelType; }
        set { m_iChannelType = value; }
    }

    public string ChannelId
    {
        get { return m_strChannelId; }
        set { m_strChannelId = value; }
    }

    public string ChannelEmail
    {
        get { return m_strChannelEmail; }
        set { m_strChannelEmail = value; }
    }

    public string UserSrl
    {
        get { return m_strSrl; }
        set { m_strSrl = value; }
    }

    public static PlayerManager GetInst()
    {
        if (m_pInst == null)
        {
            m_pInst = new PlayerManager();
        }
        return m_pInst;
    }

    public void Destroy()
    {
        m_pInst = null;
    }
    #endregion

    #region Gold/Ruby/Fuel
    public int GetBanishPoint()
    {
        return m_iBanishPoint;
    }
    public int GetGold()
    {
        return m_iGold;
    }

    public int GetRuby()
    {
        return m_iRuby;
    }

    public int GetFuel()
    {
        return m_iFuel;
    }


    public void SetBanishPoint(int point)
    {
        m_iBanishPoint = point;
    }
    public void SetGold(int gold)
    {
        m_iGold = gold;
    }

    public void SetRuby(int ruby)
    {
        m_iRuby = ruby;
    }

    public void SetFuel(int fuel)
    {
        m_iFuel = fuel;
    }

    public void SetNickName(string name)
    {
        m_strNickName = name;
    }

    #endregion

    public void SetLastCreateTime(int time)
    {
        m_iLastCreateTime = time;
    }


    //개척자(인간) 수
    public int GetCitizenCount()
    {
        int count = 0;
        foreach(CharacterManager.CharacterOwn data in m_lCharacterList)
        {
            if (data.m_pData.m_iGrade == 2)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Matches srl against each owned character's m_iId, returning the first match or null; the
    /// waiting and explore lists are not searched.
    /// </summary>
    public CharacterManager.CharacterOwn GetCharacter(int srl)
    {
        for (int i = 0; i < m_lCharacterList.Count; i++)
        {
            if (m_lCharacterList[i].m_iId == srl)
            {
                return m_lCharacterList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Each value is parsed from its string form, so a non-integer value throws. Each version is
    /// then raised to its minimum: clientVer 3 with minClientVer 5 stores 5, while clientVer 6 with
    /// minimum 5 stores 6.
    /// </summary>
    public void ParseAssetBundleVer(JsonObjectCollection data)
    {
        int iClientVer = int.Parse(data["clientVer"].GetValue().ToString());
        uint iAssetBundleVer = uint.Parse(data["assetBundleVer"].GetValue().ToString());
        int iMinClientVer = int.Parse(data["minClientVer"].GetValue().ToString());
        uint iMinAssetBundleVer = uint.Parse(data["minAssetBundleVer"].GetValue().ToString());

        m_iClientVer = iClientVer;
        if (m_iClientVer < iMinClientVer)
        {
            m_iClientVer = iMinClientVer;
        }

        m_iAssetBundleVer = iAssetBundleVer;
        if (m_iAssetBundleVer < iMinAssetBundleVer)
        {
            m_iAssetBundleVer = iMinAssetBundleVer;
        }
    }

    public void ParseLoginData(JsonObjectCollection data, bool isRegist, Dictionary<string, object> request = null)
    {
        // serverTime is in milliseconds, so dividing by 1000 gives seconds, and subtracting the
        // local value leaves an offset. For example, 5,000,000 ms becomes 5,000 s; if
        // DateTimeToSecondTime returns 4,990, the stored offset is 10.
        SubUtill.m_iServerTimeStamp = (int)(double.Parse(data["serverTime"].GetValue().ToString()) / 1000) - SubUtill.DateTimeToSecondTime(DateTime.UtcNow);

        m_strSessionId = data["sessId"].GetValue().ToString();

        // Most scalar fields come from this object, but serverTime, sessId and isGetDailyReward
        // are read from the top level of data.
        JsonObjectCollection user = (JsonObjectCollection)data["user"];
        m_strSrl = user["srl"].GetValue().ToString();
        ChannelType = int.Parse(user["channelType"].GetValue().ToString());
        ChannelId = user["channelRefId"].GetValue().ToString();
        m_iLastCreateTime = int.Parse(user["lastProductTs"].GetValue().ToString());
        m_iLastDesireTime = int.Parse(user["lastDesireTs"].GetValue().ToString());
        m_iCreateGoldCount = int.Parse(user["productCnt"].GetValue().ToString());
        m_isSkipAdVideo = bool.Parse(user["isSkipAdMovie"].GetValue().ToString());
        MissionManager.GetInst().m_iLastFreeMissionChangeTs = int.Parse(user["lastRefreshMissionTs"].GetValue().ToString());
        InventoryManager.GetInst().m_iNowInventoryLevel = int.Parse(user["inventoryLevel"].GetValue().ToString());

       
        m_iGuideStep = int.Parse(user["tutorialDepth"].GetValue().ToString());
        // Any nonzero tutorialReward counts as cleared, not just 1.
        m_isGuideClear = (int.Parse(user["tutorialReward"].GetValue().ToString()) == 0) ? false : true;

        // The stored login IDs are written only when custom login is off, and a channel type other
        // than 0, 1 or 2 writes nothing.
        if (CheatTools.Instance.useCustomLogin == false)
        {
            if (ChannelType == 0)
            {
                PlayerPrefs.SetString("GuestLoginID", ChannelId);
                PlayerPrefs.SetString("LoginType", "GUEST");
            }
            else if (ChannelType == 1)
            {
                PlayerPrefs.SetString("GoogleLoginID", ChannelId);
                PlayerPrefs.SetString("LoginType", "GOOGLE");
            }
            else if (ChannelType == 2)
            {
                PlayerPrefs.SetString("IosLoginId", ChannelId);
                PlayerPrefs.SetString("LoginType", "GAMECENTER");
            }
        }

        m_strNickName = user["name"].GetValue().ToString();
        // The nickname is saved to PlayerPrefs even when custom login is on.
        PlayerPrefs.SetString("NickName", m_strNickName);
        SetGold(int.Parse(user["gold"].GetValue().ToString()));
        SetRuby(int.Parse(user["ruby"].GetValue().ToString()));
        SetFuel(int.Parse(user["fuel"].GetValue().ToString()));

        m_iTodayLobbyAdCnt = int.Parse(user["lobbyAdCnt"].GetValue().ToString());
        m_iLastLobbyAdTs = int.Parse(user["lastLobbyAdTs"].GetValue().ToString());

        m_isPvPMatch = bool.Parse(user["isMatchAllow"].GetValue().ToString());
        // The alarm flag is always the opposite of the match flag, since both come from the same
        // isMatchAllow value.
        m_isPvPMatchAlram = !bool.Parse(user["isMatchAllow"].GetValue().ToString());

        m_iPvPWin = int.Parse(user["pvpWinCnt"].GetValue().ToString());
        m_iPvPLose = int.Parse(user["pvpLoseCnt"].GetValue().ToString());
        m_iPvPBP = int.Parse(user["bp"].GetValue().ToString());

        // The battle points are sent to the leaderboard on every login, not only when they change.
        SocialManager.GetInst().ReportScore(m_iPvPBP, "Leaderboard_2", null);

        m_iProtectTime = int.Parse(user["expireProtectTs"].GetValue().ToString());

        m_iMissionClearCnt = int.Parse(user["missionClearCnt"].GetValue().ToString());
        m_iShelterUpgradeCnt = int.Parse(user["shelterUpgradeCnt"].GetValue().ToString());

        // A nonzero tutorialProcType marks the tutorial cleared, and TutorialManager is then
        // disabled; a zero value re-enables it.
        m_isClearTutorial = (int.Parse(user["tutorialProcType"].GetValue().ToString()) == 0) ? false : true;
        TutorialManager.Instance.isEnable = !m_isClearTutorial;
        m_iLastDailyRewardDay = int.Parse(user["lastProcDailyRewardDay"].GetValue().ToString());
        m_isGetDailyReward = bool.Parse(data["isGetDailyReward"].GetValue().ToString());

        m_iBanishPoint = int.Parse(user["banishPoint"].GetValue().ToString());
        // A null countryCode falls back to -1, so callers can test for "no nation" without a null
        // check.
        if (user["countryCode"].GetValue() != null)
        {
            m_iNationCode = int.Parse(user["countryCode"].GetValue().ToString());
        }
        else
        {
            m_iNationCode = -1;
        }

        StorageManager.GetInst().m_iOldStorageCount = 0;

        //접속자 기준 전리품 보관소 치확증, 전리품 배수, 에너지인간, 생산량 증가 버프 DB에 OwnItem 데이터 확인
        if (user["prepareBuffCntPerId"].GetValue() != null)
        {
            BuffManager.GetInst().ParsePrepareBuff(user["prepareBuffCntPerId"] as JsonObjectCollection);
        }

        //도전의 탑 데이터
        MapManager.GetInst().ParseChallengeReward(data["challenge"] as JsonArrayCollection);

        //쉘터 데이터 파싱
        RoomManager.GetInst().ParseRoomsData(data["shelterFloors"] as JsonArrayCollection, RoomManager.GetInst().m_lRoomFloorData);

        // Sums the hp of each unlocked floor at its current level. Two unlocked floors with 100
        // and 150 hp plus one locked floor give 250. The floors must already be parsed from
        // shelterFloors.
        int hp = 0;
        for (int i = 0; i < RoomManager.GetInst().m_lRoomFloorData.Count; i++)
        {
            if (RoomManager.GetInst().m_lRoomFloorData[i].m_isLock == false)
            {
                hp += RoomManager.GetInst().GetRoomLevelDataByLevel(RoomManager.GetInst().m_lRoomFloorData[i].m_iShelterRoomId, RoomManager.GetInst().m_lRoomFloorData[i].m_iLevel).m_iHp;
            }
        }

        m_iGateHP = hp;

        JsonArrayCollection jsonAutoExploreCollection = data["autoExplores"] as JsonArrayCollection;

        MapManager.GetInst().ParseAutoExploresData(jsonAutoExploreCollection);

        // ParseCharacterData receives this class's three lists and the floor data just parsed, so
        // the shelter floors must be loaded before the characters.
        CharacterManager.GetInst().ParseCharacterData(data["characters"] as JsonArrayCollection, m_lCharacterList, m_lExploreWaitList, m_lWaitCharacterList , RoomManager.GetInst().m_lRoomFloorData);

        //지하실 블록 해금 데이터
        MissionManager.GetInst().ParseMissionData(data["missions"] as JsonArrayCollection);

        //지도 데이터
        MapManager.GetInst().ParseMapData(data["maps"] as JsonArrayCollection);

        //가방 전체에 들어있는 아이템
        JsonArrayCollection items = (JsonArrayCollection)data["items"];
        // A nonzero characterSrl attaches the item to the owned character with that id, and a srl
        // matching no owned character adds the item nowhere. A zero srl sends the item to the
        // inventory, which takes the id as a long. This loop must run after the characters are
        // parsed.
        for (int i = 0; i < items.Count; i++)
        {
            JsonObjectCollection obj = (JsonObjectCollection)items[i];
            //캐릭터에게 아이템이 있다면
            if (int.Parse(obj["characterSrl"].GetValue().ToString()) != 0)
            {
                for (int j = 0; j < m_lCharacterList.Count; j++)
                {
                    if (m_lCharacterList[j].m_iId == int.Parse(obj["characterSrl"].GetValue().ToString()))
                    {
                        m_lCharacterList[j].AddHaveItem(int.Parse(obj["itemId"].GetValue().ToString()), int.Parse(obj["cnt"].GetValue().ToString()));
                        break;
                    }
                }
            }
            else //인벤토리에 아이템이 있다면
            {
                InventoryManager.GetInst().AddItems(long.Parse(obj["itemId"].GetValue().ToString()), int.Parse(obj["cnt"].GetValue().ToString()));
            }
        }

        //레시피
        ItemManager.GetInst().ParseRecipeData(data["itemRecipeIds"] as JsonArrayCollection);

        //도감
        JsonArrayCollection collection = (JsonArrayCollection)data["collections"];
        // Type 1 marks an item, type 2 a monster and type 3 a named citizen as collected; any
        // other type is skipped. The lookups are used without a null check, so those tables must
        // already hold every refId the server sends.
        for (int i = 0; i < collection.Count; i++)
        {
            JsonObjectCollection obj = (JsonObjectCollection)collection[i];
            int type = int.Parse(obj["type"].GetValue().ToString());
            long refId = long.Parse(obj["refId"].GetValue().ToString());
            if (type == 1)
            {
                ItemManager.GetInst().GetItemData(refId).m_isCollect = true;
            }
            else if (type == 2)
            {
                MonsterManager.GetInst().GetMonsterData((int)refId).m_isKill = true;
            }
            else if (type == 3)
            {
                CharacterManager.GetInst().GetCitizenNamedData((int)refId).m_isCollect = true;
            }
        }

        //점령 완료한 목록
        JsonArrayCollection occupations = (JsonArrayCollection)data["occupations"];
        for (int i = 0; i < occupations.Count; i++)
        {
            JsonObjectCollection obj = (JsonObjectCollection)occupations[i];
            // Every listed area id must exist in InvasionManager's occupation data, since its
            // record is dereferenced directly.
            InvasionManager.GetInst().GetOccupationData(int.Parse(obj["areaId"].GetValue().ToString())).m_isClear = true;
        }

        //시장
        JsonArrayCollection onceMarketSales = (JsonArrayCollection)data["onceMarketSales"];
        for (int i = 0; i < onceMarketSales.Count; i++)
        {
            JsonObjectCollection obj = (JsonObjectCollection)onceMarketSales[i];
            // Overwrites the sale's bought count and refresh timestamp with the server values
            // instead of adding to them.
            MarketManager.MarketSaleData marketSaleData = MarketManager.GetInst().GetMarketSaleData(int.Parse(obj["marketSaleId"].GetValue().ToString()));
            marketSaleData.m_iNowBuyCnt = int.Parse(obj["cnt"].GetValue().ToString());
            marketSaleData.m_iRefreshTs = int.Parse(obj["regTs"].GetValue().ToString());
        }

        // These flags are reset on every login, so the popup, the lobby random event check and the
        // explore state start over.
        m_isShowIgaworksPopup = true;
        m_isLobbySceneRandomEventCheck = true;

        m_isEndExplore = false;

        m_iLastLobbyRandomAdBoxTs = int.Parse(user["lastLobbyRandomAdTs"].GetValue().ToString());

        JsonArrayCollection jsonEvents = data["event"] as JsonArrayCollection;
        BonusEventManager.Instance.ParseEvent(jsonEvents);
        SubUtill.ShowLog("Web Request Recv Event: \n" + jsonEvents);

        JsonArrayCollection collectionEvents = data["collectionEvent"] as JsonArrayCollection;
        CollectionEventManager.Instance.ParseEvent(collectionEvents);
        SubUtill.ShowLog("Web Request Recv CollectionEvent: \n" + collectionEvents);

        collectionEvents = data["collectionReward"] as JsonArrayCollection;
        CollectionEventManager.Instance.ParseEventCount_Json(collectionEvents);
        SubUtill.ShowLog("Web Request Recv CollectionEvent Count: \n" + collectionEvents);

        JsonArrayCollection rewardEvent = data["collectionCharacter"] as JsonArrayCollection;
        CollectionRewardManager.Instance.ParseEvent(rewardEvent);
        SubUtill.ShowLog("Web Request Recv CollectionCharacter: \n" + rewardEvent);

        JsonArrayCollection jsonCureList = data["cureMutation"] as JsonArrayCollection;
        SubUtill.ShowLog("CureData -> " + jsonCureList.ToString());
        // The fixed 15 entries are created once, on the first login, with job codes equal to their
        // index.
        if (list_CureList == null)
        {
            list_CureList = new List<CureListData>();
            //큐어 데이터 15개 고정 
            for (int i = 0; i < 15; i++)
            {
                CureListData cureData = new CureListData();
                cureData.job = i;
                cureData.count = 0;
                list_CureList.Add(cureData);
            }
        }

        //큐어 데이터 온거 체크해서 값 업데이트
        if (jsonCureList.Count != 0)
        {
            JsonObjectCollection jsonData = (JsonObjectCollection)jsonCureList[0];
            SetCureList(jsonData["cureList"] as JsonObjectCollection);
        }

        m_pvpSearchCnt = int.Parse(user["pvpSearchCnt"].GetValue().ToString());
        m_skipAdCount = int.Parse(user["skipAdCount"].GetValue().ToString());
        m_InfinityTryCnt = int.Parse(user["infinityTryCnt"].GetValue().ToString());

        // Called last, after every part of the response has been applied.
        AnalyticsManager.GetInst().FirstLoginSuccess();
    }

    public void ParseNationData(JsonObjectCollection data)
    {
        
    }

    public string GetNickName()
    {
        return m_strNickName;
    }

    /// <summary>
    /// 구글 로긴으로 계정 전환 시 채널정보 업데이트.
    /// </summary>
    /// <param name="request"></param>
    public void ParseUpdateChannel(Dictionary<string, object> request)
    {
        // request["channel"] must be a List<object> holding a boxed int at index 0 and a string at
        // index 1, or these casts throw.
        List<object> channelInfo = (List<object>)request["channel"];

        ChannelType = (int)channelInfo[0];
        ChannelId = (string)channelInfo[1];

        // Switching away from guest clears the guest ID so it is not reused; a channel type of 0
        // changes the fields but leaves PlayerPrefs untouched.
        if (ChannelType == 1)
        {
            PlayerPrefs.SetString("GuestLoginID", string.Empty);
            PlayerPrefs.SetString("GoogleLoginID", ChannelId);
            PlayerPrefs.SetString("LoginType", "GOOGLE");
        }
        else if (ChannelType == 2)
        {
            PlayerPrefs.SetString("GuestLoginID", string.Empty);
            PlayerPrefs.SetString("IosLoginId", ChannelId);
            PlayerPrefs.SetString("LoginType", "GAMECENTER");
        }
    }

    public int GetTotalAp()
    {
        int iTotalAp = 0;

        for (int i = 0; i < m_lCharacterList.Count; i++)
        {
            if (m_lCharacterList[i].m_pData.m_iGrade == 2)
            {
                iTotalAp += CharacterManager.GetInst().GetCharacterAp(m_lCharacterList[i]);
            }
        }

        return iTotalAp;
    }

    public int GetTotalDp()
    {
        int iTotalDp = 0;

        for (int i = 0; i < m_lCharacterList.Count; i++)
        {
            if (m_lCharacterList[i].m_pData.m_iGrade == 2)
            {
                iTotalDp += CharacterManager.GetInst().GetCharacterMaxDp(m_lCharacterList[i]);
            }
        }

        return iTotalDp;
    }

    public void SetCureList(JsonObjectCollection cureList)
    {
        for(int i=0;i< cureList.Count; ++i)
        {
            for(int j=0;j< list_CureList.Count; ++j)
            {
                if(list_CureList[j].job == int.Parse(cureList[i].GetName()))
                {
                    list_CureList[j].count = int.Parse(cureList[i].GetValue().ToString());
                    break;
                }
            }
        }
    }
}
