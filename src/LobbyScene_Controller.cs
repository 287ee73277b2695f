using System;
using System.Collections.Generic;
using UnityEngine;
using ChemiJson;
using DG.Tweening;

// The lobby scene's controller on "SceneController": holds the lobby's panels, the selected citizen, room and item, and opens and closes the panels.
public class LobbyScene_Controller : MonoBehaviour
{
	public LobbyScene_WebRequest m_pLobbyWebRequest;
	public LobbyScene_PvPControl m_pLobbyPvP;
	public LobbyScene_Alarm m_pLobbyAlarm;
	public LobbyScene_Elevator m_pLobbyElevator;
	public LobbyScene_FeedBackPanel m_pFeedBackPanel;

	public GameObject m_pBasicPanel;
	public GameObject m_pBlackBG;
	public GameObject m_pRooms;
	public GameObject m_pCharacterUnitRes;	// prefab
	public GameObject m_pGoldIconRes;		// prefab: a coin of the gold effect
	public GameObject m_pGuideFocusRes;		// prefab: the guide's pointer
	public GameObject m_pLobbyRandomAdBoxRes;	// prefab

	public GameObject m_pCitizenInfoPanel;
	public GameObject m_pCitizenListPanel;
	public GameObject m_pMutationListPanel;
	public GameObject m_pOccupationCitizenListPanel;
	public GameObject m_pAutoExploreCitizenListPanel;
	public GameObject m_pAutoExplorePanel;
	public GameObject m_pAutoExploreListPanel;
	public GameObject m_pOccupationPanel;
	public GameObject m_pItemListPanel;
	public GameObject m_pEquipItemListPanel;
	public GameObject m_pExploreReturnPanel;
	public GameObject m_pItemRecipeListPanel;
	public GameObject m_pItemRecipeGetPanel;
	public GameObject m_pItemRecipeListContent;	// prefab
	public GameObject m_pDecomposeItemListPanel;
	public GameObject m_pItemListContent;			// prefab
	public GameObject m_pProductItemResultPanel;
	public GameObject m_pCollectionPanel;
	public GameObject m_pCollectionContent;		// prefab
	public GameObject m_pWorkshopPanel;
	public GameObject m_pRoomPanel;
	public GameObject m_pUnLockRoomPanel;
	public GameObject m_pUnlockFloorJobContent;	// prefab
	public GameObject m_pUnlockFloorItemContent;	// prefab
	public GameObject m_pMapSelectPanel;
	public GameObject m_pMissionPanel;
	public GameObject m_pGuidePanel;
	public GameObject m_pGuideListPanel;
	public GameObject m_pRewardResultPanel;
	public GameObject m_pBanishPointPanel;
	public GameObject m_pBoxRewardInfoPanel;
	public GameObject m_pStorageListPanel;
	public GameObject m_pStorageContent;			// prefab
	public GameObject m_pDailyRewardPanel;
	public GameObject m_pTotalRankPanel;
	public GameObject m_pSettingPanel;
	public GameObject m_pNationSelectPanel;
	public GameObject m_pMappingRegistPanel;
	public GameObject m_pPromoCodeInputPanel;
	public GameObject m_pLoadingPanel;
	public GameObject m_pMarketBackPanel;
	[HideInInspector]
	public GameObject m_pMarketPanel;
	[HideInInspector]
	public GameObject m_pLobbyRandomAdBoxObj;

	public CollectionEventPanel collectionEventPanel;
	public CollectionRewardPanel collectionRewardPanel;
	public CustomizeCharacterPanel customizeCharacterPanel;
	public ChallengeItemConditionPanel challengeItemConditionPanel;
	public InfinityShelterPanel infinityShelterPanel;
	public InfinityShelterPvPPanel infinityPvPPanel;
	public InfinityClearUserPanel infinityClearUserPanel;
	public RewardCheckPanel rewardCheckPanel;
	public LobbyScene_ItemExplainPanel itemExplainPanel;

	public UIAtlas m_pItemAtlas;
	public UIAtlas m_pInvenAtlas;
	public UIAtlas m_pLobbyAtlas;

	public List<LobbyScene_CharacterUnit> m_lCharacterUnitList = new List<LobbyScene_CharacterUnit>();
	public CharacterManager.CharacterOwn m_pSelectCharacter;
	public List<CharacterManager.CharacterOwn> m_pSelectCharacterList = new List<CharacterManager.CharacterOwn>();
	public ItemManager.Item m_pSelectItem;
	[HideInInspector]
	public LobbyScene_Room m_pSelectRoom;
	[HideInInspector]
	public LobbyScene_RoomSlot m_pSelectSlot;

	public bool m_isAutoExploreReturnEndCheck;
	float m_fSecondTimer;
	const int LOBBY_AD_BOX_TERM = 3600;		// seconds from one ad box to the next
	const int LOBBY_AD_BOX_DAY_MAX = 5;		// lobby ads a day
	const int TUTORIAL_PAGE_CNT = 3;		// pages of the tutorial's page panel
	const int LIVE_EXP_TERM = 60;			// seconds from a living room worker's EXP tick to the next
	List<GameObject> m_lGuideFocusList = new List<GameObject>();

