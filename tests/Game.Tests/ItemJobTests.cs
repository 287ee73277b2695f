using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Items in the lobby against the server stand-in: the inventory, decompose, the workshop, crafting, the collection
// book and the clear reward check.
public class ItemJobTests
{
	private static LobbyScene_Controller Lobby()
	{
		return GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
	}

	private static UI_OkCancel OkCancel()
	{
		return Lobby().m_pFeedBackPanel.transform.Find("OkCancelBack").GetComponent<UI_OkCancel>();
	}

	// The rows of an item list, by item serial.
	private static List<LobbyScene_ItemListContent> Rows(Component table)
	{
		List<LobbyScene_ItemListContent> rows = new List<LobbyScene_ItemListContent>();
		for (int i = 0; i < table.transform.childCount; i++)
			rows.Add(table.transform.GetChild(i).GetComponent<LobbyScene_ItemListContent>());
		return rows;
	}

	private static List<long> Srls(Component table)
	{
		return Rows(table).ConvertAll(r => r.m_pItemOwn.m_iSrl);
	}

	private static LobbyScene_ItemListContent Row(Component table, long srl)
	{
		return Rows(table).Find(r => r.m_pItemOwn.m_iSrl == srl);
	}

	// A touch on a row (NGUI sends OnClick).
	private static void Click(Component row)
	{
		row.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(row, null);
	}

	private static string Text(string key)
	{
		return LanguageManager.GetInst().GetText(key, string.Empty, string.Empty, string.Empty);
	}

	private static string Label(Component parent, string path)
	{
		return parent.transform.Find(path).GetComponent<UILabel>().text;
	}

	// The inventory panel, opened as the lobby's bag button opens it.
	private static LobbyScene_InventoryPanel OpenInventory()
	{
		Lobby().OpenItemListPanel(true, LobbyScene_InventoryPanel.Type.Normal, LobbyScene_InventoryPanel.PanelState.Normal);
		Engine.Frame();
		return Lobby().m_pItemListPanel.GetComponent<LobbyScene_InventoryPanel>();
	}

	// The list opens with every item but the daily ones, a tab filters it, a locked item stays out of a select-all
	// sale, and the sale pays the total the panel showed.
	[Fact]
	public void InventoryFiltersLocksAndSellsTheSelection()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_InventoryPanel panel = OpenInventory();
			// Highest grade first, then type.
			Assert.Equal(new List<long> { 202, 193, 401, 5400401, 301, 201, 101, 102 }, Srls(panel.m_pItemListTable));
			Assert.Equal("17/20", Label(panel, "Count"));

			panel.transform.Find("ShowGrid/SuitBtn").GetComponent<UIToggle>().value = true;
			Assert.Equal(new List<long> { 202, 201 }, Srls(panel.m_pItemListTable));
			panel.transform.Find("ShowGrid/TotalBtn").GetComponent<UIToggle>().value = true;
			// The other way round, kept for the next opening.
			panel.OnClick_SortRankButton();
			OpenInventory();
			Assert.Equal(new List<long> { 101, 102, 201, 301, 401, 5400401, 193, 202 }, Srls(panel.m_pItemListTable));

			Row(panel.m_pItemListTable, 101).OnClick_LockBtn();
			panel.BundleSellBtn();
			panel.AllSelectBtn();
			Assert.Equal("240", Label(panel.m_pBundleBack.transform, "Label"));
			// Rare items among them: the sale waits for OK.
			panel.BundleOkBtn();
			Assert.Equal(UI_OkCancel.State.RareSell, OkCancel().m_eState);
			OkCancel().OkBtn();
			TestServer.StepUntil(() => InventoryManager.GetInst().GetItem(102) == null);

