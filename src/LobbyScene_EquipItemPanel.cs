using UnityEngine;

// The list of inventory items that fit one equip slot of the selected citizen (suit, mask or bot); the
// slot's item can also be taken off.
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
	int m_iItemType;

	public void OpenPanel(PanelState state)
	{
		m_ePanelState = state;
		gameObject.SetActive(true);

		LobbyScene_Controller.ClearChildren(m_pItemListTable.transform);

		m_iItemType = (int)ItemManager.ePartType.eSuit;
		if (state == PanelState.Mask)
		{
			m_iItemType = (int)ItemManager.ePartType.eMask;
		}
		else if (state == PanelState.Bot)
		{
			m_iItemType = (int)ItemManager.ePartType.eBot;
		}

		for (int i = 0; i < InventoryManager.GetInst().m_lItemInventory.Count; ++i)
		{
			if (InventoryManager.GetInst().m_lItemInventory[i].tableData.m_iType == m_iItemType)
			{
				GameObject obj = NGUITools.AddChild(m_pItemListTable.gameObject, m_pItemListContent);
				obj.GetComponent<LobbyScene_ItemListContent>().Init(InventoryManager.GetInst().m_lItemInventory[i], LobbyScene_ItemListContent.State.Equip, m_iItemType);
			}
		}

		m_pItemListTable.Reposition();
		transform.Find("Empty").gameObject.SetActive(m_pItemListTable.transform.childCount == 0);
		transform.Find("UnEquipBtn").gameObject.SetActive(GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pSelectCharacter.isEquipItem(m_iItemType));
	}

	// Taking an item off is paid for in rubies on the server.
	public void UnEquipBtn()
	{
		LobbyScene_Controller lobby = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
		lobby.m_pLobbyWebRequest.EquipItem(lobby.m_pSelectCharacter.m_iId, m_iItemType, 0, true);
	}

	// Back to the citizen's info, which the list was opened from.
	public void ClosePanel()
	{
		LobbyScene_Controller lobby = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
		lobby.m_pBlackBG.SetActive(false);
		gameObject.SetActive(false);
		lobby.OpenCitizenInfoPanel(lobby.m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>().GetPanelState());
	}

	public PanelState GetPanelState()
	{
		return m_ePanelState;
	}
}
