using System;
using System.Collections.Generic;
using UnityEngine;
using ChemiJson;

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

	public GameObject m_pCitizenInfoPanel;
	public GameObject m_pCitizenListPanel;
	public GameObject m_pMutationListPanel;
	public GameObject m_pOccupationCitizenListPanel;
	public GameObject m_pAutoExploreCitizenListPanel;
	public GameObject m_pAutoExplorePanel;
	public GameObject m_pAutoExploreListPanel;
	public GameObject m_pItemListPanel;
	public GameObject m_pEquipItemListPanel;
	public GameObject m_pExploreReturnPanel;
	public GameObject m_pItemRecipeListPanel;
	public GameObject m_pItemRecipeGetPanel;
	public GameObject m_pWorkshopPanel;
	public GameObject m_pRoomPanel;
	public GameObject m_pUnLockRoomPanel;
	public GameObject m_pMapSelectPanel;
	public GameObject m_pMissionPanel;
	public GameObject m_pGuidePanel;
	public GameObject m_pGuideListPanel;
	public GameObject m_pRewardResultPanel;
	public GameObject m_pBanishPointPanel;
	public GameObject m_pBoxRewardInfoPanel;
	public GameObject m_pStorageListPanel;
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
	bool m_isRoomScrollLock;

	void Awake()
	{
		// Replies are handled through the request object's m_pLobbyScene.
		m_pLobbyWebRequest.m_pLobbyScene = this;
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

	public void OpenChallengeCitizenListPanel()
	{
		throw new NotImplementedException();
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
		throw new NotImplementedException();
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
		throw new NotImplementedException();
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

	public void OpenDecomposeItemList(bool isFirst, bool isRefresh)
	{
		throw new NotImplementedException();
	}

	public void OpenEquipItemListPanel(LobbyScene_EquipItemPanel.PanelState panelState)
	{
		ShowPanel<LobbyScene_EquipItemPanel>(m_pEquipItemListPanel).OpenPanel(panelState);
	}

	public void CloseEquipItemListPanel()
	{
		m_pEquipItemListPanel.GetComponent<LobbyScene_EquipItemPanel>().ClosePanel();
	}

	public void OpenItemRecipeList(bool isFirst)
	{
		throw new NotImplementedException();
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
		throw new NotImplementedException();
	}

	public void OpenWorkshopPanel()
	{
		m_pWorkshopPanel.SetActive(true);
		m_pWorkshopPanel.GetComponent<LobbyScene_WorkshopPanel>().OpenPanel(true);
	}

	public void OpenStorageListPanel()
	{
		throw new NotImplementedException();
	}

	public void CloseStorageListPanel()
	{
		HidePanel(m_pStorageListPanel);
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
		throw new NotImplementedException();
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

	public void GuideFocusOn(Transform find, bool isFront)
	{
		throw new NotImplementedException();
	}

	public void GuideFocusOff(Transform find)
	{
		throw new NotImplementedException();
	}

	public void OpenSettingPanel()
	{
		m_pBlackBG.SetActive(true);
		m_pSettingPanel.SetActive(true);
	}

	public void CloseMappingRegistPanel()
	{
		m_pMappingRegistPanel.GetComponent<LobbyScene_MappingRegistPanel>().ClosePanel();
	}

	public void ClosePromoCodeInputPanel()
	{
		m_pPromoCodeInputPanel.SetActive(false);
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

	public void OpenUnLockRoomPanel()
	{
		throw new NotImplementedException();
	}

	public void CloseUnLockRoomPanel()
	{
		HidePanel(m_pUnLockRoomPanel);
	}

	// The room of that floor-data id, null if none.
	public LobbyScene_Room GetRoomById(int floorId)
	{
		for (int i = 0; i < m_pRooms.transform.childCount; i++)
		{
			LobbyScene_Room room = m_pRooms.transform.GetChild(i).GetComponent<LobbyScene_Room>();
			if (room.m_pFloorData.m_iId == floorId)
			{
				return room;
			}
		}
		return null;
	}

	// The room on that floor number, null if none.
	public LobbyScene_Room GetRoomByNowFloor(int floor)
	{
		for (int i = 0; i < m_pRooms.transform.childCount; i++)
		{
			LobbyScene_Room room = m_pRooms.transform.GetChild(i).GetComponent<LobbyScene_Room>();
			if (room.m_pFloorData.m_iNowFloor == floor)
			{
				return room;
			}
		}
		return null;
	}

	public void AddNextRoom()
	{
		throw new NotImplementedException();
	}

	public void FloorUnlockStateCheck()
	{
		throw new NotImplementedException();
	}

	public void SetRoomScrollLock(bool isLock)
	{
		m_isRoomScrollLock = isLock;
	}

	public void CreateTimeCheck()
	{
		throw new NotImplementedException();
	}

	public void ShelterCreateGoldRoomCheck()
	{
		throw new NotImplementedException();
	}

	public void RandomCreateGold()
	{
		throw new NotImplementedException();
	}

	public void GettingGoldEffect(Vector3 position, float startAngle, float endAngle, float minDistance, float maxDistance, int getGoldIconCnt)
	{
		throw new NotImplementedException();
	}

	public void MakeLobbyRandomAdBox()
	{
		throw new NotImplementedException();
	}

	public void LobbySceneStepCheck()
	{
		throw new NotImplementedException();
	}

	//----------------------------------------------------------------------------------- citizen units
	public void CitizenSlotEntryMove()
	{
		throw new NotImplementedException();
	}

	public void CitizenSlotExitMove()
	{
		throw new NotImplementedException();
	}

	public void CitizenExitShelterMove(List<int> srls)
	{
		throw new NotImplementedException();
	}

	public void ExploreReturnMove()
	{
		throw new NotImplementedException();
	}

	public void CitizenHpCheck()
	{
		throw new NotImplementedException();
	}

	public void CitizenTouchAbleUpdate()
	{
		throw new NotImplementedException();
	}

	public void CharacterOneLevelUp(int srl)
	{
		throw new NotImplementedException();
	}

	// The selected mutation left the cure slot: its unit goes.
	public void MutationSlotDelete()
	{
		for (int i = 0; i < m_lCharacterUnitList.Count; i++)
		{
			if (m_lCharacterUnitList[i].m_pCharacterOwn.m_iId == m_pSelectCharacter.m_iId)
			{
				DestroyImmediate(m_lCharacterUnitList[i].gameObject);
				m_lCharacterUnitList.RemoveAt(i);
				break;
			}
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
