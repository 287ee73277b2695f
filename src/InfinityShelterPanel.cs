/*
 * Shows the infinity tower window. A pool of seven row objects is created once, and each Refersh
 * finds the highest unlocked floor and picks a window of up to six floors starting one below it.
 * The rows are filled as cleared, current, locked, an end marker or hidden. The window also shows
 * the current floor number and the rank that InfinityShelterManager.ParseData stored. Starting an
 * exploration selects the current floor's map and opens the citizen list in tower mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InfinityShelterPanel : MonoBehaviour
{
    //현재 스테이지
    public int currentFloorID = 1001;

    private LobbyScene_Controller lobbyScene = null;

    //층 정보를 보여줄 자식
    private List<InfinityShelterContent> li_Content = new List<InfinityShelterContent>();

    private UITable tb_Content;

    private GameObject go_Content = null;

    private UILabel lb_CurrentFloor = null;
    private UILabel lb_CurrentRanking = null;

    private List<MapManager.MapData> showFloorList = new List<MapManager.MapData>();
    private List<MapManager.MapData> findList;
    /// <summary>
    /// Map id of the last entry in findList, used to place the end marker after the top floor.
    /// </summary>
    private int lastFloor = 0;

    /// <summary>
    /// Floors shown in one window; the seventh pooled row leaves room for the end marker.
    /// </summary>
    private const int MAX_FLOOR = 6;

    private void Awake()
    {
        lobbyScene = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();

        tb_Content = transform.Find("Scroll View/Table").GetComponent<UITable>();
        lb_CurrentFloor = transform.Find("BackGround/CurrentFloor").GetComponent<UILabel>();
        lb_CurrentRanking = transform.Find("BackGround/CurrentRanking").GetComponent<UILabel>();

        go_Content = Resources.Load<GameObject>("Obj/InfinityShelter/InfinityShelterContent");

        //컨텐츠 미리 생성
        for (int i = 0; i < 7; i++)
        {
            InfinityShelterContent content = Instantiate(go_Content, tb_Content.transform).GetComponent<InfinityShelterContent>();
            li_Content.Add(content);
        }

        //마지막 스테이지 구하기
        findList = MapManager.GetInst().m_lMapDataList.FindAll(r => r.m_iId >= 1000);
        // Takes the last tower map in MapManager's list order, so Awake needs at least one map
        // with id 1000 or more.
        lastFloor = findList[findList.Count - 1].m_iId;
    }

    public void Refersh()
    {
        // Starts at 1001 and only moves up, so with nothing unlocked above it the first floor is
        // current.
        currentFloorID = 1001;

        //내가 깬 스테이지 중 가장 높은 층을 찾는다.
        for (int i=0;i<MapManager.GetInst().m_lMapDataList.Count;i++)
        {
            if(MapManager.GetInst().m_lMapDataList[i].m_isLock == false)
            {
                if(currentFloorID < MapManager.GetInst().m_lMapDataList[i].m_iId)
                {
                    currentFloorID = MapManager.GetInst().m_lMapDataList[i].m_iId;
                }
            }
        }

        //층 이름에 띄울 숫자
        int showFloor = currentFloorID % 1000;

        //현재 층의 바로 아래 층부터 보여준다(눈에 보이는 첫번째 스테이지)
        int firstFloorID = currentFloorID - 1;
        // Clamps to the first tower map, so on floor 1001 the window starts at 1001 instead of
        // 1000.
        if(findList[0].m_iId > firstFloorID)
        {
            firstFloorID = findList[0].m_iId;
        }

        //보여줄 마지막 스테이지
        int lastFloorID = firstFloorID + MAX_FLOOR;

        // Example: current 1005 gives a first id of 1004 and an exclusive end of 1010, so floors
        // 1004 to 1009 fill rows 0 to 5 as one Clear, one Current and four Lock.
        showFloorList.Clear();

        //해당 범위의 층 정보를 검색
        showFloorList = findList.FindAll(r => r.m_iId >= firstFloorID && r.m_iId < lastFloorID);

        //검색된 리스트를 돌면서 층정보를 정한다.
        for (int i = 0; i < li_Content.Count; i++)
        {
            //컨텐츠 7개 중 현재 리스트 안에 있는 것들
            if (i < showFloorList.Count)
            {
                //현재 층보다 낮으면 클리어
                if (showFloorList[i].m_iId < currentFloorID)
                {
                    li_Content[i].Refresh(InfinityShelterContent.State.Clear, showFloorList[i]);
                }
                //현재층이면 Current
                else if (showFloorList[i].m_iId == currentFloorID)
                {
                    li_Content[i].Refresh(InfinityShelterContent.State.Current, showFloorList[i]);
                }
                //나머지는 잠금
                else
                {
                    li_Content[i].Refresh(InfinityShelterContent.State.Lock, showFloorList[i]);
                }
            }
            //리스트 안에 없는 컨텐츠는 끝인지 아닌지 판별
            else
            {
                //바로 앞 칸이 마지막 층이면 끝 표시
                if (li_Content[i-1].data != null && li_Content[i-1].data.m_iId == lastFloor)
                {
                    // Example: if the top floor is 1008, rows 0 to 4 hold 1004 to 1008, row 5
                    // follows 1008 and becomes End, and row 6 follows the End row, whose data is
                    // null, so it is hidden.
                    li_Content[i].Refresh(InfinityShelterContent.State.End);
                }
                //나머지는 공간을 숨김
                else
                {
                    li_Content[i].Refresh(InfinityShelterContent.State.None);
                }
            }
        }

        lb_CurrentFloor.text = LanguageManager.GetInst().GetText("INFINITY_CURRENT_FLOOR", showFloor.ToString());
        // The rank is whatever ParseData last stored, and it is 0 before any myRank has been
        // parsed.
        lb_CurrentRanking.text = LanguageManager.GetInst().GetText("INFINITY_CURRENT_RANKING", InfinityShelterManager.Instance.myInfinityRank.rank.ToString());

        // The coroutine runs on this object, so hiding the panel before the next frame stops it
        // before Reposition.
        StartCoroutine(RefreshNextFrame());
    }

    /// <summary>
    /// 테이블이 refresshnow가 되려면 한프레임 쉬어야 한다.
    /// </summary>
    /// <returns></returns>
    private IEnumerator RefreshNextFrame()
    {
        yield return null;

        tb_Content.Reposition();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        lobbyScene.m_pBlackBG.SetActive(true);

        // The ranking panel is closed whenever this window opens.
        lobbyScene.infinityPvPPanel.Hide();

        Refersh();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        lobbyScene.m_pBlackBG.SetActive(false);
    }

    public void OnClick_Close()
    {
        Hide();
    }

    public void OnClick_StartExplore()
    {
        SubUtill.ShowLog("저주받은 쉘터 : 탐험 시작!  현재 맵ID : " + currentFloorID);
        Hide();

        // The selected map is the highest unlocked floor found by the last Refersh.
        MapManager.GetInst().SetNowSelectMap(currentFloorID);
        lobbyScene.OpenCitizenListPanel(LobbyScene_CitizenListPanel.PanelState.InfinityTower, true);
    }

    public void OnClick_Ranking()
    {
        lobbyScene.infinityPvPPanel.Show();
    }
}
