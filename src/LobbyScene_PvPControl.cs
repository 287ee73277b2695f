using UnityEngine;
using ChemiJson;

// The lobby's PvP part, on "PvPController": the PvP panel, its season reward panel, matching and raid results.
public class LobbyScene_PvPControl : MonoBehaviour
{
	public GameObject m_pPvPPanel;
	public GameObject m_pPvPRewardPanel;
	public GameObject m_pPvPResultPanel;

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

	// Plays back a raid on the player's shelter sent as a post: who raided, and what it cost or won (bp, gold).
	public void PvPReplayByPostMsg(JsonObjectCollection pRef)
	{
		PvPManager.GetInst().ParsePvPBattleEnd(pRef, false);
		PvPManager.GetInst().m_strStrikerName = pRef["strikerName"].GetValue().ToString();
		m_pPvPResultPanel.SetActive(true);
		Transform panel = m_pPvPResultPanel.transform;
		panel.Find("Result").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText(PvPManager.GetInst().m_isWin ? "PVP_RESULT_SUCCESS" : "PVP_RESULT_FAIL", PvPManager.GetInst().m_strStrikerName);
		panel.Find("BP").GetComponent<UILabel>().text = PvPManager.GetInst().m_isResultDeltaBP ? PvPManager.GetInst().m_iResultDeltaBP.ToString() : string.Empty;
		panel.Find("Gold").GetComponent<UILabel>().text = PvPManager.GetInst().m_isRewardGold.ToString();
	}

	public void ClosePvPResultPanel()
	{
		m_pPvPResultPanel.SetActive(false);
	}
}
