using System;
using UnityEngine;

// The lobby's notification badges, children "Alarm<type>"; each *Check recomputes its badge from the data.
public class LobbyScene_Alarm : MonoBehaviour
{
	// The badge of that type while it shows, else null.
	public GameObject GetAlarm(int alarmType)
	{
		Transform alarm = transform.Find("Alarm" + alarmType);
		return alarm.gameObject.activeSelf ? alarm.gameObject : null;
	}

	public void WaitCitizenCheck()
	{
		throw new NotImplementedException();
	}

	public void WaitMutationCheck()
	{
		throw new NotImplementedException();
	}

	public void ExploreWaitCharacterCheck()
	{
		throw new NotImplementedException();
	}

	public void AutoExploreCheck()
	{
		throw new NotImplementedException();
	}

	public void CompleteCreateCheck()
	{
		throw new NotImplementedException();
	}

	public void CompleteCureCheck()
	{
		throw new NotImplementedException();
	}

	public void CompleteMissionCheck()
	{
		throw new NotImplementedException();
	}

	public void NextMapUnlockCheck()
	{
		throw new NotImplementedException();
	}
}
