using UnityEngine;

// The panel of the selected room (LobbyScene_Controller.m_pSelectRoom); PanelState follows the room's type. The cure
// room lists its mutants in m_pMutationReuseGrid.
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

	PanelState m_ePanelState;

	public void OpenPanel(PanelState state)
	{
		m_ePanelState = state;
		gameObject.SetActive(true);
		RoomManager.RoomFloorData floorData = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pSelectRoom.m_pFloorData;
		transform.Find("Name").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SHELTER_ROOM_NAME_" + floorData.m_iShelterRoomId);
		transform.Find("Level").GetComponent<UILabel>().text = "Lv." + floorData.m_iLevel;
		m_pMutationReuseGrid.gameObject.SetActive(state == PanelState.Cure);
		if (state == PanelState.Cure)
		{
			LobbyScene_MutationListContent.SetGrid(m_pMutationReuseGrid, floorData.m_dWorkSlotList.Values);
		}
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
