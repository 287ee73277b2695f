using UnityEngine;

// A market row for a single product: its name, icon and price; a tap asks to buy it.
public class LobbyScene_MarketNormalContent : MonoBehaviour
{
	MarketManager.MarketSaleData m_pData;
	LobbyScene_MarketPanel m_pPanel;

	public void Init(MarketManager.MarketSaleData data, LobbyScene_MarketPanel panel)
	{
		m_pData = data;
		m_pPanel = panel;
		transform.Find("Name").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("MARKET_PRODUCT_" + data.m_iId);
		transform.Find("Icon").GetComponent<UISprite>().spriteName = PublicFunction.GetIconName(data.m_iRewardType, data.m_iRewardRefId);
		// An in-app price is a text key, as in LobbyScene_MarketPanel.OpenBuyFeedBackPanel; ruby and gold prices show their goods icon.
		transform.Find("Price").GetComponent<UILabel>().text = data.m_iBuyType == 1 ? LanguageManager.GetInst().GetText(data.m_strPrice) : data.m_strPrice;
		transform.Find("Price/Goods").gameObject.SetActive(data.m_iBuyType != 1);
		transform.Find("Price/Goods").GetComponent<UISprite>().spriteName = PublicFunction.GetIconName(data.m_iBuyType == 2 ? (int)RewardManager.Type.Ruby : (int)RewardManager.Type.Gold, 0);
	}

	public void OnClick()
	{
		m_pPanel.OpenBuyFeedBackPanel(m_pData);
	}
}
