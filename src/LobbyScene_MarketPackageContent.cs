using UnityEngine;

// A market row for a package product: its name, contents and price; a tap asks to buy it.
public class LobbyScene_MarketPackageContent : MonoBehaviour
{
	MarketManager.MarketSaleData m_pData;
	LobbyScene_MarketPanel m_pPanel;

	public void Init(MarketManager.MarketSaleData data, LobbyScene_MarketPanel panel)
	{
		m_pData = data;
		m_pPanel = panel;
		transform.Find("Name").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("MARKET_PRODUCT_" + data.m_iId);
		transform.Find("Desc").GetComponent<UILabel>().text = PublicFunction.GetItemDesc(data.m_iRewardType, data.m_iRewardRefId, 0);
		transform.Find("Price").GetComponent<UILabel>().text = data.m_iBuyType == 1 ? LanguageManager.GetInst().GetText(data.m_strPrice) : data.m_strPrice;
	}

	public void OnClick()
	{
		m_pPanel.OpenBuyFeedBackPanel(m_pData, transform.Find("Desc").GetComponent<UILabel>().text);
	}
}
