/*
 * Each open refills the grid from the player's wait list and writes its size against the
 * MAX_OUTSIDE_CHARACTER_CNT constant; closing also hides the lobby's black backdrop.
 */
using System.Collections.Generic;
using UnityEngine;

// The list of waiting mutants (grade 1), a UIReuseGrid of LobbyScene_MutationListContent.
public class LobbyScene_MutationListPanel : MonoBehaviour
{
	public enum PanelState
	{
		InComeWait,
	}

	public UIReuseGrid m_pReuseGrid;

	PanelState m_ePanelState;

	public void OpenPanel(PanelState state, bool isFirst)
	{
		m_ePanelState = state;
		gameObject.SetActive(true);

		// Only grade 1 entries are kept, so the count label matches the grid's rows.
		List<CharacterManager.CharacterOwn> list = PlayerManager.GetInst().m_lWaitCharacterList.FindAll(c => c.m_pData.m_iGrade == 1);
		LobbyScene_MutationListContent.SetGrid(m_pReuseGrid, list);

		if (isFirst)
		{
			// Only a first open scrolls back to the top; a reopen keeps the current scroll
			// position.
			m_pReuseGrid.transform.parent.GetComponent<UIScrollView>().SetDragAmount(0.0f, 0.0f, false);
		}

		// Red above the outside limit, as LobbyScene_WebRequest shows it.
		int max = int.Parse(GlobalManager.GetInst().GetConstValue("MAX_OUTSIDE_CHARACTER_CNT"));
		UILabel count = transform.Find("Count").GetComponent<UILabel>();
		count.text = list.Count + "/" + max;
		count.color = list.Count > max ? new Color(0.9f, 0.21f, 0.21f) : new Color(0.94f, 0.94f, 0.94f);
	}

	public void ClosePanel()
	{
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pBlackBG.SetActive(false);
		gameObject.SetActive(false);
	}
}
