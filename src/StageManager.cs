using System.Collections.Generic;

/// <summary>
/// Stage table: the drop and spawn rate matrices of each explore stage.
/// </summary>
public class StageManager
{
	// Explore play type kept in MapManager.selectPlayType.
	public enum StartType
	{
		FAST = 3,
	}

	public class StageData
	{
		public int m_iId;
		public int[,] m_aMonsterSetRate;
		public int[,] m_aMonsterItemSetRate;
		public int[,] m_aMonsterItemCntRate;
		public int[,] m_aBoxItemSetRate;
	}

	private static StageManager m_pInst;

	public List<StageData> m_lStageDataList = new List<StageData>();

	public static StageManager GetInst()
	{
		if (m_pInst == null)
		{
			m_pInst = new StageManager();
		}
		return m_pInst;
	}

	public void Destroy()
	{
		m_pInst = null;
	}

	public StageData GetStageById(int id)
	{
		return m_lStageDataList.Find(d => d.m_iId == id);
	}
}
