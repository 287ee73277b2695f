using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// The citizen and shelter jobs, as a player does them in the lobby against the server stand-in.
public class CitizenJobTests
{
	private static LobbyScene_Controller Lobby()
	{
		return GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
	}

	private static CharacterManager.CharacterOwn Citizen(int srl)
	{
		return PlayerManager.GetInst().GetCharacter(srl);
	}

	private static UI_OkCancel OkCancel()
	{
		return Lobby().m_pFeedBackPanel.transform.Find("OkCancelBack").GetComponent<UI_OkCancel>();
	}

	// Logged in, the citizen selected and its info panel open from the citizen list.
	private static LobbyScene_CitizenInfoPanel OpenInfo(int srl)
	{
		Lobby().m_pSelectCharacter = Citizen(srl);
		Lobby().OpenCitizenInfoPanel(LobbyScene_CitizenInfoPanel.PanelState.ListSelect);
		return Lobby().m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>();
	}

	private static string Label(GameObject panel, string path)
	{
		return panel.transform.Find(path).GetComponent<UILabel>().text;
	}

	// Job 17: the info shows the citizen and its HP from the tables; lock keeps it, the happiness parts add up (Bea works
	// in a room of another job: base 50, health +0 at 100 of 150 HP), a new name goes to the server, an empty one is
	// refused.
	[Fact]
	public void CitizenInfoShowsLocksAndRenames()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_CitizenInfoPanel panel = OpenInfo(2);
			GameObject back = panel.m_pBackGroundBack;
			Assert.Equal("Bea", Label(back, "Name"));
			Assert.Equal("Lv.3", Label(back, "CharacterInfo/Level"));
			Assert.Equal("100 / 150", Label(back, "CharacterInfo/Hp/Label"));
			Assert.Equal("2000/2600", Label(back, "Dp/Dp"));
			Assert.Equal("lobby_icon_facilities_1", back.transform.Find("StateSprite").GetComponent<UISprite>().spriteName);

			panel.LockBtn();
			Assert.True(CharacterManager.GetInst().isLockCitizen(2));
			Assert.Equal("lobby_btn_lock", panel.transform.Find("BackGround/LockBtn").GetComponent<UIButton>().normalSprite);

			panel.OpenHappinessInfo();
			Assert.Equal("50%", Label(panel.m_pHappinessInfoBack, "TotalHappy/Label"));
			Assert.Equal(LanguageManager.GetInst().GetText("HAPPINESS_JOB_PLUS") + " +0%", Label(panel.m_pHappinessInfoBack, "Grid/JobHappy/Label"));
			Assert.Equal(LanguageManager.GetInst().GetText("HAPPINESS_HP_PLUS") + " +0%", Label(panel.m_pHappinessInfoBack, "Grid/HpHappy/Label"));

			panel.OpenChangeName();
			panel.m_pChangeNameBack.transform.Find("ChangeName").GetComponent<UIInput>().value = "Zoe";
			panel.ChangeNameBtn();
			TestServer.StepUntil(() => Citizen(2).m_pData.m_strName == "Zoe");
			Assert.Equal("Zoe", Label(back, "Name"));
			Assert.False(panel.m_pChangeNameBack.activeSelf);
			panel.OpenChangeName();
			panel.ChangeNameBtn();
			TestServer.StepUntil(() => Label(Lobby().m_pFeedBackPanel.gameObject, "OkBack/Label") == LanguageManager.GetInst().GetText("CHANGE_NAME_ERROR_1"));

