using UnityEngine;

// The leaderboard panel; m_strLeaderBoardId is the key of the leaderboard it shows ("LEADERBOARD_ID_...").
public class LobbyScene_TotalRankPanel : MonoBehaviour
{
	public string m_strLeaderBoardId = string.Empty;
}
