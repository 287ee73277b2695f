/*
 * Holds the help pages and guide steps that GlobalManager.LoadTables assigns. Both lookups scan
 * their list and return the first row with the given id, or null when none matches.
 */
using System.Collections.Generic;

/// <summary>
/// Help pages and guide-mission steps, in table order.
/// </summary>
public class GuideManager
{
	public class GuideData
	{
		public int m_iId;
		public string m_strImgName;
	}

	public class GuideStepData
	{
		public int m_iId;
		public int m_iRewardType;
		public int m_iRewardValue;
	}

	private static GuideManager m_pInst;

	/// <summary>
	/// Empty until LoadTables replaces it with the Guide table.
	/// </summary>
	public List<GuideData> m_lGuideList = new List<GuideData>();
	public List<GuideStepData> m_lGuideStep = new List<GuideStepData>();

	public static GuideManager GetInst()
	{
		if (m_pInst == null)
		{
			m_pInst = new GuideManager();
		}
		return m_pInst;
	}

	public void Destroy()
	{
		m_pInst = null;
	}

	public GuideData GetGuideData(int id)
	{
		return m_lGuideList.Find(d => d.m_iId == id);
	}

	public GuideStepData GetGuideStepData(int id)
	{
		return m_lGuideStep.Find(d => d.m_iId == id);
	}
}
