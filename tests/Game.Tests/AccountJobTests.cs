using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json.Nodes;
using IgaworksUnityAOS;
using UnityEngine;
using Xunit;

// The account, settings, mailbox, tutorial and analytics jobs, from a lobby logged in against the server stand-in.
public class AccountJobTests
{
	private static LobbyScene_Controller Lobby()
	{
		return GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
	}

	private static string Text(string key, string arg = "")
	{
		return LanguageManager.GetInst().GetText(key, arg, string.Empty, string.Empty);
	}

	private static string OkText()
	{
		return Lobby().m_pFeedBackPanel.transform.Find("OkBack/Label").GetComponent<UILabel>().text;
	}

	private static UI_OkCancel OkCancel()
	{
		return Lobby().m_pFeedBackPanel.transform.Find("OkCancelBack").GetComponent<UI_OkCancel>();
	}

	private static string OkCancelText()
	{
		return OkCancel().transform.Find("Label").GetComponent<UILabel>().text;
	}

	// Opens the mailbox (post/gets) and gives its rows.
	private static Transform OpenMailbox()
	{
		Lobby().m_pStorageListPanel.SetActive(false);
		Lobby().m_pLobbyWebRequest.StorageGet();
		TestServer.StepUntil(() => Lobby().m_pStorageListPanel.activeSelf);
		return Lobby().m_pStorageListPanel.transform.Find("Grid");
	}

	private static object Field(object target, string name)
	{
		return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}

	// A language without a text file of its own reloads the lobby in it, showing the English texts.
	[Fact]
	public void LanguageButtonReloadsTheLobbyInThatLanguage()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			LobbyScene_LanguagePanel panel = lobby.m_pSettingPanel.transform.Find("LanguagePanel").GetComponent<LobbyScene_LanguagePanel>();
			panel.OpenPanel();
			panel.GermanBtn();
			TestServer.StepUntil(() => Lobby() != lobby);
			Engine.Frame();

