using UnityEngine;

// The banish point panel: the points banishing has given and the box they buy; PanelState is where it was
// opened from (its menu, or a banish from the inside list, the waiting list or a cured citizen's info), and
// closing goes back there.
public class LobbyScene_BanishPointPanel : MonoBehaviour
{
	public enum PanelState
	{
		Menu,
		InsideCitizenList,
		waitCitizenList,
		ChangeCitizenInfo,
	}

	PanelState m_ePanelState;

	public void OpenPanel(PanelState state)
	{
		m_ePanelState = state;
		gameObject.SetActive(true);
		transform.Find("Point").GetComponent<UILabel>().text = PlayerManager.GetInst().GetBanishPoint().ToString();
		transform.Find("Menu").gameObject.SetActive(state == PanelState.Menu);
	}

	public void OnlyClosePanel()
	{
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pBlackBG.SetActive(false);
		gameObject.SetActive(false);
	}

	public void ClosePanel()
	{
		OnlyClosePanel();
		LobbyScene_Controller lobby = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
		if (m_ePanelState == PanelState.InsideCitizenList)
		{
			lobby.OpenCitizenListPanel(LobbyScene_CitizenListPanel.PanelState.AllShow, false);
		}
		else if (m_ePanelState == PanelState.waitCitizenList && PlayerManager.GetInst().m_lWaitCharacterList.Exists(c => c.m_pData.m_iGrade == 2))
		{
			lobby.OpenCitizenListPanel(LobbyScene_CitizenListPanel.PanelState.InComeWait, false);
		}
	}

	// The menu's lists to banish from: the shelter's citizens, or those waiting outside.
	public void InsideCitizenBtn()
	{
		OnlyClosePanel();
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().OpenCitizenListPanel(LobbyScene_CitizenListPanel.PanelState.AllShow, true);
	}

	public void WaitCitizenBtn()
	{
		OnlyClosePanel();
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().OpenCitizenListPanel(LobbyScene_CitizenListPanel.PanelState.InComeWait, true);
	}

	public void GachaBtn()
	{
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pLobbyWebRequest.BanishPointGacha();
	}
}