	void Awake()
	{
		// Replies are handled through the request object's m_pLobbyScene.
		m_pLobbyWebRequest.m_pLobbyScene = this;

		// The tabs' change handlers, wired in the inspector in a scene.
		LobbyScene_InventoryPanel inventoryPanel = m_pItemListPanel.GetComponent<LobbyScene_InventoryPanel>();
		string[] itemTabs = { "TotalBtn", "MaterialBtn", "SuitBtn", "MaskBtn", "BotBtn" };
		for (int i = 0; i < itemTabs.Length; i++)
		{
			Transform tab = m_pItemListPanel.transform.Find("ShowGrid/" + itemTabs[i]);
			tab.GetComponent<LobbyScene_ItemListShow>().m_eShowType = (LobbyScene_ItemListShow.ShowType)i;
			AddTab(tab, 1, inventoryPanel, "SelectToggle");
		}
		LobbyScene_MissionPanel missionPanel = m_pMissionPanel.GetComponent<LobbyScene_MissionPanel>();
		AddTab(m_pMissionPanel.transform.Find("ShowGrid/MissionBtn"), 2, missionPanel, "SelectMissionToggle");
		AddTab(m_pMissionPanel.transform.Find("ShowGrid/GuideBtn"), 2, missionPanel, "SelectGuideToggle");

		// One object each, as a scene held them: the mission grid with a row per mission; the citizen info's explore part
		// (ExploreBack) and its buff grid.
		missionPanel.m_pMissionGrid = m_pMissionPanel.transform.Find("MissionGrid").gameObject;
		for (int i = 0; i < PlayerManager.GetInst().m_pMissionList.Count; i++)
		{
			missionPanel.m_pMissionGrid.transform.GetChild(i).name = "Mission" + (i + 1);
		}
		LobbyScene_CitizenInfoPanel citizenInfoPanel = m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>();
		citizenInfoPanel.m_pExploreBack.name = "ExploreBack";
		citizenInfoPanel.m_pPrepareBuffGrid = citizenInfoPanel.m_pExploreBack.transform.Find("Grid").GetComponent<UIGrid>();
		// The sort menus' entries, one per sort type.
		foreach (LobbyScene_InventoryPanel.SortType sortType in Enum.GetValues(typeof(LobbyScene_InventoryPanel.SortType)))
		{
			inventoryPanel.m_pSortTypeList.transform.Find(sortType.ToString()).GetComponent<LobbyScene_InventorySortContent>().m_eSortType = sortType;
		}
		GameObject citizenSortList = m_pCitizenListPanel.GetComponent<LobbyScene_CitizenListPanel>().m_pSortTypeList;
		foreach (LobbyScene_CitizenListPanel.SortType sortType in Enum.GetValues(typeof(LobbyScene_CitizenListPanel.SortType)))
		{
			citizenSortList.transform.Find(sortType.ToString()).GetComponent<LobbyScene_CitizenListSortContent>().m_eSortType = sortType;
		}
		// The workshop's result screen shows only after an upgrade.
		m_pWorkshopPanel.GetComponent<LobbyScene_WorkshopPanel>().m_pUpgradeResult.gameObject.SetActive(false);
	}

	void AddTab(Transform tab, int group, MonoBehaviour panel, string method)
	{
		UIToggle toggle = tab.GetComponent<UIToggle>();
		toggle.group = group;
		toggle.onChange.Add(new EventDelegate(panel, method));
	}

	// The lobby's start: the floors, a unit per citizen in the shelter, the top bar and the badges, then the start-up steps
	// (pending purchases first: their reply goes on with the steps).
	void Start()
	{
		// What the scene shows from the start.
		m_pBasicPanel.SetActive(true);
		m_pRooms.SetActive(true);
		m_pLobbyAlarm.gameObject.SetActive(true);
		m_pLobbyElevator.gameObject.SetActive(true);
		AddNextRoom();
		foreach (CharacterManager.CharacterOwn characterOwn in PlayerManager.GetInst().m_lCharacterList)
		{
			if (!MapManager.GetInst().IsAutoExploreCharacter(characterOwn.m_iId))
			{
				GameObject characterUnit = Instantiate(m_pCharacterUnitRes) as GameObject;
				characterUnit.GetComponent<LobbyScene_CharacterUnit>().Init(characterOwn, this);
				characterUnit.GetComponent<LobbyScene_CharacterUnit>().SetStartState();
				m_lCharacterUnitList.Add(characterUnit.GetComponent<LobbyScene_CharacterUnit>());
			}
		}
		SetGoodsUI();
		SetCitizenCount();
		m_pLobbyAlarm.WaitCitizenCheck();
		m_pLobbyAlarm.WaitMutationCheck();
		m_pLobbyAlarm.ExploreWaitCharacterCheck();
		m_pLobbyAlarm.AutoExploreCheck();
		m_pLobbyAlarm.CompleteCureCheck();
		m_pLobbyAlarm.CompleteMissionCheck();
		m_pLobbyAlarm.NextMapUnlockCheck();
		FloorUnlockStateCheck();
		CitizenTouchAbleUpdate();
		CreateTimeCheck();

		// Back from an explore (explore/exit): what the explorer brought home.
		if (PlayerManager.GetInst().m_isEndExplore)
		{
			PlayerManager.GetInst().m_isEndExplore = false;
			m_pSelectCharacter = PlayerManager.GetInst().m_pSelectCharacter;
			OpenExploreFindListPanel(true, LobbyScene_ExploreReturnPanel.Type.Normal, LobbyScene_ExploreReturnPanel.PanelState.DirectSelect);
			// A first clear's package.
			if (RewardManager.GetInst().rewardPackageId != -1)
			{
				rewardCheckPanel.ShowClearReward();
			}
		}

		if (InAppManager.Instance.m_lBuyProductData.Count != 0)
		{
			m_pLobbyWebRequest.RemainInAppProductGet();
		}
		else
		{
			LobbySceneStepCheck();
		}
	}