			TestServer.Reset();
			TestServer.LoadLogin();
			Assert.Equal("Zoe", Citizen(2).m_pData.m_strName);
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// Job 18: each try costs the level's gold until one levels the citizen up (the rate grows with each failure: six at most).
	[Fact]
	public void GoldLevelUpTriesUntilTheCitizenLevelsUp()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_CitizenInfoPanel panel = OpenInfo(1);
			panel.OpenLevelUp();
			int tries = 0;
			while (CharacterManager.GetInst().GetCitizenLevelByExp(Citizen(1).GetExp()) == 2 && tries < 6)
			{
				panel.LevelUpBtn();
				tries++;
				TestServer.StepUntil(() => PlayerManager.GetInst().GetGold() == 5000 - tries * 200);
			}
			Assert.Equal(3, CharacterManager.GetInst().GetCitizenLevelByExp(Citizen(1).GetExp()));
			Assert.Equal(5000 - tries * 200, PlayerManager.GetInst().GetGold());
			Assert.Equal("Lv.3", Label(panel.m_pLevelUpBack, "Result/NowLevel"));
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// Job 19: RP is cured after the popup's OK for its gold (Ada: 15 points at level 2's 20), and all citizens' after
	// theirs (Bea: 10 at level 3's 30); the next login still has it.
	[Fact]
	public void RpCureTakesItsGoldAndStays()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_CitizenInfoPanel panel = OpenInfo(1);
			Assert.True(panel.m_pBackGroundBack.transform.Find("RpCureBtn").gameObject.activeSelf);
			panel.RpCureBtn();
			OkCancel().OkBtn();
			TestServer.StepUntil(() => Citizen(1).m_iRp == 115);
			Assert.Equal(4700, PlayerManager.GetInst().GetGold());
			Assert.False(panel.m_pBackGroundBack.transform.Find("RpCureBtn").gameObject.activeSelf);

			Lobby().OpenOccuatpionCitizenListPanel(default);
			Lobby().m_pOccupationCitizenListPanel.GetComponent<LobbyScene_OccuaptionCitizenPanel>().AllRpCureBtn();
			Assert.Equal(LanguageManager.GetInst().GetText("RP_COIN_CURE", "300"), Label(OkCancel().gameObject, "Label"));
			OkCancel().OkBtn();
			TestServer.StepUntil(() => Citizen(2).m_iRp == 110);
			Assert.Equal(4400, PlayerManager.GetInst().GetGold());

			TestServer.Reset();
			TestServer.LoadLogin();
			Assert.Equal(115, Citizen(1).m_iRp);
			Assert.Equal(110, Citizen(2).m_iRp);
			Assert.Equal(4400, PlayerManager.GetInst().GetGold());
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// Short of gold (spent on two floors), both cures offer the market, and the server refuses a cure it cannot charge.
	[Fact]
	public void RpCureShortOfGoldIsRefused()
	{
		GameServer server = TestServer.Login();
		try
		{
			Lobby().m_pLobbyWebRequest.UnlockFloor(5);
			TestServer.StepUntil(() => PlayerManager.GetInst().GetGold() == 3000);
			Lobby().m_pLobbyWebRequest.UnlockFloor(6);
			TestServer.StepUntil(() => PlayerManager.GetInst().GetGold() == 0);

			OpenInfo(1).RpCureBtn();
			Assert.Equal(UI_OkCancel.State.GoMarket, OkCancel().m_eState);
			OkCancel().CancelBtn();
			Lobby().m_pOccupationCitizenListPanel.GetComponent<LobbyScene_OccuaptionCitizenPanel>().AllRpCureBtn();
			Assert.Equal(UI_OkCancel.State.GoMarket, OkCancel().m_eState);

			Lobby().m_pLobbyWebRequest.RpCure(1, 1);
			TestServer.StepUntil(() => Label(Lobby().m_pFeedBackPanel.gameObject, "OkBack/Label") == LanguageManager.GetInst().GetText("CURE_RP_ERROR_1"));
			Assert.Equal(100, Citizen(1).m_iRp);
		}
		finally
		{
			server.Stop();
		}
	}

