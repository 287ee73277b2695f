/*
 * Holds the market's sale rows in one shared instance and finds a row either by its numeric id or
 * by its store product name, returning null when no row matches.
 */
using System.Collections.Generic;

/// <summary>
/// Market sale table; m_lRenewMarketSaleData is the list the market panel rebuilds for its tab.
/// </summary>
public class MarketManager
{
	public class MarketSaleData
	{
		public int m_iId;
		public bool m_isActive;
		public bool m_isSpecial;
		public int m_iBuyType;				// 1 in-app, 2 ruby, 3 gold
		public string m_strPrice;
		public string m_strInAppName;		// store product id
		public int m_iProductType;
		public int m_iProductTypeValue1;
		public int m_iProductTypeValue2;
		public int m_iRewardType;
		public int m_iRewardRefId;
		public int m_iGrade;
		public int m_iNowBuyCnt;
		public int m_iRefreshTs;
	}

	private static MarketManager m_pInst;

	public List<MarketSaleData> m_lMarketSaleDataList = new List<MarketSaleData>();
	public List<MarketSaleData> m_lRenewMarketSaleData = new List<MarketSaleData>();

	public static MarketManager GetInst()
	{
		if (m_pInst == null)
		{
			m_pInst = new MarketManager();
		}
		return m_pInst;
	}

	/// <summary>
	/// After this, the next GetInst call makes a new instance whose lists start empty.
	/// </summary>
	public void Destroy()
	{
		m_pInst = null;
	}

	public MarketSaleData GetMarketSaleData(int id)
	{
		return m_lMarketSaleDataList.Find(d => d.m_iId == id);
	}

	public MarketSaleData GetMarketSaleData(string inAppProductId)
	{
		// Find returns the first matching row, so only one row per product name is ever reached.
		return m_lMarketSaleDataList.Find(d => d.m_strInAppName == inAppProductId);
	}
}
