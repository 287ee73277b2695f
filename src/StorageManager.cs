using System.Collections.Generic;
using ChemiJson;

/// <summary>
/// The mailbox: entries from the server and the ids the player deleted locally.
/// </summary>
public class StorageManager
{
	// 4 and 5 are the storage types the post/reward request names for daily rewards and payments.
	public enum StorageType
	{
		Message = 1,
		PvPResult = 2,
		DailyReward = 4,
		ItemReward = 5,
	}

	public class StorageData
	{
		public int m_iId;
		public int m_iStorageType;
		public string m_strSendUserName;
		public string m_strMemo;
		public JsonObjectCollection m_jRef;
		public JsonObjectCollection m_jReward;
	}

	private static StorageManager m_pInst;

	public int m_iOldStorageCount = 0;
	public List<StorageData> m_lStorageDataList = new List<StorageData>();
	public List<int> m_lDeleteStorageIdList = new List<int>();

	public static StorageManager GetInst()
	{
		if (m_pInst == null)
		{
			m_pInst = new StorageManager();
		}
		return m_pInst;
	}

	public void Destroy()
	{
		m_pInst = null;
	}
}