	// Job 20: Cal's wish (kill monster 1 five times) shows with its price and is cleared for rubies after the popup.
	[Fact]
	public void DesireIsClearedForRubies()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_CitizenInfoPanel panel = OpenInfo(3);
			Assert.True(panel.m_pDesireBack.activeSelf);
			Assert.Equal("10", Label(panel.m_pDesireBack, "DesireClearBtn/Label"));
			panel.DesireClearBtn();
			OkCancel().OkBtn();
			TestServer.StepUntil(() => Citizen(3).m_iDesireId == 0);
			Assert.False(panel.m_pDesireBack.activeSelf);
			Assert.Equal(290, PlayerManager.GetInst().GetRuby());
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// A wish met by play (the kills counted by desireIncrs) is gone after the next login too.
	[Fact]
	public void MetDesireStaysGone()
	{
		GameServer server = TestServer.Login();
		try
		{
			for (int i = 0; i < 5; i++)
			{
				Citizen(3).IncreaseDesireCondition(CharacterManager.DesireType.eSpecificEnemyKill, 1);
			}
			Assert.Equal(0, Citizen(3).m_iDesireId);
			Engine.Step(1f);
			TestServer.Reset();
			TestServer.LoadLogin();
			Assert.Equal(0, Citizen(3).m_iDesireId);
		}
		finally
		{
			server.Stop();
		}
	}

	// Job 21: the mutant in the cure room (its cure time over) is cured through, then turned citizen: it waits outside, its
	// info shows the cure and leads to the waiting list.
	[Fact]
	public void CuredMutantBecomesAWaitingCitizen()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			CharacterManager.CharacterOwn dex = Citizen(4);
			TestServer.TouchFloor(3);
			LobbyScene_MutationListContent cell = lobby.m_pRoomPanel.GetComponentsInChildren<LobbyScene_MutationListContent>()[0];
			cell.CureBtn();
			TestServer.StepUntil(() => dex.m_iCureCount == 2);
			Assert.True(cell.transform.Find("ChangeBtn").gameObject.activeSelf);

			cell.ChangeBtn();
			TestServer.StepUntil(() => PlayerManager.GetInst().m_lWaitCharacterList.Contains(dex));
			Assert.Equal(2, dex.m_pData.m_iGrade);
			Assert.Null(RoomManager.GetInst().GetIsCharacterFloorData(4));
			LobbyScene_CitizenInfoPanel info = lobby.m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>();
			Assert.Equal(LobbyScene_CitizenInfoPanel.PanelState.ChangeCitizen, info.GetPanelState());
			Assert.True(info.m_pCureCompleteBack.activeSelf);

