using System.Collections.Generic;
using UnityEngine;

// A row of the mission panel's grid: one of the player's missions, its progress and gold reward; it is
// completed once its goal count is reached, or changed for another mission of the table that the player does not have.
public class LobbyScene_MissionContent : MonoBehaviour
{
	public MissionManager.MissionData m_pMissionData;

	public void Init(MissionManager.MissionData data)
	{
		m_pMissionData = data;
		transform.Find("Title").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("MISSION_TITLE_" + data.m_iId);
		transform.Find("Count").GetComponent<UILabel>().text = data.m_iNowCount + "/" + data.m_iGoalCount;
		transform.Find("CompleteBtn").gameObject.SetActive(data.m_iNowCount >= data.m_iGoalCount);
		transform.Find("Reward").GetComponent<UILabel>().text = data.m_iRewardRef.ToString();
		transform.Find("ChangeBtn/Free").gameObject.SetActive(IsFreeChange());
	}

	// One change a day is free.
	bool IsFreeChange()
	{
		return SubUtill.GetServerTime() - MissionManager.GetInst().m_iLastFreeMissionChangeTs >= 86400;
	}

	int GetOpenId()
	{
		List<MissionManager.MissionData> list = MissionManager.GetInst().m_lMissionDataList.FindAll(d => !PlayerManager.GetInst().m_pMissionList.Contains(d));
		return list.Count == 0 ? m_pMissionData.m_iId : list[Random.Range(0, list.Count)].m_iId;
	}

	public void CompleteBtn()
	{
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pLobbyWebRequest.MissionComplete(m_pMissionData.m_iId, GetOpenId());
	}

	public void ChangeBtn()
	{
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pLobbyWebRequest.MissionChange(m_pMissionData.m_iId, GetOpenId(), IsFreeChange());
	}
}
