using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// The server stand-in in this process, a login through the login scene as the host runs it, and an explore start (other
// test files use these).
public static class TestServer
{
	// Starts the server stand-in (a fresh record from its seed) on a free port and points WebServer at it.
	public static GameServer Start()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		WebServer.m_strServerUrl = "http://127.0.0.1:" + port + "/";
		return new GameServer(port);
	}

	// Clears the engine and the managers that hold tables, the player, the store's purchases, the tutorial's step or
	// prefab templates (which Engine.Reset destroyed), as a new start of the game.
	public static void Reset()
	{
		Engine.Reset();
		InAppManager.Instance.Destroy();
		TutorialManager.Instance.Destroy();
		ResourcesManager.GetInst().Destroy();
		ObjPoolManager.GetInst().Destroy();
		GlobalManager.GetInst().Destroy();
		PlayerManager.GetInst().Destroy();
		CharacterManager.GetInst().Destroy();
		InventoryManager.GetInst().Destroy();
		ItemManager.GetInst().Destroy();
		RoomManager.GetInst().Destroy();
		MapManager.GetInst().Destroy();
		MissionManager.GetInst().Destroy();
		MarketManager.GetInst().Destroy();
		StorageManager.GetInst().Destroy();
		BuffManager.GetInst().Destroy();
		RewardManager.GetInst().Destroy();
	}

	public static void RegisterScenes()
	{
		Engine.RegisterScene("LoginScene", ("SceneController", new Type[] { typeof(LoginScene_Controller), typeof(LoginScene_WebRequest) }));
		Engine.RegisterScene("LobbyScene", ("SceneController", new Type[] { typeof(LobbyScene_Controller), typeof(LobbyScene_WebRequest) }),
			("PvPController", new Type[] { typeof(LobbyScene_PvPControl) }));
		Engine.RegisterScene("PlayScene", ("SceneController", new Type[] { typeof(PlayScene_Controller), typeof(PlayScene_WebRequest) }));
	}

	// Runs frames until the condition holds (at most 10 simulated seconds); the test fails if it never does.
	public static void StepUntil(Func<bool> condition)
	{
		for (int i = 0; i < 300 && !condition(); i++)
			Engine.Frame();
		Assert.True(condition());
	}

	// Loads the login scene and runs frames until the login reply has loaded the lobby and the lobby has started.
	public static void LoadLogin()
	{
		RegisterScenes();
		Engine.LoadScene("LoginScene");
		StepUntil(() => Engine.ActiveScene == "LobbyScene");
		Engine.Frame();
	}

	// The record of the server's first account (a refused request puts back a copy of the record it acted on).
	public static JsonObject Record(GameServer server)
	{
		return ((Dictionary<string, JsonObject>)typeof(GameServer).GetField("m_dicChannels", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(server)).Values.First();
	}

	// A fresh engine, managers, saved data and server, logged in.
	public static GameServer Login()
	{
		Reset();
		PlayerPrefs.DeleteAll();
		GameServer server = Start();
		LoadLogin();
		return server;
	}

	// From the lobby's citizen info panel (its start button, explore/start) into the play scene on the map given.
	public static PlayScene_Controller StartExplore(int mapId, int characterSrl, LobbyScene_CitizenInfoPanel.PanelState state = LobbyScene_CitizenInfoPanel.PanelState.ExploreSelect)
	{
		LobbyScene_Controller lobby = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
		MapManager.GetInst().SetNowSelectMap(mapId);
		lobby.m_pSelectCharacter = PlayerManager.GetInst().GetCharacter(characterSrl);
		lobby.OpenCitizenInfoPanel(state);
		lobby.m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>().GameStartBtn();
		StepUntil(() => Engine.ActiveScene == "PlayScene");
		Engine.Step(0.5f);
		return PlayScene_Controller.Instance;
	}

	// The explore played through: off each start tile, the stage's monsters downed, on by its end tile; the citizen of
	// the last stage picked up and taken back over each start tile to the first, which ends the run; its exit button
	// (explore/exit) brings the lobby back.
	public static void ClearExplore(PlayScene_Controller scene)
	{
		Character character = scene.m_pChar;
		while (true)
		{
			character.transform.position = scene.GetNowStage().m_pMapGenerator.m_pStartTile.transform.position + new Vector3(3f, 0f, 0f);
			Engine.Step(0.2f);
			foreach (Monster monster in scene.GetNowStage().m_pMonsters)
				monster.SetHp(0f);
			StepUntil(() => scene.GetUpdate());
			if (scene.GetNowStage().m_pMapGenerator.m_pEndTile == null)
				break;
			character.transform.position = scene.GetNowStage().m_pMapGenerator.m_pEndTile.transform.position;
			Engine.Step(0.5f);
		}
		character.transform.position = scene.GetNowStage().m_pMap.GetComponentsInChildren<RescueCharacter>()[0].transform.position;
		Engine.Step(0.2f);
		for (int i = 0; i < scene.GetStageMap().Count && !scene.m_pResultPanel.activeSelf; i++)
		{
			character.transform.position = scene.GetNowStage().m_pMapGenerator.m_pStartTile.transform.position;
			Engine.Step(2f);
		}
		Assert.True(scene.m_pResultPanel.activeSelf);
		scene.ExitBtn();
		StepUntil(() => Engine.ActiveScene == "LobbyScene");
		Engine.Frame();
	}

	// A floor of the lobby touched: its room panel opens (the unlock panel for a locked floor).
	public static LobbyScene_RoomPanel TouchFloor(int floor)
	{
		LobbyScene_Controller lobby = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
		lobby.GetRoomByNowFloor(floor).OnClick();
		return lobby.m_pRoomPanel.GetComponent<LobbyScene_RoomPanel>();
	}

	// The room panel's slot of that number.
	public static LobbyScene_RoomSlot RoomSlot(int slot)
	{
		return GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pRoomPanel.transform.Find("Slot" + slot).GetComponent<LobbyScene_RoomSlot>();
	}

	// A citizen put into a slot of a floor: the floor touched, the empty slot's button, the citizen's row of the list.
	public static void EnterSlot(int floor, int slot, int srl)
	{
		LobbyScene_Controller lobby = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
		TouchFloor(floor);
		RoomSlot(slot).OnClick();
		Array.Find(lobby.m_pCitizenListPanel.GetComponentsInChildren<LobbyScene_CitizenListContent>(), c => c.GetCharacterOwn().m_iId == srl).OnClick();
		StepUntil(() => RoomManager.GetInst().GetIsCharacterFloorData(srl) != null);
	}
}

