using UnityEngine;
using ChemiJson;

// Holds the lobby's popups as children (OkBack, OkCancelBack, ImgOkBack, ImgOkCancelBack, BanishOkCancelBack) and the starter package offer.
public class LobbyScene_FeedBackPanel : MonoBehaviour
{
	public bool isStaterPackBuying;

	public void OpenImgOkPanel(string title, string text, string imgName, UI_ImgOk.State state)
	{
		transform.Find("ImgOkBack").GetComponent<UI_ImgOk>().OpenPanel(title, text, imgName);
	}

	public void OpenImgOkCancelPanel(string title, string text, string imgName, UI_ImgOkCanel.State state)
	{
		transform.Find("ImgOkCancelBack").GetComponent<UI_ImgOkCanel>().OpenPanel(title, text, imgName, state);
	}

	public void OpenBanishOkCancelPanel(string title, string text, UI_BanishOkCancel.State state, JsonObjectCollection jsonCollection)
	{
		transform.Find("BanishOkCancelBack").GetComponent<UI_BanishOkCancel>().OpenPanel(title, text, state, jsonCollection);
	}

	// A list row's banish: the row's citizen goes by its srl.
	public void OpenListKickPanel(CharacterManager.CharacterOwn own, UI_BanishOkCancel.State state)
	{
		JsonObjectCollection jsonCollection = new JsonObjectCollection();
		jsonCollection.Add(new JsonBooleanValue("isListKick", true));
		jsonCollection.Add(new JsonNumericValue("srl", own.m_iId));
		int bp = CharacterManager.GetInst().GetCharacterBanishPoint(own);
		OpenBanishOkCancelPanel(LanguageManager.GetInst().GetText("CITIZEN_BANISH_1"), LanguageManager.GetInst().GetText("GET_BANISH_POINT", bp.ToString()), state, jsonCollection);
	}

	public void OpenStarterPackage()
	{
		transform.Find("StarterPackageBack").gameObject.SetActive(true);
	}

	// The offer is market sale 1, bought in the store; the market's buy reply closes the offer.
	public void StarterPackageBuyBtn()
	{
		isStaterPackBuying = true;
		InAppManager.Instance.BuyProductID(MarketManager.GetInst().GetMarketSaleData(1).m_strInAppName, 1);
	}

	public void CloseStarerPackage()
	{
		isStaterPackBuying = false;
		transform.Find("StarterPackageBack").gameObject.SetActive(false);
	}
}
