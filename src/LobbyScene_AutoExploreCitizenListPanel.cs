using System;
using UnityEngine;

// The citizen picker of an auto-explore, opened from map select or from a finished auto-explore.
public class LobbyScene_AutoExploreCitizenListPanel : MonoBehaviour
{
	public enum PanelState
	{
		AutoExploreMapSelect,
		AutoExploreComplete,
	}

	PanelState m_ePanelState;

	public void OpenPanel(PanelState state, bool isFirst)
	{
		m_ePanelState = state;
		gameObject.SetActive(true);
		// The citizens that may go on the auto-explore: issue 8.
		throw new NotImplementedException();
	}

	public PanelState GetPanelState()
	{
		return m_ePanelState;
	}
}
