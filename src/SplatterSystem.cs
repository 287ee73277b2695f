using System;
using UnityEngine;

// Leaves pollution splatters on a map where a monster passes.
public class SplatterSystem
{
	private static SplatterSystem m_pInst;

	public static SplatterSystem Instance
	{
		get
		{
			if (m_pInst == null)
				m_pInst = new SplatterSystem();
			return m_pInst;
		}
	}

	public void Destroy()
	{
		m_pInst = null;
	}

	public void LeaveSplatter(SplatterData data, Vector3 position, GameObject map, int pollutionDamage)
	{
		throw new NotImplementedException();
	}
}
