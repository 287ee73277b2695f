/*
 * Displays one storage entry (a message, PvP result, daily reward or item reward) and handles its
 * OK and delete buttons. Awake caches the child widgets, so it must run before Init. Init first
 * resets the row to a plain look, then fills the title, message, reward icon and button label
 * according to the storage type. OkBtn asks the lobby web request to claim the entry, except for
 * PvP results, which replay the match instead. DeleteBtn removes the entry from the shared
 * StorageManager list and rebuilds the storage panel.
 */
using UnityEngine;
using ChemiJson;


public class LobbyScene_StorageContent : MonoBehaviour {
    /// <summary>
    /// Set by Init and read later by the button handlers, so those handlers act on the entry most
    /// recently shown.
    /// </summary>
    public StorageManager.StorageData m_pStorageData;

    public UIAtlas m_pLobbyAtlas;
    public UIAtlas m_pInvenAtlas;
    public UIAtlas m_pItemAtlas;

    private UISprite sp_BG;
    private UISprite sp_Icon;
    private UILabel lb_Count;

    private GameObject delButton;
    private UILabel lb_SendUser;

    private UILabel lb_OkButton;

    /// <summary>
    /// Looks up children by fixed hierarchy paths. If a child is renamed, Find returns null and the
    /// GetComponent call on it throws.
    /// </summary>
    private void Awake()
    {
        sp_BG = transform.Find("ItemImg").GetComponent<UISprite>();
        sp_Icon = transform.Find("ItemImg/Img").GetComponent<UISprite>();
        lb_Count = transform.Find("Count").GetComponent<UILabel>();

        delButton = transform.Find("DeleteBtn").gameObject;
        lb_SendUser = transform.Find("SendUser").GetComponent<UILabel>();

        lb_OkButton = transform.Find("OkBtn/Label").GetComponent<UILabel>();
    }

    /// <summary>
    /// The title and message are chosen by storage type. An unrecognized type leaves both empty, so
    /// the title shows as "[  ]".
    /// </summary>
    public void Init(StorageManager.StorageData storageData)
    {
        m_pStorageData = storageData;
        string title = string.Empty;
        string message = string.Empty;

        if (m_pStorageData.m_iStorageType == (int)StorageManager.StorageType.Message)
        {
            title = LanguageManager.GetInst().GetText("MESSAGE");
            message = m_pStorageData.m_strMemo;
        }
        else if (m_pStorageData.m_iStorageType == (int)StorageManager.StorageType.PvPResult)
        {
            title = LanguageManager.GetInst().GetText("PVP_RESULT");

            // isWin is parsed from its string form. bool.Parse throws if the value is not "True"
            // or "False" (case is ignored).
            if (bool.Parse(m_pStorageData.m_jRef["isWin"].GetValue().ToString()))
                message = LanguageManager.GetInst().GetText("PVP_RESULT_SUCCESS", m_pStorageData.m_strSendUserName);
            else
                message = LanguageManager.GetInst().GetText("PVP_RESULT_FAIL", m_pStorageData.m_strSendUserName);
        }
        else if (m_pStorageData.m_iStorageType == (int)StorageManager.StorageType.DailyReward)
        {
            // The day value serves both as the title's format argument and as the suffix of the
            // explanation key. For example, day 3 reads DAILY_REWARD_EXPLAIN_3.
            title = LanguageManager.GetInst().GetText("DAILY_REWARD_TITLE", m_pStorageData.m_jRef["day"].GetValue().ToString());
            message = LanguageManager.GetInst().GetText("DAILY_REWARD_EXPLAIN_"+m_pStorageData.m_jRef["day"].GetValue().ToString());
        }
        else if (m_pStorageData.m_iStorageType == (int)StorageManager.StorageType.ItemReward)
        {
            title = LanguageManager.GetInst().GetText("INAPP_FAIL_ITEM_STORAGE");
            // The message key is built from marketId. For example, 12 gives MARKET_PRODUCT_12.
            message = LanguageManager.GetInst().GetText("MARKET_PRODUCT_" + m_pStorageData.m_jRef["marketId"].GetValue().ToString());
        }


        transform.Find("Title").GetComponent<UILabel>().text = "[ " + title + " ]";
        transform.Find("Message").GetComponent<UILabel>().text = message;

        // Resets to a neutral look before the type-specific setup: icon, count, delete button and
        // sender line are hidden, so a reused row carries nothing over from its previous entry.
        GetComponent<UISprite>().spriteName = "lobby_content_box_small";
        sp_BG.spriteName = "lobby_content_profilebox_etc";
        sp_Icon.gameObject.SetActive(false);
        lb_Count.gameObject.SetActive(false);

        delButton.SetActive(false);
        lb_SendUser.gameObject.SetActive(false);

		// Called with null before any reward is known. RewardSetting calls it again with an id
		// when the reward is an upgrade.
		PublicFunction.IconSetting_Upgrade(null, gameObject);


        // Shows the icon again whenever a reward exists, undoing the hide above. RewardSetting
        // then fills it in.
        if (m_pStorageData.m_jReward != null)
            transform.Find("ItemImg").Find("Img").gameObject.SetActive(true);

        if (m_pStorageData.m_iStorageType == (int)StorageManager.StorageType.Message)
        {
            lb_OkButton.text = LanguageManager.GetInst().GetText("OK");

            // The sender line appears only when the sender name is non-empty.
            if( !m_pStorageData.m_strSendUserName.Equals(string.Empty) )
            {
                lb_SendUser.gameObject.SetActive(true);
                lb_SendUser.text = LanguageManager.GetInst().GetText("SEND_USER") + " : " + m_pStorageData.m_strSendUserName;
            }


            // A message that carries a reward switches the button text from OK to GET.
            if (m_pStorageData.m_jReward != null)
            {
                lb_OkButton.text = LanguageManager.GetInst().GetText("GET");
                RewardSetting(m_pStorageData.m_jReward);
            }

        }
        else if (m_pStorageData.m_iStorageType == (int)StorageManager.StorageType.PvPResult)
        {
            lb_OkButton.text = LanguageManager.GetInst().GetText("PVP_RESULT_OK");
            SetPvPStorage();
        }
        else if (m_pStorageData.m_iStorageType == (int)StorageManager.StorageType.DailyReward)
        {
            // DailyReward and ItemReward call RewardSetting without a null check, so m_jReward
            // must be present for these types.
            lb_OkButton.text = LanguageManager.GetInst().GetText("GET");
            RewardSetting(m_pStorageData.m_jReward);
        }
        else if (m_pStorageData.m_iStorageType == (int)StorageManager.StorageType.ItemReward)
        {
            lb_OkButton.text = LanguageManager.GetInst().GetText("GET");
            RewardSetting(m_pStorageData.m_jReward);
        }
    }

