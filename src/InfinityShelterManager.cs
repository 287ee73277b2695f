/*
 * Holds the infinity tower data received from the server and a per-user cache of the top clearer's
 * character record. ParseData unlocks and updates the one map it reports. It then fills a
 * floor-to-rank table and looks up the ranks of the top entries and of the local user in it.
 * ParseClearCharacterData keeps the latest clearer record, and AddShownCharacterList writes that
 * record and the list of shown serials to device storage under keys prefixed by the current
 * UserSrl. LoadShownCharacterList reads them back on Awake, and ClearData deletes them.
 */
using UnityEngine;
using ChemiJson;
using System.Collections.Generic;

public class InfinityShelterManager : MonoBehaviour
{
    private static InfinityShelterManager m_Instance = null;

    /// <summary>
    /// Written and read as one whole object through DeviceManager under the per-user
    /// clearCharacterData key.
    /// </summary>
    [System.Serializable]
    public class ClearCharacterData
    {
        public int userSrl;
        public string userName;
        public int mapID;
        public string characterName;
        public int sexType;
        public int skinColorId;
        public int hairId;
        public int faceId;
        public int jobId;
        public int rareType;
        public int citizenNamedId;
        public int str;
        public int dex;
        public int luck;
        public int con;
        public int exp;
        public int itemSuitId;
        public int itemMaskId;
        public int itemBotId;
    }

    public class RankData
    {
        public int rank;
        public int userSrl;
        public int mapId;
        public string name;
        public int countryCode;
    }


    /// <summary>
    /// Null when nothing is cached or the server reported no high player; the floor row compares
    /// its mapID to decide whether to ask the server again.
    /// </summary>
    public ClearCharacterData clearCharacterData;
    /// <summary>
    /// Serials of clearers already received; Add does not check for repeats, so a serial can appear
    /// more than once.
    /// </summary>
    public List<int> shownCharacterList;

    //내 유저정보
    public RankData myInfinityRank = new RankData();

    //상위 5명 유저
    public List<RankData> topRankInfo = new List<RankData>();

    //각 층의 유저 등수
    public Dictionary<int, int> rankTable = new Dictionary<int, int>();

