using System;
using System.Collections.Generic;
using UnityEngine;

// The lobby elevator: carries one citizen at a time between floors, the others wait in a queue.
public class LobbyScene_Elevator : MonoBehaviour
{
	public List<LobbyScene_CharacterUnit> m_lElevatorWaitCitizenList = new List<LobbyScene_CharacterUnit>();
	[HideInInspector]
	public LobbyScene_CharacterUnit m_pElevatorInCitizen;
	public bool m_isElevatorMoving;
	public float m_fElevatorTimer;

	// After the rider leaves, takes the next waiting citizen if there is one.
	public void ElevatorLeaveNextMoveCheck()
	{
		throw new NotImplementedException();
	}
}
