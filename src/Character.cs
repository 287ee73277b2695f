using System;
using UnityEngine;

// The player's citizen in the play scene.
public class Character : UnitBase
{
	public Collider2D coll_Target;	// the "Character_Target" collider that missiles and monsters aim at

	[HideInInspector]
	public CharacterManager.CharacterOwn m_pCharacterOwn;

	[HideInInspector]
	public bool m_isInvincible;

	private float m_fMaxRp;

	private float m_fRp;

	private bool m_isMoveLock;

	private BoxObj m_pNowBox;

	private BoxObj m_pNowAdBox;

	private RescueCharacter m_pNowRescueCharacter;

	public float GetMaxRp()
	{
		return m_fMaxRp;
	}

	public float GetRp()
	{
		return m_fRp;
	}

	public void SetMoveLock(bool isLock)
	{
		m_isMoveLock = isLock;
	}

	public BoxObj GetNowBox()
	{
		return m_pNowBox;
	}

	public void SetNowBox(BoxObj box)
	{
		m_pNowBox = box;
	}

	public BoxObj GetNowAdBox()
	{
		return m_pNowAdBox;
	}

	public void SetNowAdBox(BoxObj box)
	{
		m_pNowAdBox = box;
	}

	public RescueCharacter GetNowRescueCharacter()
	{
		return m_pNowRescueCharacter;
	}

	public void SetNowRescueChracter(RescueCharacter rescue)
	{
		m_pNowRescueCharacter = rescue;
	}

	// Gives every buff of the pack.
	public void GetBuffPack(int id)
	{
		int[] buffIds = BuffManager.GetInst().GetBuffPackData(id).m_aBuffIds;
		for (int i = 0; i < buffIds.Length; i++)
		{
			AddBuff(BuffManager.GetInst().GetBuffData(buffIds[i]));
		}
	}

	// Returns whether the damage was taken.
	public bool SufferHp(int damage, bool isShowMessage, bool isShake)
	{
		throw new NotImplementedException();
	}

	public void StartInvincible(float time)
	{
		throw new NotImplementedException();
	}

	public void StartRevival(float hp, float rp)
	{
		throw new NotImplementedException();
	}

	public void MoveEnd(bool isDead)
	{
		throw new NotImplementedException();
	}
}
