using System.Collections.Generic;
using ChemiJson;

/// <summary>
/// Buff table, buff packs, and the prepare buffs (consumables taken into an explore) with the
/// player's stock of each.
/// </summary>
public class BuffManager
{
	public enum Type
	{
		HpPlus = 1,
		RpPlus,
		AttackUp,
		AttackSpeed,
		SpeedDown,
		Poison,
		Knockback,
		ExplosionRange,
		DamageReflection,
		MissilePlusCnt,
		MissileMoveType,
		MissileBuffType,
	}

	public class buffData
	{
		public int m_iId;
		public Type m_eType;
		public float m_fValue;
		public bool m_isDebuff;
		public bool m_isValueAccrue;
		public int m_iConsumeType;			// 1 instant
		public int m_iConsumeValue;			// seconds it lasts; 0 no limit
		public int m_iConsumeAccrueType;	// on a repeat: 2 adds the time, 3 keeps the first
		public int m_iConditionValue;		// 0 applies always
		public string m_strResName;
	}

	public class BuffSetData
	{
		public int m_iId;
		public int[] m_aBuffIds;
	}

	public class PrepareBuffData
	{
		public int m_iId;
		public int m_iCount;
	}

	private static BuffManager m_pInst;

	public List<buffData> m_lBuffDataList = new List<buffData>();
	public List<BuffSetData> m_lBuffSetDataList = new List<BuffSetData>();
	public List<PrepareBuffData> m_lPrepareBuffDataList = new List<PrepareBuffData>();
	public List<int> m_lSelectPrepareBuffIds = new List<int>();

	public static BuffManager GetInst()
	{
		if (m_pInst == null)
		{
			m_pInst = new BuffManager();
		}
		return m_pInst;
	}

	public void Destroy()
	{
		m_pInst = null;
	}

	public buffData GetBuffData(int id)
	{
		return m_lBuffDataList.Find(d => d.m_iId == id);
	}

	public BuffSetData GetBuffPackData(int packId)
	{
		return m_lBuffSetDataList.Find(d => d.m_iId == packId);
	}

	public PrepareBuffData GetPrepareBuffData(int buffId)
	{
		return m_lPrepareBuffDataList.Find(d => d.m_iId == buffId);
	}

	public void AddPrepareBuff(int id, int count)
	{
		GetPrepareBuffData(id).m_iCount += count;
	}

	/// <summary>
	/// Sets the stock from {"&lt;prepare buff id&gt;": count, ...}; ids not named have none.
	/// </summary>
	public void ParsePrepareBuff(JsonObjectCollection jsonObjectCollection)
	{
		foreach (PrepareBuffData prepareBuffData in m_lPrepareBuffDataList)
		{
			prepareBuffData.m_iCount = 0;
		}
		foreach (JsonObject count in jsonObjectCollection)
		{
			GetPrepareBuffData(int.Parse(count.GetName())).m_iCount = int.Parse(count.GetValue().ToString());
		}
	}
}