public class WebServerTests
{
	// Login fails unless the lobby starts; the player is the seed's.
	[Fact]
	public void LoginLoadsTheSeededPlayerAndTheLobby()
	{
		GameServer server = TestServer.Login();
		try
		{
			Assert.Equal(5000, PlayerManager.GetInst().GetGold());
			Assert.Equal(4, PlayerManager.GetInst().m_lCharacterList.Count);
			Assert.Single(PlayerManager.GetInst().m_lWaitCharacterList);
			Assert.Equal(5, InventoryManager.GetInst().GetItem(101).m_iCount);
			Assert.NotNull(PlayerManager.GetInst().m_strSessionId);
			// The guest id the login sent is saved for the next start.
			Assert.Equal(SystemInfo.deviceUniqueIdentifier, PlayerPrefs.GetString("GuestLoginID", ""));
		}
		finally
		{
			server.Stop();
		}
	}

	// The reply reaches ParseEquipItem with the request it answers; the server keeps the change for the next login.
	[Fact]
	public void EquipItemChangesTheCharactersEquipment()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_Controller lobby = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
			lobby.m_pSelectCharacter = PlayerManager.GetInst().GetCharacter(1);
			lobby.m_pLobbyWebRequest.EquipItem(1, 3, 301, false);
			Assert.Null(PlayerManager.GetInst().GetCharacter(1).GetEquipItem(3));

