/*
 * Routes every game-server call. StartWebRequest wraps the caller's parameters with the session id
 * into one JSON body, and a coroutine posts it to m_strServerUrl followed by the path. The reply's
 * result code picks the branch. On 0, the player's goods and any rewards are refreshed, then the
 * path's success lambda runs: it first writes the reply into managers such as PlayerManager,
 * RoomManager, CharacterManager and InventoryManager, then calls the waiting scene script. Any
 * other code, or -1 for a transport error, goes to the path's fail lambda. Routes are built once
 * into a static table keyed by path, and the scene script is looked up by name when the reply
 * arrives.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ChemiJson;
using MiniJSON;

/// <summary>
/// Sends a request to the game server and hands its reply to the scene's handlers. A request is sent
/// on the next frame and its reply handled when it arrives: Parse (the reply and the same request
/// dictionary), then the Complete/Success handler of the script that waits for it; a failure goes to
/// its Fail handler with the failType.
/// </summary>
public class WebServer : MonoBehaviour
{
	public class RequestData
	{
		public enum Type
		{
			Play,
		}
	}

	// The game server's address: a setting, loopback by default; the host and the tests point it at their server's port.
	public static string m_strServerUrl = "http://127.0.0.1:8080/";

	private static WebServer m_pInst;

	/// <summary>
	/// The component is created on its own GameObject the first time it is needed.
	/// DontDestroyOnLoad keeps that object and its running coroutines through scene loads, so a
	/// reply that arrives after a scene change is still handled and goes to the new scene's
	/// controller.
	/// </summary>
	public static WebServer Instance
	{
		get
		{
			if (m_pInst == null)
			{
				m_pInst = new GameObject("WebServer").AddComponent<WebServer>();
				DontDestroyOnLoad(m_pInst.gameObject);
			}
			return m_pInst;
		}
	}

	/// <summary>
	/// Destroying the GameObject also stops any coroutines still waiting on replies. Clearing the
	/// instance makes the next Instance access build a fresh object; the static route table is
	/// kept.
	/// </summary>
	public void Destroy()
	{
		if (m_pInst != null)
		{
			Destroy(m_pInst.gameObject);
		}
		m_pInst = null;
	}

	/// <summary>
	/// Success receives the reply's data object and the same dictionary the caller passed as
	/// parameters. Handlers can therefore read back what was asked, such as ids, slots or flags
	/// like isDirect.
	/// </summary>
	private delegate void Success(JsonObjectCollection data, Dictionary<string, object> request);
	/// <summary>
	/// Fail receives the server's non-zero result code, or -1 when no reply text arrived.
	/// </summary>
	private delegate void Fail(int failType, Dictionary<string, object> request);

	private class Route
	{
		public Success m_pSuccess;
		public Fail m_pFail;
	}

	/// <summary>
	/// Built on the first request by Routes and shared by every instance afterwards. Because it is
	/// static, it survives Destroy and re-creation of the component.
	/// </summary>
	private static Dictionary<string, Route> m_dicRoutes;

	/// <summary>
	/// The body is written now, so later changes to the caller's lists are not sent; isLoading is not
	/// used here.
	/// </summary>
	public void StartWebRequest(string path, Dictionary<string, object> parameter, bool isLoading, RequestData.Type type)
	{
		// The route is looked up before anything is sent, so an unregistered path throws
		// KeyNotFoundException here, inside the caller's own call.
		Route route = Routes()[path];

		Dictionary<string, object> body = new Dictionary<string, object>();
		body.Add("sessId", PlayerManager.GetInst().m_strSessionId);
		// The body has the shape {"sessId": session id, "params": {the caller's parameters}}. It
		// is serialized on the next line, before the coroutine starts.
		body.Add("params", parameter);

		// The same parameter dictionary is handed on as request. This is why handlers read flags
		// such as r["type"] or r["isDirect"] from what the caller sent, not from the reply.
		StartCoroutine(Send(path, Encoding.UTF8.GetBytes(Json.Serialize(body)), parameter, route));
	}

	private IEnumerator Send(string path, byte[] body, Dictionary<string, object> request, Route route)
	{
		yield return null;

		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("Content-Type", "application/json");
		// Because a body is given, WWW sends a POST with the JSON bytes and the Content-Type
		// header.
		WWW www = new WWW(m_strServerUrl + path, body, headers);
		// Yielding the WWW suspends the coroutine until the transfer finishes or fails.
		yield return www;

		// No answer (server down, HTTP error) reaches the Fail handler as failType -1.
		int failType = -1;
		JsonObjectCollection reply = null;
		if (www.error != null)
		{
			Debug.LogError(path + ": " + www.error);
		}
		else
		{
			reply = (JsonObjectCollection)new JsonTextParser().Parse(www.text);
			// A reply that parses always carries result: 0 means success, and any other value
			// becomes failType unchanged.
			failType = int.Parse(reply["result"].GetValue().ToString());
		}

		if (failType == 0)
		{
			// data is read only on success. Its user object, when present, refreshes gold, ruby,
			// fuel and banish point before any route handler runs, so handlers and panels see the
			// new amounts.
			JsonObjectCollection data = (JsonObjectCollection)reply["data"];
			SetGoods(data);
			if (data["rewards"] != null)
			{
				// Rewards are parsed before the route's handler, so the scene callback can show
				// them right away.
				RewardManager.GetInst().ParseRewardData((JsonArrayCollection)data["rewards"]);
			}
			route.m_pSuccess(data, request);
		}
		else if (route.m_pFail != null)
		{
			// The Fail handler receives the same request dictionary as Success, so it can tell
			// which call failed.
			route.m_pFail(failType, request);
		}
		else
		{
			// Routes registered with a null Fail only log the path and the code.
			Debug.LogWarning(path + " failed: " + failType);
		}
	}

	//----------------------------------------------------------------------------------- reply state

	private static int UserValue(JsonObjectCollection data, string key)
	{
		// Reads one integer field of the reply's user object. SetGoods uses it for the goods, and
		// individual routes use it for counters and timestamps.
		return int.Parse(((JsonObjectCollection)data["user"])[key].GetValue().ToString());
	}

	// Every reply after the login carries the player's goods and whether the guide step is done.
	private static void SetGoods(JsonObjectCollection data)
	{
		// A reply without a user object leaves the goods as they were.
		if (data["user"] == null)
			return;
		PlayerManager.GetInst().SetGold(UserValue(data, "gold"));
		PlayerManager.GetInst().SetRuby(UserValue(data, "ruby"));
		PlayerManager.GetInst().SetFuel(UserValue(data, "fuel"));
		PlayerManager.GetInst().SetBanishPoint(UserValue(data, "banishPoint"));
		// The server marks the guide's step done when the request it asks for comes in.
		PlayerManager.GetInst().m_isGuideClear = UserValue(data, "tutorialReward") != 0;
	}

	/// <summary>
	/// Unlock and upgrade share this step: the floor named by shelterFloor is marked open and takes
	/// the reply's level. That floor id must already be in RoomManager's list, which ParseRoomsData
	/// builds from the blank layout.
	/// </summary>
	private static void SetFloor(JsonObjectCollection data)
	{
		JsonObjectCollection floor = (JsonObjectCollection)data["shelterFloor"];
		RoomManager.RoomFloorData floorData = RoomManager.GetInst().GetRoomFloorData(int.Parse(floor["id"].GetValue().ToString()));
		floorData.m_isLock = false;
		floorData.m_iLevel = int.Parse(floor["level"].GetValue().ToString());
	}

	// The selected citizen takes the request's slot (a waiting one comes inside), its task started when the server says.
	private static void SetSlot(JsonObjectCollection data, Dictionary<string, object> request)
	{
		// The selected character is read from the lobby controller when the reply arrives, so the
		// selection has to stay on the same citizen from the request until its reply.
		CharacterManager.CharacterOwn own = Scene<LobbyScene_Controller>().m_pSelectCharacter;
		// Remove returns true only when the citizen was waiting, and only then is it added to the
		// inside list. An inside citizen is therefore never listed twice.
		if (PlayerManager.GetInst().m_lWaitCharacterList.Remove(own))
		{
			PlayerManager.GetInst().m_lCharacterList.Add(own);
		}
		// The citizen's old slot is cleared first, so moving between slots or floors never leaves
		// it in two slots at once.
		RoomManager.GetInst().RemoveCitizenFromRoom(own);
		own.m_iSlotStartTime = int.Parse(((JsonObjectCollection)data["character"])["shelterRoomTaskStartTs"].GetValue().ToString());
		// The caller's id and slot must be boxed ints, because the unboxing cast throws on any
		// other type. Example: id 3 with slot 2 writes the citizen into floor 3's slot 2,
		// overwriting that slot's entry.
		RoomManager.GetInst().GetRoomFloorData((int)request["id"]).m_dWorkSlotList[(int)request["slot"]] = own;
	}

	// The selected citizen leaves its slot; a mutant leaves the cure room for the waiting list.
	private static void LeaveSlot()
	{
		// The selected citizen is removed from its slot first, whichever grade it has.
		CharacterManager.CharacterOwn own = Scene<LobbyScene_Controller>().m_pSelectCharacter;
		RoomManager.GetInst().RemoveCitizenFromRoom(own);
		// Grade 1 is the mutant grade. Remove succeeds only for a citizen in the inside list, so a
		// mutant moves to the waiting list once, and a citizen of any other grade stays inside.
		if (own.m_pData.m_iGrade == 1 && PlayerManager.GetInst().m_lCharacterList.Remove(own))
		{
			PlayerManager.GetInst().m_lWaitCharacterList.Add(own);
		}
	}

	// The prepare buffs left (the reply's user.prepareBuffCntPerId).
	private static void SetPrepareBuffs(JsonObjectCollection data)
	{
		BuffManager.GetInst().ParsePrepareBuff((JsonObjectCollection)((JsonObjectCollection)data["user"])["prepareBuffCntPerId"]);
	}

	private static void SetSales(JsonObjectCollection data)
	{
		// Each onceMarketSales entry overwrites the bought count and refresh timestamp of the sale
		// with the same marketSaleId. Every such id must be in MarketManager's sale table.
		foreach (JsonObjectCollection sale in (JsonArrayCollection)data["onceMarketSales"])
		{
			MarketManager.MarketSaleData saleData = MarketManager.GetInst().GetMarketSaleData(int.Parse(sale["marketSaleId"].GetValue().ToString()));
			saleData.m_iNowBuyCnt = int.Parse(sale["cnt"].GetValue().ToString());
			saleData.m_iRefreshTs = int.Parse(sale["regTs"].GetValue().ToString());
		}
	}

	private static void SetPosts(JsonObjectCollection data)
	{
		// The mailbox is rebuilt from the reply, so posts the server no longer sends disappear.
		// The locally deleted id list is not touched here.
		StorageManager.GetInst().m_lStorageDataList.Clear();
		foreach (JsonObjectCollection post in (JsonArrayCollection)data["posts"])
		{
			StorageManager.StorageData storageData = new StorageManager.StorageData();
			storageData.m_iId = int.Parse(post["srl"].GetValue().ToString());
			storageData.m_iStorageType = int.Parse(post["storageType"].GetValue().ToString());
			storageData.m_strSendUserName = post["sendUserName"].GetValue().ToString();
			storageData.m_strMemo = post["memo"].GetValue().ToString();
			// ref and reward may be absent: as yields null whenever the value is not a JSON
			// object.
			storageData.m_jRef = post["ref"] as JsonObjectCollection;
			storageData.m_jReward = post["reward"] as JsonObjectCollection;
			StorageManager.GetInst().m_lStorageDataList.Add(storageData);
		}
	}

	// A collection event's reward takes its items from the inventory.
	private static void HandIn(Dictionary<string, object> request)
	{
		// Runs only after the server confirmed the reward. The event is found by the request's
		// eventSrl, and each needed item is removed by its count. Example: a need of item 501 with
		// count 3 removes three of item 501.
		foreach (CollectionEventManager.NeedItem need in CollectionEventManager.Instance.li_EventItem.Find(e => e.srl == (int)request["eventSrl"]).li_NeedItem)
		{
			InventoryManager.GetInst().MinusItem(need.id, need.count);
		}
	}

	// The auto-explores under way and the explorers the reply names: their HP, RP and what they found so far.
	private static void SetAutoExplores(JsonObjectCollection data)
	{
		// The auto-explore list is parsed first; then each explorer named in characters is
		// updated. Every srl in characters must belong to a character PlayerManager already holds.
		MapManager.GetInst().ParseAutoExploresData((JsonArrayCollection)data["autoExplores"]);
		foreach (JsonObjectCollection character in (JsonArrayCollection)data["characters"])
		{
			CharacterManager.CharacterOwn own = PlayerManager.GetInst().GetCharacter(int.Parse(character["srl"].GetValue().ToString()));
			own.m_iHp = int.Parse(character["hp"].GetValue().ToString());
			// The bonus HP is zeroed, so the server's hp is the explorer's whole HP after the
			// update.
			own.m_iPlusHp = 0;
			own.m_iRp = int.Parse(character["rp"].GetValue().ToString());
			// The carried items are cleared and refilled from pickupItems, so the list mirrors the
			// reply instead of adding to it.
			own.m_lHaveItem.Clear();
			foreach (JsonObjectCollection item in (JsonArrayCollection)character["pickupItems"])
			{
				own.AddHaveItem(int.Parse(item["itemId"].GetValue().ToString()), int.Parse(item["cnt"].GetValue().ToString()));
			}
		}
	}

	//----------------------------------------------------------------------------------- routes

	// The script that waits for the reply, on the current scene's "SceneController".
	private static T Scene<T>() where T : Component
	{
		// The controller is looked up by name at call time, so each reply goes to whichever scene
		// is loaded when it arrives. The result is null when there is no SceneController.
		GameObject controller = GameObject.Find("SceneController");
		return controller == null ? null : controller.GetComponent<T>();
	}

	/// <summary>
	/// Lobby, Play and Login give null when the loaded controller lacks that script. Routes that
	/// can answer in either scene test Lobby for null and otherwise call Play.
	/// </summary>
	private static LobbyScene_WebRequest Lobby
	{
		get { return Scene<LobbyScene_WebRequest>(); }
	}

	private static PlayScene_WebRequest Play
	{
		get { return Scene<PlayScene_WebRequest>(); }
	}

	private static LoginScene_WebRequest Login
	{
		get { return Scene<LoginScene_WebRequest>(); }
	}

	/// <summary>
	/// Dictionary.Add throws on a repeated path, so each path can be registered only once.
	/// </summary>
	private static void Add(string path, Success success, Fail fail)
	{
		Route route = new Route();
		route.m_pSuccess = success;
		route.m_pFail = fail;
		m_dicRoutes.Add(path, route);
	}

	/// <summary>
	/// The table is filled on the first call only, and later calls return the cached dictionary.
	/// Success lambdas take d (the reply data) and r (the request); fail lambdas take f (failType)
	/// and r.
	/// </summary>
	private static Dictionary<string, Route> Routes()
	{
		if (m_dicRoutes != null)
		{
			return m_dicRoutes;
		}
		m_dicRoutes = new Dictionary<string, Route>();

		// login
		Add("user/getAssetBundleVer", (d, r) => { PlayerManager.GetInst().ParseAssetBundleVer(d); Login.GetAssetBundleVerComplete(); }, (f, r) => Login.GetAssetBundleVerFail(f));
		Add("user/login", (d, r) => { PlayerManager.GetInst().ParseLoginData(d, false, r); Login.LoginComplete(); }, (f, r) => Login.LoginFail(f));

		// characters
		Add("character/desireIncrs", (d, r) => CharacterManager.GetInst().ParseCharacterDesire(d), null);
		Add("character/equipItem", (d, r) => { CharacterManager.GetInst().ParseEquipItem(d, r); Lobby.EquipItemComplete(); }, (f, r) => Lobby.EquipItemFail(f));
		Add("character/convertInside", (d, r) => { CharacterManager.GetInst().ParseConvertInside(r); Lobby.CitizenConvertInsideComplete(r); }, (f, r) => Lobby.CitizenConvertInsideFail(f));
		Add("character/remove", (d, r) =>
		{
			// The manager updates the character lists before the switch, so every panel callback
			// sees the character already removed. A type outside 1 to 6 only updates the lists.
			CharacterManager.GetInst().ParseRemoveCharacterData(d, r);
			// type: 1 inside citizens' list, 5 a citizen's info, 6 a changed citizen's info, 2 waiting citizens, 3 waiting mutants, 4 rescued mutants
			switch ((int)r["type"])
			{
			case 1: Lobby.RemoveInsideCitizenListComplete(r); break;
			case 2: Lobby.RemoveWaitCitizenListComplete(r); break;
			case 3: Lobby.RemoveWaitMutationListComplete(r); break;
			case 4: Lobby.RemoveRescueMutationComplete(); break;
			case 5: Lobby.RemoveInsideCitizenInfoComplete(r); break;
			case 6: Lobby.RemoveChangeCitizenInfoComplete(); break;
			}
		}, (f, r) => Lobby.RemoveCharacterFail(f));
		Add("character/reportExplore", (d, r) => { CharacterManager.GetInst().ParseReportExploreData(d, r); Lobby.ExploreReturnComplete(r); }, (f, r) => Lobby.ExploreReturnFail(f));
		Add("character/cureRp", (d, r) => { CharacterManager.GetInst().ParseCureRpData(r); Lobby.RpCureComplete(r); }, (f, r) => Lobby.RpCureFail(f));
		Add("character/cureAllRp", (d, r) => { CharacterManager.GetInst().ParseAllCureRpData(); Lobby.AllCitizenRpCureComplete(r); }, (f, r) => Lobby.AllCitizenRpCureFail(f));
		Add("character/updateName", (d, r) => { CharacterManager.GetInst().ParseChangeName(r); Lobby.ChangeCharacterNameComplete(); }, (f, r) => Lobby.ChangeCharacterNameFail(f));
		Add("character/desireReset", (d, r) => { CharacterManager.GetInst().ParseDesireReset(r); Lobby.DesireClearComplete(); }, (f, r) => Lobby.DesireClearFail(f));
		Add("character/lvUpByGold", (d, r) => { CharacterManager.GetInst().ParseGoldLevelUpData(d, r); Lobby.GoldLevelUpComplete(r); }, (f, r) => Lobby.GoldLevelUpFail(f));
		Add("character/skinChange", (d, r) => { CharacterManager.GetInst().ParseCustomizeCharacter(d, r); Lobby.ChangeCharacterCustomizeSuccess(); }, (f, r) => Lobby.ChangeCharacterCustomizeFail(f));

		// items: selling and fuel take from a character's load when the request names one
		Add("item/decompose", (d, r) => { InventoryManager.GetInst().ParseDecomposeItem(d, r); Lobby.DecomposeItemComplete(); }, (f, r) => Lobby.DecomposeItemFail(f));
		// Whether the request carries characterSrl decides whether fuel is made from that
		// character's carried items or from the inventory.
		Add("lobby/createFuels", (d, r) =>
		{
			if (r.ContainsKey("characterSrl"))
				CharacterManager.GetInst().ParseFuelsHaveItem(r);
			else
				InventoryManager.GetInst().ParseFuelItems(r);
			Lobby.FuelItemsComplete();
		}, (f, r) => Lobby.FuelItemsFail(f));
		Add("item/sells", (d, r) =>
		{
			if (r.ContainsKey("characterSrl"))
			{
				CharacterManager.GetInst().ParseSellsHaveItem(r);
				// r["items"] is the list the caller put in the request, handed back to the panel
				// that sold those items.
				Lobby.CharacterSellsItemComplete((List<object>)r["items"]);
			}
			else
			{
				InventoryManager.GetInst().ParseSellsItem(r);
				Lobby.InventorySellsItemComplete((List<object>)r["items"]);
			}
		}, (f, r) => Lobby.SellItemsFail(f));
		Add("lobby/levelupItem", (d, r) => { InventoryManager.GetInst().ParseLevelUpItem(d, r); Lobby.LevelUpItemComplete(); }, null);
		Add("lobby/upgradeItem", (d, r) => { InventoryManager.GetInst().ParseGradeUpItem(d, r); Lobby.GradeUpItemComplete(); }, null);
		// The new inventory level comes from the reply's user.inventoryLevel, not from a local
		// increment.
		Add("lobby/upgradeInventory", (d, r) => { InventoryManager.GetInst().m_iNowInventoryLevel = UserValue(d, "inventoryLevel"); Lobby.InventoryLevelUpComlete(); }, (f, r) => Lobby.InventoryLevelUpFail(f));

		// shelter floors
		Add("shelterFloor/procFactorySetItemRecipe", (d, r) => { CharacterManager.GetInst().ParseProductItemStart(d, r); Lobby.ProductItemStartComplete(); }, (f, r) => Lobby.ProductItemStartFail(f));
		Add("shelterFloor/procFactoryCreateItem", (d, r) => { InventoryManager.GetInst().ParseProductItem(d, r); Lobby.ProductItemComplete((int)r["itemRecipeId"]); }, (f, r) => Lobby.ProductItemFail(f));
		// lastProductTs becomes the new starting point for RoomManager.IsCreateGoldTime, which
		// waits CREATE_GOLD_TIME seconds from it before the next round.
		Add("shelterFloor/procProduction", (d, r) => { PlayerManager.GetInst().SetLastCreateTime(UserValue(d, "lastProductTs")); Lobby.CreateGoldComplete(); }, (f, r) => Lobby.CreateGoldFail(f));
		// isDirect is a bool the caller put in the request; it is passed straight through to the
		// panel callback, as in the other cure and exit routes.
		Add("shelterFloor/procCure", (d, r) => { CharacterManager.GetInst().ParseCureData(d, r); Lobby.CureMutationComplete((bool)r["isDirect"]); }, (f, r) => Lobby.CureMutationFail(f));
		Add("shelterFloor/procCureOkAndExit", (d, r) => { CharacterManager.GetInst().ParseCitizenChanageData(d, r); Lobby.ChangeMutationComplete((bool)r["isDirect"]); }, (f, r) => Lobby.ChangeMutationFail(f));
		Add("shelterFloor/procExpUp", (d, r) => { CharacterManager.GetInst().ParseUpdateExp(d, r); Lobby.UpdateExpComplete(r); }, (f, r) => Lobby.UpdateExpFail(f));
		// LeaveSlot runs before the callback, so the panel refreshes with the citizen already out
		// of its room.
		Add("shelterFloor/exit", (d, r) => { LeaveSlot(); Lobby.RoomSlotExitComplete((bool)r["isDirect"]); }, (f, r) => Lobby.RoomSlotExitFail(f));
		// SetSlot runs before the callback, so the panel refreshes with the citizen already in its
		// new slot.
		Add("shelterFloor/entry", (d, r) => { SetSlot(d, r); Lobby.RoomSlotEntryComplete((bool)r["isSelectSlot"]); }, (f, r) => Lobby.RoomSlotEntryFail(f));
		Add("shelterFloor/upgrade", (d, r) => { SetFloor(d); Lobby.UpgradeFloorComplete(r); }, (f, r) => Lobby.UpgradeFloorFail(f));
		Add("shelterFloor/unlock", (d, r) => { SetFloor(d); Lobby.UnlockFloorComplete(r); }, (f, r) => Lobby.UnlockFloorFail(f));
		// The gate is repaired to its level's hp, as RepairGateReq counts it.
		Add("shelterFloor/repairGateHp", (d, r) => { PlayerManager.GetInst().m_iGateHP = RoomManager.GetInst().GetRoomNowLevelData(Scene<LobbyScene_Controller>().m_pSelectRoom.m_pFloorData).m_iHp; Lobby.RepairGateHpComplete(); }, null);
		Add("lobby/rewardRandomEvent", (d, r) => { CharacterManager.GetInst().ParseRandomEvent(d, r); Lobby.RandomEventComplete(); }, (f, r) => Lobby.RandomEventFail(f));

		// explore
		Add("explore/unlockMap", (d, r) => { MapManager.GetInst().ParseMapData((JsonArrayCollection)d["maps"]); Lobby.UnlockMapComplete(r); }, (f, r) => Lobby.UnlockMapFail(f));
		// Prepare buffs and the infinity try count are stored before the explore state is parsed,
		// so ExploreStartComplete sees all three.
		Add("explore/start", (d, r) => { SetPrepareBuffs(d); PlayerManager.GetInst().m_InfinityTryCnt = UserValue(d, "infinityTryCnt"); CharacterManager.GetInst().ParseExploreStart(d, r); Lobby.ExploreStartComplete(); }, (f, r) => Lobby.ExploreStartFail(f));
		// Explore exit and resurrection answer the play scene's script, not the lobby's.
		Add("explore/exit", (d, r) => { CharacterManager.GetInst().ParseExploreExit(d, r); Play.ExploreExitComplete(false); }, (f, r) => Play.ExploreExitFail(f));
		Add("explore/resurrection", (d, r) => Play.ExploreResurrectionComplete(), (f, r) => Play.ExploreResurrectionFail(f));
		// The explorer leaves its room, as for an explore.
		Add("autoExplore/start", (d, r) => { SetAutoExplores(d); RoomManager.GetInst().RemoveCitizenFromRoom(PlayerManager.GetInst().GetCharacter((int)r["characterSrl"])); Lobby.AutoExploreStartComplete(r); }, (f, r) => Lobby.AutoExploreStartFail(f));
		// check also passes the raw reply d on to the lobby.
		Add("autoExplore/check", (d, r) => { SetAutoExplores(d); Lobby.AutoExploreUpdateComplete(d, r); }, (f, r) => Lobby.AutoExploreUpdateFail(f));
		Add("autoExplore/return", (d, r) => { SetAutoExplores(d); Lobby.AutoExploreReturnStartComplete(); }, (f, r) => Lobby.AutoExploreReturnStartFail(f));
		Add("autoExplore/reExplore", (d, r) => { SetAutoExplores(d); Lobby.AutoExploreReExploreComplete(); }, (f, r) => Lobby.AutoExploreReExploreFail(f));
		Add("autoExplore/end", (d, r) => { SetAutoExplores(d); Lobby.AutoExploreReturnEndComplete(r); }, (f, r) => Lobby.AutoExploreReturnEndFail(f));
		Add("autoExplore/fastReturn", (d, r) => { SetAutoExplores(d); Lobby.AutoExploreFastReturnEndComplete(r); }, (f, r) => Lobby.AutoExploreFastReturnEndFail(f));
		Add("autoExplore/resurrection", (d, r) => { SetAutoExplores(d); Lobby.AutoExploreRevivalComplete(); }, (f, r) => Lobby.AutoExploreRevivalFail(f));
		Add("autoExplore/giveup", (d, r) => { SetAutoExplores(d); Lobby.AutoExploreGiveUpComplete(r); }, (f, r) => Lobby.AutoExploreGiveUpFail(f));
		Add("lobby/rewardChallenge", (d, r) => { MapManager.GetInst().ParseChallengeReward((JsonArrayCollection)d["challenge"]); Lobby.ChallengeRewardGetComplete(); }, (f, r) => Lobby.ChallengeRewardGetFail(f));
		// Infinity rank data and high-floor player data are parsed into InfinityShelterManager
		// before their lobby callbacks run.
		Add("infinityExplore/getInfinityRank", (d, r) => { InfinityShelterManager.Instance.ParseData(d); Lobby.GetInfinityShelterInfoSuccess(); }, (f, r) => Lobby.GetInfinityShelterInfoFail(f));
		Add("infinityExplore/getHighFloorPlayer", (d, r) => { InfinityShelterManager.Instance.ParseClearCharacterData(d); Lobby.GetInfinityShelterClearCharacterInfoSuccess(r); }, (f, r) => Lobby.GetInfinityShelterClearCharacterInfoFail(f));
		Add("occupation/captureStart", (d, r) => Lobby.InvasionStartComplete(r), (f, r) => Lobby.InvasionStartFail(f));

		// posts
		Add("post/gets", (d, r) => { SetPosts(d); Lobby.StorageGetComplete(); }, (f, r) => Lobby.StorageGetFail(f));
		// Reward and remove only call the lobby; the mailbox list changes only on the next
		// post/gets.
		Add("post/reward", (d, r) => Lobby.StorageRewardComplete(r), (f, r) => Lobby.StorageRewardFail(f));
		Add("post/removes", (d, r) => Lobby.StorageDeleteComplete(), (f, r) => Lobby.StorageDeleteFail(f));

		// market, ads, rewards
		Add("lobby/buyMarketSale", (d, r) =>
		{
			// Sales are updated in either scene. The callback goes to the lobby when its script is
			// present; otherwise the play scene gets the sale id and whether the request carried
			// inAppPaidObj.
			SetSales(d);
			if (Lobby != null)
				Lobby.MarketBuyComplete(r);
			else
				Play.MarketBuyComplete((int)r["id"], r.ContainsKey("inAppPaidObj"));
		}, (f, r) =>
		{
			if (Lobby != null)
				Lobby.MarketBuyFail(f, r);
			else
				Play.MarketBuyFail(f, r);
		});
		// rePayment updates sales like a purchase, but only the lobby handles its reply.
		Add("lobby/rePayment", (d, r) => { SetSales(d); Lobby.RemainInAppProductGetComplete(r); }, (f, r) => Lobby.RemainInAppProductGetFail(f));
		// The handler reads the count the request found (0: none was left); then the count left is kept.
		Add("lobby/skipAd", (d, r) =>
		{
			PlayerManager.GetInst().m_skipAdCount = int.Parse(d["skipAdCount"].GetValue().ToString());
			AdManager.Instance.SkipAD_Success();
			PlayerManager.GetInst().m_skipAdCount = UserValue(d, "skipAdCount");
		}, (f, r) => AdManager.Instance.SkipAD_Fail(f));
		Add("lobby/rewardAd", (d, r) =>
		{
			// Today's lobby ad count and the last ad time come from user; adType is the value the
			// caller sent.
			PlayerManager.GetInst().m_iTodayLobbyAdCnt = UserValue(d, "lobbyAdCnt");
			PlayerManager.GetInst().m_iLastLobbyAdTs = UserValue(d, "lastLobbyAdTs");
			Lobby.RewardAdExploreEndComplete((int)r["adType"]);
		}, (f, r) => Lobby.RewardAdFail(f));
		Add("lobby/refreshRandomAdTs", (d, r) => { PlayerManager.GetInst().m_iLastLobbyRandomAdBoxTs = UserValue(d, "lastLobbyRandomAdTs"); Lobby.LobbyRandomAdReNewComplete(); }, (f, r) => Lobby.LobbyRandomAdReNewFail(f));
		Add("lobby/rewardAdPick", (d, r) => { SetPrepareBuffs(d); Lobby.AdRewardPrepareBuffComplete(); }, (f, r) => Lobby.AdRewardPrepareBuffFail(f));
		Add("lobby/rewardBanish", (d, r) => Lobby.BanishPointGachaComplete(), (f, r) => Lobby.BanishPointGachaFail(f));
		Add("lobby/rewardTutorial", (d, r) =>
		{
			// The guide step comes from user.tutorialDepth; SetGoods has already set
			// m_isGuideClear from the same reply.
			PlayerManager.GetInst().m_iGuideStep = UserValue(d, "tutorialDepth");
			Lobby.GetGuideMissionRewardComplete(r);
		}, (f, r) => Lobby.GetGuideMissionRewardFail(f));
		// The counts are parsed first, then HandIn removes the event's items, then the callback
		// runs. A failed request removes no items.
		Add("lobby/rewardCollection", (d, r) => { CollectionEventManager.Instance.ParseEventCount_Json((JsonArrayCollection)d["collectionReward"]); HandIn(r); Lobby.GetCollectionRewardSuccess(r); }, (f, r) => Lobby.GetCollectionRewardFail(f));
		Add("lobby/rewardAdCollection", (d, r) => Lobby.GetAdItemSuccess(), (f, r) => Lobby.GetADItemFail(f));
		Add("lobby/rewardCharacter", (d, r) => { CollectionRewardManager.Instance.ParseEventOne((JsonObjectCollection)d["collectionCharacter"]); Lobby.GetCharacterRewardSuccess(); }, (f, r) => Lobby.GetCharacterRewardFail(f));
		Add("lobby/rewardSetCharacter", (d, r) => { CollectionRewardManager.Instance.ParseEventOne((JsonObjectCollection)d["collectionCharacter"]); Lobby.GetSetCharacterRewardSuccess(); }, (f, r) => Lobby.GetSetCharacterRewardFail(f));
		Add("event/promoUwOpenWithChemi", (d, r) => Lobby.PromoWithChemiComplete(), (f, r) => Lobby.PromoWithChemiFail(f));

		// missions
		Add("mission/change", (d, r) =>
		{
			// Both mission routes replace the mission data from missions. change also stores the
			// last free refresh time, and updates stores the clear count.
			MissionManager.GetInst().ParseMissionData((JsonArrayCollection)d["missions"]);
			MissionManager.GetInst().m_iLastFreeMissionChangeTs = UserValue(d, "lastRefreshMissionTs");
			Lobby.MissionChangeComplete();
		}, (f, r) => Lobby.MissionChangeFail(f));
		Add("mission/updates", (d, r) =>
		{
			MissionManager.GetInst().ParseMissionData((JsonArrayCollection)d["missions"]);
			PlayerManager.GetInst().m_iMissionClearCnt = UserValue(d, "missionClearCnt");
			Lobby.MissionCompleteComplete(r);
		}, (f, r) => Lobby.MissionCompleteFail(f));

		// user
		Add("user/dropout", (d, r) => Lobby.DropOutComplete(), (f, r) => Lobby.DropOutFail(f));
		Add("user/updateTutorialProcType", (d, r) =>
		{
			// A non-zero tutorialProcType marks the tutorial cleared. The lobby callback gets the
			// request's isOnGoing flag, and the play callback gets nothing.
			PlayerManager.GetInst().m_isClearTutorial = UserValue(d, "tutorialProcType") != 0;
			if (Lobby != null)
				Lobby.ClearTutorialComplete((bool)r["isOnGoing"]);
			else
				Play.ClearTutorialComplete();
		}, (f, r) =>
		{
			if (Lobby != null)
				Lobby.ClearTutorialFail(f);
			else
				Play.ClearTutorialFail(f);
		});
		// The looked-up name is stored in m_strTempNickName for the lobby callback.
		Add("user/getNameByChannel", (d, r) => { PlayerManager.GetInst().m_strTempNickName = d["name"].GetValue().ToString(); Lobby.GetUserComplete(); }, (f, r) => Lobby.GetUserFail(f));
		// ParseUpdateChannel reads the request, not the reply.
		Add("user/updateChannel", (d, r) => { PlayerManager.GetInst().ParseUpdateChannel(r); Lobby.UpdateChannelComplete(); }, (f, r) => Lobby.UpdateChannelFail(f));
		Add("user/updateCountryCode", (d, r) =>
		{
			PlayerManager.GetInst().ParseNationData(d);
			PlayerManager.GetInst().m_iNationCode = UserValue(d, "countryCode");
			Lobby.SetNationCodeComplete();
		}, (f, r) => Lobby.SetNationCodeFail(f));
		Add("user/setIdPw", (d, r) => Lobby.MappingRegistComplete(), (f, r) => Lobby.MappingRegistFail(f));
		// findAccount hands the raw reply and the request to the lobby.
		Add("user/findAccount", (d, r) => Lobby.MappingGetComplete(d, r), (f, r) => Lobby.MappingGetFail(f));
		Add("user/changeAccount", (d, r) => Lobby.MappingLoginComplete(), (f, r) => Lobby.MappingLoginFail(f));

		// PvP: these replies are parsed, with no handler after
		Add("pvp/match", (d, r) => PvPManager.GetInst().ParsePvPMatchingData(d), null);
		Add("pvp/battleStart", (d, r) => PvPManager.GetInst().ParsePvPAttackData(d), null);
		Add("pvp/battleEnd", (d, r) => PvPManager.GetInst().ParsePvPBattleEnd(d, true), null);
		// getWeeklyRank is the only PvP route with scene callbacks.
		Add("pvp/getWeeklyRank", (d, r) => { PvPManager.GetInst().ParsePvPRankData(d); Lobby.GetPvPRankComplete(); }, (f, r) => Lobby.GetPvPRankFail(f));

		// Every later request reuses this cached table.
		return m_dicRoutes;
	}
}
