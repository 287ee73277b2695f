/*
 * Opening the popup stores its title, message, sprite and State; OK then closes it and opens the
 * lobby panel that State maps to, while Cancel only closes it. OkBtn acts on the State saved by
 * the last OpenPanel call.
 */
using UnityEngine;

// The OK/Cancel popup with a title, a message and a picture; State says where OK leads to make room or get what is lacking.
public class UI_ImgOkCanel : MonoBehaviour
{
	public enum State
	{
		LackFuel,
		LackInventory,
		LackMutationList,
	}

	public State m_eState;

	public void OpenPanel(string title, string text, string imgName, State state)
	{
		m_eState = state;
		gameObject.SetActive(true);
		transform.Find("Title").GetComponent<UILabel>().text = title;
		transform.Find("Label").GetComponent<UILabel>().text = text;
		transform.Find("Img").GetComponent<UISprite>().spriteName = imgName;
	}

	public void OkBtn()
	{
		gameObject.SetActive(false);
		// The controller is found by name each time OK is pressed, so this popup expects a lobby
		// scene with a SceneController carrying LobbyScene_Controller.
		LobbyScene_Controller lobbyScene = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
		switch (m_eState)
		{
			case State.LackFuel:
				lobbyScene.OpenMarketPanel(LobbyScene_MarketPanel.PanelTap.Fuel, LobbyScene_MarketPanel.PanelState.CitizenInfo);
				break;
			case State.LackInventory:
				// The explore return panel is closed before the inventory opens in its
				// ExploreRetrun state.
				lobbyScene.m_pExploreReturnPanel.GetComponent<LobbyScene_ExploreReturnPanel>().CloseOnlyPanel();
				lobbyScene.OpenItemListPanel(true, LobbyScene_InventoryPanel.Type.Normal, LobbyScene_InventoryPanel.PanelState.ExploreRetrun);
				break;
			case State.LackMutationList:
				lobbyScene.OpenMutationListPanel(LobbyScene_MutationListPanel.PanelState.InComeWait, true);
				break;
		}
	}

	public void CancelBtn()
	{
		gameObject.SetActive(false);
	}
}