	// The lobby's per-second check; the top bar follows the goods (a sale's or a fuel's reply leaves it as it was).
	void Update()
	{
		m_fSecondTimer += Time.deltaTime;
		if (m_fSecondTimer >= 1f)
		{
			m_fSecondTimer = 0f;
			SetGoodsUI();
			LobbyRandomAdBoxCheck();
			LiveExpCheck();
			CreateTimeCheck();
		}
	}

	// The automatic EXP request of each living room worker, LIVE_EXP_TERM after its last (its task start).
	void LiveExpCheck()
	{
		foreach (RoomManager.RoomFloorData floorData in RoomManager.GetInst().m_lRoomFloorData)
		{
			if (floorData.m_isLock || RoomManager.GetInst().GetRoomData(floorData.m_iShelterRoomId).m_iType != 1)
			{
				continue;
			}
			foreach (CharacterManager.CharacterOwn worker in floorData.m_dWorkSlotList.Values)
			{
				if (SubUtill.GetServerTime() - worker.m_iSlotStartTime >= LIVE_EXP_TERM)
				{
					m_pLobbyWebRequest.UpdateExp(worker.m_iId);
				}
			}
		}
	}

	LobbyScene_CharacterUnit GetCharacterUnit(int srl)
	{
		return m_lCharacterUnitList.Find(unit => unit.m_pCharacterOwn.m_iId == srl);
	}

	// Shows the black backdrop and the panel, and gives the panel's script.
	T ShowPanel<T>(GameObject panel) where T : Component
	{
		m_pBlackBG.SetActive(true);
		panel.SetActive(true);
		return panel.GetComponent<T>();
	}

	void HidePanel(GameObject panel)
	{
		m_pBlackBG.SetActive(false);
		panel.SetActive(false);
	}

	//----------------------------------------------------------------------------------- popups
	public void OpenOkPanel(string str, UI_Ok.State state, bool isTop = false)
	{
		m_pFeedBackPanel.transform.Find("OkBack").GetComponent<UI_Ok>().OpenPanel(str, state, isTop);
	}

	public void OpenOkCancelPanel(string typeText, UI_OkCancel.State state, bool isTop = false, JsonObjectCollection iDatas = null)
	{
		m_pFeedBackPanel.transform.Find("OkCancelBack").GetComponent<UI_OkCancel>().OpenPanel(typeText, state, isTop, iDatas);
	}

	public void OpenLoadingPanel(string str)
	{
		m_pLoadingPanel.SetActive(true);
		m_pLoadingPanel.transform.Find("Label").GetComponent<UILabel>().text = str;
	}

	public void CloseLoadingPanel()
	{
		m_pLoadingPanel.SetActive(false);
	}

	//----------------------------------------------------------------------------------- citizens
	public void OpenCitizenInfoPanel(LobbyScene_CitizenInfoPanel.PanelState panelState)
	{
		ShowPanel<LobbyScene_CitizenInfoPanel>(m_pCitizenInfoPanel).OpenPanel(panelState);
	}

	public void CloseCitizenInfoPanel()
	{
		m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>().ClosePanel();
	}

	public void OpenCitizenListPanel(LobbyScene_CitizenListPanel.PanelState panelState, bool isFirst)
	{
		ShowPanel<LobbyScene_CitizenListPanel>(m_pCitizenListPanel).OpenPanel(panelState, isFirst);
	}

	public void CloseCitizenListPanel()
	{
		m_pCitizenListPanel.GetComponent<LobbyScene_CitizenListPanel>().ClosePanel();
	}

	// A challenge map's explorer is picked from the explore list.
	public void OpenChallengeCitizenListPanel()
	{
		OpenCitizenListPanel(LobbyScene_CitizenListPanel.PanelState.ExploreStart, false);
	}

	public void OpenMutationListPanel(LobbyScene_MutationListPanel.PanelState panelState, bool isFirst)
	{
		ShowPanel<LobbyScene_MutationListPanel>(m_pMutationListPanel).OpenPanel(panelState, isFirst);
	}

	public void CloseMutationListPanel()
	{
		m_pMutationListPanel.GetComponent<LobbyScene_MutationListPanel>().ClosePanel();
	}

	public void OpenOccuatpionCitizenListPanel(LobbyScene_OccuaptionCitizenPanel.PanelState panelState)
	{
		ShowPanel<LobbyScene_OccuaptionCitizenPanel>(m_pOccupationCitizenListPanel).OpenPanel(panelState);
	}

	public void OpenOccupationPanel()
	{
		ShowPanel<Transform>(m_pOccupationPanel);
	}

	public void OpenBanishPointPanel(LobbyScene_BanishPointPanel.PanelState panelState)
	{
		ShowPanel<LobbyScene_BanishPointPanel>(m_pBanishPointPanel).OpenPanel(panelState);
	}

	public void OnClick_CharacterCustomizePopup(LobbyScene_CitizenInfoPanel.PanelState panelState)
	{
		customizeCharacterPanel.Show(panelState, CustomizeCharacterPanel.Type.Hair);
	}

	//----------------------------------------------------------------------------------- explore
	public void OpenMapSelectPanel()
	{
		ShowPanel<LobbyScene_MapSelectPanel>(m_pMapSelectPanel).OpenPanel();
	}

	public void CloseMapSelectPanel()
	{
		m_pMapSelectPanel.GetComponent<LobbyScene_MapSelectPanel>().ClosePanel();
	}

	public void OpenExploreFindListPanel(bool isTopUp, LobbyScene_ExploreReturnPanel.Type type, LobbyScene_ExploreReturnPanel.PanelState panelState)
	{
		ShowPanel<LobbyScene_ExploreReturnPanel>(m_pExploreReturnPanel).OpenPanel(isTopUp, type, panelState);
	}

	public void CloseExploreFindListPanel()
	{
		m_pExploreReturnPanel.GetComponent<LobbyScene_ExploreReturnPanel>().ClosePanel();
	}

