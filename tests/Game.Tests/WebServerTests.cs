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

	// Clears the engine and the managers that hold tables or the player.
	public static void Reset()
	{
		Engine.Reset();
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

	// Loads the login scene and runs frames until the login reply has loaded the lobby.
	public static void LoadLogin()
	{
		RegisterScenes();
		Engine.LoadScene("LoginScene");
		StepUntil(() => Engine.ActiveScene == "LobbyScene");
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
