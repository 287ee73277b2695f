using System.Collections.Generic;
using UnityEngine;
using ChemiJson;

// A reused cell of the citizen lists (citizen list, auto-explore and occupation pickers): one citizen's name, level, HP, RP and state.
public class LobbyScene_CitizenListContent : UIReuseScrollViewCell
{
	public class CitizenListItemCellData : IReuseCellData
	{
		public int Index { get; set; }
		public CharacterManager.CharacterOwn m_pCharacterOwn;
	}

	CitizenListItemCellData m_pCellData;

	// A citizen that is home: neither back with loot nor away on an auto explore.
	public static bool IsHome(CharacterManager.CharacterOwn own)
	{
		return own.m_pData.m_iGrade == 2 && own.m_iExploreWaitType == 0 && !MapManager.GetInst().IsAutoExploreCharacter(own.m_iId);
	}

	// A cell per citizen in a list's grid; the cell prefab carries this script.
	public static void SetGrid(UIReuseGrid grid, List<CharacterManager.CharacterOwn> list)
	{
		grid.m_ScrollViewCellItem.GetComponent<LobbyScene_CitizenListContent>();
		grid.DataList.Clear();
		foreach (CharacterManager.CharacterOwn own in list)
		{
			CitizenListItemCellData data = new CitizenListItemCellData();
			data.m_pCharacterOwn = own;
			grid.AddItem(data, false);
		}
		grid.UpdateAllCellData();
	}

	public override void UpdateData(IReuseCellData CellData)
	{
		m_pCellData = CellData as CitizenListItemCellData;
		CharacterManager.CharacterOwn own = m_pCellData.m_pCharacterOwn;
		CharacterManager cm = CharacterManager.GetInst();

		transform.Find("Name").GetComponent<UILabel>().text = own.m_pData.m_strName;
		transform.Find("Level").GetComponent<UILabel>().text = cm.IsMaxLevel(own.GetExp()) ? "MAX" : "Lv." + cm.GetCitizenLevelByExp(own.GetExp());
		transform.Find("Job").GetComponent<UISprite>().spriteName = "lobby_icon_facilities_" + own.m_pData.m_iJobId;
		transform.Find("Hp/Slider").GetComponent<UISlider>().value = (float)cm.GetNowHp(own) / cm.GetMaxHp(own);
		transform.Find("Hp/Label").GetComponent<UILabel>().text = cm.GetNowHp(own) + " / " + cm.GetMaxHp(own);
		transform.Find("Rp/Slider").GetComponent<UISlider>().value = (float)cm.GetNowRp(own) / cm.GetMaxRp(own);
		transform.Find("Rp/Label").GetComponent<UILabel>().text = cm.GetNowRp(own) + " / " + cm.GetMaxRp(own);
		transform.Find("State").GetComponent<UILabel>().text = cm.GetNowCharacterState(own);
		transform.Find("RpCureBtn").gameObject.SetActive(cm.GetNowRp(own) < cm.GetMaxRp(own));
	}

	public CitizenListItemCellData GetCellData()
	{
		return m_pCellData;
	}

	public CharacterManager.CharacterOwn GetCharacterOwn()
	{
		return m_pCellData.m_pCharacterOwn;
	}

