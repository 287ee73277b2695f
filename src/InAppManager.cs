using System;
using System.Collections.Generic;

// The store's in-app purchases: buys by product id and keeps the paid ones until the server credits them.
public class InAppManager
{
	public class BuyProductData
	{
		public string m_strProductId;
		public string m_strInAppPaidObj;	// the store's receipt, sent as "inAppPaidObj"
	}

	private static InAppManager m_pInst;

	public static InAppManager Instance
	{
		get
		{
			if (m_pInst == null)
				m_pInst = new InAppManager();
			return m_pInst;
		}
	}

	// Paid but not yet confirmed; the lobby sends them again through lobby/rePayment.
	public List<BuyProductData> m_lBuyProductData = new List<BuyProductData>();

	public void Destroy()
	{
		m_pInst = null;
	}

	public void BuyProductID(string productId, int marketType)
	{
		throw new NotImplementedException();
	}

	public void ConfirmPendingPurchase(string productId)
	{
		m_lBuyProductData.RemoveAll(data => data.m_strProductId == productId);
	}
}
