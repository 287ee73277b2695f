using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

// The store's in-app purchases: buys by product id and keeps the paid ones until the server credits them.
public class InAppManager : IStoreListener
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

	private IStoreController m_pStore;
	private Dictionary<string, Product> m_dicPendingProduct = new Dictionary<string, Product>();
	private string m_strBuyProductId;	// bought now: its receipt goes straight to the market's buy request
	private int m_iMarketType;

	// The store hands back, at once, the purchases paid before and not yet confirmed.
	public InAppManager()
	{
		UnityPurchasing.Initialize(this);
	}

	public void Destroy()
	{
		m_pInst = null;
	}

	public void BuyProductID(string productId, int marketType)
	{
		m_strBuyProductId = productId;
		m_iMarketType = marketType;
		m_pStore.InitiatePurchase(productId);
	}

	public void ConfirmPendingPurchase(string productId)
	{
		m_lBuyProductData.RemoveAll(data => data.m_strProductId == productId);
		if (m_dicPendingProduct.ContainsKey(productId))
		{
			m_pStore.ConfirmPendingPurchase(m_dicPendingProduct[productId]);
			m_dicPendingProduct.Remove(productId);
		}
	}

	public void OnInitialized(IStoreController controller)
	{
		m_pStore = controller;
	}

	// Paid: kept pending until the server credits it, and sent to the scene's market buy request when bought now.
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		Product product = e.purchasedProduct;
		m_dicPendingProduct[product.definition.id] = product;
		m_lBuyProductData.Add(new BuyProductData { m_strProductId = product.definition.id, m_strInAppPaidObj = product.receipt });

		if (product.definition.id == m_strBuyProductId)
		{
			m_strBuyProductId = null;
			int saleId = MarketManager.GetInst().GetMarketSaleData(product.definition.id).m_iId;
			GameObject scene = GameObject.Find("SceneController");
			if (scene.GetComponent<LobbyScene_Controller>() != null)
				scene.GetComponent<LobbyScene_Controller>().m_pLobbyWebRequest.MarketBuy(saleId, product.receipt, m_iMarketType);
			else if (scene.GetComponent<PlayScene_Controller>() != null)
				scene.GetComponent<PlayScene_Controller>().m_pPlayWebRequest.MarketBuy(saleId, product.receipt);
		}
		return PurchaseProcessingResult.Pending;
	}

	// Unpaid: nothing is sent to the server.
	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		m_strBuyProductId = null;
		SubUtill.ShowLog("InApp " + product.definition.id + " not bought: " + reason);
	}
}
