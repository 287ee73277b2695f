using UnityEngine;

// A row of the mission panel's grid: one of the player's missions and its gold reward.
public class LobbyScene_MissionContent : MonoBehaviour
{
	public MissionManager.MissionData m_pMissionData;

	public void Init(MissionManager.MissionData data)
	{
		m_pMissionData = data;
		transform.Find("Reward").GetComponent<UILabel>().text = data.m_iRewardRef.ToString();
	}
}
