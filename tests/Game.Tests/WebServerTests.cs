using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// The server stand-in in this process, and a login through the login scene as the host runs it (other test files use these).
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

	// Clears the engine and the managers that hold tables, the player or prefab templates (which Engine.Reset destroyed).
	public static void Reset()
	{
		Engine.Reset();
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

	// Runs frames until the condition holds (at most 10 simulated seconds).
	public static void StepUntil(Func<bool> condition)
	{
		for (int i = 0; i < 300 && !condition(); i++)
			Engine.Frame();
	}

	// Loads the login scene and runs frames until the login reply has loaded the lobby and the lobby has started.
	public static void LoadLogin()
	{
		RegisterScenes();
		Engine.LoadScene("LoginScene");
		StepUntil(() => Engine.ActiveScene == "LobbyScene");
		Engine.Frame();
	}

	// A fresh engine, managers and server, logged in.
	public static GameServer Login()
	{
		Reset();
		GameServer server = Start();
		LoadLogin();
		return server;
	}
}

public class WebServerTests
{
	[Fact]
	public void LoginLoadsTheSeededPlayerAndTheLobby()
	{
		GameServer server = TestServer.Login();
		try
		{
			Assert.Equal("LobbyScene", Engine.ActiveScene);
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

	// Back at the login scene (a new account's login goes there) the next login starts the player afresh.
	[Fact]
	public void ReloginDoesNotAddThePlayerTwice()
	{
		GameServer server = TestServer.Login();
		try
		{
			GameObject.Find("SceneController").GetComponent<LobbyScene_WebRequest>().MappingLoginComplete();
			TestServer.StepUntil(() => Engine.ActiveScene == "LoginScene");
			TestServer.StepUntil(() => Engine.ActiveScene == "LobbyScene");

			Assert.Equal(4, PlayerManager.GetInst().m_lCharacterList.Count);
			Assert.Single(PlayerManager.GetInst().m_lWaitCharacterList);
			Assert.Equal(5, InventoryManager.GetInst().GetItem(101).m_iCount);
		}
		finally
		{
			server.Stop();
		}
	}

	// A package bought for rubies: the price is taken, the package's gold and items come, and the popup lists them.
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
				Assert.Equal(i, PlayerManager.GetInst().m_iTodayLobbyAdCnt);
			}
			Assert.Equal(0, PlayerManager.GetInst().m_skipAdCount);
			Assert.DoesNotContain(LanguageManager.GetInst().GetText("AD_SKIP_EMPTY", string.Empty, string.Empty, string.Empty), Engine.Dump());
		}
		finally
		{
			server.Stop();
		}
	}

	// A named citizen's collection reward goes into its theme's entry, which the collection panel reads; a second claim fails.
	[Fact]
	public void CollectionRewardIsKeptInItsThemesEntry()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_WebRequest web = GameObject.Find("SceneController").GetComponent<LobbyScene_WebRequest>();
			web.GetCharacterReward(3, 3);
			TestServer.StepUntil(() => CollectionRewardManager.Instance.list_ServerData.Count == 1);

			Assert.Equal(new int[] { 3 }, CollectionRewardManager.Instance.list_ServerData.Find(d => d.id == 2).characterReward);
			Assert.Equal(2, InventoryManager.GetInst().GetItem(192).m_iCount);

			web.GetCharacterReward(3, 3);
			TestServer.StepUntil(() => Engine.Dump().Contains("lobby/rewardCharacter\n1"));
			Assert.Contains("lobby/rewardCharacter\n1", Engine.Dump());
		}
		finally
		{
			server.Stop();
		}
	}

	// An item the record does not hold answers failType 1, which reaches EquipItemFail and leaves the character as it was.
	[Fact]
	public void EquipFailureReachesTheFailHandler()
	{
		GameServer server = TestServer.Login();
		try
		{
			string text = LanguageManager.GetInst().GetText("EQUIP_ITEM_ERROR_1", string.Empty, string.Empty, string.Empty);
			GameObject.Find("SceneController").GetComponent<LobbyScene_WebRequest>().EquipItem(1, 3, 302, false);
			TestServer.StepUntil(() => Engine.Dump().Contains(text));

			Assert.Contains(text, Engine.Dump());
			Assert.Null(PlayerManager.GetInst().GetCharacter(1).GetEquipItem(3));
		}
		finally
		{
			server.Stop();
		}
	}
}
