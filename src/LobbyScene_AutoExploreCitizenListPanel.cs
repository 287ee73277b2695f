using System.Collections.Generic;
using UnityEngine;

// The citizen picker of an auto-explore (a UIReuseGrid of LobbyScene_CitizenListContent), opened from map select or from a finished auto-explore.
public class LobbyScene_AutoExploreCitizenListPanel : MonoBehaviour
{
	public enum PanelState
	{
		AutoExploreMapSelect,
		AutoExploreComplete,
	}

	public UIReuseGrid m_pReuseGrid;

	PanelState m_ePanelState;

	// The citizens that are home: neither back with loot nor on an auto explore.
	public void OpenPanel(PanelState state, bool isFirst)
	{
		m_ePanelState = state;
		gameObject.SetActive(true);
		transform.Find("Thema").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("MAP_THEMA_NAME_" + MapManager.GetInst().GetNowSelectThema().m_iId);

		List<CharacterManager.CharacterOwn> list = PlayerManager.GetInst().m_lCharacterList.FindAll(c => c.m_pData.m_iGrade == 2
			&& c.m_iExploreWaitType == 0 && !MapManager.GetInst().IsAutoExploreCharacter(c.m_iId));
		// The cell prefab carries its cell script.
		m_pReuseGrid.m_ScrollViewCellItem.GetComponent<LobbyScene_CitizenListContent>();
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

	public PanelState GetPanelState()
	{
		return m_ePanelState;
	}

	public void ClosePanel()
	{
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pBlackBG.SetActive(false);
		gameObject.SetActive(false);
	}
}
