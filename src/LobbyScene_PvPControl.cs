using System;
using UnityEngine;
using ChemiJson;

// The lobby's PvP part, on "PvPController": the PvP panel, its season reward panel and matching.
public class LobbyScene_PvPControl : MonoBehaviour
{
	public GameObject m_pPvPPanel;
	public GameObject m_pPvPRewardPanel;

	public void OpenPvPPanel()
	{
		m_pPvPPanel.SetActive(true);
	}

	public void ClosePvPPanel()
	{
		m_pPvPPanel.SetActive(false);
	}

	public void OpenPvPRewardPanel()
	{
		m_pPvPRewardPanel.SetActive(true);
	}

	// A watched ad pays for the match.
	public void MatchCallBack()
	{
		PvPManager.GetInst().isAdPVP = true;
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pLobbyWebRequest.PvPMatching();
	}

	// Plays back a battle sent as a post message.
	public void PvPReplayByPostMsg(JsonObjectCollection pRef)
	{
		throw new NotImplementedException();
	}
}
