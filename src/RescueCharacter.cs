using System;
using UnityEngine;

// A citizen found in a play stage who rides with the character until the stage is left.
public class RescueCharacter : MonoBehaviour
{
	[HideInInspector]
	public CharacterManager.TempCharacterOwn m_pTempCharacterOwn;

	public void RescueOut()
	{
		throw new NotImplementedException();
	}
}
