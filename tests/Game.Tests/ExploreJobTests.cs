using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// Jobs of the explore side of the lobby: maps, explore return, auto-explore, Infinity Shelter, PvP, occupation, guides,
// collections.
public class ExploreJobTests
{
	const int SEED = 1;

	private static LobbyScene_Controller Lobby()
	{
		return GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
	}

	private static LobbyScene_CharacterUnit Unit(int srl)
	{
		return Lobby().m_lCharacterUnitList.Find(u => u.m_pCharacterOwn.m_iId == srl);
	}

	// Logged in, map 1 selected; the server's auto-explore runs take a second each and draw their items as seeded.
	private static GameServer LoginForAutoExplore()
	{
		GameServer server = TestServer.Login();
		MapManager.GetInst().SetNowSelectMap(1);
		TestServer.Record(server)["autoExploreRunTime"] = 1;
		typeof(GameServer).GetField("m_pRandom", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(server, new System.Random(SEED));
		return server;
	}

	// The request sent, real seconds for the server's runs, then a second of frames for the panel's check.
	private static void Runs(double seconds)
	{
		Engine.Step(0.2f);
		Thread.Sleep(System.TimeSpan.FromSeconds(seconds));
		Engine.Step(1.1f);
	}

	private static string Label(string path)
	{
		return Lobby().m_pAutoExplorePanel.transform.Find("Character/" + path).GetComponent<UILabel>().text;
	}

	// The map panel's icons; map 2 (no boss) cleared by clearing its stages, the next map unlocked for its gold, map 3
	// offering the starter package; a challenge reward of the theme taken once.
	[Fact]
	public void MapSelectUnlocksTheNextMapAndGivesAChallengeReward()
	{
		GameServer server = TestServer.Login();
		try
		{
			TestServer.ClearExplore(TestServer.StartExplore(2, 1));
			Assert.True(MapManager.GetInst().GetMapData(2).m_isClear);
			LobbyScene_Controller lobby = Lobby();
			lobby.OpenMapSelectPanel();
			LobbyScene_MapSelectPanel panel = lobby.m_pMapSelectPanel.GetComponent<LobbyScene_MapSelectPanel>();
			Transform map3 = panel.transform.Find("MapGrid/Map3");
			Assert.Equal("lobby_map_boss_lockstage_icon", map3.GetComponent<UISprite>().spriteName);

			int gold = PlayerManager.GetInst().GetGold();
			panel.SelectMap(3);
			TestServer.StepUntil(() => !MapManager.GetInst().GetMapData(3).m_isLock);
			Assert.Equal(gold - 1000, PlayerManager.GetInst().GetGold());
			Assert.Equal("lobby_map_boss_stage_icon", map3.GetComponent<UISprite>().spriteName);
			Assert.True(lobby.m_pFeedBackPanel.transform.Find("StarterPackageBack").gameObject.activeSelf);

			panel.SelectMap(3);
			Assert.Same(MapManager.GetInst().GetMapData(3), MapManager.GetInst().GetNowSelectMap());
			int kits = InventoryManager.GetInst().GetItemHaveCount(192);
			panel.ChallengeRewardBtn(3);
			TestServer.StepUntil(() => lobby.m_pRewardResultPanel.activeSelf);
			Assert.Equal(kits + 2, InventoryManager.GetInst().GetItemHaveCount(192));
			Assert.False(lobby.m_pMapSelectPanel.activeSelf);
			Assert.Equal(new List<int> { 3 }, MapManager.GetInst().GetNowSelectThema().m_lChallengeRewardIds);
			panel.ChallengeRewardBtn(3);
			Engine.Step(1f);
			Assert.Equal(kits + 2, InventoryManager.GetInst().GetItemHaveCount(192));
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// A challenge (map select's challenge, a citizen wearing the map's suit, mask and bot) cleared at once beats all the
	// map's record times: its icon shows the five star points as two full stars and a half.
	[Fact]
	public void ChallengeClearGivesTheMapItsStars()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			CharacterManager.CharacterOwn ada = PlayerManager.GetInst().GetCharacter(1);
			lobby.m_pSelectCharacter = ada;
			lobby.m_pLobbyWebRequest.EquipItem(1, 3, 301, false);
			TestServer.StepUntil(() => ada.GetEquipItem(3) != null);
			lobby.m_pLobbyWebRequest.EquipItem(1, 4, 401, false);
			TestServer.StepUntil(() => ada.GetEquipItem(4) != null);
			lobby.OpenMapSelectPanel();
			LobbyScene_MapSelectPanel maps = lobby.m_pMapSelectPanel.GetComponent<LobbyScene_MapSelectPanel>();
			maps.SelectMap(2);
			maps.ChallengeBtn();
			System.Array.Find(lobby.m_pCitizenListPanel.GetComponentsInChildren<LobbyScene_CitizenListContent>(), c => c.GetCharacterOwn() == ada).OnClick();
			lobby.m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>().GameStartBtn();
			TestServer.StepUntil(() => Engine.ActiveScene == "PlayScene");
			Engine.Step(0.5f);
			foreach (PlayScene_Controller.Stage stage in PlayScene_Controller.Instance.GetStageMap().Values)
				stage.m_isClear = true;
			PlayScene_Controller.Instance.ExitBtn();
			TestServer.StepUntil(() => Engine.ActiveScene == "LobbyScene");
			Engine.Frame();

			Assert.Equal(5, MapManager.GetInst().GetMapData(2).m_iNowStar);
			Lobby().OpenMapSelectPanel();
			Transform stars = Lobby().m_pMapSelectPanel.transform.Find("MapGrid/Map2/m_pChallengeStarGrid");
			Assert.Equal(new[] { "challenge_star_full", "challenge_star_full", "challenge_star_half" },
				new[] { 0, 1, 2 }.Select(i => stars.GetChild(i).Find("Sprite").GetComponent<UISprite>().spriteName));
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// An explore back with loot: part of it sold from the return panel, the rest reported into the inventory; the
	// explorer waits at the gate until it reports, then walks the shelter and can explore again.
	[Fact]
	public void ExploreReturnSellsPartAndReportsTheRest()
	{
		GameServer server = TestServer.Login();
		try
		{
			PlayScene_Controller scene = TestServer.StartExplore(1, 1);
			scene.DropItemSet(scene.m_pChar.transform, new int[,] { { 3, 100 } }, new int[,] { { 101, 100 } });
			scene.ExitBtn();
			TestServer.StepUntil(() => Engine.ActiveScene == "LobbyScene");
			Engine.Frame();

			LobbyScene_Controller lobby = Lobby();
			Assert.Equal("Floor1", Unit(1).transform.parent.name);
			Vector3 waiting = Unit(1).transform.position;
			Engine.Step(1f);
			Assert.Equal(waiting, Unit(1).transform.position);

			LobbyScene_ExploreReturnPanel panel = lobby.m_pExploreReturnPanel.GetComponent<LobbyScene_ExploreReturnPanel>();
			panel.BundleSellBtn();
			LobbyScene_ItemListContent row = panel.m_pExploreReturnListTable.GetComponentsInChildren<LobbyScene_ItemListContent>()[0];
			row.BundleItemCountUp();
			Assert.Equal("10", panel.m_pBundleBack.transform.Find("Label").GetComponent<UILabel>().text);
			panel.BundleOkBtn();
			TestServer.StepUntil(() => PlayerManager.GetInst().GetGold() == 5010);
			Assert.Equal(2, PlayerManager.GetInst().GetCharacter(1).m_lHaveItem[0].m_iCount);

			panel.ExploreReturnBtn();
			TestServer.StepUntil(() => !lobby.m_pExploreReturnPanel.activeSelf);
			Assert.Equal(7, InventoryManager.GetInst().GetItemHaveCount(101));
			Assert.Empty(PlayerManager.GetInst().m_lExploreWaitList);
			Assert.Null(lobby.m_pLobbyAlarm.GetAlarm(4));
			Engine.Step(1f);
			Assert.NotEqual(waiting, Unit(1).transform.position);
			lobby.OpenCitizenListPanel(LobbyScene_CitizenListPanel.PanelState.ExploreStart, true);
			Assert.Contains(lobby.m_pCitizenListPanel.GetComponent<LobbyScene_CitizenListPanel>().m_pReuseGrid.DataList,
				d => ((LobbyScene_CitizenListContent.CitizenListItemCellData)d).m_pCharacterOwn.m_iId == 1);
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// Loot beyond the storage's room is not reported: the warning counts the excess and sends the player to the
	// inventory, whose close leads back to the return.
	[Fact]
	public void ExploreReturnOverTheStorageGoesToTheInventoryFirst()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			CharacterManager.CharacterOwn ada = PlayerManager.GetInst().GetCharacter(1);
			ada.m_lHaveItem.Add(new ItemManager.Item(101, 15));
			int over = InventoryManager.GetInst().GetNowItemCount() + 15 - InventoryManager.GetInst().GetInventoryData(1).m_iCount;
			lobby.m_pSelectCharacter = ada;
			lobby.OpenExploreFindListPanel(false, LobbyScene_ExploreReturnPanel.Type.Normal, LobbyScene_ExploreReturnPanel.PanelState.DirectSelect);
			lobby.m_pExploreReturnPanel.GetComponent<LobbyScene_ExploreReturnPanel>().ExploreReturnBtn();
			UI_ImgOkCanel popup = lobby.m_pFeedBackPanel.transform.Find("ImgOkCancelBack").GetComponent<UI_ImgOkCanel>();
			Assert.Equal(LanguageManager.GetInst().GetText("WARNING_OK_1_MAIN", over.ToString()), popup.transform.Find("Title").GetComponent<UILabel>().text);

			popup.OkBtn();
			Assert.False(lobby.m_pExploreReturnPanel.activeSelf);
			lobby.m_pItemListPanel.GetComponent<LobbyScene_InventoryPanel>().ClosePanel();
			Assert.True(lobby.m_pExploreReturnPanel.activeSelf);
			Engine.Step(1f);
			Assert.Single(ada.m_lHaveItem);
			Assert.Equal(5, InventoryManager.GetInst().GetItemHaveCount(101));
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// Auto-explore from map select: a citizen picked, the theme's fuel and gold paid for its runs, it leaves its room and
	// its unit the lobby; map select then opens the running explore (autoExplore/check). Returning, its runs stop; sent
	// again, they spend its RP, then its HP, to the accident; the ad revives it; its end brings it home with what it
	// found, to wait for its report (not to be sent out again before it), which takes that into the inventory.
	[Fact]
	public void AutoExploreRunsReturnsAndReports()
	{
		GameServer server = LoginForAutoExplore();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			lobby.OpenMapSelectPanel();
			LobbyScene_MapSelectPanel maps = lobby.m_pMapSelectPanel.GetComponent<LobbyScene_MapSelectPanel>();
			maps.AutoExploreBtn();
			System.Array.Find(lobby.m_pAutoExploreCitizenListPanel.GetComponentsInChildren<LobbyScene_CitizenListContent>(), c => c.GetCharacterOwn().m_iId == 1).OnClick();
			LobbyScene_CitizenInfoPanel info = lobby.m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>();
			info.AutoExploreStart();
			TestServer.StepUntil(() => lobby.m_pAutoExplorePanel.activeSelf);
			Assert.Equal("40", lobby.m_pBasicPanel.transform.Find("Goods/FuelLabel").GetComponent<UILabel>().text);
			Assert.Equal("4900", lobby.m_pBasicPanel.transform.Find("Goods/GoldLabel").GetComponent<UILabel>().text);
			Assert.Equal("Ada", Label("Name"));
			Assert.Null(RoomManager.GetInst().GetIsCharacterFloorData(1));
			Assert.Null(Unit(1));
			Assert.NotNull(lobby.m_pLobbyAlarm.GetAlarm(8));

			lobby.m_pAutoExplorePanel.GetComponent<LobbyScene_AutoExploreInfoPanel>().ClosePanel();
			maps.AutoExploreBtn();
			TestServer.StepUntil(() => lobby.m_pAutoExplorePanel.activeSelf);
			LobbyScene_AutoExploreInfoPanel panel = lobby.m_pAutoExplorePanel.GetComponent<LobbyScene_AutoExploreInfoPanel>();
			panel.ReturnBtn();
			Runs(1.1);
			Assert.Equal("100 / 150", Label("Hp/Label"));
			Assert.Equal("100 / 115", Label("Rp/Label"));
			panel.ReExploreBtn();
			Runs(2.5);
			Assert.Equal("0 / 150", Label("Hp/Label"));
			Assert.Equal("0 / 115", Label("Rp/Label"));
			Assert.True(lobby.m_pAutoExplorePanel.transform.Find("Character/RevivalBtn").gameObject.activeSelf);
			Assert.False(lobby.m_pAutoExplorePanel.transform.Find("Character/ReturnEndBtn").gameObject.activeSelf);
			CharacterManager.CharacterOwn ada = PlayerManager.GetInst().GetCharacter(1);
			int found = ada.m_lHaveItem.Sum(item => item.m_iCount);
			Assert.InRange(found, 1, CharacterManager.GetInst().GetAutoItemMaxCount(ada));
			Assert.Equal(found + " / " + CharacterManager.GetInst().GetAutoItemMaxCount(ada), Label("Item/Label"));

			panel.RevivalBtn();
			TestServer.StepUntil(() => Label("Hp/Label") == "150 / 150");
			Assert.Equal("115 / 115", Label("Rp/Label"));
			panel.ReturnEndBtn();
			TestServer.StepUntil(() => !lobby.m_pAutoExplorePanel.activeSelf);
			Assert.NotNull(Unit(1));
			Assert.False(MapManager.GetInst().IsAutoExploreCharacter(1));
			Assert.Null(lobby.m_pLobbyAlarm.GetAlarm(8));
			Assert.NotNull(lobby.m_pLobbyAlarm.GetAlarm(4));
			lobby.OpenCitizenListPanel(LobbyScene_CitizenListPanel.PanelState.ExploreStart, true);
			Assert.DoesNotContain(ada, lobby.m_pCitizenListPanel.GetComponentsInChildren<LobbyScene_CitizenListContent>().Select(c => c.GetCharacterOwn()));
			lobby.OpenCitizenListPanel(LobbyScene_CitizenListPanel.PanelState.ExploreWait, true);
			lobby.m_pCitizenListPanel.GetComponentsInChildren<LobbyScene_CitizenListContent>()[0].OnClick();
			LobbyScene_ExploreReturnPanel report = lobby.m_pExploreReturnPanel.GetComponent<LobbyScene_ExploreReturnPanel>();
			Assert.Equal(ada.m_lHaveItem.Count, report.m_pExploreReturnListTable.transform.childCount);
			int held = InventoryManager.GetInst().GetNowItemCount();
			report.ExploreReturnBtn();
			TestServer.StepUntil(() => !lobby.m_pExploreReturnPanel.activeSelf);
			Assert.Equal(held + found, InventoryManager.GetInst().GetNowItemCount());
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// An explorer given up after its accident comes home to report without what it found; a fast return brings one
	// home at once.
	[Fact]
	public void AutoExploreGivenUpOrReturnedFast()
	{
		GameServer server = LoginForAutoExplore();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			LobbyScene_AutoExploreInfoPanel panel = lobby.m_pAutoExplorePanel.GetComponent<LobbyScene_AutoExploreInfoPanel>();
			foreach (int srl in new[] { 3, 2 })
			{
				lobby.m_pSelectCharacter = PlayerManager.GetInst().GetCharacter(srl);
				lobby.OpenCitizenInfoPanel(LobbyScene_CitizenInfoPanel.PanelState.AutoExpore);
				lobby.m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>().AutoExploreStart();
				TestServer.StepUntil(() => lobby.m_pAutoExplorePanel.activeSelf);
				if (srl == 3)
				{
					Runs(2.5);
					Assert.NotEmpty(PlayerManager.GetInst().GetCharacter(3).m_lHaveItem);
					panel.GiveUpBtn();
				}
				else
				{
					panel.FastReturnBtn();
				}
				TestServer.StepUntil(() => !lobby.m_pAutoExplorePanel.activeSelf);
				Assert.NotNull(Unit(srl));
				Assert.Contains(PlayerManager.GetInst().GetCharacter(srl), PlayerManager.GetInst().m_lExploreWaitList);
			}
			Assert.Empty(PlayerManager.GetInst().GetCharacter(3).m_lHaveItem);
			Assert.Null(lobby.m_pLobbyAlarm.GetAlarm(8));
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// The Infinity Shelter: the first visit opens floor 1 (the rank request), the tower shows it current with the
	// floors above locked and the end; no other player has a clear record; the ranking lists the seed's Raider (floor
	// 3, after his clear of floor 2) above the player; the explore button picks a citizen for floor 1.
	[Fact]
	public void InfinityShelterShowsTheFloorsAndTheRanking()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			InfinityShelterPanel panel = OpenInfinityShelter();
			Assert.Equal(1001, panel.currentFloorID);
			InfinityShelterContent[] floors = panel.GetComponentsInChildren<InfinityShelterContent>();
			Assert.Equal(4, floors.Length);
			Assert.True(floors[0].transform.Find("ClearRecord").gameObject.activeSelf);
			Assert.True(floors[1].transform.Find("Lock").gameObject.activeSelf);
			Assert.Equal("dungeon_continew", floors[3].GetComponent<UISprite>().spriteName);

			floors[0].OnClick_ClearRecord();
			string none = LanguageManager.GetInst().GetText("INFINITY_CLEARUSER_NONE", string.Empty, string.Empty, string.Empty);
			TestServer.StepUntil(() => Engine.Dump().Contains(none));

			Assert.Equal(LanguageManager.GetInst().GetText("INFINITY_CURRENT_RANKING", "2"), panel.transform.Find("BackGround/CurrentRanking").GetComponent<UILabel>().text);
			panel.OnClick_Ranking();
			Transform first = lobby.infinityPvPPanel.transform.Find("BackGround/Scroll View/Grid").GetChild(0);
			Assert.Equal("Raider", first.Find("Name").GetComponent<UILabel>().text);
			Assert.Equal("lobby_2_rankinfo_bg_gold", first.Find("BG").GetComponent<UISprite>().spriteName);
			Assert.Equal("2", lobby.infinityPvPPanel.transform.Find("BackGround/MyRank/Rank").GetComponent<UILabel>().text);
			panel.OnClick_StartExplore();
			Assert.Equal(LobbyScene_CitizenListPanel.PanelState.InfinityTower, lobby.m_pCitizenListPanel.GetComponent<LobbyScene_CitizenListPanel>().GetPanelState());
			Assert.Equal(1001, MapManager.GetInst().GetNowSelectMap().m_iId);
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// Infinity Shelter floor 1 cleared (its start tile, locked while the floor is not clear, ends the run once it is)
	// opens floor 2, whose clear record is another player's; the fourth start of the day asks for the ad.
	[Fact]
	public void InfinityShelterClearsAFloorAndCountsTheTriesOfTheDay()
	{
		GameServer server = TestServer.Login();
		try
		{
			ClearInfinityFloor(1001);
			Assert.True(MapManager.GetInst().GetMapData(1001).m_isClear);
			Assert.Equal(1, PlayerManager.GetInst().m_InfinityTryCnt);

			Assert.Equal(1002, OpenInfinityShelter().currentFloorID);
			LobbyScene_Controller lobby = Lobby();
			InfinityFloor(1002).OnClick_ClearRecord();
			TestServer.StepUntil(() => lobby.infinityClearUserPanel.gameObject.activeSelf);
			Assert.Equal(LanguageManager.GetInst().GetText("USER_NAME") + " : Raider", lobby.infinityClearUserPanel.transform.Find("BackGround/CharacterInfo/UserName").GetComponent<UILabel>().text);

			for (int srl = 2; srl <= 3; srl++)
			{
				TestServer.StartExplore(1002, srl, LobbyScene_CitizenInfoPanel.PanelState.InfinityTower).ExitBtn();
				TestServer.StepUntil(() => Engine.ActiveScene == "LobbyScene");
				Engine.Frame();
			}
			Assert.Equal(3, PlayerManager.GetInst().m_InfinityTryCnt);
			lobby = Lobby();
			lobby.m_pSelectCharacter = PlayerManager.GetInst().GetCharacter(1);
			lobby.OpenCitizenInfoPanel(LobbyScene_CitizenInfoPanel.PanelState.InfinityTower);
			Assert.True(lobby.m_pCitizenInfoPanel.transform.Find("ExploreBack/InfinityStartBtn/Img_Ad").gameObject.activeSelf);
			int skips = PlayerManager.GetInst().m_skipAdCount;
			TestServer.StartExplore(1002, 1, LobbyScene_CitizenInfoPanel.PanelState.InfinityTower);
			Assert.Equal(skips - 1, PlayerManager.GetInst().m_skipAdCount);
			Assert.Equal(4, PlayerManager.GetInst().m_InfinityTryCnt);
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// The Infinity Shelter opened (infinityExplore/getInfinityRank).
	private static InfinityShelterPanel OpenInfinityShelter()
	{
		Lobby().m_pLobbyWebRequest.GetInfinityShelterInfo();
		TestServer.StepUntil(() => Lobby().infinityShelterPanel.gameObject.activeSelf);
		return Lobby().infinityShelterPanel;
	}

	// The tower's row of a floor.
	private static InfinityShelterContent InfinityFloor(int mapId)
	{
		return System.Array.Find(Lobby().infinityShelterPanel.GetComponentsInChildren<InfinityShelterContent>(), f => f.data.m_iId == mapId);
	}

	// The Infinity Shelter opened and the floor given cleared.
	internal static void ClearInfinityFloor(int mapId)
	{
		OpenInfinityShelter();
		TestServer.ClearExplore(TestServer.StartExplore(mapId, 1, LobbyScene_CitizenInfoPanel.PanelState.InfinityTower));
	}

	// Device A's account clears floors 1 and 2, device B's floor 1: each one's ranking lists both and the seed's Raider
	// by floor, A above B. On B's floor 2 the clear record shows the Raider's clear, the ad's search A's, a further
	// search the panel's none state without its search button, and the record the Raider's again.
	[Fact]
	public void InfinityRankingListsEveryPlayerAndTheSearchTheOtherClearers()
	{
		string first = System.Environment.GetEnvironmentVariable("GAME_DATA_PATH");
		GameServer server = TestServer.Login();
		try
		{
			int a = int.Parse(PlayerManager.GetInst().UserSrl);
			ClearInfinityFloor(1001);
			ClearInfinityFloor(1002);
			System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", System.IO.Directory.CreateTempSubdirectory().FullName);
			TestServer.Reset();
			TestServer.LoadLogin();
			int b = int.Parse(PlayerManager.GetInst().UserSrl);
			ClearInfinityFloor(1001);
			OpenInfinityShelter();
			LobbyScene_Controller lobby = Lobby();
			InfinityShelterManager infinity = InfinityShelterManager.Instance;
			Assert.Equal(new[] { a, 2, b }, infinity.topRankInfo.Select(r => r.userSrl));
			Assert.Equal(new[] { 1, 1, 2 }, infinity.topRankInfo.Select(r => r.rank));
			Assert.Equal(2, infinity.myInfinityRank.rank);

			InfinityFloor(1002).OnClick_ClearRecord();
			TestServer.StepUntil(() => lobby.infinityClearUserPanel.gameObject.activeSelf);
			Assert.Equal(2, infinity.clearCharacterData.userSrl);
			lobby.infinityClearUserPanel.OnClick_Close();
			lobby.infinityClearUserPanel.OnClick_SearchUser();
			TestServer.StepUntil(() => lobby.infinityClearUserPanel.gameObject.activeSelf);
			Assert.Equal(a, infinity.clearCharacterData.userSrl);
			lobby.infinityClearUserPanel.OnClick_SearchUser();
			TestServer.StepUntil(() => infinity.clearCharacterData == null);
			Assert.True(lobby.infinityClearUserPanel.transform.Find("BackGround/SearchNone").gameObject.activeSelf);
			Assert.False(lobby.infinityClearUserPanel.transform.Find("BackGround/SearchBtn").gameObject.activeSelf);
			InfinityFloor(1002).OnClick_ClearRecord();
			TestServer.StepUntil(() => infinity.clearCharacterData != null);
			Assert.Equal(2, infinity.clearCharacterData.userSrl);

			System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", first);
			TestServer.Reset();
			TestServer.LoadLogin();
			OpenInfinityShelter();
			Assert.Equal(new[] { a, 2, b }, InfinityShelterManager.Instance.topRankInfo.Select(r => r.userSrl));
			Assert.Equal(1, InfinityShelterManager.Instance.myInfinityRank.rank);
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", first);
			server.Stop();
		}
	}

	// PvP: a match paid by an ad (the rival parsed), the battle on the rival's shelter and its end (the record keeps the
	// BP lost), the weekly ranking opening the last season's reward and then the season, and the seed's raid on the
	// shelter replayed from its post.
	[Fact]
	public void PvPMatchBattleRankingAndReplayFromThePost()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			AdManager.Instance.PlayAd(AdManager.State.Match);
			TestServer.StepUntil(() => PvPManager.GetInst().m_pMachedData != null);
			Assert.True(PvPManager.GetInst().isAdPVP);
			Assert.Equal("Raider", PvPManager.GetInst().m_pMachedData.m_strName);
			Assert.Equal(4, PvPManager.GetInst().m_pMachedData.m_iRoomCount);

			lobby.m_pLobbyWebRequest.PvPBattleStart();
			TestServer.StepUntil(() => PvPManager.GetInst().m_pEnemyData != null);
			Assert.Equal(300, PvPManager.GetInst().m_iGateHp);
			Assert.Equal(3, PvPManager.GetInst().m_lCharacterList.Count);
			lobby.m_pLobbyWebRequest.PvPBattleEnd();
			TestServer.StepUntil(() => PvPManager.GetInst().m_isResultDeltaBP);
			Assert.Equal(-20, PvPManager.GetInst().m_iResultDeltaBP);

			lobby.m_pLobbyWebRequest.GetPvPRank();
			TestServer.StepUntil(() => lobby.m_pLobbyPvP.m_pPvPRewardPanel.activeSelf);
			Transform reward = lobby.m_pLobbyPvP.m_pPvPRewardPanel.transform;
			Assert.Equal("4", reward.Find("Rank").GetComponent<UILabel>().text);
			Assert.Equal("lobby_icon_ruby", reward.Find("Reward1/Img").GetComponent<UISprite>().spriteName);
			Assert.Equal("x10", reward.Find("Reward1/Count").GetComponent<UILabel>().text);
			Assert.Equal(310, PlayerManager.GetInst().GetRuby());
			lobby.m_pLobbyPvP.ClosePvPRewardPanel();
			Transform panel = lobby.m_pLobbyPvP.m_pPvPPanel.transform;
			Assert.Equal("Vex", panel.Find("Top5/Rank1/Name").GetComponent<UILabel>().text);
			Assert.Equal("Player", panel.Find("Top5/Rank5/Name").GetComponent<UILabel>().text);
			Assert.Equal("5", panel.Find("MyRank/Rank").GetComponent<UILabel>().text);
			Assert.Equal("980", panel.Find("MyRank/BP").GetComponent<UILabel>().text);

			lobby.m_pLobbyWebRequest.StorageGet();
			TestServer.StepUntil(() => lobby.m_pStorageListPanel.activeSelf);
			lobby.m_pStorageListPanel.GetComponentsInChildren<LobbyScene_StorageContent>()[2].OkBtn();
			Transform result = lobby.m_pLobbyPvP.m_pPvPResultPanel.transform;
			Assert.True(result.gameObject.activeSelf);
			Assert.Equal(LanguageManager.GetInst().GetText("PVP_RESULT_FAIL", "Raider"), result.Find("Result").GetComponent<UILabel>().text);
			Assert.Equal("-20", result.Find("BP").GetComponent<UILabel>().text);
			Assert.Equal("300", result.Find("Gold").GetComponent<UILabel>().text);
			Assert.Equal(2, PvPManager.GetInst().m_dStolenItemDic[101]);
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// Occupation: the panel lists the citizens at home and marks the area taken; a taken area is not attacked again,
	// another one (occupation/captureStart) asks for the invasion scene, which is not here: a blank one stands in.
	[Fact]
	public void OccupationStartAsksForTheInvasionScene()
	{
		GameServer server = TestServer.Login();
		try
		{
			Engine.RegisterScene("InvasionScene");
			LobbyScene_Controller lobby = Lobby();
			lobby.OpenOccuatpionCitizenListPanel(default(LobbyScene_OccuaptionCitizenPanel.PanelState));
			LobbyScene_OccuaptionCitizenPanel panel = lobby.m_pOccupationCitizenListPanel.GetComponent<LobbyScene_OccuaptionCitizenPanel>();
			Assert.Equal(3, panel.m_pReuseGrid.DataList.Count);
			Assert.True(panel.transform.Find("AreaGrid/Area2/Clear").gameObject.activeSelf);
			Assert.False(panel.transform.Find("AreaGrid/Area1/Clear").gameObject.activeSelf);

			panel.AreaStartBtn(2);
			Engine.Step(1f);
			Assert.Equal("LobbyScene", Engine.ActiveScene);
			panel.AreaStartBtn(1);
			TestServer.StepUntil(() => Engine.ActiveScene == "InvasionScene");
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// Guide missions: the current step first (its reward waiting: the seed's step 1 is cleared), the later ones locked;
	// the reward (lobby/rewardTutorial) opens the gold box and moves the guide to the next step, not yet cleared, which
	// its action (step 2: gold made, shelterFloor/procProduction) clears.
	[Fact]
	public void GuideMissionRewardMovesToTheNextStep()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			lobby.OpenMissionPanel(false);
			Engine.Frame();
			Transform grid = lobby.m_pMissionPanel.GetComponent<LobbyScene_MissionPanel>().m_pGuideMissionGrid.transform;
			Assert.Equal(GuideManager.GetInst().m_lGuideStep.Count, grid.childCount);
			Assert.True(grid.GetChild(0).Find("RewardBtn").gameObject.activeSelf);
			Assert.Equal(LanguageManager.GetInst().GetText("NEXT_GUIDE_MISSION"), grid.GetChild(1).Find("LockBack/Label").GetComponent<UILabel>().text);

			grid.GetChild(0).GetComponent<LobbyScene_GuideMissionContent>().GetReward();
			TestServer.StepUntil(() => lobby.m_pRewardResultPanel.activeSelf);
			Assert.Equal("reward_box_gold", lobby.m_pRewardResultPanel.transform.Find("Box").GetComponent<UISprite>().spriteName);
			Assert.Contains("Gold x 100", Engine.Dump());
			Assert.False(lobby.m_pMissionPanel.activeSelf);
			Assert.Equal(2, PlayerManager.GetInst().m_iGuideStep);

			lobby.OpenMissionPanel(false);
			Assert.False(grid.GetChild(0).Find("RewardBtn").gameObject.activeSelf);
			Assert.Equal(LanguageManager.GetInst().GetText("COMPLETE"), grid.GetChild(grid.childCount - 1).Find("LockBack/Label").GetComponent<UILabel>().text);

			lobby.m_pLobbyWebRequest.CreateGold();
			TestServer.StepUntil(() => PlayerManager.GetInst().m_isGuideClear);
			lobby.OpenMissionPanel(false);
			Assert.True(grid.GetChild(0).Find("RewardBtn").gameObject.activeSelf);
			grid.GetChild(0).GetComponent<LobbyScene_GuideMissionContent>().GetReward();
			TestServer.StepUntil(() => PlayerManager.GetInst().m_iGuideStep == 3);
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// Help pages: the citizen info's guide button lists the guides; one opens with its texts and closes back to the
	// list, the list back to the citizen info; the workshop's direct guide (13) opens and closes back to the workshop.
	[Fact]
	public void GuidePagesOpenFromTheListAndDirectly()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			lobby.m_pSelectCharacter = PlayerManager.GetInst().GetCharacter(1);
			lobby.OpenCitizenInfoPanel(LobbyScene_CitizenInfoPanel.PanelState.DirectSelect);
			lobby.m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>().GuideBtn();
			LobbyScene_GuideListPanel list = lobby.m_pGuideListPanel.GetComponent<LobbyScene_GuideListPanel>();
			Assert.Equal(GuideManager.GetInst().m_lGuideList.Count, list.m_pGrid.transform.childCount);

			list.m_pGrid.transform.GetChild(1).GetComponent<LobbyScene_GuideListContent>().OpenGuide();
			LobbyScene_GuidePanel guide = lobby.m_pGuidePanel.GetComponent<LobbyScene_GuidePanel>();
			Assert.False(lobby.m_pGuideListPanel.activeSelf);
			Assert.Equal(LanguageManager.GetInst().GetText("GUIDE_TITLE_2"), guide.transform.Find("Title").GetComponent<UILabel>().text);
			Assert.Equal(LanguageManager.GetInst().GetText("GUIDE_EXPLAIN_2"), guide.m_pGuideGrid.transform.Find("GuideInfo/Explain").GetComponent<UILabel>().text);
			guide.ClosePanel();
			Assert.True(lobby.m_pGuideListPanel.activeSelf);
			list.ClosePanel();
			Assert.True(lobby.m_pCitizenInfoPanel.activeSelf);

			lobby.OpenWorkshopPanel();
			lobby.m_pWorkshopPanel.GetComponent<LobbyScene_WorkshopPanel>().DirectGuideBtn();
			Assert.Equal(LanguageManager.GetInst().GetText("GUIDE_TITLE_13"), guide.transform.Find("Title").GetComponent<UILabel>().text);
			guide.ClosePanel();
			Assert.True(lobby.m_pWorkshopPanel.activeSelf);
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// Collection rewards through their panel: a theme's collected named citizen (the seed's Otto) shows its reward
	// button and its preview, the others "???"; its reward taken, the row shows it checked; its theme complete, the set
	// reward is taken too.
	[Fact]
	public void CollectionRewardPanelClaimsACitizenAndItsSet()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			CollectionRewardPanel panel = lobby.collectionRewardPanel;
			panel.Show();
			CollectionRewardContent[] rows = panel.GetComponentsInChildren<CollectionRewardContent>();
			Assert.Equal("???", rows[0].transform.Find("Character0/Name").GetComponent<UILabel>().text);
			Assert.False(rows[0].transform.Find("SetRewardBtn").gameObject.activeSelf);
			Transform otto = rows[1].transform.Find("Character0");
			Assert.Equal("Otto", otto.Find("Name").GetComponent<UILabel>().text);
			Assert.True(otto.Find("GetBtn").gameObject.activeSelf);
			rows[1].OnClick_Character(0);
			Assert.Equal("Otto", panel.transform.Find("CharacterExplainPanel/Character/Name").GetComponent<UILabel>().text);

			int kits = InventoryManager.GetInst().GetItemHaveCount(192);
			rows[1].OnClick_CharacterReward(0);
			TestServer.StepUntil(() => lobby.m_pRewardResultPanel.activeSelf);
			Assert.False(panel.gameObject.activeSelf);
			Assert.Equal(kits + 2, InventoryManager.GetInst().GetItemHaveCount(192));
			panel.Show();
			Assert.False(otto.Find("GetBtn").gameObject.activeSelf);
			Assert.True(otto.Find("Check").gameObject.activeSelf);

			int suits = InventoryManager.GetInst().GetItemHaveCount(202);
			rows[1].OnClick_SetReward();
			TestServer.StepUntil(() => InventoryManager.GetInst().GetItemHaveCount(202) == suits + 1);
			panel.Show();
			Assert.True(rows[1].transform.Find("SetRewardCheck").gameObject.activeSelf);
			Assert.False(rows[1].transform.Find("SetRewardBtn").gameObject.activeSelf);
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// A collection event (the seed's): each item owned against needed, its ad item got through an ad
	// (lobby/rewardAdCollection; not another item), its daily item pointing to the missions; with all items held its
	// reward is taken for them (lobby/rewardCollection) and counted; without them a second claim is refused.
	[Fact]
	public void CollectionEventGetsAnAdItemThenTheReward()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			CollectionEventPanel panel = lobby.collectionEventPanel;
			panel.Show();
			Transform content = panel.m_pEventGrid.transform.GetChild(0);
			LobbyScene_UnlockFloorItemContent[] items = content.GetComponentsInChildren<LobbyScene_UnlockFloorItemContent>();
			int kits = InventoryManager.GetInst().GetItemHaveCount(193);
			Assert.Equal(kits + "/3", items[2].transform.Find("Count").GetComponent<UILabel>().text);
			Assert.False(content.Find("RewardBtn").gameObject.activeSelf);
			panel.OnClick_Info(0);
			Assert.Equal(3, lobby.itemExplainPanel.GetComponentsInChildren<LobbyScene_UnlockFloorItemContent>().Length);

			items[1].OnClick_AD();
			Assert.True(lobby.m_pMissionPanel.activeSelf);
			Assert.False(panel.gameObject.activeSelf);

			panel.Show();
			panel.m_pEventGrid.transform.GetChild(0).GetComponentsInChildren<LobbyScene_UnlockFloorItemContent>()[2].OnClick_AD();
			TestServer.StepUntil(() => InventoryManager.GetInst().GetItemHaveCount(193) == kits + 1);
			Assert.True(lobby.m_pRewardResultPanel.activeSelf);
			panel.Show();
			Assert.True(panel.m_pEventGrid.transform.GetChild(0).Find("RewardBtn").gameObject.activeSelf);

			int ruby = PlayerManager.GetInst().GetRuby();
			panel.OnClick_Reward(0);
			TestServer.StepUntil(() => PlayerManager.GetInst().GetRuby() == ruby + 30);
			Assert.False(panel.gameObject.activeSelf);
			panel.Show();
			Assert.Equal("1", panel.m_pEventGrid.transform.GetChild(0).Find("Count").GetComponent<UILabel>().text);
			Assert.Equal("0/3", panel.m_pEventGrid.transform.GetChild(0).GetComponentsInChildren<LobbyScene_UnlockFloorItemContent>()[2].transform.Find("Count").GetComponent<UILabel>().text);
			Assert.Equal(2, InventoryManager.GetInst().GetItemHaveCount(101));

			UI_Ok ok = lobby.m_pFeedBackPanel.transform.Find("OkBack").GetComponent<UI_Ok>();
			panel.OnClick_Reward(0);
			TestServer.StepUntil(() => ok.transform.Find("Label").GetComponent<UILabel>().text == "lobby/rewardCollection\n1");
			Assert.Equal(ruby + 30, PlayerManager.GetInst().GetRuby());
			ok.OkBtn();
			lobby.m_pLobbyWebRequest.GetADItem(101);
			TestServer.StepUntil(() => ok.gameObject.activeSelf);
			Assert.Equal(2, InventoryManager.GetInst().GetItemHaveCount(101));
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}
}