    /// <summary>
    /// Reads type, refId and ref (the count) by parsing their string forms; a missing key or a
    /// non-numeric value throws. Drawing is delegated to PublicFunction.IconSetting, which receives
    /// all three atlases.
    /// </summary>
    void RewardSetting(JsonObjectCollection rewardStorageRef)
    {
        int type = int.Parse(rewardStorageRef["type"].GetValue().ToString());
        long id = long.Parse(rewardStorageRef["refId"].GetValue().ToString());
        int count = int.Parse(rewardStorageRef["ref"].GetValue().ToString());

        PublicFunction.IconSetting(type, id, count, sp_BG, sp_Icon, lb_Count, m_pItemAtlas, m_pInvenAtlas, m_pLobbyAtlas);

		if (type == (int)ItemManager.TYPE.UPGRADE)
			PublicFunction.IconSetting_Upgrade(id, gameObject);

    }

    /// <summary>
    /// PvP entries are the only type that gets a delete button. The icon switches to the lobby
    /// atlas and shows the win or lose sprite according to isWin.
    /// </summary>
    void SetPvPStorage()
    {
        transform.Find("DeleteBtn").gameObject.SetActive(true);

        sp_Icon.gameObject.SetActive(true);
        sp_Icon.atlas = m_pLobbyAtlas;

        JsonObjectCollection resultData = m_pStorageData.m_jRef;

        if (bool.Parse(resultData["isWin"].GetValue().ToString()))
            sp_Icon.spriteName = "lobby_icon_win";
        else
            sp_Icon.spriteName = "lobby_icon_lose";

        sp_Icon.MakePixelPerfect();
    }


    /// <summary>
    /// Message, DailyReward and ItemReward are claimed through StorageReward using the entry id and
    /// type. PvP results replay the match instead, and any other type does nothing.
    /// </summary>
    public void OkBtn()
    {
        LobbyScene_Controller lobbyController = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
        if (m_pStorageData.m_iStorageType == (int)StorageManager.StorageType.Message)
        {
            lobbyController.m_pLobbyWebRequest.StorageReward(m_pStorageData.m_iId, m_pStorageData.m_iStorageType);
        }
        else if (m_pStorageData.m_iStorageType == (int)StorageManager.StorageType.PvPResult)
        {
            ReplayPvPResult();
        }
        else if (m_pStorageData.m_iStorageType == (int)StorageManager.StorageType.DailyReward)
        {
            lobbyController.m_pLobbyWebRequest.StorageReward(m_pStorageData.m_iId, m_pStorageData.m_iStorageType);
        }
        else if (m_pStorageData.m_iStorageType == (int)StorageManager.StorageType.ItemReward)
        {
            lobbyController.m_pLobbyWebRequest.StorageReward(m_pStorageData.m_iId, m_pStorageData.m_iStorageType);
        }


    }

    public void ReplayPvPResult()
    {
        // Requires a LobbyScene_WebRequest on SceneController before passing m_jRef to the replay
        // on PvPController; if that component is absent, nothing happens.
        if (GameObject.Find("SceneController").GetComponent<LobbyScene_WebRequest>() != null)
            GameObject.Find("PvPController").GetComponent<LobbyScene_PvPControl>().PvPReplayByPostMsg(m_pStorageData.m_jRef);
    }

    /// <summary>
    /// Removes the first list entry whose id matches, queues that id in m_lDeleteStorageIdList,
    /// then reopens the storage list so the row disappears. If nothing matches, no id is queued,
    /// but the panel still reopens.
    /// </summary>
    public void DeleteBtn()
    {
        LobbyScene_Controller lobbyController = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
        for(int key = 0; key < StorageManager.GetInst().m_lStorageDataList.Count; key++)
        {
            if (StorageManager.GetInst().m_lStorageDataList[key].m_iId == m_pStorageData.m_iId)
            {
                StorageManager.GetInst().m_lDeleteStorageIdList.Add(m_pStorageData.m_iId);
                // The break ends the loop right after RemoveAt, so the index shift caused by the
                // removal never affects the search.
                StorageManager.GetInst().m_lStorageDataList.RemoveAt(key);
                break;
            }
        }

        lobbyController.OpenStorageListPanel();
    }
}