			Assert.Equal(new List<long> { 101 }, Srls(panel.m_pItemListTable));
			Assert.Equal(5240, PlayerManager.GetInst().GetGold());
			Engine.Step(1f);
			Assert.Equal("5240", Label(Lobby().m_pBasicPanel.transform, "Goods/GoldLabel"));
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// Fuel opens only once the invasion map is unlocked; the picker wraps around the count held, and the fuel given is
	// the picked items' grade price.
	[Fact]
	public void FuelOpensWithTheInvasionMapAndPaysTheGradeFuel()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_InventoryPanel panel = OpenInventory();
			panel.BundleFuelBtn();
			Assert.Equal(LanguageManager.GetInst().GetText("FUEL_UNLOCK_WARNING", Text("MAP_4"), string.Empty, string.Empty), Label(Lobby().m_pFeedBackPanel, "OkBack/Label"));
			Assert.False(panel.m_pBundleBack.activeSelf);

			// As the map's unlock leaves it.
			MapManager.GetInst().GetMapData(4).m_isLock = false;
			panel.BundleFuelBtn();
			LobbyScene_ItemListContent row = Row(panel.m_pItemListTable, 102);
			row.BundleItemCountDown();
			Assert.Equal(3, row.GetCount());
			row.BundleItemCountUp();
			row.BundleItemCountUp();
			Assert.Equal(1, row.GetCount());
			Assert.Equal("2", Label(panel.m_pBundleBack.transform, "Label"));
			panel.BundleOkBtn();
			TestServer.StepUntil(() => InventoryManager.GetInst().GetItem(102).m_iCount == 2);

			Assert.Equal(52, PlayerManager.GetInst().GetFuel());
			Engine.Step(1f);
			Assert.Equal("52", Label(Lobby().m_pBasicPanel.transform, "Goods/FuelLabel"));
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// A locked item is refused; once unlocked and confirmed it leaves the inventory, and what it breaks into (drawn by
	// its row's rates) comes in and is listed; the server keeps both.
	[Fact]
	public void DecomposeReplacesTheItemWithItsParts()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			LobbyScene_InventoryPanel panel = OpenInventory();
			long[] parts = { 101, 102, 103 };
			int before = parts.Sum(id => InventoryManager.GetInst().GetItemHaveCount((int)id));
			Row(panel.m_pItemListTable, 201).OnClick_LockBtn();
			Row(panel.m_pItemListTable, 201).DecomposeItem();
			Assert.Equal(Text("LOCK_ITEM_ERROR"), Label(lobby.m_pFeedBackPanel, "OkBack/Label"));
			Assert.NotEqual(UI_OkCancel.State.DecomposeItem, OkCancel().m_eState);

			Row(panel.m_pItemListTable, 201).OnClick_LockBtn();
			Row(panel.m_pItemListTable, 201).DecomposeItem();
			OkCancel().OkBtn();
			TestServer.StepUntil(() => lobby.m_pDecomposeItemListPanel.activeSelf);

			List<ItemManager.Item> got = InventoryManager.GetInst().m_lDecomposeItemList;
			int count = got.Sum(i => i.m_iCount);
			Assert.InRange(count, 1, 2);
			Assert.All(got, i => Assert.Contains(i.m_iSrl, parts));
			Assert.Equal(got.Count, lobby.m_pDecomposeItemListPanel.transform.Find("Table").childCount);
			Assert.Null(InventoryManager.GetInst().GetItem(201));
			Assert.Equal(before + count, parts.Sum(id => InventoryManager.GetInst().GetItemHaveCount((int)id)));
			// Closed, the list gives way to the inventory, which no longer shows the item.
			lobby.CloseDecomposeItemList();
			Assert.False(lobby.m_pDecomposeItemListPanel.activeSelf);
			Assert.Null(Row(panel.m_pItemListTable, 201));
			Assert.True(lobby.m_pBlackBG.activeSelf);
			Assert.Empty(Engine.Errors);

