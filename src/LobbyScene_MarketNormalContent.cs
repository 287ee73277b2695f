using UnityEngine;

// A market row for a single product: its name, icon and price.
public class LobbyScene_MarketNormalContent : MonoBehaviour
{
	public void Init(MarketManager.MarketSaleData data, LobbyScene_MarketPanel panel)
	{
		transform.Find("Name").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("MARKET_PRODUCT_" + data.m_iId);
		transform.Find("Icon").GetComponent<UISprite>().spriteName = PublicFunction.GetIconName(data.m_iRewardType, data.m_iRewardRefId);
		// An in-app price is a text key, as in LobbyScene_MarketPanel.OpenBuyFeedBackPanel.
		transform.Find("Price").GetComponent<UILabel>().text = data.m_iBuyType == 1 ? LanguageManager.GetInst().GetText(data.m_strPrice) : data.m_strPrice;
	}
}
