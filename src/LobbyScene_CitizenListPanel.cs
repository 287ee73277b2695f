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
		SlotEntry,
	}

	public enum SortType
	{
		Level,
		Name,
		Hp,
		Rp,
	}

	public UIReuseGrid m_pReuseGrid;
	public GameObject m_pSortTypeList;

	PanelState m_ePanelState;
	SortType m_eSortType;

	public void OpenPanel(PanelState state, bool isFirst)
	{
		m_ePanelState = state;
		gameObject.SetActive(true);
		m_pSortTypeList.SetActive(false);
		// The sort button names the order as the inventory's does.
		string sortText = m_eSortType.ToString().ToUpper();
		transform.Find("SortListBtn/Label").GetComponent<UILabel>().text = m_eSortType <= SortType.Name ? LanguageManager.GetInst().GetText(sortText) : sortText;

		List<CharacterManager.CharacterOwn> list = new List<CharacterManager.CharacterOwn>();
		if (state == PanelState.ExploreWait)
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
			for (int i = 0; i < PlayerManager.GetInst().m_lCharacterList.Count; i++)
			{
				CharacterManager.CharacterOwn own = PlayerManager.GetInst().m_lCharacterList[i];
				if (own.m_pData.m_iGrade != 2)
				{
					continue;
				}
				// An explore or a room slot takes a citizen that is home; the workshop one wearing equipment.
				if (state == PanelState.AllShow
					|| ((state == PanelState.ExploreStart || state == PanelState.InfinityTower || state == PanelState.SlotEntry) && LobbyScene_CitizenListContent.IsHome(own))
					|| (state == PanelState.Workshop && own.m_lEquipItem.Count != 0))
				{
					list.Add(own);
				}
			}
		}
		ListSort(list);

		LobbyScene_CitizenListContent.SetGrid(m_pReuseGrid, list);
		transform.Find("Empty").gameObject.SetActive(list.Count == 0);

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

	// Opens or closes the sort list; once a sort type is chosen the list is rebuilt in that order.
	public void SortTypeBtn()
	{
		bool isOpen = m_pSortTypeList.activeSelf;
		OpenPanel(m_ePanelState, true);
		m_pSortTypeList.SetActive(!isOpen);
	}

	// Level, HP and RP run from high to low, names from A to Z.
	void ListSort(List<CharacterManager.CharacterOwn> list)
	{
		CharacterManager cm = CharacterManager.GetInst();
		switch (m_eSortType)
		{
			case SortType.Level:
				list.Sort((a, b) => b.GetExp().CompareTo(a.GetExp()));
				break;
			case SortType.Name:
				list.Sort((a, b) => string.Compare(a.m_pData.m_strName, b.m_pData.m_strName, System.StringComparison.Ordinal));
				break;
			case SortType.Hp:
				list.Sort((a, b) => cm.GetNowHp(b).CompareTo(cm.GetNowHp(a)));
				break;
			case SortType.Rp:
				list.Sort((a, b) => cm.GetNowRp(b).CompareTo(cm.GetNowRp(a)));
				break;
		}
	}
}