	public void OpenAutoExplorePanel(LobbyScene_AutoExploreInfoPanel.PanelState panelState, int themaId)
	{
		ShowPanel<LobbyScene_AutoExploreInfoPanel>(m_pAutoExplorePanel).OpenPanel(panelState, themaId);
	}

	public void OpenAutoExploreCitizenListPanel(LobbyScene_AutoExploreCitizenListPanel.PanelState panelState, bool isFirst)
	{
		ShowPanel<LobbyScene_AutoExploreCitizenListPanel>(m_pAutoExploreCitizenListPanel).OpenPanel(panelState, isFirst);
	}

	public void OpenAutoExploreListPanel()
	{
		ShowPanel<Transform>(m_pAutoExploreListPanel);
	}

	public void CloseAutoExploreListPanel()
	{
		HidePanel(m_pAutoExploreListPanel);
	}

	//----------------------------------------------------------------------------------- items
	public void OpenItemListPanel(bool isFirst, LobbyScene_InventoryPanel.Type type, LobbyScene_InventoryPanel.PanelState panelState)
	{
		ShowPanel<LobbyScene_InventoryPanel>(m_pItemListPanel).OpenPanel(isFirst, type, panelState);
	}

	// What the last decompose gave.
	public void OpenDecomposeItemList(bool isFirst, bool isRefresh)
	{
		UITable table = ShowPanel<Transform>(m_pDecomposeItemListPanel).Find("Table").GetComponent<UITable>();
		ClearChildren(table.transform);
		foreach (ItemManager.Item item in InventoryManager.GetInst().m_lDecomposeItemList)
		{
			NGUITools.AddChild(table.gameObject, m_pItemListContent).GetComponent<LobbyScene_ItemListContent>().Init(item, LobbyScene_ItemListContent.State.Decompose);
		}
		table.Reposition();
	}

	public void CloseDecomposeItemList()
	{
		CloseResultPanel(m_pDecomposeItemListPanel);
	}

	// A result closes over the inventory it changed, which then shows the change.
	void CloseResultPanel(GameObject panel)
	{
		panel.SetActive(false);
		if (m_pItemListPanel.activeSelf)
		{
			m_pItemListPanel.GetComponent<LobbyScene_InventoryPanel>().UpdatePanel(false);
		}
		else
		{
			m_pBlackBG.SetActive(false);
		}
	}

	// Destroys a grid's rows at once, before it is filled again.
	public static void ClearChildren(Transform parent)
	{
		for (int i = 0, iMax = parent.childCount; i < iMax; i++)
		{
			DestroyImmediate(parent.GetChild(0).gameObject);
		}
	}

	public void OpenEquipItemListPanel(LobbyScene_EquipItemPanel.PanelState panelState)
	{
		ShowPanel<LobbyScene_EquipItemPanel>(m_pEquipItemListPanel).OpenPanel(panelState);
	}

	public void CloseEquipItemListPanel()
	{
		m_pEquipItemListPanel.GetComponent<LobbyScene_EquipItemPanel>().ClosePanel();
	}

	// The recipes found so far, to make in the selected production room.
	public void OpenItemRecipeList(bool isFirst)
	{
		UIGrid grid = ShowPanel<Transform>(m_pItemRecipeListPanel).Find("Grid").GetComponent<UIGrid>();
		ClearChildren(grid.transform);
		foreach (ItemManager.ItemRecipeData recipe in ItemManager.GetInst().m_lItemRecipeDataList)
		{
			if (!recipe.m_isLock)
			{
				NGUITools.AddChild(grid.gameObject, m_pItemRecipeListContent).GetComponent<LobbyScene_ItemRecipeListContent>().Init(recipe, true);
			}
		}
		grid.Reposition();
	}

	public void CloseItemRecipeListPanel()
	{
		HidePanel(m_pItemRecipeListPanel);
	}

	public void OpenItemRecipeGetPanel()
	{
		ShowPanel<LobbyScene_ItemRecipeGetPanel>(m_pItemRecipeGetPanel).OpenPanel();
	}

	public void OpenProductItemResultPanel(int itemId)
	{
		Transform panel = ShowPanel<Transform>(m_pProductItemResultPanel);
		panel.Find("Name").GetComponent<UILabel>().text = ItemManager.GetInst().GetItemName(itemId);
		PublicFunction.IconSetting((int)RewardManager.Type.Item, itemId, 0, panel.Find("ItemImg").GetComponent<UISprite>(), panel.Find("ItemImg/Img").GetComponent<UISprite>());
	}

	public void CloseProductItemResultPanel()
	{
		CloseResultPanel(m_pProductItemResultPanel);
	}

	public void OpenWorkshopPanel()
	{
		m_pWorkshopPanel.SetActive(true);
		m_pWorkshopPanel.GetComponent<LobbyScene_WorkshopPanel>().OpenPanel(true);
	}

	public void OpenStorageListPanel()
	{
		UIGrid grid = ShowPanel<Transform>(m_pStorageListPanel).Find("Grid").GetComponent<UIGrid>();
		ClearChildren(grid.transform);
		foreach (StorageManager.StorageData storageData in StorageManager.GetInst().m_lStorageDataList)
		{
			NGUITools.AddChild(grid.gameObject, m_pStorageContent).GetComponent<LobbyScene_StorageContent>().Init(storageData);
		}
		grid.Reposition();
	}

	public void CloseStorageListPanel()
	{
		HidePanel(m_pStorageListPanel);
	}