			Assert.Equal("German", PlayerPrefs.GetString("localLanguage", ""));
			Assert.Equal(LanguageManager.GetInst().m_dEnglish["MESSAGE"], Text("MESSAGE"));
			Assert.Equal(PlayerManager.GetInst().GetGold().ToString(), Lobby().m_pBasicPanel.transform.Find("Goods/GoldLabel").GetComponent<UILabel>().text);
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			LanguageManager.GetInst().SetBaseLanguage("English");
			server.Stop();
		}
	}

	[Fact]
	public void PickedFlagBecomesTheNation()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_FlagSelectPanel panel = Lobby().m_pNationSelectPanel.GetComponent<LobbyScene_FlagSelectPanel>();
			panel.OpenPanel();
			Transform grid = panel.m_pFlagGrid.transform;
			Assert.Equal(243, grid.childCount);

			grid.GetChild(82).GetComponent<LobbyScene_FlagContent>().OnClick();
			TestServer.StepUntil(() => PlayerManager.GetInst().m_iNationCode == 82);
			Assert.Equal("82", panel.transform.Find("NowNation").GetComponent<UISprite>().spriteName);
			Assert.True(grid.GetChild(82).Find("Sprite").gameObject.activeSelf);
			Assert.False(grid.GetChild(81).Find("Sprite").gameObject.activeSelf);
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// A bad ID is refused before any request; a good one is saved. Another device starts on an account of its own, and
	// logging in there with the ID asks first, then logs in anew to the first device's account, the player loaded once.
	[Fact]
	public void MappedIdIsSavedAndLogsInOnAnotherDevice()
	{
		string first = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
		GameServer server = TestServer.Login();
		try
		{
			OpenMailbox().GetChild(0).GetComponent<LobbyScene_StorageContent>().OkBtn();
			TestServer.StepUntil(() => PlayerManager.GetInst().GetGold() == 5500);
			LobbyScene_MappingRegistPanel regist = Lobby().m_pMappingRegistPanel.GetComponent<LobbyScene_MappingRegistPanel>();
			regist.OpenPanel();
			regist.m_pIdInput.value = "ab";
			regist.m_pPw1Input.value = regist.m_pPw2Input.value = "secret1";
			regist.OkBtn();
			Assert.Equal(Text("MAPPING_REGIST_ERROR"), OkText());
			Assert.Equal("", regist.m_pPw1Input.value);

			regist.m_pIdInput.value = "player1";
			regist.m_pPw1Input.value = regist.m_pPw2Input.value = "secret1";
			regist.OkBtn();
			TestServer.StepUntil(() => !regist.gameObject.activeSelf);
			Assert.Equal(Text("MAPPING_REGIST_SUCCESS"), OkText());
			Assert.True(Lobby().m_pSettingPanel.activeSelf);

			Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
			TestServer.Reset();
			TestServer.LoadLogin();
			Assert.Equal(5000, PlayerManager.GetInst().GetGold());
			LobbyScene_MappingLoginPanel login = Lobby().m_pSettingPanel.transform.Find("MappingLoginPanel").GetComponent<LobbyScene_MappingLoginPanel>();
			login.OpenPanel();
			login.m_pIdInput.value = "player1";
			login.m_pPwInput.value = "secret2";
			login.OkBtn();
			string wrong = "user/findAccount\n" + Text("USER_MAPPING_GET_ACCOUNT_1");
			TestServer.StepUntil(() => OkText() == wrong);

			login.m_pPwInput.value = "secret1";
			login.OkBtn();
			TestServer.StepUntil(() => OkCancelText() != "");
			Assert.Equal(Text("MAPPING_GET_SUCCESS", "Player"), OkCancelText());

			OkCancel().OkBtn();
			TestServer.StepUntil(() => Engine.ActiveScene == "LoginScene");
			TestServer.StepUntil(() => Engine.ActiveScene == "LobbyScene");
			Assert.Equal(5500, PlayerManager.GetInst().GetGold());
			Assert.Equal(4, PlayerManager.GetInst().m_lCharacterList.Count);
			Assert.Single(PlayerManager.GetInst().m_lWaitCharacterList);
			Assert.Equal(5, InventoryManager.GetInst().GetItem(101).m_iCount);
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", first);
			server.Stop();
		}
	}

	// Sign-in never succeeds here, so the Google entry only asks for it. What it sends once signed in: an unlinked id is
	// offered the link, whose OK links the signed-in id; linked, the id is saved for the next start and its account's
	// name offered.
	[Fact]
	public void GoogleEntryAsksSignInAndTheOfferLinksTheSignedInId()
	{
		GameServer server = TestServer.Login();
		try
		{
			Lobby().GoogleMappingBtn();
			Engine.Step(0.5f);
			Assert.Equal("", OkCancelText());

			LobbyScene_WebRequest web = Lobby().m_pLobbyWebRequest;
			web.GetUser(1, Social.localUser.id);
			TestServer.StepUntil(() => OkCancelText() != "");
			Assert.Equal(Text("MAPPING_START"), OkCancelText());
			OkCancel().OkBtn();
			TestServer.StepUntil(() => Lobby().m_pSettingPanel.activeSelf);
			Assert.Equal(Text("MAPPING_SUCCESS"), OkText());
			Assert.Equal("GOOGLE", PlayerPrefs.GetString("LoginType", ""));
			Assert.Equal("", PlayerPrefs.GetString("GuestLoginID", "x"));

			web.GetUser(1, Social.localUser.id);
			TestServer.StepUntil(() => OkCancelText() == Text("MAPPING_ALLREADY", "Player"));
		}
		finally
		{
			server.Stop();
		}
	}

	// The account goes: the login prefs are cleared and the next login starts a new player, whose missions start from
	// nothing (the monsters the old one downed are its own).
	[Fact]
	public void DropOutStartsANewAccount()
	{
		GameServer server = TestServer.Login();
		try
		{
			Lobby().m_pLobbyWebRequest.SetNationCode(7);
			TestServer.StepUntil(() => PlayerManager.GetInst().m_iNationCode == 7);
			PlayScene_Controller scene = TestServer.StartExplore(1, 1);
			foreach (Monster monster in scene.GetNowStage().m_pMonsters)
				monster.SetHp(0f);
			TestServer.StepUntil(() => PlayerManager.GetInst().m_pMissionList[0].m_iNowCount > 0);
			scene.ExitBtn();
			TestServer.StepUntil(() => Engine.ActiveScene == "LobbyScene");
			Engine.Frame();

			Lobby().m_pLobbyWebRequest.DropOut();
			TestServer.StepUntil(() => Engine.ActiveScene == "LoginScene");
			Assert.Equal("", PlayerPrefs.GetString("LoginType", "x"));
			TestServer.StepUntil(() => Engine.ActiveScene == "LobbyScene");
			Assert.Equal(-1, PlayerManager.GetInst().m_iNationCode);
			Assert.Equal(0, PlayerManager.GetInst().m_pMissionList[0].m_iNowCount);
			Assert.Equal("GUEST", PlayerPrefs.GetString("LoginType", ""));
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// The code typed is sent: an unknown one is refused; a good one closes the input and its reward comes to the mailbox,
	// once.
	[Fact]
	public void PromoCodeSendsItsRewardToTheMailboxOnce()
	{
		GameServer server = TestServer.Login();
		try
		{
			Lobby().OpenPromoCodeInputPanel();
			UIInput input = Lobby().m_pPromoCodeInputPanel.transform.Find("Input").GetComponent<UIInput>();
			input.value = "NOPE";
			Lobby().PromoCodeOkBtn();
			TestServer.StepUntil(() => OkText() == Text("PROMO_ERROR_1"));
			Assert.True(Lobby().m_pPromoCodeInputPanel.activeSelf);

			input.value = "CHEMI01";
			Lobby().PromoCodeOkBtn();
			TestServer.StepUntil(() => !Lobby().m_pPromoCodeInputPanel.activeSelf);
			Assert.Equal(Text("CHEMI_PROMO_COMPLETE"), OkText());
			Assert.Equal(5, OpenMailbox().childCount);

			Lobby().OpenPromoCodeInputPanel();
			Lobby().PromoCodeOkBtn();
			TestServer.StepUntil(() => OkText() == Text("PROMO_ERROR_1"));
		}
		finally
		{
			server.Stop();
		}
	}

	// A deep link opens its market tab, closing the daily reward panel, but not before the tutorial is over; closing a
	// LiveOps popup in the lobby does not quit as the maintenance popup at login does.
	[Fact]
	public void DeepLinkOpensItsMarketTabAfterTheTutorial()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			PlayerManager.GetInst().m_isClearTutorial = false;
			IgaworksUnityPluginAOS.OnReceiveDeeplinkData("{\"type\":5}");
			Assert.Null(lobby.m_pMarketPanel);

			PlayerManager.GetInst().m_isClearTutorial = true;
			Assert.True(lobby.m_pDailyRewardPanel.activeSelf);
			IgaworksUnityPluginAOS.OnReceiveDeeplinkData("{\"type\":5}");
			Engine.Frame();
			Assert.False(lobby.m_pDailyRewardPanel.activeSelf);
			Assert.Equal(LobbyScene_MarketPanel.PanelTap.Ruby, Field(lobby.m_pMarketPanel.GetComponent<LobbyScene_MarketPanel>(), "m_ePanelTap"));

			IgaworksUnityPluginAOS.OnLiveOpsCancelPopupBtnClick();
			Assert.False(Engine.QuitRequested);
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// A post's reward is taken (post/reward) and the post goes; a deleted one goes when the mailbox closes (post/removes).
	[Fact]
	public void MailboxRewardIsTakenAndDeletedPostsGo()
	{
		GameServer server = TestServer.Login();
		try
		{
			Transform grid = OpenMailbox();
			Assert.Equal(4, grid.childCount);
			Transform welcome = grid.GetChild(0);
			Assert.Equal("[ " + Text("MESSAGE") + " ]", welcome.Find("Title").GetComponent<UILabel>().text);
			Assert.Equal(Text("GET"), welcome.Find("OkBtn/Label").GetComponent<UILabel>().text);

			welcome.GetComponent<LobbyScene_StorageContent>().OkBtn();
			TestServer.StepUntil(() => Lobby().m_pRewardResultPanel.activeSelf);
			Assert.Equal(5500, PlayerManager.GetInst().GetGold());
			Assert.False(Lobby().m_pStorageListPanel.activeSelf);

			grid = OpenMailbox();
			Assert.Equal(3, grid.childCount);
			grid.GetChild(0).GetComponent<LobbyScene_StorageContent>().DeleteBtn();
			Assert.Equal(2, grid.childCount);
			Lobby().StorageListCloseBtn();
			TestServer.StepUntil(() => !Lobby().m_pStorageListPanel.activeSelf);
			Assert.Equal(2, OpenMailbox().childCount);
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// The first log-in of a server date gives the next day's reward as a daily post and opens the daily panel: that day's
	// card checks as it opens, the days before are checked. The post's reward is taken; a log-in on the same date gives
	// none.
	[Fact]
	public void DailyRewardComesAtTheDatesFirstLoginAndByMail()
	{
		GameServer server = TestServer.Login();
		try
		{
			Transform panel = Lobby().m_pDailyRewardPanel.transform;
			Assert.True(panel.gameObject.activeSelf);
			Assert.False(PlayerManager.GetInst().m_isGetDailyReward);
			Assert.Equal("lobby_icon_ruby", panel.Find("Day2/RewardImg/Img").GetComponent<UISprite>().spriteName);
			Assert.True(panel.Find("Day2/Checker").GetComponent<UISprite>().alpha < 1f);
			Engine.Step(2f);
			Assert.Equal(1f, panel.Find("Day2/Checker").GetComponent<UISprite>().alpha);
			Assert.True(panel.Find("Day1/Checker").gameObject.activeSelf);
			Assert.False(panel.Find("Day3/Checker").gameObject.activeSelf);
			Lobby().CloseDailyRewardPanel();
			Assert.False(panel.gameObject.activeSelf);

			Transform daily = OpenMailbox().GetChild(3);
			Assert.Equal("[ " + Text("DAILY_REWARD_TITLE", "2") + " ]", daily.Find("Title").GetComponent<UILabel>().text);
			daily.GetComponent<LobbyScene_StorageContent>().OkBtn();
			TestServer.StepUntil(() => Lobby().m_pRewardResultPanel.activeSelf);
			Assert.Equal(305, PlayerManager.GetInst().GetRuby());
			Assert.Equal(LobbyScene_RewardResultPanel.PanelState.StorageDaily, Field(Lobby().m_pRewardResultPanel.GetComponent<LobbyScene_RewardResultPanel>(), "m_ePanelState"));

			TestServer.Reset();
			TestServer.LoadLogin();
			Assert.False(Lobby().m_pDailyRewardPanel.activeSelf);
			Assert.Equal(2, PlayerManager.GetInst().m_iLastDailyRewardDay);
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// A record that has not done the tutorial shows its pages at the lobby's start; the last page moves it on, and the
	// step after the citizen panel's (900) completes it. Its skip takes the pages away and ends it; both are told to the
	// analytics. A skip that is not under way shows the notice.
	[Fact]
	public void TutorialPagesCompleteAndSkip()
	{
		GameServer server = TestServer.Login();
		try
		{
			Assert.False(TutorialManager.Instance.isEnable);
			Assert.Null(Lobby().transform.Find("Tutorial_PagePanel(Clone)"));
			JsonObject user = ((JsonObject)Field(server, "m_pRecord"))["user"].AsObject();
			user["tutorialProcType"] = 0;
			TestServer.Reset();
			TestServer.LoadLogin();
			Tutorial_PagePanel pages = Lobby().transform.Find("Tutorial_PagePanel(Clone)").GetComponent<Tutorial_PagePanel>();
			Assert.Equal("1 / 3", pages.m_pContentNum.text);
			Assert.False(pages.transform.Find("PrevStepBtn").gameObject.activeSelf);
			pages.NextContent();
			Assert.Equal("2 / 3", pages.m_pContentNum.text);
			Assert.False(pages.m_lTutorialPageList[0].activeSelf);
			pages.PrevContent();
			Assert.Equal("1 / 3", pages.m_pContentNum.text);
			for (int i = 0; i < 3; i++)
			{
				pages.NextContent();
			}
			Assert.True(pages == null);
			Assert.Equal(100, TutorialManager.Instance.GetNowStep());

			IgaworksUnityPluginAOS.Adbrix.m_lEvents.Clear();
			for (int i = 0; i < 10 && TutorialManager.Instance.GetNowStep() < 900; i++)
			{
				Lobby().OpenMissionPanel(true);
			}
			Assert.Equal(900, TutorialManager.Instance.GetNowStep());
			Lobby().m_pSelectCharacter = PlayerManager.GetInst().GetCharacter(1);
			Lobby().OpenCitizenInfoPanel(LobbyScene_CitizenInfoPanel.PanelState.ExploreSelect);
			Lobby().m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>().GameStartBtn();
			TestServer.StepUntil(() => !TutorialManager.Instance.isEnable);
			Assert.Equal(2L, (long)user["tutorialProcType"]);
			Assert.Contains("first:TutorialComplete", IgaworksUnityPluginAOS.Adbrix.m_lEvents);

			user["tutorialProcType"] = 0;
			TestServer.Reset();
			TestServer.LoadLogin();
			Lobby().TutorialSkipBtn();
			Engine.Frame();
			Assert.Null(Lobby().transform.Find("Tutorial_PagePanel(Clone)"));
			TestServer.StepUntil(() => !TutorialManager.Instance.isEnable);
			Assert.True(PlayerManager.GetInst().m_isClearTutorial);
			Assert.Contains("first:TutorialSkip", IgaworksUnityPluginAOS.Adbrix.m_lEvents);

			Lobby().m_pLobbyWebRequest.ClearTutorial(true, false);
			TestServer.StepUntil(() => OkText() == Text("TUTORIAL_FIRST_CANCEL"));
		}
		finally
		{
			server.Stop();
		}
	}

	// The login is told to the analytics under its name; a ranking tab opens its leaderboard, no own rank without sign-in.
	[Fact]
	public void LoginReachesTheAnalyticsAndARankTabOpensItsBoard()
	{
		IgaworksUnityPluginAOS.Adbrix.m_lEvents.Clear();
		GameServer server = TestServer.Login();
		try
		{
			Assert.Contains("first:LoginSuccess", IgaworksUnityPluginAOS.Adbrix.m_lEvents);

			LobbyScene_Controller lobby = Lobby();
			LobbyScene_TotalRankTypeContent tab = lobby.m_pTotalRankPanel.transform.Find("DpTab").GetComponent<LobbyScene_TotalRankTypeContent>();
			tab.m_eTotalRankType = LobbyScene_TotalRankTypeContent.Type.Dp;
			typeof(LobbyScene_TotalRankTypeContent).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tab, null);
			Assert.True(lobby.m_pTotalRankPanel.activeSelf);
			Assert.Equal("LEADERBOARD_ID_DP", lobby.m_pTotalRankPanel.GetComponent<LobbyScene_TotalRankPanel>().m_strLeaderBoardId);
			Assert.False(lobby.m_pTotalRankPanel.transform.Find("MyRank").gameObject.activeSelf);
		}
		finally
		{
			server.Stop();
		}
	}
}
