using UnityEngine;
using ChemiJson;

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

	// The citizens that the cure of all takes (as CharacterManager.ParseAllCureRpData), each at its level's price, after
	// the confirmation that one cure asks; short of gold the market is offered.
	public void AllRpCureBtn()
	{
		LobbyScene_Controller lobby = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
		CharacterManager cm = CharacterManager.GetInst();
		int cost = 0;
		foreach (CharacterManager.CharacterOwn own in PlayerManager.GetInst().m_lCharacterList)
		{
			if (own.m_pData.m_iGrade == 2 && !MapManager.GetInst().IsAutoExploreCharacter(own.m_iId) && cm.GetMaxRp(own) > own.m_iRp)
			{
				cost += (cm.GetMaxRp(own) - own.m_iRp) * cm.GetCitizenLevelData(cm.GetCitizenLevelByExp(own.GetExp())).m_iRpCureGold;
			}
		}

		if (cost == 0)
		{
			return;
		}
		if (PlayerManager.GetInst().GetGold() >= cost)
		{
			lobby.OpenOkCancelPanel(LanguageManager.GetInst().GetText("RP_COIN_CURE", cost.ToString()), UI_OkCancel.State.AllRpCure, true);
		}
		else
		{
			JsonObjectCollection jsonCollection = new JsonObjectCollection();
			jsonCollection.Add(new JsonStringValue("TapType", "Gold"));
			lobby.OpenOkCancelPanel(LanguageManager.GetInst().GetText("LACK_GOLD_GO_MARKET"), UI_OkCancel.State.GoMarket, true, jsonCollection);
		}
	}

	public void ClosePanel()
	{
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pBlackBG.SetActive(false);
		gameObject.SetActive(false);
	}
}
