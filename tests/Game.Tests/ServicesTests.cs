using System.Reflection;
using GoogleMobileAds.Api;
using IgaworksUnityAOS;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The phone services' stand-ins under the game's ads, in-app billing and analytics, against the server stand-in.
public class ServicesTests
{
	private static LobbyScene_Controller Lobby()
	{
		return GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
	}

	// Logged in, the lobby started, no ad skips left.
	private static GameServer Login()
	{
		GameServer server = TestServer.Login();
		PlayerManager.GetInst().m_skipAdCount = 0;
		return server;
	}

	// Buys a sale of the market panel as its OK button does.
	private static void Buy(MarketManager.MarketSaleData sale)
	{
		Lobby().OpenMarketPanel(LobbyScene_MarketPanel.PanelTap.Ruby, LobbyScene_MarketPanel.PanelState.None);
		LobbyScene_MarketPanel market = Lobby().m_pMarketPanel.GetComponent<LobbyScene_MarketPanel>();
		market.OpenBuyFeedBackPanel(sale);
		market.BuyFeedBackOkBtn();
	}

	// The lobby ad box comes when its time has come, and again at each lobby start until its ad is watched: touched, its
	// panel's ad button plays the video, whose end asks for the reward (lobby/rewardAd, told to the analytics); the box
	// goes and the reward panel opens.
	[Fact]
	public void AdBoxVideoEndsInTheRewardRequest()
	{
		GameServer server = Login();
		try
		{
			TestServer.StepUntil(() => Lobby().m_pLobbyRandomAdBoxObj != null);
			AutoFade.LoadLevel("LobbyScene");
			Engine.Frame();
			Engine.Frame();
			LobbyScene_Controller lobby = Lobby();
			Assert.NotNull(lobby.m_pLobbyRandomAdBoxObj);
			IgaworksUnityPluginAOS.Adbrix.m_lEvents.Clear();
			lobby.OpenBoxRewardInfoPanel();
			lobby.m_pBoxRewardInfoPanel.GetComponent<LobbyScene_BoxRewardInfoPanel>().AdBtn();
			TestServer.StepUntil(() => PlayerManager.GetInst().m_iTodayLobbyAdCnt == 1);

			Assert.Contains("retention:AdsVideoReward:Lobby_Box", IgaworksUnityPluginAOS.Adbrix.m_lEvents);
			Assert.True(lobby.m_pLobbyRandomAdBoxObj == null);
			Assert.True(lobby.m_pRewardResultPanel.activeSelf);
			Engine.Step(1f);
			AutoFade.LoadLevel("LobbyScene");
			Engine.Step(2f);
			Assert.Null(Lobby().m_pLobbyRandomAdBoxObj);
		}
		finally
		{
			server.Stop();
		}
	}

	// After a video the next one fails to load: three retries, then AD_ERROR (the sound back on) and no reward until the
	// load 30 minutes on.
	[Fact]
	public void FailedAdLoadShowsAnErrorAndRetriesAfterHalfAnHour()
	{
		GameServer server = Login();
		try
		{
			AdManager ad = AdManager.Instance;
			RewardBasedVideoAd.FailToLoad = true;
			ad.PlayAd(AdManager.State.VideoRandom);
			TestServer.StepUntil(() => PlayerManager.GetInst().m_iTodayLobbyAdCnt == 1);

			AdManager.Instance.PlayAd(AdManager.State.VideoRandom);
			Engine.Step(1f);
			Assert.Contains(LanguageManager.GetInst().GetText("AD_ERROR", string.Empty, string.Empty, string.Empty), Engine.Dump());
			Assert.Equal(1, PlayerManager.GetInst().m_iTodayLobbyAdCnt);
			// No ad played: the sound muted for it comes back.
			Assert.False((bool)typeof(SoundManager).GetField("m_isAllSoundOff", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(SoundManager.Instance));

			RewardBasedVideoAd.FailToLoad = false;
			Engine.Step(1799f);
			Assert.False(AdManager.Instance.IsReady());
			Engine.Step(1f);
			AdManager.Instance.PlayAd(AdManager.State.VideoRandom);
			TestServer.StepUntil(() => PlayerManager.GetInst().m_iTodayLobbyAdCnt == 2);
		}
		finally
		{
			RewardBasedVideoAd.FailToLoad = false;
			server.Stop();
		}
	}

	// The store answers unpaid: no buy request; marked paid, the receipt goes with lobby/buyMarketSale and is confirmed once credited.
	[Fact]
	public void InAppBuyReachesTheServerOnlyWhenPaid()
	{
		GameServer server = Login();
		try
		{
			MarketManager.MarketSaleData sale = MarketManager.GetInst().GetMarketSaleData("ruby_100");
			Buy(sale);
			Engine.Step(1f);
			Assert.Equal(0, sale.m_iNowBuyCnt);
			Assert.Empty(InAppManager.Instance.m_lBuyProductData);

			UnityPurchasing.MarkPaid("ruby_100");
			Buy(sale);
			Assert.NotNull(InAppManager.Instance.m_lBuyProductData[0].m_strInAppPaidObj);
			TestServer.StepUntil(() => sale.m_iNowBuyCnt == 1);

			Assert.Empty(InAppManager.Instance.m_lBuyProductData);
		}
		finally
		{
			server.Stop();
		}
	}

	// A paid purchase whose buy request got no answer stays with the store and is credited at the next lobby start (lobby/rePayment).
	[Fact]
	public void UncreditedPurchaseIsSentAgainAtTheNextStart()
	{
		GameServer server = Login();
		try
		{
			UnityPurchasing.MarkPaid("ruby_100");
			Buy(MarketManager.GetInst().GetMarketSaleData("ruby_100"));
			server.Stop();
			Engine.Step(1f);

			TestServer.Reset();
			server = TestServer.Start();
			TestServer.LoadLogin();
			MarketManager.MarketSaleData sale = MarketManager.GetInst().GetMarketSaleData("ruby_100");
			TestServer.StepUntil(() => sale.m_iNowBuyCnt == 1);

			Assert.Empty(InAppManager.Instance.m_lBuyProductData);
		}
		finally
		{
			server.Stop();
		}
	}
}
