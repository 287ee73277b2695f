/*
 * Confirms an action before it happens. OpenPanel stores a State and a JSON data collection. OkBtn
 * closes the popup, finds the lobby controller and its web request script, and switches on the
 * State to either send a request or change panels. States that need parameters read them from
 * m_pDatas by key through GetText and GetInt, so the caller must put the keys that State uses into
 * the collection. The other States use the lobby's selected character or item instead.
 */
using System;
using UnityEngine;
using ChemiJson;

// The OK/Cancel popup: a message, a State that says what the OK button does and the data that action needs.
public class UI_OkCancel : MonoBehaviour
{
	public enum State
	{
		AllRpCure,
		Customize_AD,
		Customize_Cube,
		DecomposeItem,
		DesireClear,
		EquipItem,
		GoMarket,
		GoogleMapping,
		InventoryUp,
		LevelUpClose,
		MappingLogin,
		RareFuel,
		RareSell,
		RecipeGoInven,
		RpCureInfo,
		WorkShopGoInven,
	}

	public State m_eState;
	/// <summary>
	/// Keys read per State: Customize_Cube reads characterSrl, type and id; DecomposeItem reads id
	/// as a long; GoMarket reads TapType and an optional State; MappingLogin reads id and pw.
	/// </summary>
	public JsonObjectCollection m_pDatas;

	public void OpenPanel(string typeText, State state, bool isTop, JsonObjectCollection iDatas)
	{
		m_eState = state;
		m_pDatas = iDatas;
		gameObject.SetActive(true);
		transform.Find("Label").GetComponent<UILabel>().text = typeText;
	}

	public void ClosePanel()
	{
		gameObject.SetActive(false);
	}

	public void CancelBtn()
	{
		ClosePanel();
	}

	// The OK button: closes the popup and does what was asked.
	public void OkBtn()
	{
		// The popup is hidden before the action runs, so any panel the action opens appears
		// without this popup on top.
		ClosePanel();
		LobbyScene_Controller lobbyScene = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
		LobbyScene_WebRequest webRequest = lobbyScene.m_pLobbyWebRequest;
		switch (m_eState)
		{
			case State.AllRpCure:
				webRequest.AllCitizenRpCure(2);
				break;
			case State.Customize_AD:
				AdManager.Instance.PlayAd(AdManager.State.CharacterCustomize);
				break;
			case State.Customize_Cube:
				// type is stored as an int and cast to the customize panel's Type enum, so its
				// number must match a member of that enum.
				webRequest.ChangeCharacterCustomize(GetInt("characterSrl"), (CustomizeCharacterPanel.Type)GetInt("type"), GetInt("id"), 0);
				break;
			case State.DecomposeItem:
				webRequest.DecomposeItem(long.Parse(GetText("id")));
				break;
			case State.DesireClear:
				webRequest.DesireClear(lobbyScene.m_pSelectCharacter.m_iId);
				break;
			case State.EquipItem:
				webRequest.EquipItem(lobbyScene.m_pSelectCharacter.m_iId, lobbyScene.m_pSelectItem.tableData.m_iType, lobbyScene.m_pSelectItem.m_iSrl, false);
				break;
			case State.GoMarket:
				// TapType must be the exact name of a PanelTap member, because Enum.Parse throws
				// on any other text.
				lobbyScene.OpenMarketPanel((LobbyScene_MarketPanel.PanelTap)Enum.Parse(typeof(LobbyScene_MarketPanel.PanelTap), GetText("TapType")), GetMarketPanelState(lobbyScene));
				break;
			case State.GoogleMapping:
				// Sends the platform game service's id for the signed-in local user, together with
				// channel 1.
				webRequest.UpdateChannel(1, Social.localUser.id);
				break;
			case State.InventoryUp:
				webRequest.InventoryLevelUp();
				break;
			case State.LevelUpClose:
				lobbyScene.m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>().CloseLevelUp();
				break;
			case State.MappingLogin:
				webRequest.MappingLogin(GetText("id"), GetText("pw"));
				break;
			case State.RareFuel:
			case State.RareSell:
				// The bundle waits in the panel that asked.
				if (lobbyScene.m_pItemListPanel.activeSelf)
				{
					// An active item list panel holds the bundle; in every other case the explore
					// return panel is the one asked.
					lobbyScene.m_pItemListPanel.GetComponent<LobbyScene_InventoryPanel>().BundleOk();
				}
				else
				{
					lobbyScene.m_pExploreReturnPanel.GetComponent<LobbyScene_ExploreReturnPanel>().BundleOk();
				}
				break;
			case State.RecipeGoInven:
				lobbyScene.CloseItemRecipeListPanel();
				lobbyScene.OpenItemListPanel(true, LobbyScene_InventoryPanel.Type.Normal, LobbyScene_InventoryPanel.PanelState.Recipe);
				break;
			case State.RpCureInfo:
				webRequest.RpCure(lobbyScene.m_pSelectCharacter.m_iId, 1);
				break;
			case State.WorkShopGoInven:
				lobbyScene.m_pWorkshopPanel.GetComponent<LobbyScene_WorkshopPanel>().HidePanel();
				lobbyScene.OpenItemListPanel(true, LobbyScene_InventoryPanel.Type.Normal, LobbyScene_InventoryPanel.PanelState.Workshop);
				break;
		}
	}

	// The market goes back to the panel that sent the player there: the State the caller named (WorkShop, CitizenList),
	// else the citizen info while it is open, or none.
	LobbyScene_MarketPanel.PanelState GetMarketPanelState(LobbyScene_Controller lobbyScene)
	{
		LobbyScene_MarketPanel.PanelState state;
		// Checking for the key first lets a collection without State fall through, and TryParse
		// lets an unknown name fall through instead of throwing. Both cases fall back to the
		// citizen info check.
		if (m_pDatas["State"] != null && Enum.TryParse(GetText("State"), out state))
		{
			return state;
		}
		return lobbyScene.m_pCitizenInfoPanel.activeSelf ? LobbyScene_MarketPanel.PanelState.CitizenInfo : LobbyScene_MarketPanel.PanelState.None;
	}

	string GetText(string key)
	{
		// Each value is read as text through GetValue().ToString(); GetInt and the long parse used
		// by DecomposeItem parse that text.
		return m_pDatas[key].GetValue().ToString();
	}

	int GetInt(string key)
	{
		// Throws FormatException when the text is not a whole number.
		return int.Parse(GetText(key));
	}
}
