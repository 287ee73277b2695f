/*
 * On click, finds the scene controller's item list panel, gives it this button's sort type, then
 * runs the panel's sort-type button handler.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class LobbyScene_InventorySortContent : MonoBehaviour
{
	public LobbyScene_InventoryPanel.SortType m_eSortType;

	public void OnClick()
	{
		LobbyScene_InventoryPanel _pItemListPanel = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pItemListPanel.GetComponent<LobbyScene_InventoryPanel>();
		_pItemListPanel.SetSortType(m_eSortType);
		_pItemListPanel.OnClick_SortTypeButton();
	}
}
