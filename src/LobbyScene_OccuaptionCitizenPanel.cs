using System.Collections.Generic;
using UnityEngine;

// The occupation (invasion) panel: the group's AP and DP, the citizens that may go (a UIReuseGrid of
// LobbyScene_CitizenListContent), and the areas to capture.
public class LobbyScene_OccuaptionCitizenPanel : MonoBehaviour
{
	public enum PanelState
	{
	}

	public UIReuseGrid m_pReuseGrid;

	PanelState m_ePanelState;

	public void OpenPanel(PanelState state)
	{
		m_ePanelState = state;
		gameObject.SetActive(true);
		UpdateMyGroupInfo();
		UpdateCitizenList();
	}

	public PanelState GetPanelState()
	{
		return m_ePanelState;
	}

	// The shelter's citizens that are home: neither back with loot nor on an auto explore.
	public void UpdateCitizenList()
	{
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
	}

	// The group's attack and defence are the shelter's totals; an area shows whether it is taken.
	public void UpdateMyGroupInfo()
	{
		transform.Find("MyGroup/Ap").GetComponent<UILabel>().text = PlayerManager.GetInst().GetTotalAp().ToString();
		transform.Find("MyGroup/Dp").GetComponent<UILabel>().text = PlayerManager.GetInst().GetTotalDp().ToString();
		for (int i = 0; i < InvasionManager.GetInst().m_lOccupationDataList.Count; i++)
		{
			InvasionManager.OccupationData data = InvasionManager.GetInst().m_lOccupationDataList[i];
			transform.Find("AreaGrid/Area" + data.m_iId + "/Clear").gameObject.SetActive(data.m_isClear);
		}
	}

	public void AreaStartBtn(int areaId)
	{
		if (!InvasionManager.GetInst().GetOccupationData(areaId).m_isClear)
		{
			GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pLobbyWebRequest.InvasionStart(areaId);
		}
	}

	public void AllRpCureBtn()
	{
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pLobbyWebRequest.AllCitizenRpCure(2);
	}

	public void ClosePanel()
	{
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pBlackBG.SetActive(false);
		gameObject.SetActive(false);
	}
}
