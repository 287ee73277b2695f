using System;
using UnityEngine;

// The occupation (invasion) panel: the player's group and the citizens that may join it.
public class LobbyScene_OccuaptionCitizenPanel : MonoBehaviour
{
	public enum PanelState
	{
	}

	PanelState m_ePanelState;

	public void OpenPanel(PanelState state)
	{
		m_ePanelState = state;
		gameObject.SetActive(true);
		UpdateMyGroupInfo();
		UpdateCitizenList();
	}

	public PanelState GetPanelState()
	{
		return m_ePanelState;
	}

	public void UpdateCitizenList()
	{
		// The citizens that may join the occupation group: issue 8.
		throw new NotImplementedException();
	}

	public void UpdateMyGroupInfo()
	{
		// The group's members and its AP and DP: issue 8.
		throw new NotImplementedException();
	}
}
