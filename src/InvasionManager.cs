using System.Collections.Generic;

/// <summary>
/// Occupation (invasion) areas; the login reply marks the ones already taken.
/// </summary>
public class InvasionManager
{
	public class OccupationData
	{
		public int m_iId;
		public bool m_isClear;
	}

	private static InvasionManager m_pInst;

	public List<OccupationData> m_lOccupationDataList = new List<OccupationData>();

	public static InvasionManager GetInst()
	{
		if (m_pInst == null)
		{
			m_pInst = new InvasionManager();
		}
		return m_pInst;
	}

	public void Destroy()
	{
		m_pInst = null;
	}

	public OccupationData GetOccupationData(int areaId)
	{
		return m_lOccupationDataList.Find(d => d.m_iId == areaId);
	}
}
