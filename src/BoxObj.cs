using System;
using UnityEngine;

// Item or ad box in a play stage; the character opens it by standing on it.
public class BoxObj : MonoBehaviour
{
	[HideInInspector]
	public int m_iAdBuffPackId;	// buff pack given for watching the ad (ad boxes)

	public void CloseBox()
	{
		throw new NotImplementedException();
	}
}
