// Stands in for the game's server, which is not here: a record per account in memory, each new one seeded from
// seed.json beside the program, served over HTTP on 127.0.0.1 (`dotnet run --project stubs/GameServer <port>`).
// A login channel (a device's guest id, a linked channel) names an account; one never seen gets a new account, and
// a request acts on the account of its session.
// POST /<path> with {"sessId":..., "params":{...}}; the answer is {"result":0, "data":{...}} or {"result":failType}.
// Each path answers with the fields the client reads, taken from the record and the request, and keeps in the record
// what a later reply shows. What a buy, a reward, a sale, a craft or an item's upgrade or decompose gives comes from
// the game's tables (src/Resources/Table, copied beside the program as Table/), and so do the prices the tables name (a
// citizen's level-up try, an RP cure, a wish cleared, a new look, a floor or map unlocked, an inventory upgrade, a gate
// repair, an auto-explore's runs, a worn item taken off), a banish's points, a challenge's stars, a production round's
// gold (by its workers' happiness, as the client counts it) and its length (Const CREATE_GOLD_TIME), a floor's last
// level, a PvP season's reward and the request that marks a guide step done; a random box gives one of the record's
// rewards for it, a living room's EXP tick the record's exp. An auto-explore runs one each autoExploreRunTime seconds
// of the record, spending its explorer's RP and HP and finding items from its theme's stages' drops. No other game
// rules (drops and costs the client works out from its own state are not; a PvP battle is fought by the client).
// failType 1 where the record cannot answer (an unknown serial, an item not held, goods short, an empty name, a floor
// at its last level, a production round not over; failType 2 for an item taken off without its rubies). An item a
// reward gives is marked collected, as one brought home from an explore. The first log-in of each server date gives the
// next day's daily reward as a post. The Infinity Shelter starts of each server date are counted, and each floor's
// first clear is kept as its record in one list for all accounts (started from the seed's).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

public class GameServer
{
	private class FailReply : Exception
	{
		public readonly int m_iFailType;

		public FailReply(int failType)
		{
			m_iFailType = failType;
		}
	}

