using System;
using UnityEngine;

// The banish point panel: banishing citizens for points and spending them; PanelState is the page it opens on.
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
		// The page of each state and the banish point count: issue 8.
		throw new NotImplementedException();
	}

	public void OnlyClosePanel()
	{
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pBlackBG.SetActive(false);
		gameObject.SetActive(false);
	}
}
