// Stands in for the game's server, which is not here: one player's record in memory, seeded from seed.json
// beside the program, served over HTTP on 127.0.0.1 (`dotnet run --project stubs/GameServer <port>`).
// POST /<path> with {"sessId":..., "params":{...}}; the answer is {"result":0, "data":{...}} or {"result":failType}.
// Each path answers with the fields the client reads, taken from the record and the request, and keeps in the
// record what a later reply shows. What a buy or a reward gives comes from the game's tables (src/Resources/Table,
// copied beside the program as Table/); no other game rules (level-ups, drops are not worked out). failType 1
// where the record cannot answer (an unknown serial, an item not held, goods short).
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
	private readonly JsonArray m_pMarketSales = Table("MarketSale").AsArray();
	private readonly JsonObject m_pPackages = Table("PackageReward").AsObject();
	private readonly JsonArray m_pCollectionThemas = Table("CollectionThema").AsArray();
	private readonly JsonArray m_pMissions = Table("Mission").AsArray();
	private readonly JsonArray m_pGuideSteps = Table("GuideStep").AsArray();

	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
		new GameServer(port);
		Console.WriteLine("Game server stand-in on http://127.0.0.1:" + port + "/");
		Thread.Sleep(Timeout.Infinite);
	}

	public GameServer(int port)
	{
		m_pRecord = Seed();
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
		JsonObject before = m_pRecord.DeepClone().AsObject();
		int status = 200;
		string text;
		try
		{
			JsonObject body = JsonNode.Parse(new StreamReader(context.Request.InputStream).ReadToEnd()).AsObject();
			JsonObject data = m_dicRoutes[path](body["params"].AsObject());
			// Every reply carries the player's goods.
			data["user"] = User.DeepClone();
			text = new JsonObject { ["result"] = 0, ["data"] = data }.ToJsonString();
		}
		catch (FailReply e)
		{
			m_pRecord = before;
			text = "{\"result\":" + e.m_iFailType + "}";
		}
		catch (Exception e)
		{
			m_pRecord = before;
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
		JsonObject character = Find("characters", "srl", Num(srl));
		if (character == null)
			throw new FailReply(1);
		return character;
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

	private JsonObject AutoExplore(JsonObject p, bool isEnd)
	{
		JsonObject autoExplore = Find("autoExplores", "characterSrl", Num(p["characterSrl"]));
		if (autoExplore == null)
			throw new FailReply(1);
		if (isEnd)
			List("autoExplores").Remove(autoExplore);
		return Obj("autoExplores", List("autoExplores"));
	}

	// No replacement item (the level a material gives is in the game's tables); an equipped item's wearer comes back.
	private JsonObject Upgraded(JsonObject p)
	{
		JsonObject data = Obj("changeUpgradeItemId", 0);
		if (p["characterSrl"] != null)
			data["updateCharacter"] = Pick(Character(p["characterSrl"]), "rp");
		return data;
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

	private void Pay(string goods, long price)
	{
		if (Num(User[goods]) < price)
			throw new FailReply(1);
		Add(User, goods, -price);
	}

	// Gives count of a reward (RewardManager.Type; a package gives each of its parts) and lists it as the client's
	// RewardManager.ParseRewardData reads it. Gacha, entity and character kinds are listed only.
	private void Give(JsonArray rewards, long type, long refId, long count)
	{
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
			AddItem(0, refId, count);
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
		JsonObject floor = Find("shelterFloors", "id", Num(p["id"]));
		if (floor == null)
			throw new FailReply(1);
		return floor;
	}

	private JsonObject Swap(string list, JsonNode closeIds, JsonNode openIds)
	{
		foreach (JsonNode id in closeIds is JsonArray ? closeIds.AsArray() : new JsonArray(closeIds.DeepClone()))
		{
			JsonObject entry = Find(list, "id", Num(id));
			if (entry == null)
				throw new FailReply(1);
			List(list).Remove(entry);
		}
		foreach (JsonNode id in openIds is JsonArray ? openIds.AsArray() : new JsonArray(openIds.DeepClone()))
			List(list).Add(Obj("id", Num(id)));
		return Obj(list, List(list));
	}

	// ---------------------------------------------------------------- the paths

	private void AddRoutes()
	{
		Dictionary<string, Func<JsonObject, JsonObject>> r = m_dicRoutes;
		string[] equipSlots = { "itemSuitId", "itemMaskId", "itemBotId" };

		r["user/getAssetBundleVer"] = p => Obj("clientVer", 1, "assetBundleVer", 1, "minClientVer", 1, "minAssetBundleVer", 1);
		r["user/login"] = p =>
		{
			// The guest that logs in first owns the record.
			if ((string)User["channelRefId"] == string.Empty)
			{
				User["channelType"] = Num(p["channel"][0]);
				User["channelRefId"] = (string)p["channel"][1];
			}
			JsonObject data = m_pRecord.DeepClone().AsObject();
			data.Remove("posts");
			data.Remove("account");
			data.Remove("newCharacter");
			data.Remove("adBoxRewards");
			data.Remove("banishBox");
			data["serverTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			data["sessId"] = Guid.NewGuid().ToString("N");
			return data;
		};
		r["user/dropout"] = p =>
		{
			m_pRecord = Seed();
			return Obj();
		};
		r["user/updateTutorialProcType"] = p =>
		{
			User["tutorialProcType"] = Num(p["tutorialProcType"]);
			return Obj();
		};
		r["user/getNameByChannel"] = p =>
		{
			if (Num(User["channelType"]) != Num(p["channel"][0]) || (string)User["channelRefId"] != (string)p["channel"][1])
				throw new FailReply(1);
			return Obj("name", User["name"]);
		};
		r["user/updateChannel"] = p =>
		{
			User["channelType"] = Num(p["channel"][0]);
			User["channelRefId"] = (string)p["channel"][1];
			return Obj();
		};
		r["user/updateCountryCode"] = p =>
		{
			User["countryCode"] = Num(p["countryCode"]);
			return Obj();
		};
		r["user/setIdPw"] = p =>
		{
			m_pRecord["account"] = Pick(p, "id", "pw");
			return Obj();
		};
		r["user/findAccount"] = r["user/changeAccount"] = p =>
		{
			JsonNode account = m_pRecord["account"];
			if (account == null || (string)account["id"] != (string)p["id"] || (string)account["pw"] != (string)p["pw"])
				throw new FailReply(1);
			return Obj("nickName", User["name"]);
		};
		r["event/promoUwOpenWithChemi"] = p => throw new FailReply(1);

		// characters
		r["character/equipItem"] = p =>
		{
			JsonObject c = Character(p["srl"]);
			string slot = equipSlots[Num(p["itemType"]) - 2];
			long old = Num(c[slot]), itemId = Num(p["itemId"]);
			if (itemId != 0)
				AddItem(0, itemId, -1);
			// isUnequip: the item taken off goes back to the inventory.
			if (old != 0 && (bool)p["isUnequip"])
				AddItem(0, old, 1);
			c[slot] = itemId;
			return Obj("updateCharacter", Pick(c, "rp"));
		};
		r["character/desireIncrs"] = p =>
		{
			foreach (KeyValuePair<string, JsonNode> pair in p["desireCntPerSrl"].AsObject())
				Character(long.Parse(pair.Key))["desireCnt"] = Num(pair.Value);
			return Obj();
		};
		r["character/desireReset"] = p =>
		{
			JsonObject c = Character(p["srl"]);
			c["desireId"] = 0;
			c["desireCnt"] = 0;
			return Obj();
		};
		r["character/updateName"] = p =>
		{
			Character(p["srl"])["name"] = (string)p["name"];
			return Obj();
		};
		r["character/skinChange"] = p =>
		{
			JsonObject c = Character(p["characterSrl"]);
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
				List("characters").Remove(Character(srl));
			return Obj();
		};
		r["character/cureRp"] = p =>
		{
			Character(p["srl"]);
			return Obj();
		};
		r["character/cureAllRp"] = p => Obj();
		r["character/lvUpByGold"] = p => Obj("exp", Character(p["characterSrl"])["exp"]);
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
			AddItem(0, Num(p["id"]), -1);
			return Obj("pickItemIds", new JsonArray());
		};
		r["item/sells"] = r["lobby/createFuels"] = p =>
		{
			long characterSrl = p["characterSrl"] == null ? 0 : Num(p["characterSrl"]);
			foreach (JsonNode pair in p["items"].AsArray())
				AddItem(characterSrl, Num(pair[0]), -Num(pair[1]));
			return Obj();
		};
		r["lobby/levelupItem"] = p =>
		{
			foreach (JsonNode pair in p["materialItems"].AsArray())
				AddItem(0, Num(pair[0]), -Num(pair[1]));
			return Upgraded(p);
		};
		r["lobby/upgradeItem"] = p =>
		{
			JsonObject data = Upgraded(p);
			data["upgradeSuccess"] = 0;
			return data;
		};
		r["lobby/upgradeInventory"] = p =>
		{
			Add(User, "inventoryLevel", 1);
			return Obj();
		};

		// shelter floors
		r["shelterFloor/procProduction"] = p =>
		{
			User["lastProductTs"] = Now();
			return Obj();
		};
		r["shelterFloor/procFactorySetItemRecipe"] = p =>
		{
			JsonObject c = Character(p["characterSrl"]);
			c["itemRecipeId"] = Num(p["itemRecipeId"]);
			c["shelterRoomTaskStartTs"] = Now();
			return Obj("character", Pick(c, "shelterRoomTaskStartTs", "itemRecipeId"));
		};
		r["shelterFloor/procFactoryCreateItem"] = p =>
		{
			JsonObject c = Character(p["characterSrl"]);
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
			JsonObject c = Character(p["characterSrl"]);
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
			return Obj();
		};
		r["shelterFloor/exit"] = p =>
		{
			JsonObject c = Character(p["characterSrl"]);
			c["shelterFloorId"] = 0;
			c["shelterRoomSlot"] = 0;
			return Obj();
		};
		r["shelterFloor/upgrade"] = p =>
		{
			JsonObject floor = Floor(p);
			Add(floor, "level", 1);
			return Obj("shelterFloor", floor);
		};
		r["shelterFloor/unlock"] = p =>
		{
			JsonObject floor = Find("shelterFloors", "id", Num(p["id"]));
			if (floor == null)
				List("shelterFloors").Add(floor = Obj("id", Num(p["id"]), "level", 1));
			return Obj("shelterFloor", floor);
		};
		r["shelterFloor/repairGateHp"] = p => Obj();
		r["lobby/rewardRandomEvent"] = p =>
		{
			Character(p["characterSrl"]);
			return Obj("rewardGold", 0);
		};

		// explore
		r["explore/unlockMap"] = p =>
		{
			JsonObject map = Find("maps", "mapId", Num(p["mapId"]));
			if (map == null)
				List("maps").Add(map = Obj("mapId", Num(p["mapId"]), "isClear", false, "challengeTime", 0, "star", 0));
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
			foreach (JsonNode item in p["pickupItems"] == null ? new JsonArray() : p["pickupItems"].AsArray())
				AddItem(srl, Num(item["itemId"]), Num(item["cnt"]));
			foreach (JsonNode monsterId in p["killMonsterIds"] == null ? new JsonArray() : p["killMonsterIds"].AsArray())
				AddCollection(2, Num(monsterId));
			// Rescued characters follow their rescuer until the explore is reported.
			JsonArray rescued = new JsonArray();
			foreach (JsonNode pickup in p["pickupCharacters"] == null ? new JsonArray() : p["pickupCharacters"].AsArray())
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
				List("maps").Add(map = Obj("mapId", Num(c["lastExploreMapId"]), "isClear", false, "challengeTime", 0, "star", 0));
			if (p["isClear"] != null && (bool)p["isClear"])
				map["isClear"] = true;
			if (p["challengeTime"] != null)
				map["challengeTime"] = Num(p["challengeTime"]);
			return Obj("character", Pick(c, "hp", "rp"), "onPickupCharacters", rescued, "maps", map);
		};
		r["explore/resurrection"] = p =>
		{
			Character(p["characterSrl"]);
			return Obj();
		};
		r["autoExplore/start"] = p =>
		{
			JsonObject c = Character(p["characterSrl"]);
			c["shelterFloorId"] = 0;
			c["shelterRoomSlot"] = 0;
			JsonObject autoExplore = Find("autoExplores", "characterSrl", Num(p["characterSrl"]));
			if (autoExplore == null)
				List("autoExplores").Add(Obj("characterSrl", Num(p["characterSrl"]), "themaId", Num(p["themaId"])));
			else
				autoExplore["themaId"] = Num(p["themaId"]);
			return Obj("autoExplores", List("autoExplores"));
		};
		r["autoExplore/check"] = p => Obj("autoExplores", List("autoExplores"));
		r["autoExplore/return"] = r["autoExplore/reExplore"] = r["autoExplore/resurrection"] = p => AutoExplore(p, false);
		r["autoExplore/end"] = r["autoExplore/fastReturn"] = r["autoExplore/giveup"] = p => AutoExplore(p, true);
		r["infinityExplore/getInfinityRank"] = p => Obj();
		// Only this player's record is here, so no other player has cleared a floor.
		r["infinityExplore/getHighFloorPlayer"] = p => throw new FailReply(2);
		r["occupation/captureStart"] = p => Obj();

		// posts
		r["post/gets"] = p => Obj("posts", List("posts"));
		r["post/reward"] = p =>
		{
			JsonObject post = Find("posts", "srl", Num(p["srl"]));
			if (post == null)
				throw new FailReply(1);
			List("posts").Remove(post);
			JsonNode reward = post["reward"];
			return Obj("rewards", Give(reward == null ? new JsonArray() : new JsonArray(reward.DeepClone())));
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
		r["lobby/rewardCollection"] = p => Obj("rewards", new JsonArray());
		// An ad item of a collection event: one of the item.
		r["lobby/rewardAdCollection"] = p =>
		{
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
			// The step's reward (its GuideStep row: 1 gold, 2 ruby) goes to the mailbox; the guide moves on to the next
			// step, not yet cleared.
			JsonObject step = Row(m_pGuideSteps, "m_iId", Num(p["tutorialDepth"]));
			JsonObject reward = Obj("type", step["m_iRewardType"], "refId", 0, "ref", step["m_iRewardValue"]);
			List("posts").Add(Obj("srl", List("posts").Select(n => Num(n["srl"])).DefaultIfEmpty(0).Max() + 1, "storageType", 1, "sendUserName", "", "memo", "", "ref", null, "reward", reward));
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

		// PvP: no other player is here to be matched.
		r["pvp/match"] = p => Obj("matched", null);
		r["pvp/battleStart"] = r["pvp/battleEnd"] = p => throw new FailReply(1);
		r["pvp/getWeeklyRank"] = p =>
		{
			JsonObject rank = Obj("userSrl", User["srl"], "rank", 1, "bp", User["bp"], "name", User["name"], "countryCode", User["countryCode"]);
			JsonObject myRank = Pick(rank, "userSrl", "rank", "bp", "name");
			myRank["bestBp"] = User["bp"].DeepClone();
			return Obj("endTs", Now() + 7 * 24 * 3600, "top5Ranks", new JsonArray(rank), "myRanks", myRank);
		};
	}
}