	private readonly HttpListener m_pListener = new HttpListener();
	private readonly Dictionary<string, Func<JsonObject, JsonObject>> m_dicRoutes = new Dictionary<string, Func<JsonObject, JsonObject>>();
	private JsonObject m_pRecord;
	// The account each login channel ("type/id") names, and the channel each session logged in with.
	private readonly Dictionary<string, JsonObject> m_dicChannels = new Dictionary<string, JsonObject>();
	private readonly Dictionary<string, string> m_dicSessions = new Dictionary<string, string>();
	private string m_strChannel;
	// The last serial given to an account: a dropped account's serial is not given again.
	private long m_iLastUserSrl;
	// The Infinity Shelter floors' clears, each account's first of a floor in the order cleared, one list for all
	// accounts, started from the seed's.
	private readonly JsonArray m_pInfinityClears = Seed()["infinityClears"].AsArray();
	private readonly JsonArray m_pMarketSales = Table("MarketSale").AsArray();
	private readonly JsonObject m_pPackages = Table("PackageReward").AsObject();
	private readonly JsonArray m_pCollectionThemas = Table("CollectionThema").AsArray();
	private readonly JsonArray m_pMissions = Table("Mission").AsArray();
	private readonly JsonArray m_pGuideSteps = Table("GuideStep").AsArray();
	private readonly JsonArray m_pItems = Table("Item").AsArray();
	private readonly JsonArray m_pItemGrades = Table("ItemGrade").AsArray();
	private readonly JsonArray m_pItemGradeMaterials = Table("ItemGradeMaterial").AsArray();
	private readonly JsonArray m_pItemRecipes = Table("ItemRecipe").AsArray();
	private readonly JsonArray m_pMaps = Table("Map").AsArray();
	private readonly long m_iItemLevelMax = Const("ITEM_LEVEL_MAX");
	private readonly Random m_pRandom = new Random();
	private static readonly string[] m_aEquipSlots = { "itemSuitId", "itemMaskId", "itemBotId" };

	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
		new GameServer(port);
		Console.WriteLine("Game server stand-in on http://127.0.0.1:" + port + "/");
		Thread.Sleep(Timeout.Infinite);
	}

	public GameServer(int port)
	{
		AddRoutes();
		m_pListener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		m_pListener.Start();
		Task.Run(Serve);
	}

	public void Stop()
	{
		m_pListener.Close();
	}

	private static JsonObject Seed()
	{
		return JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json"))).AsObject();
	}

	private static JsonNode Table(string name)
	{
		return JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Table", name + ".json")));
	}

	// The row (of a table or a record list) whose key holds value; failType 1 when there is none.
	private static JsonObject Row(JsonArray table, string key, long value)
	{
		JsonNode row = table.FirstOrDefault(n => Num(n[key]) == value);
		if (row == null)
			throw new FailReply(1);
		return row.AsObject();
	}

	// One request at a time, so the record needs no lock.
	private async Task Serve()
	{
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = await m_pListener.GetContextAsync();
			}
			catch (Exception)
			{
				return;
			}
			Answer(context);
		}
	}

	private void Answer(HttpListenerContext context)
	{
		string path = context.Request.Url.AbsolutePath.Trim('/');
		JsonObject body = JsonNode.Parse(new StreamReader(context.Request.InputStream).ReadToEnd()).AsObject();
		m_dicSessions.TryGetValue((string)body["sessId"] ?? string.Empty, out m_strChannel);
		m_pRecord = m_strChannel == null ? null : m_dicChannels.GetValueOrDefault(m_strChannel);
		JsonObject before = m_pRecord?.DeepClone().AsObject();
		int status = 200;
		string text;
		try
		{
			JsonObject data = m_dicRoutes[path](body["params"].AsObject());
			if (m_pRecord != null)
			{
				// The request that the guide's current step asks for (its GuideStep row's m_strPath) marks the step done.
				JsonNode step = m_pGuideSteps.FirstOrDefault(n => Num(n["m_iId"]) == Num(User["tutorialDepth"]));
				if (step != null && (string)step["m_strPath"] == path)
					User["tutorialReward"] = 1;
				// Every reply carries the player's goods.
				data["user"] = User.DeepClone();
			}
			text = new JsonObject { ["result"] = 0, ["data"] = data }.ToJsonString();
		}
		catch (FailReply e)
		{
			Relink(m_pRecord, before);
			text = "{\"result\":" + e.m_iFailType + "}";
		}
		catch (Exception e)
		{
			Relink(m_pRecord, before);
			status = m_dicRoutes.ContainsKey(path) ? 500 : 404;
			text = path + ": " + e.Message;
		}
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		context.Response.StatusCode = status;
		context.Response.ContentType = "application/json";
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	// ---------------------------------------------------------------- the record

	// Points every channel of one account at another record; to null, the account goes.
	private void Relink(JsonObject from, JsonObject to)
	{
		foreach (string key in m_dicChannels.Where(pair => pair.Value == from).Select(pair => pair.Key).ToList())
		{
			if (to == null)
				m_dicChannels.Remove(key);
			else
				m_dicChannels[key] = to;
		}
	}

	// The serials of the other players a record names.
	private static IEnumerable<long> UserSrls(JsonNode node)
	{
		if (node is JsonArray array)
			return array.SelectMany(UserSrls);
		if (node is JsonObject obj)
			return obj.SelectMany(pair => pair.Key == "userSrl" ? new[] { Num(pair.Value) } : UserSrls(pair.Value));
		return Enumerable.Empty<long>();
	}

	private static string Channel(JsonObject p)
	{
		return Num(p["channel"][0]) + "/" + (string)p["channel"][1];
	}

	// The account that holds this id and password.
	private JsonObject Account(JsonObject p)
	{
		JsonObject record = m_dicChannels.Values.FirstOrDefault(n => n["account"] != null && (string)n["account"]["id"] == (string)p["id"] && (string)n["account"]["pw"] == (string)p["pw"]);
		if (record == null)
			throw new FailReply(1);
		return record;
	}

	private JsonObject User
	{
		get { return m_pRecord["user"].AsObject(); }
	}

	private JsonArray List(string key)
	{
		return m_pRecord[key].AsArray();
	}

	private static long Num(JsonNode node)
	{
		return long.Parse(node.ToJsonString());
	}

	private static void Add(JsonObject obj, string key, long delta)
	{
		obj[key] = Num(obj[key]) + delta;
	}

	private static long Now()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	private static long NowMs()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
	}

	// Obj("key", value, "key", value, ...)
	private static JsonObject Obj(params object[] pairs)
	{
		JsonObject obj = new JsonObject();
		for (int i = 0; i < pairs.Length; i += 2)
		{
			object value = pairs[i + 1];
			if (value == null || value is JsonNode)
				obj[(string)pairs[i]] = value == null ? null : ((JsonNode)value).DeepClone();
			else if (value is bool)
				obj[(string)pairs[i]] = (bool)value;
			else if (value is string)
				obj[(string)pairs[i]] = (string)value;
			else
				obj[(string)pairs[i]] = Convert.ToInt64(value);
		}
		return obj;
	}

	private static JsonObject Pick(JsonObject source, params string[] keys)
	{
		JsonObject obj = new JsonObject();
		foreach (string key in keys)
			obj[key] = source[key] == null ? null : source[key].DeepClone();
		return obj;
	}

	private JsonObject Find(string list, string key, long value)
	{
		return List(list).Select(n => n.AsObject()).FirstOrDefault(o => Num(o[key]) == value);
	}

	private JsonObject Character(JsonNode srl)
	{
		return Row(List("characters"), "srl", Num(srl));
	}

	// A map of the record, new: not cleared, no challenge time.
	private JsonObject NewMap(long mapId)
	{
		JsonObject map = Obj("mapId", mapId, "isClear", false, "challengeTime", 0, "star", 0);
		List("maps").Add(map);
		return map;
	}

	// A letter with a reward into the mailbox (a daily post: storage type 4, its day in ref).
	private void Post(JsonNode reward, long storageType = 1, JsonNode reference = null)
	{
		List("posts").Add(Obj("srl", List("posts").Select(n => Num(n["srl"])).DefaultIfEmpty(0).Max() + 1, "storageType", storageType, "sendUserName", "", "memo", "", "ref", reference, "reward", reward));
	}

	// The first log-in of a server date (UTC) gives the next day's DailyReward row (after the last, the first again) as a
	// daily post; true when it did.
	private bool DailyReward()
	{
		if (Now() / 86400 == Num(User["lastProcDailyRewardTs"]) / 86400)
			return false;
		JsonArray days = Table("DailyReward").AsArray();
		long day = Num(User["lastProcDailyRewardDay"]) % days.Count + 1;
		JsonObject row = Row(days, "m_iDay", day);
		Post(Obj("type", row["m_eType"], "refId", row["m_iRefId"], "ref", row["m_iRef"]), 4, Obj("day", day));
		User["lastProcDailyRewardDay"] = day;
		User["lastProcDailyRewardTs"] = Now();
		return true;
	}

	// Adds cnt of an item (a negative cnt takes it away) to the inventory (characterSrl 0) or to what a character carries.
	private void AddItem(long characterSrl, long itemId, long cnt)
	{
		JsonObject item = List("items").Select(n => n.AsObject()).FirstOrDefault(o => Num(o["characterSrl"]) == characterSrl && Num(o["itemId"]) == itemId);
		long held = item == null ? 0 : Num(item["cnt"]);
		if (held + cnt < 0)
			throw new FailReply(1);
		if (item == null)
			List("items").Add(Obj("characterSrl", characterSrl, "itemId", itemId, "cnt", cnt));
		else if (held + cnt == 0)
			List("items").Remove(item);
		else
			item["cnt"] = held + cnt;
	}

	private void AddCollection(long type, long refId)
	{
		if (!List("collections").Any(n => Num(n["type"]) == type && Num(n["refId"]) == refId))
			List("collections").Add(Obj("type", type, "refId", refId));
	}

	private void Bought(JsonNode marketSaleId)
	{
		JsonObject sale = Find("onceMarketSales", "marketSaleId", Num(marketSaleId));
		if (sale == null)
			List("onceMarketSales").Add(sale = Obj("marketSaleId", Num(marketSaleId), "cnt", 0));
		Add(sale, "cnt", 1);
		sale["regTs"] = Now();
	}

	// A floor's clears, in the order cleared.
	private IEnumerable<JsonNode> InfinityClears(long mapId)
	{
		return m_pInfinityClears.Where(n => Num(n["mapId"]) == mapId);
	}

	// The Infinity Shelter floor a player stands on, from its highest floor (0: none): the first, that floor until it
	// is cleared, then the next one (the last stays).
	private long InfinityFloor(long mapId, bool isClear)
	{
		if (mapId == 0)
			return 1001;
		long next = Num(Row(m_pMaps, "m_iId", mapId)["m_iNextId"]);
		return isClear && next != 0 ? next : mapId;
	}

	// The Infinity Shelter starts of today (UTC): the count starts again on a new day.
	private void InfinityTryDay()
	{
		if (Num(User["lastInfinityTryTs"]) / 86400 != Now() / 86400)
			User["infinityTryCnt"] = 0;
	}

	// The runs of the auto-explores done since they were last counted (one each autoExploreRunTime seconds of the
	// record, while it runs), up to the runs paid for: each spends the theme's m_iAEDamageValue of the explorer's RP,
	// then of its HP, and finds items as a monster of a stage of the theme's maps drops them, until the explorer holds
	// AUTO_DEFAULT_MAX_ITEM and its STR's m_iAutoPlusGetItemMaxCnt (as the client's GetAutoItemMaxCount). HP at 0 is an
	// accident: the runs stop until a revival.
	private void AutoExploreRuns()
	{
		foreach (JsonObject autoExplore in List("autoExplores").Select(n => n.AsObject()))
		{
			JsonObject c = Character(autoExplore["characterSrl"]);
			long themaId = Num(autoExplore["themaId"]), damage = Num(Row(Table("Thema").AsArray(), "m_iId", themaId)["m_iAEDamageValue"]);
			JsonArray stages = Table("Stage").AsArray();
			List<JsonNode> drops = m_pMaps.Where(n => Num(n["m_iThemaId"]) == themaId).SelectMany(n => n["m_aStageData"].AsArray()).Select(id => (JsonNode)Row(stages, "m_iId", Num(id))).ToList();
			while ((bool)autoExplore["isRun"] && Num(autoExplore["doneRuns"]) < Num(autoExplore["runs"]) && Num(c["hp"]) > 0 && NowMs() - Num(autoExplore["runTs"]) >= Num(m_pRecord["autoExploreRunTime"]) * 1000)
			{
				Add(autoExplore, "doneRuns", 1);
				Add(autoExplore, "runTs", Num(m_pRecord["autoExploreRunTime"]) * 1000);
				long rp = Math.Min(damage, Num(c["rp"]));
				Add(c, "rp", -rp);
				c["hp"] = Math.Max(0, Num(c["hp"]) - damage + rp);
				JsonNode stage = drops[m_pRandom.Next(drops.Count)];
				for (long count = Draw(stage["m_aMonsterItemCntRate"]); count > 0 && Carried(c).Sum(n => Num(n["cnt"])) < AutoItemMax(c); count--)
					AddItem(Num(c["srl"]), Draw(stage["m_aMonsterItemSetRate"]), 1);
			}
		}
	}

	// What a character carries, as items of the record.
	private IEnumerable<JsonNode> Carried(JsonObject c)
	{
		return List("items").Where(n => Num(n["characterSrl"]) == Num(c["srl"]));
	}

	private long AutoItemMax(JsonObject c)
	{
		return Const("AUTO_DEFAULT_MAX_ITEM") + Num(Row(Table("AbilityStr").AsArray(), "m_iValue", Ability(c, "Str"))["m_iAutoPlusGetItemMaxCnt"]);
	}

	// A character's ability (Con, Str, ...) with its suit's and mask's.
	private long Ability(JsonObject c, string ability)
	{
		long value = Num(c[ability.ToLower()]);
		foreach (string part in new[] { "Suit", "Mask" })
		{
			long srl = Num(c["item" + part + "Id"]);
			JsonNode plus = srl == 0 ? null : Row(Table("Item" + part).AsArray(), "m_i" + part + "ItemId", srl % 10000)["m_i" + ability];
			value += plus == null ? 0 : Num(plus);
		}
		return value;
	}

	// The auto-explores and the explorer of the request: its hp, rp and what it found (pickupItems, as an explore's exit
	// names them). The runs done so far are counted first, then change acts on the explorer; isRun stops or starts the
	// runs; isEnd brings the explorer home to report.
	private JsonObject AutoExplore(JsonObject p, bool? isRun, bool isEnd, Action<JsonObject> change = null)
	{
		AutoExploreRuns();
		JsonObject autoExplore = Row(List("autoExplores"), "characterSrl", Num(p["characterSrl"]));
		JsonObject c = Character(p["characterSrl"]);
		if (isRun != null)
		{
			autoExplore["isRun"] = isRun.Value;
			autoExplore["runTs"] = NowMs();
		}
		if (change != null)
			change(c);
		if (isEnd)
		{
			List("autoExplores").Remove(autoExplore);
			c["isExplore"] = true;
		}
		return Obj("autoExplores", List("autoExplores"), "characters", new JsonArray(Explorer(c)));
	}

	private JsonObject Explorer(JsonObject c)
	{
		JsonObject explorer = Pick(c, "srl", "hp", "rp");
		explorer["pickupItems"] = new JsonArray(Carried(c).Select(n => (JsonNode)Pick(n.AsObject(), "itemId", "cnt")).ToArray());
		return explorer;
	}

	// The ItemGrade row of an item serial (its last four digits are the Item row's id).
	private JsonObject ItemGrade(long srl)
	{
		JsonObject item = Row(m_pItems, "m_iId", srl % 10000);
		JsonNode grade = m_pItemGrades.FirstOrDefault(g => Num(g["m_iType"]) == Num(item["m_iType"]) && Num(g["m_iGrade"]) == Num(item["m_iGrade"]) && Num(g["m_iGradeLevel"]) == Num(item["m_iGradeLevel"]));
		if (grade == null)
			throw new FailReply(1);
		return grade.AsObject();
	}

	// The item level curve (the client's ItemManager.GetNextExp) times one of the grade row's weights.
	private long Curve(long srl, long level, string weight)
	{
		JsonObject item = Row(m_pItems, "m_iId", srl % 10000);
		return (Num(item["m_iGrade"]) * level + Num(item["m_iGradeLevel"]) * level + level * (level + 1) / 2) * Num(ItemGrade(srl)[weight]);
	}

	// A serial holds the item's exp above its id (exp * 10000 + id); its level is the first whose exp is above that.
	private long Level(long srl)
	{
		for (long level = 1; level <= m_iItemLevelMax; level++)
		{
			if (srl / 10000 < Curve(srl, level, "m_iExpWeight"))
				return level;
		}
		return m_iItemLevelMax;
	}

	// A value of [[value, weight], ...] drawn by weight.
	private long Draw(JsonNode rates)
	{
		if (rates == null)
			throw new FailReply(1);
		long roll = m_pRandom.Next((int)rates.AsArray().Sum(n => Num(n[1])));
		foreach (JsonNode rate in rates.AsArray())
		{
			roll -= Num(rate[1]);
			if (roll < 0)
				return Num(rate[0]);
		}
		throw new FailReply(1);
	}

	// The upgraded serial takes the old one's place: on the request's character, or in the inventory.
	private JsonObject Upgraded(JsonObject p, long srl)
	{
		long old = Num(p["upgradeItem"]);
		JsonObject data = Obj("changeUpgradeItemId", srl);
		if (p["characterSrl"] != null)
		{
			JsonObject c = Character(p["characterSrl"]);
			string slot = m_aEquipSlots[Num(Row(m_pItems, "m_iId", old % 10000)["m_iType"]) - 2];
			if (Num(c[slot]) != old)
				throw new FailReply(1);
			c[slot] = srl;
			data["updateCharacter"] = Pick(c, "rp");
		}
		else
		{
			AddItem(0, old, -1);
			AddItem(0, srl, 1);
		}
		return data;
	}

	// Takes the request's [srl, cnt] pairs from the inventory (or what its character carries) for their grade's price.
	private JsonObject Sell(JsonObject p, string goods, string price)
	{
		long characterSrl = p["characterSrl"] == null ? 0 : Num(p["characterSrl"]);
		foreach (JsonNode pair in p["items"].AsArray())
		{
			AddItem(characterSrl, Num(pair[0]), -Num(pair[1]));
			Add(User, goods, Num(ItemGrade(Num(pair[0]))[price]) * Num(pair[1]));
		}
		return Obj();
	}

	// Adds count (a negative count uses them) of a prepare buff.
	private void AddBuff(long id, long count)
	{
		if (User["prepareBuffCntPerId"] == null)
			User["prepareBuffCntPerId"] = new JsonObject();
		JsonObject buffs = User["prepareBuffCntPerId"].AsObject();
		long held = buffs[id.ToString()] == null ? 0 : Num(buffs[id.ToString()]);
		if (held + count < 0)
			throw new FailReply(1);
		buffs[id.ToString()] = held + count;
	}

	private static long Const(string key)
	{
		return long.Parse((string)Table("Const")[key]);
	}

	// The table row of a character's wish.
	private static JsonObject Desire(JsonObject c)
	{
		return Row(Table("HappinessDesire").AsArray(), "m_iId", Num(c["desireId"]));
	}

	// The banish points a character gives: its rarity's and its four abilities' (as the client's GetCharacterBanishPoint).
	private static long BanishPoint(JsonObject c)
	{
		long point = Num(Row(Table("CitizenRareType").AsArray(), "m_iRareType", Num(c["rareType"]))["m_iBanishPoint"]);
		foreach (string ability in new[] { "Con", "Dex", "Str", "Luck" })
			point += Num(Row(Table("Ability" + ability).AsArray(), "m_iValue", Num(c[ability.ToLower()]))["m_iBanishPoint"]);
		return point;
	}

	// The CitizenLevel row of a character's exp (the last row past the top).
	private static JsonObject CitizenLevel(JsonObject c)
	{
		JsonArray levels = Table("CitizenLevel").AsArray();
		return (levels.FirstOrDefault(n => Num(n["m_iNextExp"]) > Num(c["exp"])) ?? levels.Last()).AsObject();
	}

	// A character's max RP as the client counts it: DEFAULT_MAX_RP, its level's, and its suit's and mask's (their rows
	// and their grade and level's rows).
	private long MaxRp(JsonObject c)
	{
		long rp = Const("DEFAULT_MAX_RP") + Num(CitizenLevel(c)["m_iPlusRp"]);
		foreach (string part in new[] { "Suit", "Mask" })
		{
			long srl = Num(c["item" + part + "Id"]);
			if (srl == 0)
				continue;
			long grade = Num(Row(m_pItems, "m_iId", srl % 10000)["m_iGrade"]);
			JsonNode level = Table("Item" + part + "Level").AsArray().FirstOrDefault(n => Num(n["m_iGrade"]) == grade && Num(n["m_iLevel"]) == Level(srl));
			rp += Num(Row(Table("Item" + part).AsArray(), "m_i" + part + "ItemId", srl % 10000)["m_iPlusRp"]) + Num(level["m_iPlusRp"]);
		}
		return rp;
	}

	// A character's max HP as the client counts it: DEFAULT_MAX_HP, its level's and its CON's (with its suit's and mask's).
	private long MaxHp(JsonObject c)
	{
		return Const("DEFAULT_MAX_HP") + Num(CitizenLevel(c)["m_iPlusHp"]) + Num(Row(Table("AbilityCon").AsArray(), "m_iValue", Ability(c, "Con"))["m_iPlusHp"]);
	}

	// The RP missing, at its level's m_iRpCureGold a point, is cured.
	private void CureRp(JsonObject c)
	{
		long maxRp = MaxRp(c);
		Pay("gold", Math.Max(0, maxRp - Num(c["rp"])) * Num(CitizenLevel(c)["m_iRpCureGold"]));
		c["rp"] = maxRp;
	}

	private void Pay(string goods, long price, int failType = 1)
	{
		if (Num(User[goods]) < price)
			throw new FailReply(failType);
		Add(User, goods, -price);
	}

	// Gives count of a reward (RewardManager.Type; a package gives each of its parts, a random box (Gacha) one reward
	// drawn from the record's list for that box each; an item is collected) and lists it as the client's
	// RewardManager.ParseRewardData reads it. The other gacha, entity and character kinds are listed only.
	private void Give(JsonArray rewards, long type, long refId, long count)
	{
		if (type == 5)
		{
			JsonNode box = m_pRecord["gachaRewards"][refId.ToString()];
			if (box == null)
				throw new FailReply(1);
			for (; count > 0; count--)
			{
				JsonNode reward = box[m_pRandom.Next(box.AsArray().Count)];
				Give(rewards, Num(reward["type"]), Num(reward["refId"]), Num(reward["ref"]));
			}
			return;
		}
		if (type == 4)
		{
			if (m_pPackages[refId.ToString()] == null)
				throw new FailReply(1);
			foreach (JsonNode part in m_pPackages[refId.ToString()].AsArray())
				Give(rewards, Num(part["m_eType"]), Num(part["m_iRefId"]), long.Parse((string)part["m_strRef"]));
			return;
		}
		if (type == 1 || type == 2 || type == 12)
			Add(User, type == 1 ? "gold" : type == 2 ? "ruby" : "fuel", count);
		else if (type == 7)
		{
			AddItem(0, refId, count);
			AddCollection(1, refId);
		}
		else if (type == 3)
			AddBuff(refId, count);
		rewards.Add(Obj("type", type, "refId", refId, "ref", count));
	}

	private JsonArray Give(JsonNode rewardList)
	{
		JsonArray rewards = new JsonArray();
		foreach (JsonNode reward in rewardList.AsArray())
			Give(rewards, Num(reward["type"]), Num(reward["refId"]), Num(reward["ref"]));
		return rewards;
	}

	// A market sale row: its price is taken in rubies (buy type 2) or gold (3), an in-app one (1) was paid at the
	// store; a goods reward gives its ref id as the amount, any other one of what it names.
	private void Buy(JsonArray rewards, JsonNode id)
	{
		JsonObject sale = Row(m_pMarketSales, "m_iId", Num(id));
		long buyType = Num(sale["m_iBuyType"]), type = Num(sale["m_iRewardType"]), refId = Num(sale["m_iRewardRefId"]);
		if (buyType == 2 || buyType == 3)
			Pay(buyType == 2 ? "ruby" : "gold", long.Parse((string)sale["m_strPrice"]));
		Bought(id);
		if (type == 1 || type == 2 || type == 12)
			Give(rewards, type, 0, refId);
		else
			Give(rewards, type, refId, 1);
	}

	// The collection reward entry of a theme: the named citizens rewarded and whether its set reward was taken.
	private JsonObject CollectionEntry(long themaId)
	{
		JsonObject entry = Find("collectionCharacter", "id", themaId);
		if (entry == null)
			List("collectionCharacter").Add(entry = Obj("srl", themaId, "id", themaId, "rewardComplete", 0, "characterReward", new JsonArray()));
		return entry;
	}

	private JsonObject Floor(JsonObject p)
	{
		return Row(List("shelterFloors"), "id", Num(p["id"]));
	}

	// The Rooms row of a floor of the record.
	private static JsonObject Room(JsonObject floor)
	{
		return Row(Table("Rooms").AsArray(), "m_iId", Num(Row(Table("RoomFloor").AsArray(), "m_iId", Num(floor["id"]))["m_iShelterRoomId"]));
	}

	// The RoomLevel row of a floor of the record at a level; failType 1 past its room's last.
	private static JsonObject RoomLevel(JsonObject floor, long level)
	{
		JsonNode row = Table("RoomLevel").AsArray().FirstOrDefault(n => Num(n["m_iShelterRoomId"]) == Num(Room(floor)["m_iId"]) && Num(n["m_iLevel"]) == level);
		if (row == null)
			throw new FailReply(1);
		return row.AsObject();
	}

	// The gold a worker makes a production round: in a gold room (Rooms type 2), by its happiness (HappinessCreate), as
	// the client's CharacterManager counts it: the basic, its room's bonus for its job, its room level's, its health's
	// (by its HP's percent of its max) and its wish's, within 0 and the max; a mutant's counts 0.
	private long ProductionGold(JsonObject c)
	{
		JsonObject floor = Row(List("shelterFloors"), "id", Num(c["shelterFloorId"]));
		JsonObject room = Room(floor);
		if (Num(room["m_iType"]) != 2)
			return 0;
		long happiness = Const("BASIC_HAPPINESS") + Num(RoomLevel(floor, Num(floor["level"]))["m_iPlusHappiness"]);
		if (Num(room["m_iRelationJobId"]) == Num(c["jobId"]))
			happiness += Num(room["m_iPlusHappiness"]);
		double hpPercent = Math.Min(Num(c["hp"]), MaxHp(c)) * 100.0 / MaxHp(c);
		happiness += Num(Table("CitizenHpPlusHappiness").AsArray().Last(n => Num(n["m_iHp"]) <= hpPercent)["m_iHappinessBonus"]);
		if (Num(c["desireId"]) != 0)
			happiness += Num(Desire(c)["m_iPlusHappiness"]);
		long rate = Num(c["grade"]) == 1 ? 0 : (long)Math.Round(Math.Clamp(happiness, 0, Const("MAX_HAPPINESS")) * 100.0 / Const("MAX_HAPPINESS"));
		JsonNode gold = Table("HappinessCreate").AsArray().LastOrDefault(n => Num(n["m_iHappinessRate"]) <= rate);
		return gold == null ? 0 : Num(gold["m_iGold"]);
	}

	// A request's list as it is; a single value a list of one, none an empty list.
	private static JsonArray Many(JsonNode node)
	{
		return node == null ? new JsonArray() : node is JsonArray ? node.AsArray() : new JsonArray(node.DeepClone());
	}

	private JsonObject Swap(string list, JsonNode closeIds, JsonNode openIds)
	{
		foreach (JsonNode id in Many(closeIds))
			List(list).Remove(Row(List(list), "id", Num(id)));
		foreach (JsonNode id in Many(openIds))
			List(list).Add(Obj("id", Num(id)));
		return Obj(list, List(list));
	}

	// ---------------------------------------------------------------- the paths

	private void AddRoutes()
	{
		Dictionary<string, Func<JsonObject, JsonObject>> r = m_dicRoutes;

		r["user/getAssetBundleVer"] = p => Obj("clientVer", 1, "assetBundleVer", 1, "minClientVer", 1, "minAssetBundleVer", 1);
		r["user/login"] = p =>
		{
			// A channel never seen gets a new account from the seed; the first keeps the seed's serial, a later one takes
			// the next one never given.
			if (!m_dicChannels.ContainsKey(Channel(p)))
			{
				JsonObject record = Seed();
				if (m_iLastUserSrl > 0)
					record["user"]["srl"] = UserSrls(record).Append(m_iLastUserSrl).Max() + 1;
				m_iLastUserSrl = Num(record["user"]["srl"]);
				record["user"]["channelType"] = Num(p["channel"][0]);
				record["user"]["channelRefId"] = (string)p["channel"][1];
				m_dicChannels[Channel(p)] = record;
			}
			m_pRecord = m_dicChannels[Channel(p)];
			bool isGetDailyReward = DailyReward();
			InfinityTryDay();
			AutoExploreRuns();
			JsonObject data = m_pRecord.DeepClone().AsObject();
			foreach (string key in new[] { "posts", "account", "newCharacter", "adBoxRewards", "gachaRewards", "banishBox", "rival", "promoCodes", "randomEventGold", "pvpSeason", "liveRoomExp", "autoExploreRunTime", "infinityClears" })
				data.Remove(key);
			data["serverTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			data["sessId"] = Guid.NewGuid().ToString("N");
			m_dicSessions[(string)data["sessId"]] = Channel(p);
			data["isGetDailyReward"] = isGetDailyReward;
			return data;
		};
		r["user/dropout"] = p =>
		{
			Relink(m_pRecord, null);
			return Obj();
		};
		r["user/updateTutorialProcType"] = p =>
		{
			User["tutorialProcType"] = Num(p["tutorialProcType"]);
			return Obj();
		};
		r["user/getNameByChannel"] = p =>
		{
			if (!m_dicChannels.ContainsKey(Channel(p)))
				throw new FailReply(1);
			return Obj("name", m_dicChannels[Channel(p)]["user"]["name"]);
		};
		r["user/updateChannel"] = p =>
		{
			User["channelType"] = Num(p["channel"][0]);
			User["channelRefId"] = (string)p["channel"][1];
			m_dicChannels[Channel(p)] = m_pRecord;
			return Obj();
		};
		r["user/updateCountryCode"] = p =>
		{
			User["countryCode"] = Num(p["countryCode"]);
			return Obj();
		};
		r["user/setIdPw"] = p =>
		{
			// An id is one account's.
			if (m_dicChannels.Values.Any(n => n != m_pRecord && n["account"] != null && (string)n["account"]["id"] == (string)p["id"]))
				throw new FailReply(1);
			m_pRecord["account"] = Pick(p, "id", "pw");
			return Obj();
		};
		r["user/findAccount"] = p => Obj("nickName", Account(p)["user"]["name"]);
		// This device logs in to the account of that id and password from now on.
		r["user/changeAccount"] = p =>
		{
			m_dicChannels[m_strChannel] = Account(p);
			return Obj("nickName", Account(p)["user"]["name"]);
		};
		// A code the record lists is taken once; its reward is sent to the mailbox.
		r["event/promoUwOpenWithChemi"] = p =>
		{
			JsonNode promo = List("promoCodes").FirstOrDefault(n => (string)n["code"] == (string)p["userCode"]);
			if (promo == null)
				throw new FailReply(1);
			List("promoCodes").Remove(promo);
			Post(promo["reward"]);
			return Obj();
		};

		// characters
		r["character/equipItem"] = p =>
		{
			JsonObject c = Character(p["srl"]);
			string slot = m_aEquipSlots[Num(p["itemType"]) - 2];
			long old = Num(c[slot]), itemId = Num(p["itemId"]);
			if (itemId != 0)
				AddItem(0, itemId, -1);
			// isUnequip: the item taken off goes back to the inventory, for its ItemGrade row's m_iClearRuby (failType 2
			// when rubies are short).
			if (old != 0 && (bool)p["isUnequip"])
			{
				Pay("ruby", Num(ItemGrade(old)["m_iClearRuby"]), 2);
				AddItem(0, old, 1);
			}
			c[slot] = itemId;
			return Obj("updateCharacter", Pick(c, "rp"));
		};
		r["character/desireIncrs"] = p =>
		{
			// A wish counted up to its row's goal is met and goes.
			foreach (KeyValuePair<string, JsonNode> pair in p["desireCntPerSrl"].AsObject())
			{
				JsonObject c = Character(long.Parse(pair.Key));
				c["desireCnt"] = Num(pair.Value);
				if (Num(c["desireId"]) != 0 && Num(pair.Value) >= Num(Desire(c)["m_iDesireRef"]))
				{
					c["desireId"] = 0;
					c["desireCnt"] = 0;
				}
			}
			return Obj();
		};
		r["character/desireReset"] = p =>
		{
			JsonObject c = Character(p["srl"]);
			if (Num(c["desireId"]) != 0)
				Pay("ruby", Num(Desire(c)["m_iAccelRuby"]));
			c["desireId"] = 0;
			c["desireCnt"] = 0;
			return Obj();
		};
		r["character/updateName"] = p =>
		{
			if ((string)p["name"] == string.Empty)
				throw new FailReply(1);
			Character(p["srl"])["name"] = (string)p["name"];
			return Obj();
		};
		r["character/skinChange"] = p =>
		{
			JsonObject c = Character(p["characterSrl"]);
			// Without an ad the change costs its CUSTOMIZE_PRICE rubies (skin 4 the new skin's).
			if (Num(p["ad"]) == 0)
				Pay("ruby", Const(p["hairId"] != null ? "CUSTOMIZE_PRICE_HAIR" : p["sexType"] != null ? "CUSTOMIZE_PRICE_GENDER" : Num(p["skinColorId"]) == 4 ? "CUSTOMIZE_PRICE_NEW_SKIN" : "CUSTOMIZE_PRICE_SKIN"));
			foreach (string key in new[] { "hairId", "skinColorId", "sexType" })
			{
				if (p[key] != null)
					c[key] = Num(p[key]);
			}
			return Obj("character", Pick(c, "hairId", "skinColorId", "sexType", "faceId"));
		};
		r["character/convertInside"] = p =>
		{
			Character(p["srl"])["isInside"] = true;
			return Obj();
		};
		r["character/remove"] = p =>
		{
			foreach (JsonNode srl in p["srls"].AsArray())
			{
				JsonObject c = Character(srl);
				Add(User, "banishPoint", BanishPoint(c));
				List("characters").Remove(c);
			}
			return Obj();
		};
		r["character/cureRp"] = p =>
		{
			CureRp(Character(p["srl"]));
			return Obj();
		};
		// All citizens but those away on an auto-explore, as the client cures them.
		r["character/cureAllRp"] = p =>
		{
			foreach (JsonObject c in List("characters").Select(n => n.AsObject()).Where(n => Num(n["grade"]) == 2 && Find("autoExplores", "characterSrl", Num(n["srl"])) == null))
				CureRp(c);
			return Obj();
		};
		r["character/lvUpByGold"] = p =>
		{
			// A try costs the level's gold and succeeds at the rate the client shows (basic + fails x plus): the exp
			// reaches the next level.
			JsonObject c = Character(p["characterSrl"]);
			JsonObject level = Table("CitizenLevel").AsArray().Select(n => n.AsObject()).FirstOrDefault(n => Num(n["m_iNextExp"]) > Num(c["exp"]));
			if (level == null)
				throw new FailReply(1);
			Pay("gold", Num(level["m_iLevelUpGold"]));
			if (m_pRandom.Next(100) < Const("LEVEL_UP_BASIC_RATE") + Num(p["failCount"]) * Const("LEVEL_UP_PLUS_RATE"))
				c["exp"] = Num(level["m_iNextExp"]);
			return Obj("exp", c["exp"]);
		};
		r["character/reportExplore"] = p =>
		{
			long srl = Num(p["srl"]);
			Character(srl)["isExplore"] = false;
			// The rescued wait outside; what the explorer carried goes to the inventory.
			foreach (JsonNode rescued in List("characters").Where(n => Num(n["ownerSrl"]) == srl))
				rescued["ownerSrl"] = 0;
			foreach (JsonObject item in List("items").Where(n => Num(n["characterSrl"]) == srl).Select(n => n.AsObject()).ToList())
			{
				List("items").Remove(item);
				AddItem(0, Num(item["itemId"]), Num(item["cnt"]));
				AddCollection(1, Num(item["itemId"]));
			}
			return Obj();
		};

		// items
		r["item/decompose"] = p =>
		{
			// How many items come out, and which, are drawn by the Item row's rates.
			JsonObject item = Row(m_pItems, "m_iId", Num(p["id"]) % 10000);
			AddItem(0, Num(p["id"]), -1);
			JsonArray picks = new JsonArray();
			for (long count = Draw(item["m_aDecomposeCountRate"]); count > 0; count--)
			{
				long pick = Draw(item["m_aDecomposeItemRate"]);
				AddItem(0, pick, 1);
				picks.Add(pick);
			}
			return Obj("pickItemIds", picks);
		};
		r["item/sells"] = p => Sell(p, "gold", "m_iSellGold");
		r["lobby/createFuels"] = p => Sell(p, "fuel", "m_iSellFuel");
		r["lobby/levelupItem"] = p =>
		{
			// The materials' exp and gold (the level curve times the grade row's weights); the exp stops at the top of
			// the target's band of ten levels, where the grade-up takes over.
			long target = Num(p["upgradeItem"]), exp = target / 10000, gold = 0;
			foreach (JsonNode pair in p["materialItems"].AsArray())
			{
				long material = Num(pair[0]);
				AddItem(0, material, -Num(pair[1]));
				exp += Curve(material, Level(material), "m_iMaterialExpWeight");
				gold += Curve(material, Level(material), "m_iGoldWeight");
			}
			Pay("gold", gold);
			long top = Math.Min((Level(target) - 1) / 10 * 10 + 10, m_iItemLevelMax);
			return Upgraded(p, Math.Min(exp, Curve(target, top - 1, "m_iExpWeight")) * 10000 + target % 10000);
		};
		r["lobby/upgradeItem"] = p =>
		{
			// The ItemGradeMaterial row of the item's level: its kits and gold are taken, and by its percent the item
			// goes up to the first exp of the next level.
			long target = Num(p["upgradeItem"]), level = Level(target);
			long materialId = Num(Row(m_pItems, "m_iId", target % 10000)["m_iGradesMaterialId"]);
			JsonNode row = m_pItemGradeMaterials.FirstOrDefault(n => Num(n["m_iId"]) == materialId && Num(n["m_iITemLevel"]) == level);
			if (row == null)
				throw new FailReply(1);
			foreach (JsonNode kit in row["m_aNeedKitCount"].AsArray())
				AddItem(0, Num(kit[0]), -Num(kit[1]));
			Pay("gold", Num(row["m_iNeedGold"]));
			if (m_pRandom.Next(100) >= Num(row["m_iUpgradePer"]))
				return Obj("changeUpgradeItemId", 0, "upgradeSuccess", 0);
			JsonObject data = Upgraded(p, Curve(target, level, "m_iExpWeight") * 10000 + target % 10000);
			data["upgradeSuccess"] = 1;
			return data;
		};
		r["lobby/upgradeInventory"] = p =>
		{
			// The level's Inventory row names the rubies to the next level; the last level has none.
			JsonArray levels = Table("Inventory").AsArray();
			if (Num(User["inventoryLevel"]) >= levels.Max(n => Num(n["m_iLevel"])))
				throw new FailReply(1);
			Pay("ruby", Num(Row(levels, "m_iLevel", Num(User["inventoryLevel"]))["m_iUpgrade"]));
			Add(User, "inventoryLevel", 1);
			return Obj();
		};

		// shelter floors
		r["shelterFloor/procProduction"] = p =>
		{
			// A round is paid once CREATE_GOLD_TIME seconds have passed since the last; failType 1 before.
			if (Now() - Num(User["lastProductTs"]) < Const("CREATE_GOLD_TIME"))
				throw new FailReply(1);
			Add(User, "gold", List("characters").Select(n => n.AsObject()).Where(c => Num(c["shelterFloorId"]) != 0).Sum(ProductionGold));
			User["lastProductTs"] = Now();
			return Obj();
		};
		r["shelterFloor/procFactorySetItemRecipe"] = p =>
		{
			JsonObject c = Character(p["characterSrl"]);
			// The recipe's materials and gold are taken at the start; its product comes at the end.
			JsonObject recipe = Row(m_pItemRecipes, "m_iId", Num(p["itemRecipeId"]));
			foreach (JsonNode need in recipe["m_aNeedItems"].AsArray())
				AddItem(0, Num(need[0]), -Num(need[1]));
			Pay("gold", Num(recipe["m_iNeedGold"]));
			c["itemRecipeId"] = Num(p["itemRecipeId"]);
			c["shelterRoomTaskStartTs"] = Now();
			return Obj("character", Pick(c, "shelterRoomTaskStartTs", "itemRecipeId"));
		};
		r["shelterFloor/procFactoryCreateItem"] = p =>
		{
			JsonObject c = Character(p["characterSrl"]);
			AddItem(0, Num(Row(m_pItemRecipes, "m_iId", Num(p["itemRecipeId"]))["m_iProductItemId"]), 1);
			c["itemRecipeId"] = 0;
			c["shelterRoomTaskStartTs"] = Now();
			return Obj("character", Pick(c, "shelterRoomTaskStartTs"));
		};
		r["shelterFloor/procCure"] = p =>
		{
			JsonObject c = Character(p["characterSrl"]);
			Add(c, "cureCnt", 1);
			c["shelterRoomTaskStartTs"] = Now();
			return Obj("character", Pick(c, "cureCnt", "shelterRoomTaskStartTs"));
		};
		r["shelterFloor/procCureOkAndExit"] = p =>
		{
			// The cured mutant becomes a citizen waiting outside.
			JsonObject c = Character(p["characterSrl"]);
			c["grade"] = 2;
			c["isInside"] = false;
			c["shelterFloorId"] = 0;
			c["shelterRoomSlot"] = 0;
			return Obj("character", Pick(c, "rareType", "grade", "con", "dex", "str", "luck", "hp", "rp", "itemSuitId", "itemMaskId", "itemBotId"));
		};
		r["shelterFloor/procExpUp"] = p =>
		{
			// A living room's tick gives the record's exp.
			JsonObject c = Character(p["characterSrl"]);
			Add(c, "exp", Num(m_pRecord["liveRoomExp"]));
			c["shelterRoomTaskStartTs"] = Now();
			return Obj("character", Pick(c, "exp", "hp", "rp", "shelterRoomTaskStartTs"));
		};
		r["shelterFloor/entry"] = p =>
		{
			JsonObject c = Character(p["characterSrl"]);
			Floor(p);
			c["isInside"] = true;
			c["shelterFloorId"] = Num(p["id"]);
			c["shelterRoomSlot"] = Num(p["slot"]);
			c["shelterRoomTaskStartTs"] = Now();
			return Obj("character", Pick(c, "shelterRoomTaskStartTs"));
		};
		r["shelterFloor/exit"] = p =>
		{
			// A mutant out of the cure room waits outside again.
			JsonObject c = Character(p["characterSrl"]);
			c["isInside"] = Num(c["grade"]) != 1;
			c["shelterFloorId"] = 0;
			c["shelterRoomSlot"] = 0;
			return Obj();
		};
		r["shelterFloor/upgrade"] = p =>
		{
			JsonObject floor = Floor(p);
			RoomLevel(floor, Num(floor["level"]) + 1);
			Add(floor, "level", 1);
			return Obj("shelterFloor", floor);
		};
		r["shelterFloor/unlock"] = p =>
		{
			JsonObject floor = Find("shelterFloors", "id", Num(p["id"]));
			if (floor == null)
			{
				Pay("gold", Num(Row(Table("RoomFloor").AsArray(), "m_iId", Num(p["id"]))["m_iUnlockGold"]));
				List("shelterFloors").Add(floor = Obj("id", Num(p["id"]), "level", 1));
			}
			return Obj("shelterFloor", floor);
		};
		// The gate's hp (its floors' RoomLevel hp, as the client counts it at login) from the request's, at its price a hp.
		r["shelterFloor/repairGateHp"] = p =>
		{
			long max = List("shelterFloors").Sum(n => Num(RoomLevel(n.AsObject(), Num(n["level"]))["m_iHp"]));
			Pay("gold", (max - Num(p["gateHp"])) * Const("GATE_REPAIR_PRICE_PER_HP"));
			return Obj();
		};
		// A random event pays the record's gold.
		r["lobby/rewardRandomEvent"] = p =>
		{
			Character(p["characterSrl"]);
			Add(User, "gold", Num(m_pRecord["randomEventGold"]));
			return Obj("rewardGold", m_pRecord["randomEventGold"]);
		};

		// explore
		r["explore/unlockMap"] = p =>
		{
			JsonObject map = Find("maps", "mapId", Num(p["mapId"]));
			if (map == null)
			{
				Pay("gold", Num(Row(m_pMaps, "m_iId", Num(p["mapId"]))["m_iUnlockGold"]));
				map = NewMap(Num(p["mapId"]));
			}
			return Obj("maps", new JsonArray(map.DeepClone()));
		};
		r["explore/start"] = p =>
		{
			JsonObject c = Character(p["characterSrl"]);
			c["isExplore"] = true;
			c["lastExploreMapId"] = Num(p["mapId"]);
			c["shelterFloorId"] = 0;
			c["shelterRoomSlot"] = 0;
			foreach (JsonNode id in p["prepareBuffIds"].AsArray())
				AddBuff(Num(id), -1);
			if (Num(p["playType"]) == 3)
			{
				InfinityTryDay();
				Add(User, "infinityTryCnt", 1);
				User["lastInfinityTryTs"] = Now();
			}
			return Obj("character", Pick(c, "hp", "exp", "isExplore", "lastExploreMapId"));
		};
		r["explore/exit"] = p =>
		{
			long srl = Num(p["characterSrl"]);
			JsonObject c = Character(srl);
			c["hp"] = Num(p["hp"]);
			c["rp"] = Num(p["rp"]);
			Add(c, "exp", Num(p["exp"]));
			Add(User, "gold", p["pickupGold"] == null ? 0 : Num(p["pickupGold"]));
			Add(User, "ruby", p["pickupRuby"] == null ? 0 : Num(p["pickupRuby"]));
			foreach (JsonNode item in Many(p["pickupItems"]))
				AddItem(srl, Num(item["itemId"]), Num(item["cnt"]));
			foreach (JsonNode monsterId in Many(p["killMonsterIds"]))
				AddCollection(2, Num(monsterId));
			// Rescued characters follow their rescuer until the explore is reported.
			JsonArray rescued = new JsonArray();
			foreach (JsonNode pickup in Many(p["pickupCharacters"]))
			{
				JsonObject character = m_pRecord["newCharacter"].DeepClone().AsObject();
				foreach (KeyValuePair<string, JsonNode> pair in pickup.AsObject())
					character[pair.Key] = pair.Value.DeepClone();
				character["srl"] = List("characters").Max(n => Num(n["srl"])) + 1;
				character["ownerSrl"] = srl;
				List("characters").Add(character);
				rescued.Add(character.DeepClone());
			}
			JsonObject map = Find("maps", "mapId", Num(c["lastExploreMapId"]));
			if (map == null)
				map = NewMap(Num(c["lastExploreMapId"]));
			// A first clear gives the map's clear package (its Map row's m_iBossClearPackageId), if it has one.
			JsonNode package = Row(m_pMaps, "m_iId", Num(map["mapId"]))["m_iBossClearPackageId"];
			JsonArray clearRewards = null;
			if (p["isClear"] != null && (bool)p["isClear"] && !(bool)map["isClear"] && package != null)
				Give(clearRewards = new JsonArray(), 4, Num(package), 1);
			if (p["isClear"] != null && (bool)p["isClear"])
				map["isClear"] = true;
			// An account's first clear of an Infinity Shelter floor is one of its records.
			if ((bool)map["isClear"] && Num(map["mapId"]) > 1000 && !InfinityClears(Num(map["mapId"])).Any(n => Num(n["userSrl"]) == Num(User["srl"])))
			{
				JsonObject clear = Pick(c, "name", "sexType", "skinColorId", "hairId", "faceId", "jobId", "rareType", "citizenNamedId", "str", "dex", "luck", "con", "exp", "itemSuitId", "itemMaskId", "itemBotId");
				clear["userSrl"] = Num(User["srl"]);
				clear["userName"] = (string)User["name"];
				clear["mapId"] = Num(map["mapId"]);
				m_pInfinityClears.Add(clear);
			}
			// A challenge cleared: the best time is kept, with a star for each of the map's record times it is within.
			if (p["challengeTime"] != null && (Num(map["star"]) == 0 || Num(p["challengeTime"]) < Num(map["challengeTime"])))
			{
				map["challengeTime"] = Num(p["challengeTime"]);
				map["star"] = Row(m_pMaps, "m_iId", Num(map["mapId"]))["m_aChallengeRecordData"].AsArray().Count(n => Num(p["challengeTime"]) <= Num(n));
			}
			JsonObject data = Obj("character", Pick(c, "hp", "rp"), "onPickupCharacters", rescued, "maps", map);
			if (clearRewards != null)
			{
				data["clearRewards"] = clearRewards;
				data["clearRewardsPackageId"] = Num(package);
			}
			return data;
		};
		r["explore/resurrection"] = p =>
		{
			Character(p["characterSrl"]);
			return Obj();
		};
		r["autoExplore/start"] = p =>
		{
			JsonObject c = Character(p["characterSrl"]);
			// The theme's fuel and gold a run, for the runs the explorer's hp and rp last (as the citizen info counts).
			JsonObject thema = Row(Table("Thema").AsArray(), "m_iId", Num(p["themaId"]));
			long runs = (Num(c["hp"]) + Num(c["rp"]) + Num(thema["m_iAEDamageValue"]) - 1) / Num(thema["m_iAEDamageValue"]);
			Pay("fuel", Num(thema["m_iAEFuel"]) * runs);
			Pay("gold", Num(thema["m_iAEGold"]) * runs);
			c["shelterFloorId"] = 0;
			c["shelterRoomSlot"] = 0;
			JsonObject autoExplore = Find("autoExplores", "characterSrl", Num(p["characterSrl"]));
			if (autoExplore != null)
				List("autoExplores").Remove(autoExplore);
			List("autoExplores").Add(Obj("characterSrl", Num(p["characterSrl"]), "themaId", Num(p["themaId"]), "runs", runs, "doneRuns", 0, "runTs", NowMs(), "isRun", true));
			return Obj("autoExplores", List("autoExplores"), "characters", new JsonArray(Explorer(c)));
		};
		r["autoExplore/check"] = p =>
		{
			AutoExploreRuns();
			return Obj("autoExplores", List("autoExplores"), "characters", new JsonArray(p["autoExploreDatas"].AsArray().Select(n => (JsonNode)Explorer(Character(n["characterSrl"]))).ToArray()));
		};
		r["autoExplore/return"] = p => AutoExplore(p, false, false);
		r["autoExplore/reExplore"] = p => AutoExplore(p, true, false);
		// The ad's revival gives the explorer its max HP and RP, as the play scene's does; the runs go on.
		r["autoExplore/resurrection"] = p => AutoExplore(p, true, false, c =>
		{
			c["hp"] = MaxHp(c);
			c["rp"] = MaxRp(c);
		});
		r["autoExplore/end"] = r["autoExplore/fastReturn"] = p => AutoExplore(p, null, true);
		// Home without what it found.
		r["autoExplore/giveup"] = p => AutoExplore(p, null, true, c =>
		{
			foreach (JsonNode item in Carried(c).ToList())
				List("items").Remove(item);
		});
		r["infinityExplore/getInfinityRank"] = p =>
		{
			// Every account at the floor it stands on, and each player known only from the clears at the floor after his
			// highest clear, highest floor first; the player's floor is opened on its first visit.
			List<JsonObject> ranks = m_dicChannels.Values.Distinct().Select(record =>
			{
				JsonNode map = record["maps"].AsArray().Where(n => Num(n["mapId"]) > 1000).OrderBy(n => Num(n["mapId"])).LastOrDefault();
				JsonObject user = record["user"].AsObject();
				return Obj("userSrl", user["srl"], "mapId", InfinityFloor(map == null ? 0 : Num(map["mapId"]), map != null && (bool)map["isClear"]), "name", user["name"], "countryCode", user["countryCode"] == null ? 0 : Num(user["countryCode"]));
			}).ToList();
			ranks.AddRange(m_pInfinityClears.GroupBy(n => Num(n["userSrl"])).Where(g => ranks.All(n => Num(n["userSrl"]) != g.Key)).Select(g => Obj("userSrl", g.Key, "mapId", InfinityFloor(g.Max(n => Num(n["mapId"])), true), "name", g.First()["userName"], "countryCode", 0)));
			ranks = ranks.OrderByDescending(n => Num(n["mapId"])).ToList();
			JsonObject rank = ranks.First(n => Num(n["userSrl"]) == Num(User["srl"]));
			JsonObject floor = Find("maps", "mapId", Num(rank["mapId"])) ?? NewMap(Num(rank["mapId"]));
			return Obj("maps", floor, "rankTable", new JsonArray(ranks.Select(n => Num(n["mapId"])).Distinct().Select(n => (JsonNode)Obj("mapId", n)).ToArray()), "top5Ranks", new JsonArray(ranks.Take(5).ToArray()), "myRank", rank);
		};
		// The floor's first clear; the ad's search the first by a player not yet shown (all shown: a null highPlayer);
		// failType 2 (no one has cleared it) where there is none.
		r["infinityExplore/getHighFloorPlayer"] = p =>
		{
			List<JsonNode> clears = InfinityClears(Num(p["mapId"])).ToList();
			if (clears.Count == 0)
				throw new FailReply(2);
			return Obj("highPlayer", Num(p["isAD"]) == 0 ? clears[0] : clears.FirstOrDefault(n => Many(p["shownCharacter"]).All(srl => Num(srl) != Num(n["userSrl"]))));
		};
		r["occupation/captureStart"] = p => Obj();

		// posts
		r["post/gets"] = p => Obj("posts", List("posts"));
		r["post/reward"] = p =>
		{
			JsonObject post = Row(List("posts"), "srl", Num(p["srl"]));
			List("posts").Remove(post);
			return Obj("rewards", Give(Many(post["reward"])));
		};
		r["post/removes"] = p =>
		{
			foreach (JsonNode srl in p["srls"].AsArray())
				List("posts").Remove(Find("posts", "srl", Num(srl)));
			return Obj();
		};

		// lobby, market, missions
		r["lobby/skipAd"] = p =>
		{
			// The answer is the count the request found (0: none was left and none is used); the record keeps the rest.
			long count = Num(User["skipAdCount"]);
			if (count > 0)
				Add(User, "skipAdCount", -1);
			return Obj("skipAdCount", count);
		};
		r["lobby/rewardAd"] = p =>
		{
			Add(User, "lobbyAdCnt", 1);
			User["lastLobbyAdTs"] = Now();
			return Obj("rewards", Give(m_pRecord["adBoxRewards"]));
		};
		r["lobby/refreshRandomAdTs"] = p =>
		{
			User["lastLobbyRandomAdTs"] = Now();
			return Obj();
		};
		r["lobby/rewardAdPick"] = p =>
		{
			AddBuff(Num(p["id"]), 1);
			return Obj();
		};
		r["lobby/buyMarketSale"] = p =>
		{
			JsonArray rewards = new JsonArray();
			Buy(rewards, p["id"]);
			return Obj("onceMarketSales", List("onceMarketSales"), "rewards", rewards);
		};
		r["lobby/rePayment"] = p =>
		{
			JsonArray rewards = new JsonArray();
			foreach (JsonNode product in p["products"].AsArray())
				Buy(rewards, product["id"]);
			return Obj("onceMarketSales", List("onceMarketSales"), "rewards", rewards);
		};
		// The banish point box and the lobby ad box: their price and contents are the record's.
		r["lobby/rewardBanish"] = p =>
		{
			Pay("banishPoint", Num(m_pRecord["banishBox"]["price"]));
			return Obj("rewards", Give(m_pRecord["banishBox"]["rewards"]));
		};
		// A collection event of the record: its items are taken from the inventory for its reward, counted.
		r["lobby/rewardCollection"] = p =>
		{
			JsonObject ev = Find("collectionEvent", "srl", Num(p["eventSrl"]));
			if (ev == null)
				throw new FailReply(1);
			foreach (JsonNode need in ev["needItems"].AsArray())
				AddItem(0, Num(need["id"]), -Num(need["count"]));
			JsonObject count = Find("collectionReward", "eventSrl", Num(p["eventSrl"]));
			if (count == null)
				List("collectionReward").Add(count = Obj("eventSrl", Num(p["eventSrl"]), "count", 0));
			Add(count, "count", 1);
			return Obj("collectionReward", List("collectionReward"), "rewards", Give(Many(ev["reward"])));
		};
		// An ad item of a collection event (one it needs whose Item row is m_isAD): one of the item.
		r["lobby/rewardAdCollection"] = p =>
		{
			if ((bool?)Row(m_pItems, "m_iId", Num(p["eventItem"]))["m_isAD"] != true || !List("collectionEvent").Any(ev => ev["needItems"].AsArray().Any(need => Num(need["id"]) == Num(p["eventItem"]))))
				throw new FailReply(1);
			JsonArray rewards = new JsonArray();
			Give(rewards, 7, Num(p["eventItem"]), 1);
			return Obj("rewards", rewards);
		};
		// A named citizen's reward (its CollectionThema row by the row's id), once, kept in its theme's entry.
		r["lobby/rewardCharacter"] = p =>
		{
			JsonNode thema = m_pCollectionThemas.FirstOrDefault(t => t["list_Character"].AsArray().Any(c => Num(c["id"]) == Num(p["id"])));
			if (thema == null)
				throw new FailReply(1);
			JsonObject character = Row(thema["list_Character"].AsArray(), "id", Num(p["id"]));
			JsonObject entry = CollectionEntry(Num(thema["id"]));
			if (Num(character["characterId"]) != Num(p["characterId"]) || entry["characterReward"].AsArray().Any(n => Num(n) == Num(p["characterId"])))
				throw new FailReply(1);
			entry["characterReward"].AsArray().Add(Num(p["characterId"]));
			JsonArray rewards = new JsonArray();
			Give(rewards, Num(character["reward_Type"]), Num(character["reward_RefId"]), Num(character["reward_Ref"]));
			return Obj("collectionCharacter", entry, "rewards", rewards);
		};
		r["lobby/rewardSetCharacter"] = p =>
		{
			JsonObject thema = Row(m_pCollectionThemas, "id", Num(p["id"]));
			JsonObject entry = CollectionEntry(Num(p["id"]));
			if (Num(entry["rewardComplete"]) != 0)
				throw new FailReply(1);
			entry["rewardComplete"] = 1;
			JsonArray rewards = new JsonArray();
			Give(rewards, Num(thema["reward_Type"]), Num(thema["reward_RefId"]), Num(thema["reward_Ref"]));
			return Obj("collectionCharacter", entry, "rewards", rewards);
		};
		// A challenge reward, once: the package of its id.
		r["lobby/rewardChallenge"] = p =>
		{
			if (List("challenge").Any(n => Num(n["themaId"]) == Num(p["themaId"]) && Num(n["challengeReward"]) == Num(p["challengeReward"])))
				throw new FailReply(1);
			List("challenge").Add(Pick(p, "themaId", "challengeReward"));
			JsonArray rewards = new JsonArray();
			Give(rewards, 4, Num(p["challengeReward"]), 1);
			return Obj("challenge", List("challenge"), "rewards", rewards);
		};
		r["lobby/rewardTutorial"] = p =>
		{
			// The current step, once done: its reward (its GuideStep row: 1 gold, 2 ruby) goes to the mailbox; the guide
			// moves on to the next step, not yet done.
			if (Num(p["tutorialDepth"]) != Num(User["tutorialDepth"]) || Num(User["tutorialReward"]) == 0)
				throw new FailReply(1);
			JsonObject step = Row(m_pGuideSteps, "m_iId", Num(p["tutorialDepth"]));
			JsonObject reward = Obj("type", step["m_iRewardType"], "refId", 0, "ref", step["m_iRewardValue"]);
			Post(reward);
			User["tutorialDepth"] = Num(p["tutorialDepth"]) + 1;
			User["tutorialReward"] = 0;
			return Obj("rewards", new JsonArray(reward.DeepClone()));
		};
		r["mission/change"] = p =>
		{
			if ((bool)p["isFree"])
				User["lastRefreshMissionTs"] = Now();
			return Swap("missions", p["closeId"], p["openId"]);
		};
		r["mission/updates"] = p =>
		{
			// Each completed mission gives its reward gold (the Mission row).
			foreach (JsonNode id in p["completeIds"].AsArray())
				Add(User, "gold", Num(Row(m_pMissions, "m_iId", Num(id))["m_iRewardRef"]));
			Add(User, "missionClearCnt", p["completeIds"].AsArray().Count);
			return Swap("missions", p["completeIds"], p["openIds"]);
		};

		// PvP: the record's rival is the one match and the shelter raided; its stakes (BP won or lost, gold taken) are the
		// record's.
		r["pvp/match"] = p => Obj("matched", m_pRecord["rival"]);
		r["pvp/battleStart"] = p =>
		{
			foreach (JsonNode srl in p["characterSrls"].AsArray())
				Character(srl);
			return Obj("enemy", Pick(m_pRecord["rival"].AsObject(), "shelterFloors", "characters"));
		};
		r["pvp/battleEnd"] = p =>
		{
			JsonObject rival = m_pRecord["rival"].AsObject();
			bool isWin = (bool)p["isWin"];
			JsonObject data = Obj("deltaBP", rival[isWin ? "winDeltaBP" : "loseDeltaBP"]);
			Add(User, "bp", Num(data["deltaBP"]));
			Add(User, isWin ? "pvpWinCnt" : "pvpLoseCnt", 1);
			if (isWin)
			{
				data["rewardGold"] = Num(rival["rewardGold"]);
				Add(User, "gold", Num(rival["rewardGold"]));
			}
			foreach (KeyValuePair<string, JsonNode> pair in p["characterPerSrl"].AsObject())
			{
				JsonObject c = Character(long.Parse(pair.Key));
				c["hp"] = Num(pair.Value["hp"]);
				c["rp"] = Num(pair.Value["rp"]);
			}
			return data;
		};
		r["pvp/getWeeklyRank"] = p =>
		{
			// The season's players and this one, by BP; the last season's result once, with its PvPRankReward row's
			// rewards (the first row down to its rank).
			JsonObject season = m_pRecord["pvpSeason"].AsObject();
			List<JsonObject> ranks = season["ranks"].AsArray().Select(n => n.DeepClone().AsObject()).ToList();
			ranks.Add(Obj("userSrl", User["srl"], "bp", User["bp"], "name", User["name"], "countryCode", User["countryCode"]));
			ranks = ranks.OrderByDescending(n => Num(n["bp"])).ToList();
			for (int i = 0; i < ranks.Count; i++)
				ranks[i]["rank"] = i + 1;
			JsonObject myRank = Pick(ranks.First(n => Num(n["userSrl"]) == Num(User["srl"])), "userSrl", "rank", "bp", "name");
			myRank["bestBp"] = User["bp"].DeepClone();
			JsonObject data = Obj("endTs", Now() + 7 * 24 * 3600, "top5Ranks", new JsonArray(ranks.Take(5).ToArray()), "myRanks", myRank);
			if (season["prevSeason"] != null)
			{
				JsonArray rewards = new JsonArray();
				foreach (JsonNode reward in Table("PvPRankReward").AsArray().First(n => Num(n["m_iRank"]) >= Num(season["prevSeason"]["rank"]))["m_aRewards"].AsArray())
					Give(rewards, Num(reward[0]), Num(reward[1]), Num(reward[2]));
				data["prevSeasonRewards"] = Obj("rank", season["prevSeason"]["rank"], "bp", season["prevSeason"]["bp"], "rewards", rewards);
				season.Remove("prevSeason");
			}
			return data;
		};
	}
}
