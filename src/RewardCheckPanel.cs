/*
 * Lists reward items in a table in two modes. ShowInfinityReward previews a tower floor's
 * boss-clear package with a confirm button. ShowClearReward shows the package RewardManager
 * currently holds, with a collect button. Both clear the old rows, set the title, add one item row
 * per reward entry, and reset layout and scrolling. The mode flag set by each Show decides whether
 * Hide goes on to open the reward result panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardCheckPanel : MonoBehaviour
{
    private LobbyScene_Controller lobbyScene = null;

    private UILabel lb_Title = null;

    private UITable table = null;
    private GameObject content = null;

    private GameObject btn_Confirm = null;

    private GameObject btn_RewardGet = null;

    /// <summary>
    /// True in clear-reward mode, and read by Hide.
    /// </summary>
    private bool isGetReward = true;

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        lobbyScene = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();

        lb_Title = transform.Find("Title").GetComponent<UILabel>();

        table = transform.Find("Scroll View/Table").GetComponent<UITable>();

        btn_Confirm = transform.Find("ButtonConfirm").gameObject;

        btn_RewardGet = transform.Find("ButtonRewardGet").gameObject;

        content = Resources.Load<GameObject>("Obj/Etc/ItemContent");
    }

    public void ShowInfinityReward(int _mapID)
    {
        isGetReward = false;

        gameObject.SetActive(true);

        // Init runs again when the references are still unset, so the lookups exist before the
        // buttons are used.
        if (btn_Confirm == null)
        {
            Init();
        }

        btn_Confirm.SetActive(true);
        btn_RewardGet.SetActive(false);

        // The count is read once and index 0 is removed each pass; DestroyImmediate drops the
        // child at once, so Reposition later sees only the new rows.
        for (int i = table.transform.childCount, j = 0; j < i; j++)
        {
            Transform child = table.transform.GetChild(0);
            DestroyImmediate(child.gameObject);
        }

        MapManager.MapData mapData = MapManager.GetInst().GetMapData(_mapID);

        // Map id 1012 gives a title for floor 12.
        int showFloor = mapData.m_iId % 1000;
        lb_Title.text = LanguageManager.GetInst().GetText("INFINITY_REWARD", showFloor.ToString());

        List<RewardManager.RewardData> _list = RewardManager.GetInst().GetRewardPackgeComponent(mapData.m_iBossClearPackageId);

        for (int i = 0; i < _list.Count; i++)
        {
            GameObject go = NGUITools.AddChild(table.gameObject, content);

            PlayScene_ItemContent itemContent = go.GetComponent<PlayScene_ItemContent>();
            // m_strRef is parsed as an integer, so a non-numeric value throws FormatException.
            itemContent.InitReward((int)_list[i].m_eType, _list[i].m_iRefId, int.Parse(_list[i].m_strRef));
        }

        table.GetComponent<UITable>().Reposition();
        // Moves the scroll view back to its start for the new list.
        table.transform.parent.GetComponent<UIScrollView>().SetDragAmount(0f, 0f, false);
    }

    public void ShowClearReward()
    {
        isGetReward = true;

        gameObject.SetActive(true);

        if (btn_Confirm == null)
        {
            Init();
        }

        btn_Confirm.SetActive(false);
        btn_RewardGet.SetActive(true);

        for (int i = table.transform.childCount, j = 0; j < i; j++)
        {
            Transform child = table.transform.GetChild(0);
            DestroyImmediate(child.gameObject);
        }

        MapManager.MapData mapData = MapManager.GetInst().GetNowSelectMap();

        if(mapData != null)
        {
            int mapId = mapData.m_iId;
            // Tower maps such as 1003 get a floor title, ids of 1000 and below get the boss reward
            // title, and a null map leaves the previous title.
            if (mapId > 1000)
            {
                int showFloor = mapId % 1000;
                lb_Title.text = LanguageManager.GetInst().GetText("INFINITY_REWARD", showFloor.ToString());
            }
            else
            {
                lb_Title.text = LanguageManager.GetInst().GetText("BOSS_CLEAR_REWARD");
            }
        }

        List<RewardManager.RewardData> _list = RewardManager.GetInst().GetRewardPackgeComponent(RewardManager.GetInst().rewardPackageId);

        for (int i = 0; i < _list.Count; i++)
        {
            GameObject go = NGUITools.AddChild(table.gameObject, content);

            PlayScene_ItemContent itemContent = go.GetComponent<PlayScene_ItemContent>();
            itemContent.InitReward((int)_list[i].m_eType, _list[i].m_iRefId, int.Parse(_list[i].m_strRef));
        }

        table.GetComponent<UITable>().Reposition();
        table.transform.parent.GetComponent<UIScrollView>().SetDragAmount(0f, 0f, false);
    }

    public void Hide()
    {
        gameObject.SetActive(false);

        // Only clear-reward mode goes on to the result panel; both buttons close the panel the
        // same way.
        if (isGetReward)
        {
            lobbyScene.OpenRewardResultPanel(LobbyScene_RewardResultPanel.PanelState.BossReward);
        }
    }

    public void OnClick_Confirm()
    {
        Hide();
    }

    public void OnClick_RewardGet()
    {
        Hide();
    }
}
