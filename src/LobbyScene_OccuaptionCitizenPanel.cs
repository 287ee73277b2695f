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

	// The shelter's citizens that are home.
	public void UpdateCitizenList()
	{
		LobbyScene_CitizenListContent.SetGrid(m_pReuseGrid, PlayerManager.GetInst().m_lCharacterList.FindAll(LobbyScene_CitizenListContent.IsHome));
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
