using UnityEngine;

// The leaderboard panel; m_strLeaderBoardId is the key of the leaderboard it shows ("LEADERBOARD_ID_..."),
// its rows the top ranks (PlayerManager.m_lTopRankList) and the player's own.
public class LobbyScene_TotalRankPanel : MonoBehaviour
{
	public string m_strLeaderBoardId = string.Empty;
	public UIGrid m_pRankGrid;
	public GameObject m_pRankContent;

	public void OpenPanel(string leaderBoardId)
	{
		m_strLeaderBoardId = leaderBoardId;
		gameObject.SetActive(true);

		LobbyScene_Controller.ClearChildren(m_pRankGrid.transform);
		for (int i = 0; i < PlayerManager.GetInst().m_lTopRankList.Count; i++)
		{
			SetRank(NGUITools.AddChild(m_pRankGrid.gameObject, m_pRankContent).transform, PlayerManager.GetInst().m_lTopRankList[i]);
		}
		m_pRankGrid.Reposition();

		transform.Find("MyRank").gameObject.SetActive(PlayerManager.GetInst().m_pMyRankData != null);
		if (PlayerManager.GetInst().m_pMyRankData != null)
		{
			SetRank(transform.Find("MyRank"), PlayerManager.GetInst().m_pMyRankData);
		}
	}

	// The flag sprite is named after the nation code, as the flag list names it.
	void SetRank(Transform row, PlayerManager.TopRankData data)
	{
		row.Find("Rank").GetComponent<UILabel>().text = data.m_iRank.ToString();
		row.Find("Name").GetComponent<UILabel>().text = data.m_strNickName;
		row.Find("Value").GetComponent<UILabel>().text = data.m_iValue.ToString();
		row.Find("Flag").GetComponent<UISprite>().spriteName = data.m_iNationCode.ToString();
	}

	public void ClosePanel()
	{
		m_strLeaderBoardId = string.Empty;
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pBlackBG.SetActive(false);
		gameObject.SetActive(false);
	}
}