	// The mailbox's close button: the posts deleted in it go to the server, whose reply closes it.
	public void StorageListCloseBtn()
	{
		if (StorageManager.GetInst().m_lDeleteStorageIdList.Count == 0)
		{
			CloseStorageListPanel();
			return;
		}
		List<int> srls = new List<int>(StorageManager.GetInst().m_lDeleteStorageIdList);
		StorageManager.GetInst().m_lDeleteStorageIdList.Clear();
		m_pLobbyWebRequest.StorageDelete(srls);
	}

	// The collection book of one kind (1 items, 2 named citizens, 3 monsters): a card per row of its table.
	public void OpenCollectionPanel(int type)
	{
		UIGrid grid = ShowPanel<Transform>(m_pCollectionPanel).Find("Grid").GetComponent<UIGrid>();
		ClearChildren(grid.transform);
		List<int> ids = type == 1 ? ItemManager.GetInst().m_lItemDataList.ConvertAll(data => data.m_iId)
			: type == 2 ? CharacterManager.GetInst().m_lCitizenNamedDataList.ConvertAll(data => data.m_iId)
			: MonsterManager.GetInst().m_lMonsterDataList.ConvertAll(data => data.m_iId);
		foreach (int id in ids)
		{
			NGUITools.AddChild(grid.gameObject, m_pCollectionContent).GetComponent<LobbyScene_CollectionContent>().Init(type, id);
		}
		grid.Reposition();
	}

	public void CloseCollectionPanel()
	{
		HidePanel(m_pCollectionPanel);
	}

	//----------------------------------------------------------------------------------- market, rewards, missions
	public void OpenMarketPanel(LobbyScene_MarketPanel.PanelTap panelTap, LobbyScene_MarketPanel.PanelState panelState)
	{
		// The market panel destroys itself on close, so a new one is made from its prefab.
		if (m_pMarketPanel == null)
		{
			m_pMarketPanel = NGUITools.AddChild(m_pMarketBackPanel, ResourcesManager.GetInst().GetUIResources("MarketPanel") as GameObject);
		}
		m_pMarketBackPanel.transform.Find("BlackBack").gameObject.SetActive(true);
		m_pMarketPanel.GetComponent<LobbyScene_MarketPanel>().OpenPanel(panelTap, panelState);
	}

	public void CloseMarketPanel()
	{
		m_pMarketPanel.GetComponent<LobbyScene_MarketPanel>().ClosePanel();
	}

	public void OpenRewardResultPanel(LobbyScene_RewardResultPanel.PanelState panelState, LobbyScene_RewardResultPanel.BoxType boxType = LobbyScene_RewardResultPanel.BoxType.Default)
	{
		ShowPanel<LobbyScene_RewardResultPanel>(m_pRewardResultPanel).OpenPanel(panelState, boxType);
	}

	// Today's reward was given at log-in: a card per day, today's checked as the panel opens.
	public void OpenDailyRewardPanel()
	{
		Transform panel = ShowPanel<Transform>(m_pDailyRewardPanel);
		foreach (RewardManager.DailyRewardData data in RewardManager.GetInst().m_lDailyRewardDataList)
		{
			panel.Find("Day" + data.m_iDay).GetComponent<LobbyScene_DailyRewardContent>().Init(data, data.m_iDay == PlayerManager.GetInst().m_iLastDailyRewardDay);
		}
	}

	public void CloseDailyRewardPanel()
	{
		HidePanel(m_pDailyRewardPanel);
	}

	public void OpenMissionPanel(bool isMission)
	{
		ShowPanel<LobbyScene_MissionPanel>(m_pMissionPanel).OpenPanel(isMission);
	}

	public void CloseMissionPanel()
	{
		m_pMissionPanel.GetComponent<LobbyScene_MissionPanel>().ClosePanel();
	}

	public void ShowLeaderBoardRank(string rankType)
	{
		ShowPanel<LobbyScene_TotalRankPanel>(m_pTotalRankPanel).OpenPanel(rankType);
	}

	//----------------------------------------------------------------------------------- guide, settings
	public void OpenGuidePanel(GuideManager.GuideData getGuideData, LobbyScene_GuidePanel.PanelState panelState)
	{
		ShowPanel<LobbyScene_GuidePanel>(m_pGuidePanel).OpenPanel(getGuideData, panelState);
	}

	public void OpenGuideListPanel(LobbyScene_GuideListPanel.PanelState panelState)
	{
		ShowPanel<LobbyScene_GuideListPanel>(m_pGuideListPanel).OpenPanel(panelState);
	}

	// The guide's pointer on what to touch next; isFront puts it before the target.
	public void GuideFocusOn(Transform find, bool isFront)
	{
		GuideFocusOff(find);
		GameObject focus = Instantiate(m_pGuideFocusRes, find) as GameObject;
		focus.name = "GuideFocus";
		focus.transform.localPosition = new Vector3(0f, 0f, isFront ? -1f : 1f);
		m_lGuideFocusList.Add(focus);
	}

	public void GuideFocusOff(Transform find)
	{
		for (int i = m_lGuideFocusList.Count - 1; i >= 0; i--)
		{
			if (m_lGuideFocusList[i] == null || m_lGuideFocusList[i].transform.parent == find)
			{
				Destroy(m_lGuideFocusList[i]);
				m_lGuideFocusList.RemoveAt(i);
			}
		}
	}

	public void OpenSettingPanel()
	{
		ShowPanel<Transform>(m_pSettingPanel);
	}

	public void CloseMappingRegistPanel()
	{
		m_pMappingRegistPanel.GetComponent<LobbyScene_MappingRegistPanel>().ClosePanel();
	}

	public void OpenPromoCodeInputPanel()
	{
		m_pPromoCodeInputPanel.SetActive(true);
	}

