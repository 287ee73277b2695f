/*
 * Shows one floor row of the infinity tower list. The panel calls Refresh with a state and, for
 * real floors, that floor's map data. The row then sets its background sprite, floor title, status
 * text, and which buttons and lock icon are visible. The map data kept from Refresh is what the
 * reward and clear-record clicks later send on, so those clicks rely on the row having been
 * refreshed with data.
 */
using UnityEngine;

public class InfinityShelterContent : MonoBehaviour
{
    private LobbyScene_Controller lobbyScene = null;

    private UISprite sp_BG = null;

    private UILabel lb_FloorName = null;

    private UILabel lb_currentPos = null;

    private GameObject rewardButton = null;
    private GameObject clearRecordButton = null;

    private GameObject go_Lock = null;

    private State state = State.Clear;

    [HideInInspector]
    public MapManager.MapData data = null;

    private int currentFloor = 1;

    private void Awake()
    {
        lobbyScene = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();

        sp_BG = GetComponent<UISprite>();
        lb_FloorName = transform.Find("FloorName").GetComponent<UILabel>();
        lb_currentPos = transform.Find("CurrentPosition").GetComponent<UILabel>();

        rewardButton = transform.Find("RewardButton").gameObject;
        clearRecordButton = transform.Find("ClearRecord").gameObject;

        go_Lock = transform.Find("Lock").gameObject;
    }

    public void Refresh(State _state, MapManager.MapData _data = null)
    {
        state = _state;
        data = _data;

        gameObject.SetActive(true);

        // Cleared on every call because only the Clear and Current cases write a status text;
        // Lock, End and None rows show none.
        lb_currentPos.text = string.Empty;
        // Reward info is offered for the current floor and for locked floors ahead, while the
        // clear record is offered only for the current floor.
        rewardButton.SetActive(state == State.Lock || state == State.Current);
        clearRecordButton.SetActive(state == State.Current);

        go_Lock.SetActive(state == State.Lock);

        if (data != null)
        {
            // The floor number is the map id modulo 1000, so map 1007 is titled as floor 7.
            currentFloor = data.m_iId % 1000;
            lb_FloorName.text = LanguageManager.GetInst().GetText("INFINITY_CURRENT_FLOOR", currentFloor.ToString());
        }
        else
        {
            lb_FloorName.text = string.Empty;
        }

        switch (state)
        {
            case State.Clear:
                // The text is wrapped in an NGUI colour tag, which the closing [-] ends.
                lb_currentPos.text = string.Format("[2DCD2D]{0}[-]", LanguageManager.GetInst().GetText("POLLUTION_CLEAR"));
                sp_BG.spriteName = "dungeon_clear";
                break;
            case State.Current:
                lb_currentPos.text = string.Format("[FFC300]{0}[-]", LanguageManager.GetInst().GetText("CURRENT_POSITION"));
                // Current and Lock read the theme id from data, so these states need non-null
                // data; End and None are passed without data.
                sp_BG.spriteName = string.Format("dungeon_now_{0}", data.m_iThemaId);
                break;
            case State.Lock:
                sp_BG.spriteName = string.Format("dungeon_now_{0}", data.m_iThemaId);
                break;
            case State.End:
                sp_BG.spriteName = "dungeon_continew";
                break;
            case State.None:
                // The object was activated above, so None is the only state that ends hidden.
                gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// 클릭 이벤트(층정보보기)
    /// </summary>
    public void OnClick_Reward()
    {
        SubUtill.ShowLog("저주받은 쉘터 : 보상정보 누름 - " + data.m_iId);
        lobbyScene.rewardCheckPanel.ShowInfinityReward(data.m_iId);
    }

    public void OnClick_ClearRecord()
    {
        // With no cached record of this floor the server is asked first; the panel is only shown
        // directly when this floor's record is already held.
        if (InfinityShelterManager.Instance.clearCharacterData == null || InfinityShelterManager.Instance.clearCharacterData.mapID != data.m_iId)
        {
            // The list of already shown clearer serials is sent along with the floor's map id.
            lobbyScene.m_pLobbyWebRequest.GetInfinityShelterClearCharacterInfo(data.m_iId, InfinityShelterManager.Instance.shownCharacterList);
        }
        else
        {
            lobbyScene.infinityClearUserPanel.Show();
        }
    }

    public enum State
    {
        Clear = 0,
        Current = 1,
        Lock = 2,
        End = 3,
        None = 4,
    }
}