    /// <summary>
    /// Returns the held instance or creates a new GameObject carrying one; AddComponent runs the
    /// new component's Awake at once, which keeps it across scene loads and loads the cache.
    /// </summary>
    public static InfinityShelterManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new GameObject("InfinityShelterManager").AddComponent<InfinityShelterManager>();
            }

            return m_Instance;
        }
    }

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);

        // Runs on creation, so the cache is read for whatever UserSrl PlayerManager holds at that
        // moment.
        LoadShownCharacterList();
    }

    /// <summary>
    /// 저주받은 쉘터 정보를 파싱
    /// </summary>
    /// <param name="data"></param>
    public void ParseData(JsonObjectCollection data)
    {
        if (data["maps"] != null)
        {
            JsonObjectCollection mapData = (JsonObjectCollection)data["maps"];
            int mapId = int.Parse(mapData["mapId"].GetValue().ToString());
            MapManager.MapData md = MapManager.GetInst().GetMapData(mapId);
            // The reported map is unlocked here, and the tower panel's search for the highest
            // unlocked floor depends on that.
            md.m_isLock = false;
            md.m_isClear = bool.Parse(mapData["isClear"].GetValue().ToString());
            md.m_iNowChallengeRecord = int.Parse(mapData["challengeTime"].GetValue().ToString());
            md.m_iNowStar = int.Parse(mapData["star"].GetValue().ToString());
        }

        // Both collections are emptied on every call even when their keys are missing, while
        // myInfinityRank keeps its old values when myRank is absent.
        rankTable.Clear();
        if (data["rankTable"] != null)
        {
            JsonArrayCollection rankTableDatas = (JsonArrayCollection)data["rankTable"];
            for (int i = 0; i < rankTableDatas.Count; i++)
            {
                JsonObjectCollection rankTableData = (JsonObjectCollection)rankTableDatas[i];
                int mapId = int.Parse(rankTableData["mapId"].GetValue().ToString());
                // The array order is the ranking: a third element with map id 1012 stores rank 3
                // for that floor, so all users on one floor share its rank, and a repeated map id
                // makes Add throw.
                rankTable.Add(mapId, i + 1);
            }
        }

        topRankInfo.Clear();
        if (data["top5Ranks"] != null)
        {
            JsonArrayCollection topRankDatas = (JsonArrayCollection)data["top5Ranks"];
            for (int i = 0; i < topRankDatas.Count; i++)
            {
                JsonObjectCollection topRankData = (JsonObjectCollection)topRankDatas[i];
                RankData rankData = new RankData();
                rankData.userSrl = int.Parse(topRankData["userSrl"].GetValue().ToString());
                rankData.mapId = int.Parse(topRankData["mapId"].GetValue().ToString());
                rankData.name = topRankData["name"].GetValue().ToString();
                rankData.countryCode = int.Parse(topRankData["countryCode"].GetValue().ToString());
                // The rank is looked up from rankTable by floor, so rankTable must be filled
                // first; a map id missing from it throws KeyNotFoundException.
                rankData.rank = rankTable[rankData.mapId];
                topRankInfo.Add(rankData);
            }
        }

        if (data["myRank"] != null)
        {
            JsonObjectCollection myRankData = (JsonObjectCollection)data["myRank"];
            myInfinityRank.userSrl = int.Parse(myRankData["userSrl"].GetValue().ToString());
            myInfinityRank.mapId = int.Parse(myRankData["mapId"].GetValue().ToString());
            myInfinityRank.name = myRankData["name"].GetValue().ToString();
            myInfinityRank.countryCode = int.Parse(myRankData["countryCode"].GetValue().ToString());
            myInfinityRank.rank = rankTable[myInfinityRank.mapId];
        }
    }

    /// <summary>
    /// 랭커 정보를 파싱
    /// </summary>
    /// <param name="pData"></param>
    public void ParseClearCharacterData(JsonObjectCollection pData)
    {
        // With no high player the cached record is cleared and the method returns before anything
        // is saved, so the stored file keeps its previous record.
        if (pData["highPlayer"].GetValue() == null)
        {
            clearCharacterData = null;
            return;
        }

        JsonObjectCollection jsonData = (JsonObjectCollection)pData["highPlayer"];

        // An existing instance is reused and overwritten field by field.
        if (clearCharacterData == null)
        {
            clearCharacterData = new ClearCharacterData();
        }

        clearCharacterData.userSrl = int.Parse(jsonData["userSrl"].GetValue().ToString());
        clearCharacterData.userName = jsonData["userName"].GetValue().ToString();
        clearCharacterData.mapID = int.Parse(jsonData["mapId"].GetValue().ToString());
        clearCharacterData.characterName = jsonData["name"].GetValue().ToString();
        clearCharacterData.sexType = int.Parse(jsonData["sexType"].GetValue().ToString());
        clearCharacterData.skinColorId = int.Parse(jsonData["skinColorId"].GetValue().ToString());
        clearCharacterData.hairId = int.Parse(jsonData["hairId"].GetValue().ToString());
        clearCharacterData.faceId = int.Parse(jsonData["faceId"].GetValue().ToString());
        clearCharacterData.jobId = int.Parse(jsonData["jobId"].GetValue().ToString());
        clearCharacterData.rareType = int.Parse(jsonData["rareType"].GetValue().ToString());
        clearCharacterData.citizenNamedId = int.Parse(jsonData["citizenNamedId"].GetValue().ToString());
        clearCharacterData.str = int.Parse(jsonData["str"].GetValue().ToString());
        clearCharacterData.dex = int.Parse(jsonData["dex"].GetValue().ToString());
        clearCharacterData.luck = int.Parse(jsonData["luck"].GetValue().ToString());
        clearCharacterData.con = int.Parse(jsonData["con"].GetValue().ToString());
        clearCharacterData.exp = int.Parse(jsonData["exp"].GetValue().ToString());
        clearCharacterData.itemSuitId = int.Parse(jsonData["itemSuitId"].GetValue().ToString());
        clearCharacterData.itemMaskId = int.Parse(jsonData["itemMaskId"].GetValue().ToString());
        clearCharacterData.itemBotId = int.Parse(jsonData["itemBotId"].GetValue().ToString());

        // Adding the serial also saves the list and the record just filled.
        AddShownCharacterList(clearCharacterData.userSrl);
    }

    /// <summary>
    /// 전 기록 여부를 로드
    /// </summary>
    public void LoadShownCharacterList()
    {
        // Keys are the UserSrl followed by a fixed name, so user 42 reads 42shownCharacterList and
        // each account has its own files.
        DeviceManager.LoadData<List<int>>(ref shownCharacterList, PlayerManager.GetInst().UserSrl + "shownCharacterList");
        DeviceManager.LoadData<ClearCharacterData>(ref clearCharacterData, PlayerManager.GetInst().UserSrl + "clearCharacterData");

        // Only the list gets a default; clearCharacterData stays null when no stored record is
        // found.
        if (shownCharacterList == null)
        {
            shownCharacterList = new List<int>();
        }
    }

    public void AddShownCharacterList(int _id)
    {
        shownCharacterList.Add(_id);
        DeviceManager.SaveData<List<int>>(shownCharacterList, PlayerManager.GetInst().UserSrl + "shownCharacterList");
        DeviceManager.SaveData<ClearCharacterData>(clearCharacterData, PlayerManager.GetInst().UserSrl + "clearCharacterData");
    }

    /// <summary>
    /// 저장된 기록 삭제(로그아웃같은 이벤트 시에 필요)
    /// </summary>
    public void ClearData()
    {
        // File names use the UserSrl current at call time, so only that user's files are deleted.
        shownCharacterList = new List<int>();
        clearCharacterData = null;

        DeviceManager.DeleteFile(PlayerManager.GetInst().UserSrl + "shownCharacterList");
        DeviceManager.DeleteFile(PlayerManager.GetInst().UserSrl + "clearCharacterData");
    }
}
