using UnityEngine;

// The list of inventory items that fit one equip slot of the selected citizen (suit, mask or bot).
public class LobbyScene_EquipItemPanel : MonoBehaviour
{
	public enum PanelState
	{
		Suit,
		Mask,
		Bot,
	}

	public UITable m_pItemListTable;
	public GameObject m_pItemListContent;

	PanelState m_ePanelState;

	public void OpenPanel(PanelState state)
	{
		m_ePanelState = state;
		gameObject.SetActive(true);

		for (int i = 0, iMax = m_pItemListTable.transform.childCount; i < iMax; ++i)
		{
			DestroyImmediate(m_pItemListTable.transform.GetChild(0).gameObject);
		}

		int itemType = (int)ItemManager.ePartType.eSuit;
		if (state == PanelState.Mask)
		{
			itemType = (int)ItemManager.ePartType.eMask;
		}
		else if (state == PanelState.Bot)
		{
			itemType = (int)ItemManager.ePartType.eBot;
		}

		for (int i = 0; i < InventoryManager.GetInst().m_lItemInventory.Count; ++i)
		{
			if (InventoryManager.GetInst().m_lItemInventory[i].tableData.m_iType == itemType)
			{
				GameObject obj = NGUITools.AddChild(m_pItemListTable.gameObject, m_pItemListContent);
				obj.GetComponent<LobbyScene_ItemListContent>().Init(InventoryManager.GetInst().m_lItemInventory[i], LobbyScene_ItemListContent.State.Equip, itemType);
			}
		}

		m_pItemListTable.Reposition();
	}

	public void ClosePanel()
	{
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pBlackBG.SetActive(false);
		gameObject.SetActive(false);
	}

	public PanelState GetPanelState()
	{
		return m_ePanelState;
	}
}
