/*
 * Stores collection-reward data for the lobby: theme and character reward tables, plus
 * per-collection progress records read from server JSON. The instance is created lazily and kept
 * across scene loads. ParseEvent rebuilds the whole progress list from an array, and ParseEventOne
 * inserts or replaces one record by its id. Every field is read as text and passed to int.Parse,
 * so a non-numeric value throws and the parse stops partway.
 */
using ChemiJson;
using System.Collections.Generic;
using UnityEngine;

public class CollectionRewardManager : MonoBehaviour
{
    [System.Serializable]
    public class ThemaData
    {
        public int id;
        public int reward_Type;
        public int reward_RefId;
        public int reward_Ref;
        public List<CharacterData> list_Character;
    }

    [System.Serializable]
    public class CharacterData
    {
        public int id;
        public int characterId;
        public int reward_Type;
        public int reward_RefId;
        public int reward_Ref;
    }

    [System.Serializable]
    public class CharacterCollectionData
    {
        public int srl;
        public int id;
        public List<int> characterReward;
        public int rewardComplete;
    }
    /// <summary>
    /// m_Instance is assigned only here, so the first access builds a new GameObject with this
    /// component, and Awake then pins it across scenes.
    /// </summary>
    public static CollectionRewardManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                GameObject go = new GameObject("CollectionRewardManager");
                m_Instance = go.AddComponent<CollectionRewardManager>();
            }
            return m_Instance;
        }
    }
    private static CollectionRewardManager m_Instance = null;

    [SerializeField]
    public List<ThemaData> list_ThemaData = new List<ThemaData>(); // 테마 정보

    [SerializeField]
    public List<CharacterData> list_Character = new List<CharacterData>(); // 캐릭터 정보

    [SerializeField]
    public List<CharacterCollectionData> list_ServerData = new List<CharacterCollectionData>(); // 서버에서 받아온 데이터

    /// <summary>
    /// Clears the list first, so it holds exactly the latest full array. Records are appended in
    /// array order, and duplicate ids are not merged.
    /// </summary>
    public void ParseEvent(JsonArrayCollection data)
    {
        list_ServerData.Clear();

        for (int i = 0; i < data.Count; i++)
        {
            JsonObjectCollection item = (JsonObjectCollection)data[i];
            CharacterCollectionData serverData = new CharacterCollectionData();
            serverData.srl = int.Parse(item["srl"].GetValue().ToString());
            serverData.id = int.Parse(item["id"].GetValue().ToString());
            serverData.rewardComplete = int.Parse(item["rewardComplete"].GetValue().ToString());

            // The cast requires "characterReward" to be a JSON array; any other node type throws
            // InvalidCastException.
            JsonArrayCollection array = (JsonArrayCollection)item["characterReward"];

            serverData.characterReward = new List<int>();
            for (int j = 0; j < array.Count; j++)
            {
                serverData.characterReward.Add(int.Parse(array[j].GetValue().ToString()));
            }
            list_ServerData.Add(serverData);
        }
    }

    /// <summary>
    /// Listen 되어온 데이터 하나를 동기화
    /// </summary>
    /// <param name="data"></param>
    public void ParseEventOne(JsonObjectCollection data)
    {
        CharacterCollectionData tempData = new CharacterCollectionData();
        tempData.srl = int.Parse(data["srl"].GetValue().ToString());
        tempData.id = int.Parse(data["id"].GetValue().ToString());
        tempData.rewardComplete = int.Parse(data["rewardComplete"].GetValue().ToString());

        JsonArrayCollection array = (JsonArrayCollection)data["characterReward"];

        tempData.characterReward = new List<int>();
        for (int j = 0; j < array.Count; j++)
        {
            tempData.characterReward.Add(int.Parse(array[j].GetValue().ToString()));
        }

        // Find only tests whether the id exists. The loop below replaces every entry with that id.
        // Example: stored ids [3, 5] with incoming id 5 replace index 1, while incoming id 7 is
        // appended.
        CharacterCollectionData duplicatedData = list_ServerData.Find(_ => _.id == tempData.id);
        if (duplicatedData == null)
        {
            list_ServerData.Add(tempData);
        }
        else
        {
            for (int i = 0; i < list_ServerData.Count; i++)
            {
                if (list_ServerData[i].id == tempData.id)
                {
                    list_ServerData[i] = tempData;
                }
            }
        }
    }

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Only logs, but calling it through Instance forces the singleton to be created.
    /// </summary>
    public void Init()
    {
        SubUtill.ShowLog("CollectionRewardManager 활성화");
    }
}
