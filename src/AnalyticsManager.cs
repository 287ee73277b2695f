/*
 * A lazily created singleton turns game actions into AdBrix calls. Each public method hands one
 * fixed event name, plus any values it was given, to one of two private senders. GetInst builds
 * the instance on first use and returns it afterwards. Destroy drops it, so the next GetInst
 * builds a fresh one. The class keeps no other state, so no call order is needed beyond getting
 * the instance.
 */
using IgaworksUnityAOS;

// The analytics events: "First..." once-per-player funnel steps and "Retention..." events with their values.
public class AnalyticsManager
{
	/// <summary>
	/// Null until the first GetInst, and null again after Destroy.
	/// </summary>
	private static AnalyticsManager m_pInst;

	public static AnalyticsManager GetInst()
	{
		if (m_pInst == null)
			m_pInst = new AnalyticsManager();
		return m_pInst;
	}

	/// <summary>
	/// Only clears the static reference. An instance a caller already holds still sends events,
	/// since the senders read no instance fields.
	/// </summary>
	public void Destroy()
	{
		m_pInst = null;
	}

	// The events go to IGAWorks AdBrix: a once-per-player experience, or a retention activity with its values joined by "_".
	private void FirstTime(string name)
	{
		IgaworksUnityPluginAOS.Adbrix.firstTimeExperience(name);
	}

	private void Retention(string name, params object[] values)
	{
		// The params array decides the call. Zero values send the name alone; one or more values
		// are joined in order by their ToString, and a null value joins as an empty string.
		if (values.Length == 0)
			IgaworksUnityPluginAOS.Adbrix.retention(name);
		else
			IgaworksUnityPluginAOS.Adbrix.retention(name, string.Join("_", values));
	}

	public void FirstLoginSuccess()
	{
		FirstTime("LoginSuccess");
	}

	public void FirstTutorialComplete()
	{
		FirstTime("TutorialComplete");
	}

	public void FirstTutorialSkip()
	{
		FirstTime("TutorialSkip");
	}

	public void FirstUnlockWorkRoom()
	{
		FirstTime("UnlockWorkRoom");
	}

	public void FirstUnlockMushRoomFarm()
	{
		FirstTime("UnlockMushRoomFarm");
	}

	public void FirstUnlockMine()
	{
		FirstTime("UnlockMine");
	}

	public void FirstExploreStartFactory1()
	{
		FirstTime("ExploreStartFactory1");
	}

	public void FirstExploreStartFactory2()
	{
		FirstTime("ExploreStartFactory2");
	}

	public void FirstExploreStartFactory3()
	{
		FirstTime("ExploreStartFactory3");
	}

	public void FirstExploreEndFactory1()
	{
		FirstTime("ExploreEndFactory1");
	}

	public void FirstExploreEndFactory2()
	{
		FirstTime("ExploreEndFactory2");
	}

	public void FirstExploreEndFactory3()
	{
		FirstTime("ExploreEndFactory3");
	}

	public void FirstBossKillFactory3()
	{
		FirstTime("BossKillFactory3");
	}

	/// <summary>
	/// A single string value goes out as the second argument unchanged, e.g. "AdsVideoReward" with
	/// the given place.
	/// </summary>
	public void RetentionAdsVideoReward(string where)
	{
		Retention("AdsVideoReward", where);
	}

	public void RetentionAutoExploreStart(string themaId)
	{
		Retention("AutoExploreStart", themaId);
	}

	public void RetentionAutoExploreReStart(string themaId)
	{
		Retention("AutoExploreReStart", themaId);
	}

	public void RetentionAutoExploreEnd(string themaId)
	{
		Retention("AutoExploreEnd", themaId);
	}

	public void RetentionAutoExploreGiveUp(string themaId)
	{
		Retention("AutoExploreGiveUp", themaId);
	}

	public void RetentionBanishPointGacha()
	{
		Retention("BanishPointGacha");
	}

	public void RetentionBossKill(string monsterId)
	{
		Retention("BossKill", monsterId);
	}

	public void RetentionChallengeStart(string mapId)
	{
		Retention("ChallengeStart", mapId);
	}

	public void RetentionCitizenGet(string from, int rareType)
	{
		// The int is boxed and joined in decimal, e.g. from "Shop" with rareType 3 sends
		// "CitizenGet" with "Shop_3".
		Retention("CitizenGet", from, rareType);
	}

	public void RetentionCitizenLevelUp(string from, int afterLevel)
	{
		Retention("CitizenLevelUp", from, afterLevel);
	}

	/// <summary>
	/// Level comes first and rare type second, so the sent value reads "level_rareType".
	/// </summary>
	public void RetentionCitizenRemove(string level, string rareType)
	{
		Retention("CitizenRemove", level, rareType);
	}

	public void RetentionCollectionEventJoin(string eventSrl)
	{
		Retention("CollectionEventJoin", eventSrl);
	}

	public void RetentionCollectionEventGetReward(string eventSrl)
	{
		Retention("CollectionEventGetReward", eventSrl);
	}

	public void RetentionCollectionEventShowAD(string eventSrl)
	{
		Retention("CollectionEventShowAD", eventSrl);
	}

	public void RetentionExploreStart(string mapId)
	{
		Retention("ExploreStart", mapId);
	}

	public void RetentionExploreEndLive(string mapId)
	{
		Retention("ExploreEndLive", mapId);
	}

	public void RetentionExploreEndDead(string mapId)
	{
		Retention("ExploreEndDead", mapId);
	}

	public void RetentionExploreGetCoin(string gold)
	{
		// The gold amount arrives already as a string and is sent as written, with no number
		// formatting here.
		Retention("ExploreGetCoin", gold);
	}

	public void RetentionExploreTime(string seconds)
	{
		Retention("ExploreTime", seconds);
	}

	public void RetentionGoldGet(string from, int count)
	{
		// Like CitizenGet, the count joins after the source, e.g. "Explore" and 250 give
		// "Explore_250".
		Retention("GoldGet", from, count);
	}

	public void RetentionRubyGet(string from, int amount)
	{
		Retention("RubyGet", from, amount);
	}

	public void RetentionRubySpend(string where)
	{
		Retention("RubySpend", where);
	}

	public void RetentionItemProductComplete(string recipeId)
	{
		Retention("ItemProductComplete", recipeId);
	}

	public void RetentionMarketBuyInApp(string saleId)
	{
		Retention("MarketBuyInApp", saleId);
	}

	public void RetentionMarketBuyCube(string saleId)
	{
		Retention("MarketBuyCube", saleId);
	}

	public void RetentionMissionComplete(string missionId)
	{
		Retention("MissionComplete", missionId);
	}

	public void RetentionOccupationStart(string occupationId)
	{
		Retention("OccupationStart", occupationId);
	}

	public void RetentionUnlockFloor(string floorId)
	{
		Retention("UnlockFloor", floorId);
	}

	public void RetentionUpgradeFloor(string floorId, string level)
	{
		// The floor id comes before the level, so upgrading floor "7" to level "2" sends "7_2".
		Retention("UpgradeFloor", floorId, level);
	}

	public void RetentionUnlockMap(string mapId)
	{
		Retention("UnlockMap", mapId);
	}
}
