/*
 * Shows one guide's title, image, summary and explanation, looking up the localized texts by the
 * guide id. It lays out the explanation under the summary, refits the background collider for
 * scrolling, and on close reopens the panel given by m_ePanelState.
 */
using UnityEngine;

public class LobbyScene_GuidePanel : MonoBehaviour 
{
    public enum PanelState
    {
        CitizenInfo,
        OccupationList,
        OccupationCitizenList,
        GuideList,
        Protect,
		WorkShop,
    }
    //-------------------------------------------------------------------------------------------------------------------
    // Module Variabl
    //-------------------------------------------------------------------------------------------------------------------
    public UIScrollBar m_pScrollBar;
    public UIGrid m_pGuideGrid;
    public GameObject m_pGuideBack;
    /// <summary>
    /// Public and set on each open. ClosePanel has no branch for Protect, so closing from that
    /// state only hides the panel.
    /// </summary>
    public PanelState m_ePanelState;
    public void OpenPanel(GuideManager.GuideData data, PanelState state)
    {

        gameObject.SetActive(true);
        m_ePanelState = state;
        // Text keys are built as a prefix plus data.m_iId; for example, id 7 reads
        // "GUIDE_TITLE_7".
        transform.Find("Title").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("GUIDE_TITLE_" + data.m_iId);
        m_pGuideGrid.transform.Find("GuideInfo/Sprite").GetComponent<UISprite>().spriteName = data.m_strImgName;
        m_pGuideGrid.transform.Find("GuideInfo/Summary").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("GUIDE_SUMMARY_" + data.m_iId);
        m_pGuideGrid.transform.Find("GuideInfo/Explain").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("GUIDE_EXPLAIN_" + data.m_iId);

        Vector2 sumPos = m_pGuideGrid.transform.Find("GuideInfo/Summary").localPosition;
        Vector2 exPos = m_pGuideGrid.transform.Find("GuideInfo/Explain").localPosition;
        // Places the explanation 50 units below the bottom of the summary. For example, a summary
        // at y -100 with height 120 puts the explanation at y -270. The z coordinate becomes 0.
        m_pGuideGrid.transform.Find("GuideInfo/Explain").localPosition = new Vector3(exPos.x,sumPos.y - m_pGuideGrid.transform.Find("GuideInfo/Summary").GetComponent<UILabel>().height - 50);


        // The collider is first fitted to the widget, then centred at x 0 and set to a width of
        // 590. Its height and vertical centre are kept, so it still spans the resized content.
        NGUITools.UpdateWidgetCollider(m_pGuideBack);
        Vector2 center = m_pGuideBack.GetComponent<BoxCollider>().center;
        Vector2 size = m_pGuideBack.GetComponent<BoxCollider>().size;
        m_pGuideBack.GetComponent<BoxCollider>().center = new Vector3(0,center.y,0);
        m_pGuideBack.GetComponent<BoxCollider>().size = new Vector3(590, size.y, 0);

        m_pGuideGrid.transform.parent.GetComponent<UIScrollView>().SetDragAmount(0.0f, 0.0f, false);
    }

    public void ClosePanel()
    {
        LobbyScene_Controller pSceneController = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
        pSceneController.m_pBlackBG.SetActive(false);
        gameObject.SetActive(false);


        // Returning to the guide list passes the list's own saved state, so the list still knows
        // which panel opened it.
        if (m_ePanelState == PanelState.GuideList)
        {
            pSceneController.OpenGuideListPanel(pSceneController.m_pGuideListPanel.GetComponent<LobbyScene_GuideListPanel>().GetPanelState());
        }
        else if (m_ePanelState == PanelState.CitizenInfo)
        {
            pSceneController.OpenCitizenInfoPanel(pSceneController.m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>().GetPanelState());
        }
        else if (m_ePanelState == PanelState.OccupationCitizenList)
        {
            pSceneController.OpenOccuatpionCitizenListPanel(pSceneController.m_pOccupationCitizenListPanel.GetComponent<LobbyScene_OccuaptionCitizenPanel>().GetPanelState());
        }
        else if (m_ePanelState == PanelState.OccupationList)
        {
            pSceneController.OpenOccupationPanel();
        }
		else if (m_ePanelState == PanelState.WorkShop)
		{
			pSceneController.OpenWorkshopPanel();
		}
    }


}
