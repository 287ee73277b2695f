using UnityEngine;

// The lobby's notification badges, one child each; each *Check shows or hides its badge from the data.
public class LobbyScene_Alarm : MonoBehaviour
{
	// The badges by alarm type (GetAlarm's number).
	static readonly string[] ALARM_NAMES = { "", "WaitCitizen", "CompleteCreate", "CompleteMission", "ExploreWait", "WaitMutation", "CompleteCure", "NextMapUnlock", "AutoExplore" };

	void Awake()
	{
		for (int i = 1; i < ALARM_NAMES.Length; i++)
		{
			transform.Find(ALARM_NAMES[i]).gameObject.SetActive(false);
		}
	}

	// The badge of that type while it shows, else null.
	public GameObject GetAlarm(int alarmType)
	{
		GameObject alarm = transform.Find(ALARM_NAMES[alarmType]).gameObject;
		return alarm.activeSelf ? alarm : null;
	}

	void SetAlarm(int alarmType, bool isOn)
	{
		transform.Find(ALARM_NAMES[alarmType]).gameObject.SetActive(isOn);
	}

	// Citizens waiting outside to come in.
	public void WaitCitizenCheck()
	{
		SetAlarm(1, PlayerManager.GetInst().m_lWaitCharacterList.Exists(c => c.m_pData.m_iGrade == 2));
	}

	// A production round's gold waits.
	public void CompleteCreateCheck()
	{
		SetAlarm(2, RoomManager.GetInst().IsCreateGoldTime());
	}

	// The gold badge touched: the production rooms' gold, once the round is over.
	public void CompleteCreateBtn()
	{
		if (RoomManager.GetInst().IsCreateGoldTime())
			GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pLobbyWebRequest.CreateGold();
	}

	// A mission done (its goal count reached): the reward waits.
	public void CompleteMissionCheck()
	{
		SetAlarm(3, PlayerManager.GetInst().m_pMissionList.Exists(m => m.m_iNowCount >= m.m_iGoalCount));
	}

	// Explorers back, waiting to report.
	public void ExploreWaitCharacterCheck()
	{
		SetAlarm(4, PlayerManager.GetInst().m_lExploreWaitList.Count != 0);
	}

	// Rescued mutants waiting for the cure room.
	public void WaitMutationCheck()
	{
		SetAlarm(5, PlayerManager.GetInst().m_lWaitCharacterList.Exists(c => c.m_pData.m_iGrade == 1));
	}

	// A mutant in the cure room whose cure step is over.
	public void CompleteCureCheck()
	{
		bool isCure = false;
		foreach (RoomManager.RoomFloorData floorData in RoomManager.GetInst().m_lRoomFloorData)
		{
			if (floorData.m_isLock || RoomManager.GetInst().GetRoomData(floorData.m_iShelterRoomId).m_iType != 3)
			{
				continue;
			}
			foreach (CharacterManager.CharacterOwn mutant in floorData.m_dWorkSlotList.Values)
			{
				if (mutant != null && (CharacterManager.GetInst().GetIsCureComplete(mutant) || CharacterManager.GetInst().GetIsCure(mutant)))
				{
					isCure = true;
				}
			}
		}
		SetAlarm(6, isCure);
	}

	// A locked map whose unlock condition is met and whose price the player has.
	public void NextMapUnlockCheck()
	{
		SetAlarm(7, MapManager.GetInst().m_lMapDataList.Exists(m => m.m_isLock && MapManager.GetInst().IsUnlockConditionCheck(m) && PlayerManager.GetInst().GetGold() >= m.m_iUnlockGold));
	}

	// Citizens out on auto explore.
	public void AutoExploreCheck()
	{
		SetAlarm(8, MapManager.GetInst().m_lAutoExploreInfoList.Count != 0);
	}
}
