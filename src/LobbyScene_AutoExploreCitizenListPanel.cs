using UnityEngine;

// The citizen picker of an auto-explore (a UIReuseGrid of LobbyScene_CitizenListContent), opened from map select or from a finished auto-explore.
public class LobbyScene_AutoExploreCitizenListPanel : MonoBehaviour
{
	public enum PanelState
	{
		AutoExploreMapSelect,
		AutoExploreComplete,
	}

	public UIReuseGrid m_pReuseGrid;

	PanelState m_ePanelState;

	// The citizens that are home.
	public void OpenPanel(PanelState state, bool isFirst)
	{
		m_ePanelState = state;
		gameObject.SetActive(true);
		transform.Find("Thema").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("MAP_THEMA_NAME_" + MapManager.GetInst().GetNowSelectThema().m_iId);

		LobbyScene_CitizenListContent.SetGrid(m_pReuseGrid, PlayerManager.GetInst().m_lCharacterList.FindAll(LobbyScene_CitizenListContent.IsHome));

		if (isFirst)
		{
			m_pReuseGrid.transform.parent.GetComponent<UIScrollView>().SetDragAmount(0.0f, 0.0f, false);
		}
	}

	public PanelState GetPanelState()
	{
		return m_ePanelState;
	}

	public void ClosePanel()
	{
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pBlackBG.SetActive(false);
		gameObject.SetActive(false);
	}
}
