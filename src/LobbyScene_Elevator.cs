using System.Collections.Generic;
using UnityEngine;

// The lobby elevator: carries one citizen at a time between floors, the others wait in a queue.
public class LobbyScene_Elevator : MonoBehaviour
{
	const float FLOOR_TIME = 1f;		// seconds a floor

	public List<LobbyScene_CharacterUnit> m_lElevatorWaitCitizenList = new List<LobbyScene_CharacterUnit>();
	[HideInInspector]
	public LobbyScene_CharacterUnit m_pElevatorInCitizen;
	public bool m_isElevatorMoving;
	public float m_fElevatorTimer;

	public void CallElevator(LobbyScene_CharacterUnit unit)
	{
		m_lElevatorWaitCitizenList.Add(unit);
		ElevatorLeaveNextMoveCheck();
	}

	// A unit put elsewhere leaves the queue or the car.
	public void LeaveElevator(LobbyScene_CharacterUnit unit)
	{
		m_lElevatorWaitCitizenList.Remove(unit);
		if (m_pElevatorInCitizen == unit)
		{
			m_pElevatorInCitizen = null;
			m_isElevatorMoving = false;
			m_fElevatorTimer = 0;
			ElevatorLeaveNextMoveCheck();
		}
	}

	// When the car is free, the first waiting citizen gets in and it leaves.
	public void ElevatorLeaveNextMoveCheck()
	{
		m_lElevatorWaitCitizenList.RemoveAll(unit => unit == null);
		if (m_pElevatorInCitizen != null || m_isElevatorMoving || m_lElevatorWaitCitizenList.Count == 0)
		{
			return;
		}
		m_pElevatorInCitizen = m_lElevatorWaitCitizenList[0];
		m_lElevatorWaitCitizenList.RemoveAt(0);
		m_fElevatorTimer = 0;
		m_isElevatorMoving = true;
	}

	void Update()
	{
		if (!m_isElevatorMoving)
		{
			return;
		}
		LobbyScene_CharacterUnit rider = m_pElevatorInCitizen;
		m_fElevatorTimer += Time.deltaTime;
		if (rider != null && m_fElevatorTimer < FLOOR_TIME * Mathf.Abs(rider.GetNextFloor() - rider.m_iNowFloor))
		{
			return;
		}
		m_pElevatorInCitizen = null;
		m_isElevatorMoving = false;
		m_fElevatorTimer = 0;
		if (rider != null)
		{
			rider.ElevatorArrive();
		}
		ElevatorLeaveNextMoveCheck();
	}
}