			info.CitizenCureCompleteBtn();
			Assert.Equal(LobbyScene_CitizenListPanel.PanelState.InComeWait, lobby.m_pCitizenListPanel.GetComponent<LobbyScene_CitizenListPanel>().GetPanelState());
			Assert.Contains("Dex", Engine.Dump());
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// The mutant rescued in an explore waits outside once the explorer reports, polluted as a mutation gen row starts;
	// picked for the cure room's free slot it comes inside (the first time the camera shows it, then the lobby comes
	// back); taken out, it waits outside again.
	[Fact]
	public void RescuedMutantTakesTheCureSlotAndLeavesIt()
	{
		GameServer server = TestServer.Login();
		try
		{
			// The storage (17 of 20 held) upgraded for the loot.
			LobbyScene_Controller lobby = Lobby();
			lobby.OpenItemListPanel(true, LobbyScene_InventoryPanel.Type.Normal, LobbyScene_InventoryPanel.PanelState.Normal);
			lobby.m_pItemListPanel.GetComponent<LobbyScene_InventoryPanel>().UpgradeInventory();
			OkCancel().OkBtn();
			TestServer.StepUntil(() => InventoryManager.GetInst().m_iNowInventoryLevel == 2);
			TestServer.ClearExplore(TestServer.StartExplore(1, 1));
			lobby = Lobby();
			lobby.m_pExploreReturnPanel.GetComponent<LobbyScene_ExploreReturnPanel>().ExploreReturnBtn();
			TestServer.StepUntil(() => PlayerManager.GetInst().m_lWaitCharacterList.Count == 2);
			CharacterManager.CharacterOwn mutant = PlayerManager.GetInst().m_lWaitCharacterList[1];
			Assert.Equal(1, mutant.m_pData.m_iGrade);
			Assert.InRange(mutant.m_pData.m_iStartPollutionLevel, 1, 3);
			TestServer.TouchFloor(3);
			TestServer.RoomSlot(2).OnClick();
			lobby.m_pMutationListPanel.GetComponentsInChildren<LobbyScene_MutationListContent>()[0].OnClick();
			TestServer.StepUntil(() => PlayerManager.GetInst().m_lCharacterList.Contains(mutant));
			Assert.Same(mutant, RoomManager.GetInst().GetRoomFloorData(3).m_dWorkSlotList[2]);
			Assert.Contains(lobby.m_lCharacterUnitList, u => u.m_pCharacterOwn == mutant);
			Assert.False(lobby.m_pMutationListPanel.activeSelf);
			Assert.Null(lobby.m_pLobbyAlarm.GetAlarm(5));
			Assert.False(lobby.m_pBasicPanel.activeSelf);

			Engine.Step(3f);
			Assert.True(lobby.m_pBasicPanel.activeSelf);

			TestServer.TouchFloor(3);
			TestServer.RoomSlot(2).OnClick();
			TestServer.StepUntil(() => PlayerManager.GetInst().m_lWaitCharacterList.Contains(mutant));
			Assert.DoesNotContain(mutant, PlayerManager.GetInst().m_lCharacterList);
			Assert.DoesNotContain(lobby.m_lCharacterUnitList, u => u.m_pCharacterOwn == mutant);
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// Job 22: a waiting citizen let in from the waiting list joins the shelter and walks in.
	[Fact]
	public void WaitingCitizenComesInside()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			CharacterManager.CharacterOwn eve = PlayerManager.GetInst().m_lWaitCharacterList[0];
			lobby.OpenCitizenListPanel(LobbyScene_CitizenListPanel.PanelState.InComeWait, true);
			lobby.m_pCitizenListPanel.GetComponentsInChildren<LobbyScene_CitizenListContent>()[0].OnClick();
			TestServer.StepUntil(() => PlayerManager.GetInst().m_lCharacterList.Contains(eve));
			Assert.Empty(PlayerManager.GetInst().m_lWaitCharacterList);
			Assert.Contains(lobby.m_lCharacterUnitList, u => u.m_pCharacterOwn == eve);
			Assert.False(lobby.m_pCitizenListPanel.activeSelf);
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// Job 23: banished from its info, the citizen leaves and its points come; the points buy the box.
	[Fact]
	public void BanishFromInfoGivesPointsThatBuyTheBox()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			LobbyScene_CitizenInfoPanel panel = OpenInfo(3);
			int points = PlayerManager.GetInst().GetBanishPoint() + CharacterManager.GetInst().GetCharacterBanishPoint(Citizen(3));
			panel.KickBtn();
			lobby.m_pFeedBackPanel.transform.Find("BanishOkCancelBack").GetComponent<UI_BanishOkCancel>().OkBtn();
			TestServer.StepUntil(() => lobby.m_pBanishPointPanel.activeSelf);
			Assert.Null(Citizen(3));
			Assert.Equal(points, PlayerManager.GetInst().GetBanishPoint());

			lobby.m_pBanishPointPanel.GetComponent<LobbyScene_BanishPointPanel>().GachaBtn();
			TestServer.StepUntil(() => lobby.m_pRewardResultPanel.activeSelf);
			Assert.Equal(points - 100, PlayerManager.GetInst().GetBanishPoint());
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// A locked citizen, or the last one, is not banished: the popup says why instead.
	[Fact]
	public void LockedOrLastCitizenIsNotBanished()
	{
		GameServer server = TestServer.Login();
		try
		{
			string banish = LanguageManager.GetInst().GetText("CITIZEN_BANISH_1");
			LobbyScene_CitizenInfoPanel panel = OpenInfo(3);
			panel.LockBtn();
			panel.KickBtn();
			Assert.DoesNotContain(banish, Engine.Dump());
			Assert.Contains(LanguageManager.GetInst().GetText("LOCK_CHARACTER"), Engine.Dump());

			PlayerManager.GetInst().m_lCharacterList.RemoveAll(c => c.m_iId != 3 && c.m_pData.m_iGrade == 2);
			panel.LockBtn();
			panel.KickBtn();
			Assert.DoesNotContain(banish, Engine.Dump());
			Assert.Contains(LanguageManager.GetInst().GetText("CITIZEN_MINIMUM"), Engine.Dump());
		}
		finally
		{
			server.Stop();
		}
	}

	// Job 24: a hair bought with rubies after the popup; the random style after the ad. Each goes back to the info.
	[Fact]
	public void CustomizeChangesHairForRubiesAndAllByAnAd()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			PlayerManager.GetInst().m_skipAdCount = 0;
			LobbyScene_CitizenInfoPanel info = OpenInfo(1);
			info.OnClick_Customize();
			CustomizeCharacterPanel panel = lobby.customizeCharacterPanel;
			CustomizeCharacterContent[] rows = panel.GetComponentsInChildren<CustomizeCharacterContent>();
			Assert.Equal(CharacterManager.GetInst().m_lHairDataList.Count, rows.Length);
			rows[1].OnClick_Cube();
			OkCancel().OkBtn();
			TestServer.StepUntil(() => Citizen(1).m_pData.m_iHairId == 2);
			Assert.Equal(290, PlayerManager.GetInst().GetRuby());
			Assert.False(panel.gameObject.activeSelf);
			Assert.True(info.gameObject.activeSelf);

			info.OnClick_Customize();
			panel.OnClick_Random();
			panel.GetComponentsInChildren<CustomizeCharacterContent>()[0].OnClick_AD();
			OkCancel().OkBtn();
			TestServer.StepUntil(() => !panel.gameObject.activeSelf);
			Assert.True(info.gameObject.activeSelf);
			Assert.Equal(290, PlayerManager.GetInst().GetRuby());
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// Job 25: a worker put into a gold room's slot stands there; the collect button brings the round's gold (Bea's 10 and
	// Cal's 10 by their happiness) with its coins, then nothing and no badge until CREATE_GOLD_TIME has passed: by the
	// client's time only, the server refuses; by both, the badge pays one round. A living room's worker (Ada) gains EXP
	// from the lobby's tick; taken out, the worker walks.
	[Fact]
	public void WorkerEntersAndLeavesASlot()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			TestServer.EnterSlot(4, 2, 3);
			LobbyScene_CharacterUnit unit = lobby.m_lCharacterUnitList.Find(u => u.m_pCharacterOwn.m_iId == 3);
			Assert.Equal(LobbyScene_CharacterUnit.CharacterMoveState.SlotEntry, unit.GetUnitState());
			Assert.Equal("Floor4", unit.transform.parent.name);

			LobbyScene_RoomPanel panel = TestServer.TouchFloor(4);
			Assert.Equal("Cal", Label(panel.gameObject, "Slot2/Name"));
			panel.CollectBtn();
			TestServer.StepUntil(() => PlayerManager.GetInst().GetGold() == 5020);
			Assert.Contains("GoldIcon", Engine.Dump());
			panel.CollectBtn();
			Engine.Step(1f);
			Assert.Equal(5020, PlayerManager.GetInst().GetGold());
			Assert.Null(lobby.m_pLobbyAlarm.GetAlarm(2));
			PlayerManager.GetInst().m_iLastCreateTime -= 60;
			TestServer.StepUntil(() => lobby.m_pLobbyAlarm.GetAlarm(2) != null);
			panel.CollectBtn();
			TestServer.StepUntil(() => lobby.m_pFeedBackPanel.transform.Find("OkBack/Label").GetComponent<UILabel>().text == LanguageManager.GetInst().GetText("CREATE_GOLD_ERROR_1"));
			JsonNode user = TestServer.Record(server)["user"];
			user["lastProductTs"] = (long)user["lastProductTs"] - 60;
			lobby.m_pLobbyAlarm.CompleteCreateBtn();
			TestServer.StepUntil(() => PlayerManager.GetInst().GetGold() == 5040);

			TestServer.StepUntil(() => Citizen(1).GetExp() == 130);

			TestServer.RoomSlot(2).OnClick();
			TestServer.StepUntil(() => RoomManager.GetInst().GetIsCharacterFloorData(3) == null);
			Assert.Equal(LobbyScene_CharacterUnit.CharacterMoveState.Normal, unit.GetUnitState());
			Assert.Equal(LobbyScene_RoomPanel.PanelState.Create, panel.GetPanelState());
			Assert.True(TestServer.RoomSlot(2).transform.Find("Empty").gameObject.activeSelf);
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// Job 26: the next floor unlocked for its gold, floor 6 not while a condition is unmet (1 of 2 farmers); a floor upgraded
	// to its room's last level, and no further: no button, and the server refuses.
	[Fact]
	public void FloorUnlocksAndUpgrades()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			TestServer.TouchFloor(5);
			lobby.UnLockRoomOkBtn();
			TestServer.StepUntil(() => !RoomManager.GetInst().GetRoomFloorData(5).m_isLock);
			Assert.Equal(3000, PlayerManager.GetInst().GetGold());
			Assert.False(lobby.m_pUnLockRoomPanel.activeSelf);

			TestServer.TouchFloor(6);
			lobby.UnLockRoomOkBtn();
			Engine.Step(1f);
			Assert.True(RoomManager.GetInst().GetRoomFloorData(6).m_isLock);
			Assert.Equal(3000, PlayerManager.GetInst().GetGold());
			lobby.CloseUnLockRoomPanel();

			for (int level = 2; level <= 3; level++)
			{
				TestServer.TouchFloor(2).UpgradeBtn();
				TestServer.StepUntil(() => RoomManager.GetInst().GetRoomFloorData(2).m_iLevel == level);
			}
			Engine.Step(3f);
			LobbyScene_RoomPanel panel = TestServer.TouchFloor(2);
			Assert.Equal("Lv.3", Label(panel.gameObject, "Level"));
			Assert.False(panel.transform.Find("UpgradeBtn").gameObject.activeSelf);
			lobby.m_pLobbyWebRequest.UpgradeFloor();
			TestServer.StepUntil(() => Engine.Dump().Contains(LanguageManager.GetInst().GetText("ROOM_UPGRADE_ERROR_1")));
			Assert.Equal(3, RoomManager.GetInst().GetRoomFloorData(2).m_iLevel);
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// Job 27: the gate upgraded keeps its hp (300 of 600); its repair button brings it to the level's hp for 2 gold a hp.
	[Fact]
	public void GateRepairRestoresItsHp()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			TestServer.TouchFloor(1).UpgradeBtn();
			TestServer.StepUntil(() => RoomManager.GetInst().GetRoomFloorData(1).m_iLevel == 2);
			Assert.True(lobby.GetRoomByNowFloor(1).transform.Find("HPBar").gameObject.activeSelf);

			LobbyScene_RoomPanel panel = TestServer.TouchFloor(1);
			Assert.Equal(LobbyScene_RoomPanel.PanelState.Gate, panel.GetPanelState());
			panel.RepairBtn();
			TestServer.StepUntil(() => PlayerManager.GetInst().m_iGateHP == 600);
			Assert.Equal(4400, PlayerManager.GetInst().GetGold());
			Assert.True(lobby.m_pRoomPanel.activeSelf);
			Assert.False(lobby.GetRoomByNowFloor(1).transform.Find("HPBar").gameObject.activeSelf);
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}
}