	// Selects the citizen for what the list is open for.
	public void OnClick()
	{
		LobbyScene_Controller lobby = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
		lobby.m_pSelectCharacter = m_pCellData.m_pCharacterOwn;

		if (lobby.m_pAutoExploreCitizenListPanel.activeSelf)
		{
			lobby.m_pAutoExploreCitizenListPanel.SetActive(false);
			lobby.OpenCitizenInfoPanel(LobbyScene_CitizenInfoPanel.PanelState.AutoExpore);
			return;
		}
		if (lobby.m_pOccupationCitizenListPanel.activeSelf)
		{
			lobby.m_pOccupationCitizenListPanel.SetActive(false);
			lobby.OpenCitizenInfoPanel(LobbyScene_CitizenInfoPanel.PanelState.InvasionSelect);
			return;
		}

		LobbyScene_CitizenListPanel.PanelState state = lobby.m_pCitizenListPanel.GetComponent<LobbyScene_CitizenListPanel>().GetPanelState();
		if (state == LobbyScene_CitizenListPanel.PanelState.InComeWait)
		{
			// A waiting citizen is let in; the reply removes its cell.
			lobby.m_pLobbyWebRequest.CitizenConvertInside(m_pCellData.m_pCharacterOwn.m_iId);
			return;
		}

		if (state == LobbyScene_CitizenListPanel.PanelState.SlotEntry)
		{
			// Into the room slot the list was opened for; the reply closes the list.
			lobby.m_pLobbyWebRequest.RoomSlotEntry(true);
			return;
		}

		lobby.CloseCitizenListPanel();
		if (state == LobbyScene_CitizenListPanel.PanelState.ExploreWait)
		{
			lobby.OpenExploreFindListPanel(true, LobbyScene_ExploreReturnPanel.Type.Normal, LobbyScene_ExploreReturnPanel.PanelState.ListSelect);
		}
		else if (state == LobbyScene_CitizenListPanel.PanelState.ExploreStart)
		{
			// The list serves the challenge too (map select's play type 2).
			lobby.OpenCitizenInfoPanel(MapManager.GetInst().selectPlayType == 2 ? LobbyScene_CitizenInfoPanel.PanelState.ChallengeExplore : LobbyScene_CitizenInfoPanel.PanelState.ExploreSelect);
		}
		else if (state == LobbyScene_CitizenListPanel.PanelState.InfinityTower)
		{
			lobby.OpenCitizenInfoPanel(LobbyScene_CitizenInfoPanel.PanelState.InfinityTower);
		}
		else if (state == LobbyScene_CitizenListPanel.PanelState.Workshop)
		{
			lobby.OpenCitizenInfoPanel(LobbyScene_CitizenInfoPanel.PanelState.Workshop);
		}
		else
		{
			lobby.OpenCitizenInfoPanel(LobbyScene_CitizenInfoPanel.PanelState.ListSelect);
		}
	}

	// RP is cured for gold at the citizen's level price, as the info panel counts it; short of gold the market is offered.
	public void RpCureBtn()
	{
		LobbyScene_Controller lobby = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
		CharacterManager.CharacterOwn own = m_pCellData.m_pCharacterOwn;
		int price = CharacterManager.GetInst().GetCitizenLevelData(CharacterManager.GetInst().GetCitizenLevelByExp(own.GetExp())).m_iRpCureGold;
		int cost = (CharacterManager.GetInst().GetMaxRp(own) - own.m_iRp) * price;

		if (PlayerManager.GetInst().GetGold() >= cost)
		{
			lobby.m_pLobbyWebRequest.RpCure(own.m_iId, 2);
		}
		else
		{
			JsonObjectCollection jsonCollection = new JsonObjectCollection();
			jsonCollection.Add(new JsonStringValue("State", "CitizenList"));
			jsonCollection.Add(new JsonStringValue("TapType", "Gold"));
			lobby.OpenOkCancelPanel(LanguageManager.GetInst().GetText("LACK_GOLD_GO_MARKET"), UI_OkCancel.State.GoMarket, true, jsonCollection);
		}
	}

	// Banishes from the list: a shelter citizen under the info panel's rules (not the last one, not locked), a waiting one freely.
	public void KickBtn()
	{
		LobbyScene_Controller lobby = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
		lobby.m_pSelectCharacter = m_pCellData.m_pCharacterOwn;
		bool isWait = lobby.m_pCitizenListPanel.GetComponent<LobbyScene_CitizenListPanel>().GetPanelState() == LobbyScene_CitizenListPanel.PanelState.InComeWait;

		if (!isWait && PlayerManager.GetInst().m_lCharacterList.FindAll(c => c.m_pData.m_iGrade == 2).Count <= 1)
		{
			lobby.OpenOkPanel(LanguageManager.GetInst().GetText("CITIZEN_MINIMUM"), UI_Ok.State.Normal, false);
		}
		else if (!isWait && CharacterManager.GetInst().isLockCitizen(m_pCellData.m_pCharacterOwn.m_iId))
		{
			lobby.OpenOkPanel(LanguageManager.GetInst().GetText("LOCK_CHARACTER"), UI_Ok.State.Normal, false);
		}
		else
		{
			lobby.m_pFeedBackPanel.OpenListKickPanel(m_pCellData.m_pCharacterOwn, isWait ? UI_BanishOkCancel.State.WaitCitizenKick : UI_BanishOkCancel.State.CitizenKick);
		}
	}
}
