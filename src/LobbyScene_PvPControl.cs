using System.Collections.Generic;
using UnityEngine;
using ChemiJson;

// The lobby's PvP part, on "PvPController": the PvP panel, its season reward panel, matching and raid results.
public class LobbyScene_PvPControl : MonoBehaviour
{
	public GameObject m_pPvPPanel;
	public GameObject m_pPvPRewardPanel;
	public GameObject m_pPvPResultPanel;

	// The season: its top 5, the player's rank and the time left.
	public void OpenPvPPanel()
	{
		m_pPvPPanel.SetActive(true);
		Transform panel = m_pPvPPanel.transform;
		List<PvPManager.RankData> lTop5 = PvPManager.GetInst().m_lNowSeasonTop5RankList;
		for (int i = 0; i < 5; i++)
		{
			Transform row = panel.Find("Top5/Rank" + (i + 1));
			row.gameObject.SetActive(i < lTop5.Count);
			if (i < lTop5.Count)
				SetRank(row, lTop5[i]);
		}

		PvPManager.RankData pMyRank = PvPManager.GetInst().m_pNowSeasonMyRank;
		panel.Find("MyRank").gameObject.SetActive(pMyRank != null);
		if (pMyRank != null)
			SetRank(panel.Find("MyRank"), pMyRank);

		panel.Find("EndTime").GetComponent<UILabel>().text = SubUtill.GetStringTimeBySecond(PvPManager.GetInst().m_iNowSeasonEndTs - SubUtill.GetServerTime());
	}

	// One ranking row; the country code is the flag's sprite name.
	void SetRank(Transform row, PvPManager.RankData pData)
	{
		row.Find("Rank").GetComponent<UILabel>().text = pData.m_iRank.ToString();
		row.Find("Name").GetComponent<UILabel>().text = pData.m_strName;
		row.Find("Nation").GetComponent<UISprite>().spriteName = pData.m_iNationCode.ToString();
		row.Find("BP").GetComponent<UILabel>().text = pData.m_iBp.ToString();
	}

	public void ClosePvPPanel()
	{
		m_pPvPPanel.SetActive(false);
	}

	// The last season: its rank, BP and the reward of that rank ({type, refId, count} rows).
	public void OpenPvPRewardPanel()
	{
		m_pPvPRewardPanel.SetActive(true);
		Transform panel = m_pPvPRewardPanel.transform;
		PvPManager.PrevSeasonRankData pPrev = PvPManager.GetInst().m_pPrevSeasonRankData;
		panel.Find("Rank").GetComponent<UILabel>().text = pPrev.m_iRank.ToString();
		panel.Find("BP").GetComponent<UILabel>().text = pPrev.m_iBp.ToString();

		int[,] aRewards = RewardManager.GetInst().GetPvPRewardData(pPrev.m_iRank).m_aRewards;
		for (int i = 0; i < aRewards.GetLength(0); i++)
		{
			Transform reward = panel.Find("Reward" + (i + 1));
			PublicFunction.IconSetting(aRewards[i, 0], aRewards[i, 1], aRewards[i, 2], reward.GetComponent<UISprite>(), reward.Find("Img").GetComponent<UISprite>(), reward.Find("Count").GetComponent<UILabel>());
		}
	}

	// The season's panel follows the last season's reward.
	public void ClosePvPRewardPanel()
	{
		m_pPvPRewardPanel.SetActive(false);
		OpenPvPPanel();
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
		panel.Find("Gold").GetComponent<UILabel>().text = PvPManager.GetInst().m_iRewardGold.ToString();
	}

	public void ClosePvPResultPanel()
	{
		m_pPvPResultPanel.SetActive(false);
	}
}