			TestServer.Reset();
			TestServer.LoadLogin();
			Assert.Null(InventoryManager.GetInst().GetItem(201));
			Assert.Equal(before + count, parts.Sum(id => InventoryManager.GetInst().GetItemHaveCount((int)id)));
		}
		finally
		{
			server.Stop();
		}
	}

	// The worn suit taken off goes back to the inventory for its grade's rubies (ItemGrade m_iClearRuby 1), refused
	// without them; the server keeps it there.
	[Fact]
	public void UnequipPutsTheWornItemBackInTheInventory()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			CharacterManager.CharacterOwn ada = PlayerManager.GetInst().GetCharacter(1);
			lobby.m_pSelectCharacter = ada;
			lobby.OpenCitizenInfoPanel(LobbyScene_CitizenInfoPanel.PanelState.ListSelect);
			lobby.m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>().OpenCharacterInfoSuit();
			TestServer.Record(server)["user"]["ruby"] = 0;
			lobby.m_pEquipItemListPanel.GetComponent<LobbyScene_EquipItemPanel>().UnEquipBtn();
			TestServer.StepUntil(() => Label(lobby.m_pFeedBackPanel, "OkBack/Label") == Text("EQUIP_ITEM_ERROR_2"));
			Assert.NotNull(ada.GetEquipItem(2));
			TestServer.Record(server)["user"]["ruby"] = 300;
			lobby.m_pEquipItemListPanel.GetComponent<LobbyScene_EquipItemPanel>().UnEquipBtn();
			TestServer.StepUntil(() => ada.GetEquipItem(2) == null);
			Assert.Equal(2, InventoryManager.GetInst().GetItem(201).m_iCount);
			Assert.Equal(299, PlayerManager.GetInst().GetRuby());
			Assert.False(lobby.m_pEquipItemListPanel.activeSelf);
			Assert.Empty(Engine.Errors);

			TestServer.Reset();
			TestServer.LoadLogin();
			Assert.Null(PlayerManager.GetInst().GetCharacter(1).GetEquipItem(2));
			Assert.Equal(2, InventoryManager.GetInst().GetItem(201).m_iCount);
		}
		finally
		{
			server.Stop();
		}
	}

	// A suit levelled with another suit as material: the preview shows the level and price the server then gives;
	// the upgraded item goes back to the inventory when the workshop closes.
	[Fact]
	public void WorkshopLevelsAnItemUpWithMaterials()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			lobby.OpenWorkshopPanel();
			LobbyScene_WorkshopPanel workshop = lobby.m_pWorkshopPanel.GetComponent<LobbyScene_WorkshopPanel>();
			LobbyScene_InventoryPanel inventory = lobby.m_pItemListPanel.GetComponent<LobbyScene_InventoryPanel>();
			workshop.SelectTargetEquip();
			Engine.Frame();
			Assert.Equal(new List<long> { 202, 401, 5400401, 301, 201 }, Srls(inventory.m_pItemListTable));
			Click(Row(inventory.m_pItemListTable, 201));
			workshop.SelectMaterialsEquip(workshop.transform.Find("LvUp/Grid/SlotBtn1").gameObject);
			// Only the target's kind can be its material.
			Assert.Equal(new List<long> { 202 }, Srls(inventory.m_pItemListTable));
			Click(Row(inventory.m_pItemListTable, 202));

			Assert.Equal("2", Label(workshop, "TargetItem/itemNextLevel"));
			Assert.Equal("120", Label(workshop, "ButtonConfirm/Label"));
			workshop.UpgradeBtn();
			TestServer.StepUntil(() => workshop.m_pUpgradeResult.gameObject.activeSelf);

			Assert.Equal(Text("LV_UP_SUCCESS"), Label(workshop.m_pUpgradeResult, "TargetItem/MainTitle"));
			Assert.Equal("2", Label(workshop.m_pUpgradeResult, "TargetItem/itemNextLevel"));
			Assert.Equal(4880, PlayerManager.GetInst().GetGold());
			workshop.CloseResultUI();
			workshop.ClosePanel();
			Assert.Equal(2, InventoryManager.GetInst().GetItem(300201).GetLevel());
			Assert.Null(InventoryManager.GetInst().GetItem(201));
			Assert.Null(InventoryManager.GetInst().GetItem(202));
			Assert.Empty(Engine.Errors);

			TestServer.Reset();
			TestServer.LoadLogin();
			Assert.NotNull(InventoryManager.GetInst().GetItem(300201));
			Assert.Null(InventoryManager.GetInst().GetItem(202));
		}
		finally
		{
			server.Stop();
		}
	}

	// A citizen's suit taken from the workshop's equipped-item list is levelled on its wearer, who keeps wearing it.
	[Fact]
	public void WorkshopLevelsAWornItemOnItsWearer()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			lobby.OpenWorkshopPanel();
			LobbyScene_WorkshopPanel workshop = lobby.m_pWorkshopPanel.GetComponent<LobbyScene_WorkshopPanel>();
			LobbyScene_InventoryPanel inventory = lobby.m_pItemListPanel.GetComponent<LobbyScene_InventoryPanel>();
			workshop.SelectTargetEquip();
			Engine.Frame();
			inventory.ShowEquipedItemBtn();
			Assert.Equal(LobbyScene_CitizenListPanel.PanelState.Workshop, lobby.m_pCitizenListPanel.GetComponent<LobbyScene_CitizenListPanel>().GetPanelState());
			CharacterManager.CharacterOwn ada = PlayerManager.GetInst().GetCharacter(1);
			lobby.m_pSelectCharacter = ada;
			lobby.OpenCitizenInfoPanel(LobbyScene_CitizenInfoPanel.PanelState.Workshop);
			lobby.m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>().OpenCharacterInfoSuit();
			Assert.Same(ada.GetEquipItem(2), workshop.GetTargetEquip());
			workshop.SelectMaterialsEquip(workshop.transform.Find("LvUp/Grid/SlotBtn1").gameObject);
			Click(Row(inventory.m_pItemListTable, 202));
			workshop.UpgradeBtn();
			TestServer.StepUntil(() => ada.GetEquipItem(2).m_iSrl == 300201);

			Assert.Equal(300201, workshop.GetTargetEquip().m_iSrl);
			Assert.Equal(Text("LV_UP_SUCCESS"), Label(workshop.m_pUpgradeResult, "TargetItem/MainTitle"));
			Assert.Equal(1, InventoryManager.GetInst().GetItem(201).m_iCount);
			Assert.Empty(Engine.Errors);

			TestServer.Reset();
			TestServer.LoadLogin();
			Assert.Equal(300201, PlayerManager.GetInst().GetCharacter(1).GetEquipItem(2).m_iSrl);
		}
		finally
		{
			server.Stop();
		}
	}

	// An item at the top of its band of ten levels can only be graded up: the kits it needs are listed, and whatever
	// the roll, kits and gold are spent and the result says how it went.
	[Fact]
	public void WorkshopGradesUpWithKits()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			lobby.OpenWorkshopPanel();
			LobbyScene_WorkshopPanel workshop = lobby.m_pWorkshopPanel.GetComponent<LobbyScene_WorkshopPanel>();
			workshop.SelectTargetEquip();
			Engine.Frame();
			Click(Row(lobby.m_pItemListPanel.GetComponent<LobbyScene_InventoryPanel>().m_pItemListTable, 5400401));

			Assert.Equal(Text("EQUIP_GRADE_UPGRADE"), Label(workshop, "TargetItem/Title"));
			Assert.Equal(1, workshop.transform.Find("GradeUp/Grid").childCount);
			Assert.Equal("500", Label(workshop, "ButtonConfirm/Label"));
			workshop.UpgradeBtn();
			TestServer.StepUntil(() => workshop.isUpgradeEffecting);
			Engine.Step(3.5f);

			bool success = InventoryManager.GetInst().m_iLastUpgradedItemId == 6500401;
			Assert.Equal(Text(success ? "GRADE_UP_SUCCESS" : "GRADE_UP_FAIL"), Label(workshop.m_pUpgradeResult, "TargetItem/MainTitle"));
			Assert.Equal(success ? 6500401 : 5400401, workshop.GetTargetEquip().m_iSrl);
			Assert.Null(InventoryManager.GetInst().GetItem(193));
			Assert.Equal(4500, PlayerManager.GetInst().GetGold());
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// In the product room (floor 5, unlocked), its worker's slot opens the recipes: one with its materials held starts in
	// the worker's hands (materials and gold go), its time left shows; once its time has passed the slot's button brings
	// its product to the inventory.
	[Fact]
	public void CraftingTakesTheMaterialsAndGivesTheProduct()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			TestServer.TouchFloor(5);
			lobby.UnLockRoomOkBtn();
			TestServer.StepUntil(() => !RoomManager.GetInst().GetRoomFloorData(5).m_isLock);
			TestServer.EnterSlot(5, 1, 3);
			TestServer.TouchFloor(5);
			TestServer.RoomSlot(1).OnClick();
			Transform grid = lobby.m_pItemRecipeListPanel.transform.Find("Grid");
			Assert.Equal(2, grid.childCount);
			Assert.Equal("5/3", grid.GetChild(0).Find("MaterialItems").GetChild(0).Find("Count").GetComponent<UILabel>().text);

			// Where its materials are found.
			grid.GetChild(0).GetComponent<LobbyScene_ItemRecipeListContent>().OnClick_SpotBtn();
			Assert.Contains(Text("CREFT_ITEM_EXPLAIN"), Engine.Dump());
			lobby.itemExplainPanel.Hide();

			grid.GetChild(0).GetComponent<LobbyScene_ItemRecipeListContent>().SelectRecipe();
			TestServer.StepUntil(() => !lobby.m_pItemRecipeListPanel.activeSelf);
			Assert.Equal(2, InventoryManager.GetInst().GetItemHaveCount(101));
			Assert.Equal(1, InventoryManager.GetInst().GetItemHaveCount(102));
			Assert.Equal(2900, PlayerManager.GetInst().GetGold());
			Assert.Equal(1, PlayerManager.GetInst().GetCharacter(3).m_iProductItemRecipeId);
			Engine.Frame();
			Assert.True(TestServer.RoomSlot(1).transform.Find("Time").gameObject.activeSelf);
			Assert.True(TestServer.RoomSlot(1).transform.Find("AccelBtn").gameObject.activeSelf);

			// Before its minute the button waits; then the server clock moves on past it.
			TestServer.RoomSlot(1).OnClick();
			Engine.Step(1f);
			Assert.False(lobby.m_pProductItemResultPanel.activeSelf);
			SubUtill.m_iServerTimeStamp += 70;
			Engine.Frame();
			Assert.Equal("00:00:00", Label(TestServer.RoomSlot(1).transform, "Time"));
			Assert.False(TestServer.RoomSlot(1).transform.Find("AccelBtn").gameObject.activeSelf);
			TestServer.RoomSlot(1).OnClick();
			TestServer.StepUntil(() => lobby.m_pProductItemResultPanel.activeSelf);
			Assert.Equal(ItemManager.GetInst().GetItemName(201), Label(lobby.m_pProductItemResultPanel.transform, "Name"));
			Assert.Equal(2, InventoryManager.GetInst().GetItem(201).m_iCount);
			lobby.CloseProductItemResultPanel();
			Assert.False(lobby.m_pProductItemResultPanel.activeSelf);
			Assert.Empty(Engine.Errors);

			TestServer.Reset();
			TestServer.LoadLogin();
			Assert.Equal(2, InventoryManager.GetInst().GetItem(201).m_iCount);
			Assert.Equal(2, InventoryManager.GetInst().GetItemHaveCount(101));
		}
		finally
		{
			server.Stop();
		}
	}

	// The book has a card per table row of its kind: a collected item's card shows it; one not yet collected, or a
	// monster not yet killed, a silhouette under a lock.
	[Fact]
	public void CollectionBookShowsOnlyWhatWasCollected()
	{
		GameServer server = TestServer.Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			lobby.OpenCollectionPanel(1);
			Transform grid = lobby.m_pCollectionPanel.transform.Find("Grid");
			List<ItemManager.ItemData> items = ItemManager.GetInst().m_lItemDataList;
			Assert.Equal(items.Count, grid.childCount);
			Transform card = grid.GetChild(items.FindIndex(d => d.m_iId == 201));
			Assert.False(card.Find("Lock").gameObject.activeSelf);
			Assert.Equal("[" + PublicFunction.GetItemDesc(7, 201, 0) + "]", Label(card, "Item/Name"));

			card = grid.GetChild(items.FindIndex(d => d.m_iId == 202));
			Assert.True(card.Find("Lock").gameObject.activeSelf);
			Assert.False(card.Find("Item/Name").gameObject.activeSelf);
			Assert.Equal("lobby_collection_clothing", card.Find("Item/ImgBack/Img").GetComponent<UISprite>().spriteName);

			lobby.OpenCollectionPanel(2);
			Assert.Equal(CharacterManager.GetInst().m_lCitizenNamedDataList.Count, grid.childCount);
			lobby.OpenCollectionPanel(3);
			Assert.Equal(MonsterManager.GetInst().m_lMonsterDataList.Count, grid.childCount);
			Assert.True(grid.GetChild(0).Find("Lock").gameObject.activeSelf);
			Assert.False(grid.GetChild(0).Find("Item").gameObject.activeSelf);
			lobby.CloseCollectionPanel();
			Assert.False(lobby.m_pCollectionPanel.activeSelf);
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}

	// The first clear of a boss map: explore/exit gives its clear package. Another boss map is left, so no ending: back
	// in the lobby its start shows the reward check, listing the package under the boss title, and taking it shows what
	// came. A floor's preview shows its package without giving it. The last boss's clear ends the game; after it an
	// Infinity Shelter floor's first clear, which gives its package too, comes back to the lobby.
	[Fact]
	public void ClearRewardCheckListsTheMapsPackage()
	{
		GameServer server = TestServer.Login();
		try
		{
			PlayScene_Controller scene = TestServer.StartExplore(3, 3);
			// What the boss's death does.
			scene.SetClear(true);
			scene.ExitBtn();
			TestServer.StepUntil(() => Engine.ActiveScene == "LobbyScene");
			Engine.Step(1f);
			Assert.False(PlayerManager.GetInst().m_isAllClear);
			Assert.Equal(3, RewardManager.GetInst().rewardPackageId);
			Assert.Equal(2, InventoryManager.GetInst().GetItemHaveCount(192));
			RewardCheckPanel panel = Lobby().rewardCheckPanel;
			Assert.True(panel.gameObject.activeSelf);
			Assert.Equal(Text("BOSS_CLEAR_REWARD"), Label(panel, "Title"));
			Assert.Equal(2, panel.transform.Find("Scroll View/Table").childCount);
			panel.OnClick_RewardGet();
			Assert.True(Lobby().m_pRewardResultPanel.activeSelf);
			Assert.Equal(2, Lobby().m_pRewardResultPanel.GetComponent<LobbyScene_RewardResultPanel>().m_pRewardGrid.transform.childCount);

			Lobby().m_pRewardResultPanel.SetActive(false);
			panel.ShowInfinityReward(1001);
			Assert.Equal(LanguageManager.GetInst().GetText("INFINITY_REWARD", "1", string.Empty, string.Empty), Label(panel, "Title"));
			panel.OnClick_Confirm();
			Assert.False(panel.gameObject.activeSelf);
			Assert.False(Lobby().m_pRewardResultPanel.activeSelf);

			scene = TestServer.StartExplore(4, 2);
			scene.SetClear(true);
			scene.ExitBtn();
			TestServer.StepUntil(() => PlayerManager.GetInst().m_isAllClear);
			TestServer.Reset();
			TestServer.LoadLogin();
			ExploreJobTests.ClearInfinityFloor(1001);
			Assert.False(PlayerManager.GetInst().m_isAllClear);
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			server.Stop();
		}
	}
}
