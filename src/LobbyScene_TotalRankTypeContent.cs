/*
 * Switches the total-ranking panel to the leaderboard bound to this button's rank type when the
 * button is clicked.
 */
using UnityEngine;

public class LobbyScene_TotalRankTypeContent : MonoBehaviour {
    public enum Type
    {
        BestCreateGold      =1,
        BestBattlePoint     =2,
		Ap					=3,
		Dp					=4
    }

    public Type m_eTotalRankType;

    /// <summary>
    /// Maps the type to a leaderboard id string and requests a new board only when the panel's
    /// current m_strLeaderBoardId differs, so clicking the active tab does not reload it. An
    /// undefined enum value produces an empty id.
    /// </summary>
    private void OnClick()
    {
        string rankType = string.Empty;

        if (m_eTotalRankType.Equals(Type.BestCreateGold))
            rankType = "LEADERBOARD_ID_BEST_CREATE_GOLD";
        else if (m_eTotalRankType.Equals(Type.BestBattlePoint))
            rankType = "LEADERBOARD_ID_BEST_BATTLE_POINT";
		else if (m_eTotalRankType.Equals(Type.Ap))
			rankType = "LEADERBOARD_ID_AP";
		else if (m_eTotalRankType.Equals(Type.Dp))
			rankType = "LEADERBOARD_ID_DP";

        if( !GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pTotalRankPanel.GetComponent<LobbyScene_TotalRankPanel>().m_strLeaderBoardId.Equals(rankType) )
        {
            GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().ShowLeaderBoardRank(rankType);
        }
    }
}
