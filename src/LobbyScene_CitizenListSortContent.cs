/*
 * On click, finds the scene controller's citizen list panel, hands it this button's sort type,
 * then runs the panel's sort-button handler.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class LobbyScene_CitizenListSortContent : MonoBehaviour
{
	public LobbyScene_CitizenListPanel.SortType m_eSortType;

	public void OnClick()
	{
		LobbyScene_CitizenListPanel _pCitizenListPanel = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pCitizenListPanel.GetComponent<LobbyScene_CitizenListPanel>();
		_pCitizenListPanel.SetSortType(m_eSortType);
		_pCitizenListPanel.SortTypeBtn();
	}
}
