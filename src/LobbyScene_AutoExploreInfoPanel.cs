using System;
using UnityEngine;

// The panel of a running auto-explore on one theme; its per-second refresh is locked while a request is out.
public class LobbyScene_AutoExploreInfoPanel : MonoBehaviour
{
	public enum PanelState
	{
		Explore,
		List,
	}

	PanelState m_ePanelState;
	int m_iThemaId;
	bool m_isSecondUpdateLock;

	public void OpenPanel(PanelState state, int themaId)
	{
		m_ePanelState = state;
		m_iThemaId = themaId;
		gameObject.SetActive(true);
		CharacterStateUpdate();
	}

	public void SetSecondUpdateLock(bool isLock)
	{
		m_isSecondUpdateLock = isLock;
	}

	public void CharacterStateUpdate()
	{
		// The explorer's state, time and buttons on m_iThemaId, and the per-second refresh: issue 8.
		throw new NotImplementedException();
	}
}
