using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The lobby after a login against the server stand-in.
public class LobbyTests
{
	// Logged in, the lobby started; its once-a-login random events drawn again at the luck table's event rate given.
	private static GameServer Login(int randomEventRate = 0)
	{
		GameServer server = TestServer.Login();
		CharacterManager.GetInst().m_lAbilityLuckDataList.ForEach(d => d.m_iRandomEventRate = randomEventRate);
		PlayerManager.GetInst().m_isLobbySceneRandomEventCheck = true;
		Lobby().LobbySceneStepCheck();
		return server;
	}

	private static LobbyScene_Controller Lobby()
	{
		return GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
	}

	private static LobbyScene_CharacterUnit Unit(int srl)
	{
		return Lobby().m_lCharacterUnitList.Find(u => u.m_pCharacterOwn.m_iId == srl);
	}

	// The names on a citizen list's rows, sorted.
	private static List<string> Names(UIReuseGrid grid)
	{
		List<string> names = new List<string>();
		for (int i = 0; i < grid.transform.childCount; i++)
		{
			names.Add(grid.transform.GetChild(i).Find("Name").GetComponent<UILabel>().text);
		}
		names.Sort();
		return names;
	}

	[Fact]
	public void LobbyShowsTheGoodsTheFloorsAndAUnitPerCitizen()
	{
		GameServer server = Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			Assert.Equal(PlayerManager.GetInst().GetGold().ToString(), lobby.m_pBasicPanel.transform.Find("Goods/GoldLabel").GetComponent<UILabel>().text);
			Assert.Equal(PlayerManager.GetInst().GetRuby().ToString(), lobby.m_pBasicPanel.transform.Find("Goods/RubyLabel").GetComponent<UILabel>().text);
			Assert.Equal(RoomManager.GetInst().m_lRoomFloorData.Count, lobby.m_pRooms.transform.childCount);

			List<int> citizens = PlayerManager.GetInst().m_lCharacterList.ConvertAll(c => c.m_iId);
			List<int> units = lobby.m_lCharacterUnitList.ConvertAll(u => u.m_pCharacterOwn.m_iId);
			citizens.Sort();
			units.Sort();
			Assert.Equal(citizens, units);
			// A worker stands in its room; the others walk the open floors.
			Assert.Equal("Floor4", Unit(2).transform.parent.name);
			Assert.Equal(LobbyScene_CharacterUnit.CharacterMoveState.SlotEntry, Unit(2).GetUnitState());
			Assert.False(RoomManager.GetInst().GetRoomFloorData(Unit(3).m_iNowFloor).m_isLock);
		}
		finally
		{
			server.Stop();
		}
	}

	// The inventory's and the citizen list's sort menus list their sort types; a pick closes the menu and sorts by it.
	[Fact]
	public void SortMenusSortByThePickedType()
	{
		GameServer server = Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			lobby.OpenItemListPanel(true, LobbyScene_InventoryPanel.Type.Normal, LobbyScene_InventoryPanel.PanelState.Normal);
			Engine.Frame();
			LobbyScene_InventoryPanel inventory = lobby.m_pItemListPanel.GetComponent<LobbyScene_InventoryPanel>();
			inventory.OnClick_SortTypeButton();
			Assert.Equal(5, inventory.m_pSortTypeList.transform.childCount);
			inventory.m_pSortTypeList.transform.Find("Name").GetComponent<LobbyScene_InventorySortContent>().OnClick();
			Assert.False(inventory.m_pSortTypeList.activeSelf);
			Assert.Equal(LanguageManager.GetInst().GetText("NAME"), inventory.transform.Find("SortListBtn/Label").GetComponent<UILabel>().text);
			// Names from Z to A: the work suit first.
			Assert.Equal(201, inventory.m_pItemListTable.transform.GetChild(0).GetComponent<LobbyScene_ItemListContent>().m_pItemOwn.m_iSrl);

			lobby.OpenCitizenListPanel(LobbyScene_CitizenListPanel.PanelState.AllShow, true);
			LobbyScene_CitizenListPanel citizens = lobby.m_pCitizenListPanel.GetComponent<LobbyScene_CitizenListPanel>();
			citizens.SortTypeBtn();
			Assert.Equal(4, citizens.m_pSortTypeList.transform.childCount);
			citizens.m_pSortTypeList.transform.Find("Name").GetComponent<LobbyScene_CitizenListSortContent>().OnClick();
			Assert.False(citizens.m_pSortTypeList.activeSelf);
			Assert.Equal("Ada", citizens.m_pReuseGrid.transform.GetChild(0).Find("Name").GetComponent<UILabel>().text);
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// The OK/Cancel popup waits for OK before its action: here the inventory upgrade the inventory panel asked for, which
	// takes its level's rubies; past the last level the server refuses.
	[Fact]
	public void InventoryUpgradeActsOnlyOnOkAndTakesItsRubies()
	{
		GameServer server = Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			lobby.OpenItemListPanel(true, LobbyScene_InventoryPanel.Type.Normal, LobbyScene_InventoryPanel.PanelState.Normal);
			lobby.m_pItemListPanel.GetComponent<LobbyScene_InventoryPanel>().UpgradeInventory();
			UI_OkCancel popup = lobby.m_pFeedBackPanel.transform.Find("OkCancelBack").GetComponent<UI_OkCancel>();
			Assert.True(popup.gameObject.activeInHierarchy);

			popup.CancelBtn();
			Engine.Step(1f);
			Assert.Equal(1, InventoryManager.GetInst().m_iNowInventoryLevel);

			lobby.m_pItemListPanel.GetComponent<LobbyScene_InventoryPanel>().UpgradeInventory();
			popup.OkBtn();
			Assert.False(popup.gameObject.activeInHierarchy);
			TestServer.StepUntil(() => InventoryManager.GetInst().m_iNowInventoryLevel == 2);
			Assert.Equal(200, PlayerManager.GetInst().GetRuby());

			lobby.m_pItemListPanel.GetComponent<LobbyScene_InventoryPanel>().UpgradeInventory();
			popup.OkBtn();
			TestServer.StepUntil(() => InventoryManager.GetInst().m_iNowInventoryLevel == 3);
			Assert.Equal(0, PlayerManager.GetInst().GetRuby());
			UI_Ok ok = lobby.m_pFeedBackPanel.transform.Find("OkBack").GetComponent<UI_Ok>();
			ok.OkBtn();
			lobby.m_pLobbyWebRequest.InventoryLevelUp();
			TestServer.StepUntil(() => ok.gameObject.activeSelf);
			Assert.Equal(3, InventoryManager.GetInst().m_iNowInventoryLevel);
		}
		finally
		{
			server.Stop();
		}
	}

	// Random events come once a login, to workers of the production rooms; a touch pays one out.
	[Fact]
	public void RandomEventsComeOnceALoginToProductionWorkers()
	{
		GameServer server = Login(100);
		try
		{
			Assert.True(Unit(2).m_isRandomEvent);
			Assert.True(Unit(2).m_pRandomEventIcon.activeSelf);
			Assert.False(Unit(1).m_isRandomEvent);

			typeof(LobbyScene_CharacterUnit).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Unit(2), null);
			TestServer.StepUntil(() => !Unit(2).m_isRandomEvent);
			Assert.False(Unit(2).m_pRandomEventIcon.activeSelf);
			Assert.Equal(5050, PlayerManager.GetInst().GetGold());

			AutoFade.LoadLevel("LobbyScene");
			Engine.Frame();
			Engine.Frame();
			Assert.False(Unit(2).m_isRandomEvent);
		}
		finally
		{
			server.Stop();
		}
	}

	// A row per mission with its progress; one at its goal shows its complete button and the badge, and completing it
	// swaps it for another.
	[Fact]
	public void MissionRowsShowProgressAndCompleteAReachedMission()
	{
		GameServer server = Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			MissionManager.MissionData first = PlayerManager.GetInst().m_pMissionList[0];
			first.m_iNowCount = first.m_iGoalCount;
			lobby.m_pLobbyAlarm.CompleteMissionCheck();
			Assert.NotNull(lobby.m_pLobbyAlarm.GetAlarm(3));

			lobby.OpenMissionPanel(true);
			Engine.Frame();
			Transform grid = lobby.m_pMissionPanel.transform.Find("MissionGrid");
			Assert.Equal(PlayerManager.GetInst().m_pMissionList.Count, grid.childCount);
			Assert.Equal(first.m_iGoalCount + "/" + first.m_iGoalCount, grid.GetChild(0).Find("Count").GetComponent<UILabel>().text);
			Assert.True(grid.GetChild(0).Find("CompleteBtn").gameObject.activeSelf);
			Assert.False(grid.GetChild(1).Find("CompleteBtn").gameObject.activeSelf);

			grid.GetChild(0).GetComponent<LobbyScene_MissionContent>().CompleteBtn();
			TestServer.StepUntil(() => PlayerManager.GetInst().m_iMissionClearCnt == 1);
			Assert.DoesNotContain(first, PlayerManager.GetInst().m_pMissionList);
			Assert.Null(lobby.m_pLobbyAlarm.GetAlarm(3));
		}
		finally
		{
			server.Stop();
		}
	}

	// A mission's progress made in the lobby (items sold) stays when another mission is changed, and after a new log-in.
	[Fact]
	public void MissionChangeKeepsTheProgressOfTheMissionsStillHeld()
	{
		GameServer server = Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			List<MissionManager.MissionData> missions = PlayerManager.GetInst().m_pMissionList;
			lobby.m_pLobbyWebRequest.MissionChange(2, 6, true);
			TestServer.StepUntil(() => missions.Exists(m => m.m_iId == 6));
			MissionManager.MissionData sell = missions.Find(m => m.m_iId == 6);
			lobby.OpenItemListPanel(true, LobbyScene_InventoryPanel.Type.Normal, LobbyScene_InventoryPanel.PanelState.Normal);
			Engine.Frame();
			LobbyScene_InventoryPanel inventory = lobby.m_pItemListPanel.GetComponent<LobbyScene_InventoryPanel>();
			inventory.BundleSellBtn();
			inventory.AllSelectBtn();
			inventory.BundleOkBtn();
			lobby.m_pFeedBackPanel.transform.Find("OkCancelBack").GetComponent<UI_OkCancel>().OkBtn();
			TestServer.StepUntil(() => sell.m_iNowCount > 0);
			int sold = sell.m_iNowCount;
			inventory.ClosePanel();

			lobby.OpenMissionPanel(true);
			lobby.m_pMissionPanel.transform.Find("MissionGrid").GetChild(0).GetComponent<LobbyScene_MissionContent>().ChangeBtn();
			TestServer.StepUntil(() => !missions.Exists(m => m.m_iId == 1));
			Assert.Contains(sell, missions);
			Assert.Equal(sold, sell.m_iNowCount);
			TestServer.Reset();
			TestServer.LoadLogin();
			Assert.Equal(sold, PlayerManager.GetInst().m_pMissionList.Find(m => m.m_iId == 6).m_iNowCount);
		}
		finally
		{
			server.Stop();
		}
	}

	// A buff picked in its slot of the citizen info's explore part goes with explore/start: the server takes it from the
	// stock, and the slot shows what is left while the play scene loads. Each slot touched shows its item's name. The
	// HP cure picked (+50) takes the citizen, 20 short of her max HP, to her max and no further.
	[Fact]
	public void PickedPrepareBuffGoesWithTheExploreStart()
	{
		GameServer server = Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			MapManager.GetInst().SetNowSelectMap(1);
			lobby.m_pSelectCharacter = PlayerManager.GetInst().GetCharacter(3);
			int maxHp = CharacterManager.GetInst().GetMaxHp(lobby.m_pSelectCharacter);
			Assert.Equal(maxHp - 20, lobby.m_pSelectCharacter.m_iHp);
			lobby.OpenCitizenInfoPanel(LobbyScene_CitizenInfoPanel.PanelState.ExploreSelect);
			LobbyScene_CitizenInfoPanel panel = lobby.m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>();
			LobbyScene_PrepareBuffContent[] buffs = panel.m_pPrepareBuffGrid.GetComponentsInChildren<LobbyScene_PrepareBuffContent>();
			for (int i = 1; i < buffs.Length; i++)
			{
				buffs[i].OnClick();
				Assert.DoesNotContain("PREPARE_BUFF_", Engine.Dump());
			}
			buffs[1].OnClick();
			LobbyScene_PrepareBuffContent buff = buffs[0];
			buff.OnClick();
			panel.GameStartBtn();
			Assert.Equal(new List<int> { 1 }, BuffManager.GetInst().m_lSelectPrepareBuffIds);
			TestServer.StepUntil(() => BuffManager.GetInst().GetPrepareBuffData(1).m_iCount == 1);
			Assert.Equal("X 1", buff.transform.Find("Count").GetComponent<UILabel>().text);
			TestServer.StepUntil(() => Engine.ActiveScene == "PlayScene");
			TestServer.StepUntil(() => PlayScene_Controller.Instance.m_pChar != null && PlayScene_Controller.Instance.m_pChar.GetHp() == maxHp);

			TestServer.Reset();
			TestServer.LoadLogin();
			Assert.Equal(1, BuffManager.GetInst().GetPrepareBuffData(1).m_iCount);
		}
		finally
		{
			server.Stop();
		}
	}

	// The citizen list's RP cure short of gold offers the market, which goes back to the citizen list.
	[Fact]
	public void MarketFromTheCitizenListGoesBackToIt()
	{
		GameServer server = Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			PlayerManager.GetInst().SetGold(0);
			PlayerManager.GetInst().m_lCharacterList.ForEach(c => c.m_iRp = 0);
			lobby.OpenCitizenListPanel(LobbyScene_CitizenListPanel.PanelState.AllShow, true);
			lobby.m_pCitizenListPanel.GetComponentsInChildren<LobbyScene_CitizenListContent>()[0].RpCureBtn();
			lobby.m_pFeedBackPanel.transform.Find("OkCancelBack").GetComponent<UI_OkCancel>().OkBtn();

			LobbyScene_MarketPanel market = lobby.m_pMarketPanel.GetComponent<LobbyScene_MarketPanel>();
			Assert.Equal(LobbyScene_MarketPanel.PanelState.CitizenList, typeof(LobbyScene_MarketPanel).GetField("m_ePanelState", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(market));
		}
		finally
		{
			server.Stop();
		}
	}

	// A banish from a row goes by the row's citizen: a waiting mutant is remove type 3 (its list closes once none wait), a
	// mutant rescued by the selected explorer type 4 (the explorer stays).
	[Fact]
	public void BanishFromAMutantRowRemovesThatMutant()
	{
		GameServer server = Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			UI_BanishOkCancel popup = lobby.m_pFeedBackPanel.transform.Find("BanishOkCancelBack").GetComponent<UI_BanishOkCancel>();
			CharacterManager.CharacterOwn eve = PlayerManager.GetInst().m_lWaitCharacterList[0];
			eve.m_pData.m_iGrade = 1;
			lobby.OpenMutationListPanel(LobbyScene_MutationListPanel.PanelState.InComeWait, true);
			lobby.m_pMutationListPanel.GetComponentsInChildren<LobbyScene_MutationListContent>()[0].KickBtn();
			popup.OkBtn();
			TestServer.StepUntil(() => PlayerManager.GetInst().m_lWaitCharacterList.Count == 0);
			Assert.False(lobby.m_pMutationListPanel.activeSelf);

			CharacterManager.CharacterOwn ada = PlayerManager.GetInst().GetCharacter(1);
			ada.m_lRescueCharacter.Add(PlayerManager.GetInst().GetCharacter(4));
			lobby.m_pSelectCharacter = ada;
			lobby.OpenExploreFindListPanel(false, LobbyScene_ExploreReturnPanel.Type.Normal, LobbyScene_ExploreReturnPanel.PanelState.DirectSelect);
			lobby.m_pExploreReturnPanel.GetComponentsInChildren<LobbyScene_MutationWaitListContent>()[0].KickBtn();
			popup.OkBtn();
			TestServer.StepUntil(() => ada.m_lRescueCharacter.Count == 0);
			Assert.Same(ada, lobby.m_pSelectCharacter);
			Assert.Contains(ada, PlayerManager.GetInst().m_lCharacterList);
		}
		finally
		{
			server.Stop();
		}
	}

	// The explore list leaves out mutants and the citizens away on an auto-explore or back with loot; the full list has them.
	[Fact]
	public void ExploreListLeavesOutMutantsAndCitizensAwayOrBackWithLoot()
	{
		GameServer server = Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			PlayerManager.GetInst().GetCharacter(2).m_iExploreWaitType = 1;
			MapManager.GetInst().m_lAutoExploreInfoList.Add(new MapManager.AutoExploreInfo { m_iCharacterSrl = 3, m_iThemaId = 1 });
			UIReuseGrid grid = lobby.m_pCitizenListPanel.GetComponent<LobbyScene_CitizenListPanel>().m_pReuseGrid;

			lobby.OpenCitizenListPanel(LobbyScene_CitizenListPanel.PanelState.ExploreStart, true);
			Assert.Equal(new List<string> { "Ada" }, Names(grid));
			lobby.OpenCitizenListPanel(LobbyScene_CitizenListPanel.PanelState.AllShow, true);
			Assert.Equal(new List<string> { "Ada", "Bea", "Cal" }, Names(grid));
		}
		finally
		{
			server.Stop();
		}
	}
}