	public void PromoCodeOkBtn()
	{
		m_pLobbyWebRequest.PromoWithChemi(m_pPromoCodeInputPanel.transform.Find("Input").GetComponent<UIInput>().value);
	}

	public void ClosePromoCodeInputPanel()
	{
		m_pPromoCodeInputPanel.SetActive(false);
	}

	// The Google entry: the signed-in player's Google id is looked up (user/getNameByChannel) to link it; else sign-in first.
	public void GoogleMappingBtn()
	{
		if (Social.localUser.authenticated)
		{
			m_pLobbyWebRequest.GetUser(1, Social.localUser.id);
		}
		else
		{
			Social.localUser.Authenticate(isSuccess =>
			{
				if (isSuccess)
				{
					m_pLobbyWebRequest.GetUser(1, Social.localUser.id);
				}
			});
		}
	}

	// The tutorial's pages, from their prefab; after the last page the panel goes and the tutorial moves on.
	public void OpenTutorialPagePanel()
	{
		GameObject panel = NGUITools.AddChild(gameObject, ResourcesManager.GetInst().GetUIResources("Tutorial_PagePanel") as GameObject);
		Tutorial_PagePanel pagePanel = panel.GetComponent<Tutorial_PagePanel>();
		for (int i = 1; i <= TUTORIAL_PAGE_CNT; i++)
		{
			pagePanel.m_lTutorialPageList.Add(panel.transform.Find("Page" + i).gameObject);
		}
		pagePanel.OpenPanel();
	}

	// The tutorial's skip: its pages go and the server is told (user/updateTutorialProcType), whose reply ends it.
	public void TutorialSkipBtn()
	{
		Transform pagePanel = transform.Find("Tutorial_PagePanel(Clone)");
		if (pagePanel != null)
		{
			Destroy(pagePanel.gameObject);
		}
		m_pLobbyWebRequest.ClearTutorial(true, true);
	}

	//----------------------------------------------------------------------------------- rooms
	public void OpenRoomPanel(LobbyScene_RoomPanel.PanelState panelState)
	{
		ShowPanel<LobbyScene_RoomPanel>(m_pRoomPanel).OpenPanel(panelState);
	}

	public void CloseRoomPanel()
	{
		m_pRoomPanel.GetComponent<LobbyScene_RoomPanel>().ClosePanel();
	}

	// The next floor to open: its price and conditions.
	public void OpenUnLockRoomPanel()
	{
		m_pSelectRoom = GetRoomByNowFloor(RoomManager.GetInst().GetLastOpenFloor() + 1);
		Transform panel = ShowPanel<Transform>(m_pUnLockRoomPanel);
		panel.Find("Gold").GetComponent<UILabel>().text = m_pSelectRoom.m_pFloorData.m_iUnlockGold.ToString();
		UIGrid grid = panel.Find("Grid").GetComponent<UIGrid>();
		ClearChildren(grid.transform);
		foreach (int conditionId in m_pSelectRoom.m_pFloorData.m_aUnlockConditionId)
		{
			RoomManager.FloorUnlockCondition condition = RoomManager.GetInst().GetFloorUnlockCondition(conditionId);
			if (condition.m_iType == 1)
			{
				NGUITools.AddChild(grid.gameObject, m_pUnlockFloorJobContent).GetComponent<LobbyScene_UnlockFloorJobContent>().Init(condition);
			}
			else
			{
				NGUITools.AddChild(grid.gameObject, m_pUnlockFloorItemContent).GetComponent<LobbyScene_UnlockFloorItemContent>().Init(condition.m_iRefId, condition.m_iRef);
			}
		}
		grid.Reposition();
	}

	// Sent only while the floor's price and conditions are met.
	public void UnLockRoomOkBtn()
	{
		if (IsFloorUnlockAble(m_pSelectRoom.m_pFloorData))
		{
			m_pLobbyWebRequest.UnlockFloor(m_pSelectRoom.m_pFloorData.m_iId);
		}
	}

	public void CloseUnLockRoomPanel()
	{
		HidePanel(m_pUnLockRoomPanel);
	}

	// The first room that matches, null if none.
	LobbyScene_Room FindRoom(Predicate<LobbyScene_Room> match)
	{
		for (int i = 0; i < m_pRooms.transform.childCount; i++)
		{
			LobbyScene_Room room = m_pRooms.transform.GetChild(i).GetComponent<LobbyScene_Room>();
			if (match(room))
			{
				return room;
			}
		}
		return null;
	}

	// The room of that floor-data id.
	public LobbyScene_Room GetRoomById(int floorId)
	{
		return FindRoom(room => room.m_pFloorData.m_iId == floorId);
	}

	// The room on that floor number.
	public LobbyScene_Room GetRoomByNowFloor(int floor)
	{
		return FindRoom(room => room.m_pFloorData.m_iNowFloor == floor);
	}

	// Makes the room of each floor that has none yet (every floor, at the start).
	public void AddNextRoom()
	{
		foreach (RoomManager.RoomFloorData floorData in RoomManager.GetInst().m_lRoomFloorData)
		{
			if (GetRoomById(floorData.m_iId) == null)
			{
				GameObject room = Instantiate(ResourcesManager.GetInst().GetShelterRoomResources("ShelterRoom_" + floorData.m_iShelterRoomId), m_pRooms.transform) as GameObject;
				room.name = "Floor" + floorData.m_iNowFloor;
				room.GetComponent<LobbyScene_Room>().Init(floorData);
			}
		}
	}

