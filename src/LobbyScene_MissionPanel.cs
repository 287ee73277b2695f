/*
 * Shows a mission list or a guide-step list inside one panel, switched by two toggles. OpenPanel
 * finds the lobby controller, hides both sections, and either updates the chosen section directly
 * or turns its toggle on. The toggle handlers rebuild a section only when their toggle turns on.
 * ClosePanel relies on the controller reference that OpenPanel stores, so OpenPanel must run
 * first.
 */
using UnityEngine;

public class LobbyScene_MissionPanel : MonoBehaviour
{
    public GameObject m_pMissionGrid;
    public UIGrid m_pGuideMissionGrid;
    public GameObject m_pGuideMissionContent;
    LobbyScene_Controller m_pLobbyScene;

    public void OpenPanel(bool isMission)
    {
        m_pLobbyScene = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
        gameObject.SetActive(true);
        transform.Find("GuideMission").gameObject.SetActive(false);
        transform.Find("MissionGrid").gameObject.SetActive(false);
        if (isMission)
        {
            // If the toggle is already on, setting it true again would not change it, so the
            // update is called directly. Otherwise the update is left to whatever turning the
            // toggle on triggers.
            if(transform.Find("ShowGrid/MissionBtn").GetComponent<UIToggle>().value == true)
            {
                MissionUpdate();
            }
            else
                transform.Find("ShowGrid/MissionBtn").GetComponent<UIToggle>().value = true;
        }
        else
        {
            if (transform.Find("ShowGrid/GuideBtn").GetComponent<UIToggle>().value == true)
            {
                GuideUpdate();
            }
            else
                transform.Find("ShowGrid/GuideBtn").GetComponent<UIToggle>().value = true;
        }
    }

    /// <summary>
    /// Fills the existing mission slots in order. Mission i goes into child i, so m_pMissionList
    /// needs at least as many entries as the grid has children.
    /// </summary>
    public void MissionUpdate()
    {
        transform.Find("GuideMission").gameObject.SetActive(false);
        transform.Find("MissionGrid").gameObject.SetActive(true);
        for (int i = 0; i < m_pMissionGrid.transform.childCount; i++)
        {
            m_pMissionGrid.transform.GetChild(i).GetComponent<LobbyScene_MissionContent>().Init(PlayerManager.GetInst().m_pMissionList[i]);
        }
        // Each call advances the tutorial while it is enabled, including calls from OpenPanel and
        // from the toggle.
        if (TutorialManager.Instance.isEnable)
        {
            TutorialManager.Instance.NextStep();
        }
    }

    /// <summary>
    /// Rebuilds the guide list with the player's current step first, then later steps, then earlier
    /// steps, each in list order. For example, step 3 of ids 1 to 5 shows 3, 4, 5, 1, 2.
    /// </summary>
    public void GuideUpdate()
    {
        transform.Find("GuideMission").gameObject.SetActive(true);
        transform.Find("MissionGrid").gameObject.SetActive(false);
        for (int i = 0, iTotal = m_pGuideMissionGrid.transform.childCount; i < iTotal; i++)
        {
            Transform delTransform = m_pGuideMissionGrid.transform.GetChild(0);
            DestroyImmediate(delTransform.gameObject);
        }
        
        // The break keeps only the first entry whose id equals the current step, even if ids
        // repeat.
        for (int i = 0; i < GuideManager.GetInst().m_lGuideStep.Count; i++)
        {
            if (GuideManager.GetInst().m_lGuideStep[i].m_iId == PlayerManager.GetInst().m_iGuideStep)
            {
                GameObject content = NGUITools.AddChild(m_pGuideMissionGrid.gameObject, m_pGuideMissionContent);
                content.GetComponent<LobbyScene_GuideMissionContent>().Init(GuideManager.GetInst().m_lGuideStep[i]);
                break;
            }
        }

        for (int i = 0; i < GuideManager.GetInst().m_lGuideStep.Count; i++)
        {
            if (GuideManager.GetInst().m_lGuideStep[i].m_iId > PlayerManager.GetInst().m_iGuideStep)
            {
                GameObject content = NGUITools.AddChild(m_pGuideMissionGrid.gameObject, m_pGuideMissionContent);
                content.GetComponent<LobbyScene_GuideMissionContent>().Init(GuideManager.GetInst().m_lGuideStep[i]);
            }
        }

        for (int i = 0; i < GuideManager.GetInst().m_lGuideStep.Count; i++)
        {
            if (GuideManager.GetInst().m_lGuideStep[i].m_iId < PlayerManager.GetInst().m_iGuideStep)
            {
                GameObject content = NGUITools.AddChild(m_pGuideMissionGrid.gameObject, m_pGuideMissionContent);
                content.GetComponent<LobbyScene_GuideMissionContent>().Init(GuideManager.GetInst().m_lGuideStep[i]);
            }
        }

        m_pGuideMissionGrid.Reposition();
    }

    /// <summary>
    /// Uses the controller reference stored by OpenPanel to hide the shared black background, then
    /// only deactivates the panel so it can be reopened.
    /// </summary>
    public void ClosePanel()
    {
        m_pLobbyScene.m_pBlackBG.SetActive(false);
        gameObject.SetActive(false);
    }

    public void SelectMissionToggle()
    {
        UIToggle curToggle = UIToggle.current;
        if (curToggle.value)
        {
            MissionUpdate();
        }
    }
    public void SelectGuideToggle()
    {
        UIToggle curToggle = UIToggle.current;
        if (curToggle.value)
        {
            GuideUpdate();
        }
    }
}
