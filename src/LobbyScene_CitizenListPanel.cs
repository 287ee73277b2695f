using System;
using System.Collections.Generic;
using UnityEngine;

// The citizen list (a UIReuseGrid of LobbyScene_CitizenListContent); PanelState says which citizens it lists and what for.
public class LobbyScene_CitizenListPanel : MonoBehaviour
{
	public enum PanelState
	{
		AllShow,
		ExploreStart,
		ExploreWait,
		InComeWait,
		InfinityTower,
		Workshop,
	}

	public enum SortType
	{
	}

	public UIReuseGrid m_pReuseGrid;

	PanelState m_ePanelState;
	SortType m_eSortType;

	public void OpenPanel(PanelState state, bool isFirst)
	{
		m_ePanelState = state;
		gameObject.SetActive(true);

		List<CharacterManager.CharacterOwn> list = new List<CharacterManager.CharacterOwn>();
		if (state == PanelState.AllShow)
		{
			list.AddRange(PlayerManager.GetInst().m_lCharacterList);
		}
		else if (state == PanelState.ExploreWait)
		{
			list.AddRange(PlayerManager.GetInst().m_lExploreWaitList);
		}
		else if (state == PanelState.InComeWait)
		{
			// The waiting citizens (grade 2) against the outside limit, red above it as LobbyScene_WebRequest shows it.
			list = PlayerManager.GetInst().m_lWaitCharacterList.FindAll(c => c.m_pData.m_iGrade == 2);
			int max = int.Parse(GlobalManager.GetInst().GetConstValue("MAX_OUTSIDE_CHARACTER_CNT"));
			UILabel count = transform.Find("Count").GetComponent<UILabel>();
			count.text = list.Count + "/" + max;
			count.color = list.Count > max ? new Color(0.9f, 0.21f, 0.21f) : new Color(0.94f, 0.94f, 0.94f);
		}
		else
		{
			// Which citizens may explore, climb the tower or give up equipment: issue 8.
			throw new NotImplementedException();
		}

		m_pReuseGrid.DataList.Clear();
		for (int i = 0; i < list.Count; i++)
		{
			LobbyScene_CitizenListContent.CitizenListItemCellData data = new LobbyScene_CitizenListContent.CitizenListItemCellData();
			data.m_pCharacterOwn = list[i];
			m_pReuseGrid.AddItem(data, false);
		}
		m_pReuseGrid.UpdateAllCellData();

		if (isFirst)
		{
			m_pReuseGrid.transform.parent.GetComponent<UIScrollView>().SetDragAmount(0.0f, 0.0f, false);
		}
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

	public void SetPanelState(PanelState panelState)
	{
		m_ePanelState = panelState;
	}

	public void SetSortType(SortType sortType)
	{
		m_eSortType = sortType;
	}

	public void SortTypeBtn()
	{
		// The sort keys and the list re-sorted by m_eSortType: issue 8.
		throw new NotImplementedException();
	}
}
