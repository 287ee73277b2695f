/*
 * Shows newly gained item recipes one at a time from ItemManager's m_lNewItemRecipeDataList.
 * OpenPanel shows the product item of the first entry and then removes that entry. ClosePanel
 * opens the panel again for the next entry, or hides the panel and the lobby's black background
 * once the list is empty.
 */
using UnityEngine;

public class LobbyScene_ItemRecipeGetPanel : MonoBehaviour
{
	private LobbyScene_Controller m_pLobbyScene = null;

	public void OpenPanel()
	{
		m_pLobbyScene = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
		this.gameObject.SetActive(true);
		// Expects at least one entry in the list and reads the product item of entry 0.
		ItemManager.ItemData item = ItemManager.GetInst().GetItemData(ItemManager.GetInst().m_lNewItemRecipeDataList[0].m_iProductItemId);
		// The item name comes from the key "ITEM_" plus its id (id 12 gives "ITEM_12") and is
		// placed into the ITEM_RECIPE_GET text.
		transform.Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("ITEM_RECIPE_GET",LanguageManager.GetInst().GetText("ITEM_"+item.m_iId));

		UISprite itemBackImg = transform.Find("ItemImg").GetComponent<UISprite>();
		UISprite itemImg = transform.Find("ItemImg/Img").GetComponent<UISprite>();
		PublicFunction.IconSetting((int)RewardManager.Type.Item,item.m_iId,0,itemBackImg,itemImg,null,m_pLobbyScene.m_pItemAtlas,m_pLobbyScene.m_pInvenAtlas,m_pLobbyScene.m_pLobbyAtlas);

		UILabel abilityName = transform.Find("AbilityName").GetComponent<UILabel>();
		UILabel abilityValue = transform.Find("AbilityValue").GetComponent<UILabel>();
		ItemManager.GetInst().SetAbilityDesc(item.m_iId,abilityName,abilityValue);
		// Removing the shown entry is what lets ClosePanel move on; each opening shortens the list
		// by one.
		ItemManager.GetInst().m_lNewItemRecipeDataList.RemoveAt(0);
	}
	public void ClosePanel()
	{
		// Uses m_pLobbyScene, which OpenPanel sets, so OpenPanel must have run first.
		if(ItemManager.GetInst().m_lNewItemRecipeDataList.Count == 0)
		{
			m_pLobbyScene.m_pBlackBG.SetActive(false);
			this.gameObject.SetActive(false);
		}
		else
			OpenPanel();
	}
}