	// The next floor to open pulses while the player has what it asks.
	public void FloorUnlockStateCheck()
	{
		int nextFloor = RoomManager.GetInst().GetLastOpenFloor() + 1;
		for (int i = 0; i < m_pRooms.transform.childCount; i++)
		{
			LobbyScene_Room room = m_pRooms.transform.GetChild(i).GetComponent<LobbyScene_Room>();
			room.SetUnlockCondition(false);
			if (room.m_pFloorData.m_isLock && room.m_pFloorData.m_iNowFloor == nextFloor && IsFloorUnlockAble(room.m_pFloorData))
			{
				room.SetUnlockCondition(true);
			}
		}
	}

	// The price, and each condition: citizens of a job (type 1) or items held (type 2).
	bool IsFloorUnlockAble(RoomManager.RoomFloorData floorData)
	{
		if (PlayerManager.GetInst().GetGold() < floorData.m_iUnlockGold)
		{
			return false;
		}
		foreach (int conditionId in floorData.m_aUnlockConditionId)
		{
			RoomManager.FloorUnlockCondition condition = RoomManager.GetInst().GetFloorUnlockCondition(conditionId);
			int have = condition.m_iType == 1
				? PlayerManager.GetInst().m_lCharacterList.FindAll(c => c.m_pData.m_iGrade == 2 && c.m_pData.m_iJobId == condition.m_iRefId).Count
				: InventoryManager.GetInst().GetItemHaveCount(condition.m_iRefId);
			if (have < condition.m_iRef)
			{
				return false;
			}
		}
		return true;
	}

	// The floors are not dragged here (no scroll input), so there is nothing to lock.
	public void SetRoomScrollLock(bool isLock)
	{
	}

	// Production runs from the server's last production time (lastProductTs); after a change of workers, and each second,
	// the badge follows.
	public void CreateTimeCheck()
	{
		m_pLobbyAlarm.CompleteCreateCheck();
	}

	// After a production: gold pours out of each production room at work, and the top bar follows.
	public void ShelterCreateGoldRoomCheck()
	{
		for (int i = 0; i < m_pRooms.transform.childCount; i++)
		{
			LobbyScene_Room room = m_pRooms.transform.GetChild(i).GetComponent<LobbyScene_Room>();
			if (!room.m_pFloorData.m_isLock && RoomManager.GetInst().GetRoomData(room.m_pFloorData.m_iShelterRoomId).m_iType == 2 && room.m_pFloorData.m_dWorkSlotList.Count != 0)
			{
				GettingGoldEffect(room.transform.position, 0f, 360f, 50f, 80f, RoomManager.GetInst().GetGoldIconCnt(RoomManager.GetInst().GetTotalProductionAmount()));
			}
		}
		SetGoodsUI();
	}

	// The random event's gold, from the selected citizen.
	public void RandomCreateGold()
	{
		LobbyScene_CharacterUnit unit = GetCharacterUnit(m_pSelectCharacter.m_iId);
		if (unit != null)
		{
			GettingGoldEffect(unit.transform.position, 0f, 360f, 50f, 80f, RoomManager.GetInst().GetGoldIconCnt(PlayerManager.GetInst().m_iRandomEventGold));
		}
		SetGoodsUI();
	}

	// Coins burst from position at angles between start and end, as far as min to max, then fly to the gold of the top bar.
	public void GettingGoldEffect(Vector3 position, float startAngle, float endAngle, float minDistance, float maxDistance, int getGoldIconCnt)
	{
		Vector3 goldPos = m_pBasicPanel.transform.Find("Goods/GoldLabel").position;
		for (int i = 0; i < getGoldIconCnt; i++)
		{
			GameObject icon = Instantiate(m_pGoldIconRes, m_pBasicPanel.transform) as GameObject;
			icon.name = "GoldIcon";
			icon.transform.position = position;
			float angle = UnityEngine.Random.Range(startAngle, endAngle) * (float)Math.PI / 180f;
			float distance = UnityEngine.Random.Range(minDistance, maxDistance);
			Sequence seq = DOTween.Sequence();
			seq.Append(icon.transform.DOMove(position + new Vector3((float)Math.Cos(angle), (float)Math.Sin(angle), 0f) * distance, 0.3f));
			seq.Append(icon.transform.DOMove(goldPos, 0.5f));
			seq.AppendCallback(() => Destroy(icon));
			seq.Play();
		}
	}

	// The ad box, on a random open floor.
	public void MakeLobbyRandomAdBox()
	{
		if (m_pLobbyRandomAdBoxObj == null)
		{
			m_pLobbyRandomAdBoxObj = Instantiate(m_pLobbyRandomAdBoxRes, GetRoomByNowFloor(RoomManager.GetInst().GetRandomFloor()).transform) as GameObject;
		}
	}

	// The ad box comes LOBBY_AD_BOX_TERM after it last came while today's lobby ads last: the server keeps when
	// (lobby/refreshRandomAdTs), its reply makes the box, and m_isLobbyRandomAdBox brings it back at the next start until
	// its reward destroys it.
	void LobbyRandomAdBoxCheck()
	{
		PlayerManager player = PlayerManager.GetInst();
		if (!ReferenceEquals(m_pLobbyRandomAdBoxObj, null) && m_pLobbyRandomAdBoxObj == null)
		{
			m_pLobbyRandomAdBoxObj = null;
			player.m_isLobbyRandomAdBox = false;
		}
		if (!player.m_isLobbyRandomAdBox && player.m_iTodayLobbyAdCnt < LOBBY_AD_BOX_DAY_MAX && SubUtill.GetServerTime() - player.m_iLastLobbyRandomAdBoxTs >= LOBBY_AD_BOX_TERM)
		{
			player.m_isLobbyRandomAdBox = true;
			m_pLobbyWebRequest.LobbyRandomAdReNew();
		}
	}