			TestServer.StepUntil(() => PlayerManager.GetInst().GetCharacter(1).GetEquipItem(3) != null);
			Assert.Equal(301, PlayerManager.GetInst().GetCharacter(1).GetEquipItem(3).m_iSrl);
			Assert.Null(InventoryManager.GetInst().GetItem(301));

			TestServer.Reset();
			TestServer.LoadLogin();
			Assert.Equal(301, PlayerManager.GetInst().GetCharacter(1).GetEquipItem(3).m_iSrl);
			Assert.Null(InventoryManager.GetInst().GetItem(301));
		}
		finally
		{
			server.Stop();
		}
	}

	// A package bought for rubies: the price is taken, the package's gold and items come, and the popup lists them; the
	// item stays collected after a new log-in.
	[Fact]
	public void MarketBuyTakesThePriceAndGivesTheSaleReward()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_Controller lobby = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
			lobby.m_pLobbyWebRequest.MarketBuy(2);
			TestServer.StepUntil(() => lobby.m_pRewardResultPanel.activeSelf);

			Assert.Equal(0, PlayerManager.GetInst().GetRuby());
			Assert.Equal(6000, PlayerManager.GetInst().GetGold());
			Assert.Equal(10, InventoryManager.GetInst().GetItem(101).m_iCount);
			Assert.Equal(2, lobby.m_pRewardResultPanel.GetComponent<LobbyScene_RewardResultPanel>().m_pRewardGrid.transform.childCount);
			Assert.Contains("Gold x 1000", Engine.Dump());
			TestServer.Reset();
			TestServer.LoadLogin();
			Assert.True(ItemManager.GetInst().GetItemData(101).m_isCollect);
		}
		finally
		{
			server.Stop();
		}
	}

	// A random box of the market (a Gacha row, for rubies) gives one of the rewards the server keeps for that box.
	[Fact]
	public void MarketRandomBoxGivesOneOfItsRewards()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_Controller lobby = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
			lobby.OpenMarketPanel(LobbyScene_MarketPanel.PanelTap.Gacha, LobbyScene_MarketPanel.PanelState.None);
			LobbyScene_MarketPanel market = lobby.m_pMarketPanel.GetComponent<LobbyScene_MarketPanel>();
			market.m_pGachaGrid.transform.GetChild(0).GetComponent<LobbyScene_MarketNormalContent>().OnClick();
			market.BuyFeedBackOkBtn();
			TestServer.StepUntil(() => lobby.m_pRewardResultPanel.activeSelf);

			Assert.Equal(250, PlayerManager.GetInst().GetRuby());
			RewardManager.RewardData reward = Assert.Single(RewardManager.GetInst().m_lParseRewardDataList);
			int held = reward.m_eType == RewardManager.Type.Item ? InventoryManager.GetInst().GetItemHaveCount((int)reward.m_iRefId) : PlayerManager.GetInst().GetGold();
			Assert.Contains((reward.m_iRefId, held), new[] { (101L, 8), (102L, 5), (0L, 5500) });
		}
		finally
		{
			server.Stop();
		}
	}

	// Each ad skip left stands for a video, the last one too; with none left the video plays.
	[Fact]
	public void EveryAdSkipLeftReplacesAVideo()
	{
		GameServer server = TestServer.Login();
		try
		{
			for (int i = 1; i <= 3; i++)
			{
				AdManager.Instance.PlayAd(AdManager.State.VideoRandom);
				TestServer.StepUntil(() => PlayerManager.GetInst().m_iTodayLobbyAdCnt == i);
			}
			Assert.Equal(0, PlayerManager.GetInst().m_skipAdCount);
			Assert.DoesNotContain(LanguageManager.GetInst().GetText("AD_SKIP_EMPTY", string.Empty, string.Empty, string.Empty), Engine.Dump());
		}
		finally
		{
			server.Stop();
		}
	}
}
