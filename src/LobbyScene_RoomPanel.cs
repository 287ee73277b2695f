using UnityEngine;

// The panel of the selected room (LobbyScene_Controller.m_pSelectRoom); PanelState follows the room's type. It shows the
// room's info rows and a LobbyScene_RoomSlot per slot of its level ("Slot<n>"). The cure room lists its mutants in
// m_pMutationReuseGrid.
public class LobbyScene_RoomPanel : MonoBehaviour
{
	public enum PanelState
	{
		Live,
		Create,
		Cure,
		Gate,
		Product,
	}

	public UIReuseGrid m_pMutationReuseGrid;
	public UIGrid m_pInfoGrid;
	public GameObject m_pRoomInfoContent;	// prefab

	PanelState m_ePanelState;

	public void OpenPanel(PanelState state)
	{
		m_ePanelState = state;
		gameObject.SetActive(true);
		RoomManager.RoomFloorData floorData = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pSelectRoom.m_pFloorData;
		RoomManager.RoomLevelData levelData = RoomManager.GetInst().GetRoomNowLevelData(floorData);
		transform.Find("Name").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SHELTER_ROOM_NAME_" + floorData.m_iShelterRoomId);
		transform.Find("Level").GetComponent<UILabel>().text = "Lv." + floorData.m_iLevel;

		int output = RoomManager.GetInst().GetProductionAmount(floorData);

		LobbyScene_Controller.ClearChildren(m_pInfoGrid.transform);
		if (state == PanelState.Live)
		{
			AddInfo(LobbyScene_RoomInfoContent.Type.Population, floorData.m_dWorkSlotList.Count);
		}
		AddInfo(LobbyScene_RoomInfoContent.Type.Slot, levelData.m_aSlot.Length);
		if (state == PanelState.Live || state == PanelState.Create || state == PanelState.Product)
		{
			AddInfo(LobbyScene_RoomInfoContent.Type.Happiness, levelData.m_iPlusHappiness);
		}
		if (state == PanelState.Create)
		{
			AddInfo(LobbyScene_RoomInfoContent.Type.Output, output);
		}
		if (state == PanelState.Gate)
		{
			AddInfo(LobbyScene_RoomInfoContent.Type.Hp, SceneTransManager.GetInst().GetGateHp());
		}
		m_pInfoGrid.Reposition();

		// A slot per slot of the level, with its worker or empty.
		foreach (LobbyScene_RoomSlot slot in GetComponentsInChildren<LobbyScene_RoomSlot>(true))
		{
			slot.gameObject.SetActive(false);
		}
		foreach (int slotNum in levelData.m_aSlot)
		{
			CharacterManager.CharacterOwn worker;
			floorData.m_dWorkSlotList.TryGetValue(slotNum, out worker);
			Transform slot = transform.Find("Slot" + slotNum);
			slot.gameObject.SetActive(true);
			slot.GetComponent<LobbyScene_RoomSlot>().Init(slotNum, worker, state);
		}

		transform.Find("UpgradeBtn").gameObject.SetActive(IsUpgradeAble(floorData));
		transform.Find("CollectBtn").gameObject.SetActive(state == PanelState.Create && output > 0);
		transform.Find("RepairBtn").gameObject.SetActive(state == PanelState.Gate);

		m_pMutationReuseGrid.gameObject.SetActive(state == PanelState.Cure);
		if (state == PanelState.Cure)
		{
			LobbyScene_MutationListContent.SetGrid(m_pMutationReuseGrid, floorData.m_dWorkSlotList.Values);
		}
	}

	void AddInfo(LobbyScene_RoomInfoContent.Type type, int value)
	{
		NGUITools.AddChild(m_pInfoGrid.gameObject, m_pRoomInfoContent).GetComponent<LobbyScene_RoomInfoContent>().Init(type, value);
	}

	// A floor goes up while its room has a next RoomLevel row.
	bool IsUpgradeAble(RoomManager.RoomFloorData floorData)
	{
		return RoomManager.GetInst().GetRoomLevelDataByLevel(floorData.m_iShelterRoomId, floorData.m_iLevel + 1) != null;
	}

	public void UpgradeBtn()
	{
		LobbyScene_Controller lobbyScene = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
		if (IsUpgradeAble(lobbyScene.m_pSelectRoom.m_pFloorData))
		{
			lobbyScene.m_pLobbyWebRequest.UpgradeFloor();
		}
	}

	// The gold of a round (the button shows while the room makes some), once the round is over.
	public void CollectBtn()
	{
		if (RoomManager.GetInst().IsCreateGoldTime())
			GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pLobbyWebRequest.CreateGold();
	}

	public void RepairBtn()
	{
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pLobbyWebRequest.RepairGateReq();
	}

	public void ClosePanel()
	{
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pBlackBG.SetActive(false);
		gameObject.SetActive(false);
	}

	public PanelState GetPanelState()
	{
		return m_ePanelState;
	}
}
