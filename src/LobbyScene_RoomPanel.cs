using UnityEngine;

// The panel of the selected room (LobbyScene_Controller.m_pSelectRoom); PanelState follows the room's type.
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
