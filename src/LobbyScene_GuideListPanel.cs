/*
 * Lists every guide from GuideManager in a scrolling grid and remembers which panel opened the
 * list. ClosePanel uses that state to reopen the previous panel. GetPanelState lets the
 * single-guide panel in LobbyScene_GuidePanel.cs return here and keep this origin.
 */
using UnityEngine;

public class LobbyScene_GuideListPanel : MonoBehaviour 
{
    public enum PanelState
    {
        Option,
        CitizenInfo,
        RoomList,
        UnlockRoom,
        MapSelect,
        PvP,
    }
    //-------------------------------------------------------------------------------------------------------------------
    // Module Variabl
    //-------------------------------------------------------------------------------------------------------------------
    public UIGrid m_pGrid;
    public GameObject m_pGuideListContent;
    private PanelState m_ePanelState;

    public void OpenPanel(PanelState state)
    {
        gameObject.SetActive(true);

        m_ePanelState = state;
        // The child count is read once. DestroyImmediate shifts the next child to index 0, so
        // deleting index 0 repeatedly clears the grid.
        for (int i = 0, max = m_pGrid.transform.childCount; i < max; i++)
        {
            Transform temp = m_pGrid.transform.GetChild(0);
            DestroyImmediate(temp.gameObject);
        }

        for(int i = 0; i < GuideManager.GetInst().m_lGuideList.Count; i++)
        {
            GameObject temp = NGUITools.AddChild(m_pGrid.gameObject, m_pGuideListContent);
            temp.GetComponent<LobbyScene_GuideListContent>().Init(GuideManager.GetInst().m_lGuideList[i]);
        }
        // Reposition lays out the new children, then the scroll view is reset to the top.
        m_pGrid.GetComponent<UIGrid>().Reposition();

        m_pGrid.transform.parent.GetComponent<UIScrollView>().SetDragAmount(0.0f, 0.0f, false);
    }

    /// <summary>
    /// Hides this panel and reopens the panel recorded in m_ePanelState. The citizen-info and room
    /// panels are reopened with the state each of them still holds.
    /// </summary>
    public void ClosePanel()
    {
        LobbyScene_Controller pSceneController = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
        pSceneController.m_pBlackBG.SetActive(false);
        gameObject.SetActive(false);


        if (m_ePanelState == PanelState.Option)
        {
            pSceneController.OpenSettingPanel();
        }
        else if (m_ePanelState == PanelState.CitizenInfo)
        {
            pSceneController.OpenCitizenInfoPanel(pSceneController.m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>().GetPanelState());
        }
        else if (m_ePanelState == PanelState.RoomList)
        {
            pSceneController.OpenRoomPanel(pSceneController.m_pRoomPanel.GetComponent<LobbyScene_RoomPanel>().GetPanelState());
        }
        else if (m_ePanelState == PanelState.UnlockRoom)
        {
            pSceneController.OpenUnLockRoomPanel();
        }
        else if (m_ePanelState == PanelState.MapSelect)
        {
            pSceneController.OpenMapSelectPanel();
        }
        else if (m_ePanelState == PanelState.PvP)
        {
            pSceneController.m_pLobbyPvP.OpenPvPPanel();

        }
    }


    /// <summary>
    /// Read by LobbyScene_GuidePanel.ClosePanel, so the list reopened after viewing one guide still
    /// returns to its first origin.
    /// </summary>
    public PanelState GetPanelState()
    {
        return m_ePanelState;
    }



     
}
