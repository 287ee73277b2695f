using UnityEngine;

/// <summary>
/// A buff running on a unit: its table row, the value in force and the time left.
/// </summary>
public class Buff
{
	public BuffManager.buffData m_pBuffData;
	public UnitBase m_pUnitBase;
	public GameObject m_pBuffUiObj;
	public float m_fValue;
	public int m_iConsumeValue;			// whole seconds left; 0 no limit
	public float m_fNowConsumeValue;	// time to the next one-second tick; 0 ticks at once
	public bool m_isActive;
	public bool m_isLock;
	public bool m_isEnd;

	// A buff without a condition always matches; one with a condition only that condition.
	public bool ConditionCheck(int conditionValue)
	{
		return m_pBuffData.m_iConditionValue == 0 || m_pBuffData.m_iConditionValue == conditionValue;
	}

	/// <summary>
	/// Counts the time down in one-second ticks; poison takes m_fValue hp from the unit each tick.
	/// Without a time limit an instant buff (consume type 1) ends after its first update and any
	/// other buff lasts.
	/// </summary>
	public void UpdateBuff(float deltaTime)
	{
		m_isActive = true;
		if (m_iConsumeValue == 0)
		{
			m_isEnd = m_pBuffData.m_iConsumeType == 1;
			return;
		}

		m_fNowConsumeValue -= deltaTime;
		if (m_fNowConsumeValue > 0f)
		{
			return;
		}
		m_fNowConsumeValue += 1f;

		if (m_pBuffData.m_eType == BuffManager.Type.Poison && m_pUnitBase != null)
		{
			m_pUnitBase.SetHp(m_pUnitBase.GetHp() - m_fValue);
		}

		m_iConsumeValue--;
		if (m_iConsumeValue <= 0)
		{
			m_isEnd = true;
		}
	}
}