	// The ad box touched: what its ad gives.
	public void OpenBoxRewardInfoPanel()
	{
		m_pBoxRewardInfoPanel.GetComponent<LobbyScene_BoxRewardInfoPanel>().OpenPanel();
	}

	// The lobby's start-up steps. Random events come once a login: a citizen at work in a production room finds one
	// by its luck. Then the day's reward if the log-in gave it, and the tutorial while it runs.
	public void LobbySceneStepCheck()
	{
		if (PlayerManager.GetInst().m_isLobbySceneRandomEventCheck)
		{
			PlayerManager.GetInst().m_isLobbySceneRandomEventCheck = false;
			foreach (LobbyScene_CharacterUnit unit in m_lCharacterUnitList)
			{
				RoomManager.RoomFloorData floorData = RoomManager.GetInst().GetIsCharacterFloorData(unit.m_pCharacterOwn.m_iId);
				if (floorData != null && RoomManager.GetInst().GetRoomData(floorData.m_iShelterRoomId).m_iType == 2
					&& UnityEngine.Random.Range(0, 100) < CharacterManager.GetInst().GetLuckData(unit.m_pCharacterOwn.m_pData.m_iLuck).m_iRandomEventRate)
				{
					unit.m_isRandomEvent = true;
					unit.m_pRandomEventIcon.SetActive(true);
				}
			}
			CitizenTouchAbleUpdate();
		}
		if (PlayerManager.GetInst().m_isLobbyRandomAdBox)
		{
			MakeLobbyRandomAdBox();
		}
		if (PlayerManager.GetInst().m_isGetDailyReward)
		{
			PlayerManager.GetInst().m_isGetDailyReward = false;
			OpenDailyRewardPanel();
		}
		if (TutorialManager.Instance.isEnable)
		{
			OpenTutorialPagePanel();
		}
	}

	//----------------------------------------------------------------------------------- citizen units
	// The selected citizen goes into its slot.
	public void CitizenSlotEntryMove()
	{
		GetCharacterUnit(m_pSelectCharacter.m_iId).SetStartState();
	}

	// The selected citizen leaves its slot and walks off.
	public void CitizenSlotExitMove()
	{
		GetCharacterUnit(m_pSelectCharacter.m_iId).ExitSlot();
	}

	// Banished citizens leave the shelter.
	public void CitizenExitShelterMove(List<int> srls)
	{
		foreach (int srl in srls)
		{
			LobbyScene_CharacterUnit unit = GetCharacterUnit(srl);
			if (unit != null)
			{
				m_pLobbyElevator.LeaveElevator(unit);
				m_lCharacterUnitList.Remove(unit);
				Destroy(unit.gameObject);
			}
		}
	}

	// The selected explorer has reported and walks the shelter again.
	public void ExploreReturnMove()
	{
		// Reported: the explorer no longer waits to report and may explore again.
		m_pSelectCharacter.m_iExploreWaitType = 0;
		GetCharacterUnit(m_pSelectCharacter.m_iId).SetStartState();
	}

	// The guide's next step: a hurt explorer back home is shown the living room to rest in.
	public void CitizenHpCheck()
	{
		if (PlayerPrefs.GetInt("HpCure", 0) != 0 || PlayerPrefs.GetInt("GuideStep", 1) != 3 || m_pSelectCharacter.m_iHp >= CharacterManager.GetInst().GetMaxHp(m_pSelectCharacter))
		{
			return;
		}
		LobbyScene_Room livingRoom = FindRoom(room => RoomManager.GetInst().GetRoomData(room.m_pFloorData.m_iShelterRoomId).m_iType == 1);
		if (livingRoom != null)
		{
			GuideFocusOn(livingRoom.transform, false);
		}
	}

	// A citizen takes touches while it walks, or while its random event waits.
	public void CitizenTouchAbleUpdate()
	{
		foreach (LobbyScene_CharacterUnit unit in m_lCharacterUnitList)
		{
			unit.m_isTouchAble = unit.GetUnitState() == LobbyScene_CharacterUnit.CharacterMoveState.Normal || unit.m_isRandomEvent;
		}
	}

	// A citizen's exp went up: its unit follows, and its open info too.
	public void CharacterOneLevelUp(int srl)
	{
		LobbyScene_CharacterUnit unit = GetCharacterUnit(srl);
		if (unit != null)
		{
			unit.UpdateState();
		}
		if (m_pCitizenInfoPanel.activeSelf && m_pSelectCharacter != null && m_pSelectCharacter.m_iId == srl)
		{
			OpenCitizenInfoPanel(m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>().GetPanelState());
		}
	}

	// The selected mutation left the cure slot: its unit goes.
	public void MutationSlotDelete()
	{
		LobbyScene_CharacterUnit unit = GetCharacterUnit(m_pSelectCharacter.m_iId);
		if (unit != null)
		{
			m_lCharacterUnitList.Remove(unit);
			DestroyImmediate(unit.gameObject);
		}
	}

	//----------------------------------------------------------------------------------- top bar
	public void SetGoodsUI()
	{
		m_pBasicPanel.transform.Find("Goods/GoldLabel").GetComponent<UILabel>().text = PlayerManager.GetInst().GetGold().ToString();
		m_pBasicPanel.transform.Find("Goods/RubyLabel").GetComponent<UILabel>().text = PlayerManager.GetInst().GetRuby().ToString();
		m_pBasicPanel.transform.Find("Goods/FuelLabel").GetComponent<UILabel>().text = PlayerManager.GetInst().GetFuel().ToString();
	}

	public void SetCitizenCount()
	{
		m_pBasicPanel.transform.Find("CitizenCount").GetComponent<UILabel>().text = PlayerManager.GetInst().GetCitizenCount().ToString();
	}
}
