using UnityEngine;

// A work slot of the room panel; m_iSlot is its index in the floor's work slots. Its button takes a citizen into it when
// empty (a mutant in the cure room), else its worker out; in the product room its worker makes a recipe instead, its time
// left showing while it runs.
public class LobbyScene_RoomSlot : MonoBehaviour
{
	public int m_iSlot;

	CharacterManager.CharacterOwn m_pWorker;
	LobbyScene_RoomPanel.PanelState m_ePanelState;

	public void Init(int slot, CharacterManager.CharacterOwn worker, LobbyScene_RoomPanel.PanelState state)
	{
		m_iSlot = slot;
		m_pWorker = worker;
		m_ePanelState = state;
		transform.Find("Name").GetComponent<UILabel>().text = worker == null ? "" : worker.m_pData.m_strName;
		transform.Find("Empty").gameObject.SetActive(worker == null);
		Update();
	}

	// The product room's worker is making a recipe.
	bool IsMaking()
	{
		return m_ePanelState == LobbyScene_RoomPanel.PanelState.Product && m_pWorker != null && m_pWorker.m_iProductItemRecipeId != 0;
	}

	// Seconds left of the worker's recipe.
	int GetRemainTime()
	{
		return ItemManager.GetInst().GetItemRecipeData(m_pWorker.m_iProductItemRecipeId).m_iNeedTime - (SubUtill.GetServerTime() - m_pWorker.m_iSlotStartTime);
	}

	void Update()
	{
		bool isMaking = IsMaking();
		transform.Find("Time").gameObject.SetActive(isMaking);
		transform.Find("AccelBtn").gameObject.SetActive(isMaking && GetRemainTime() > 0);
		transform.Find("ExitBtn").gameObject.SetActive(m_ePanelState == LobbyScene_RoomPanel.PanelState.Product && m_pWorker != null && !isMaking);
		if (isMaking)
		{
			transform.Find("Time").GetComponent<UILabel>().text = SubUtill.GetStringTimeBySecond(Mathf.Max(0, GetRemainTime()));
		}
	}

	LobbyScene_Controller SelectThis()
	{
		LobbyScene_Controller lobbyScene = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
		lobbyScene.m_pSelectSlot = this;
		lobbyScene.m_pSelectCharacter = m_pWorker;
		return lobbyScene;
	}

	public void OnClick()
	{
		LobbyScene_Controller lobbyScene = SelectThis();
		if (m_pWorker == null)
		{
			lobbyScene.CloseRoomPanel();
			if (m_ePanelState == LobbyScene_RoomPanel.PanelState.Cure)
			{
				lobbyScene.OpenMutationListPanel(LobbyScene_MutationListPanel.PanelState.InComeWait, true);
			}
			else
			{
				lobbyScene.OpenCitizenListPanel(LobbyScene_CitizenListPanel.PanelState.SlotEntry, true);
			}
		}
		else if (m_ePanelState != LobbyScene_RoomPanel.PanelState.Product)
		{
			lobbyScene.m_pLobbyWebRequest.RoomSlotExit(false, false);
		}
		else if (!IsMaking())
		{
			lobbyScene.OpenItemRecipeList(true);
		}
		else if (GetRemainTime() <= 0)
		{
			lobbyScene.m_pLobbyWebRequest.ProductItem(false, m_pWorker.m_iProductItemRecipeId);
		}
	}

	// The recipe done now, for rubies.
	public void AccelBtn()
	{
		SelectThis().m_pLobbyWebRequest.ProductItem(true, m_pWorker.m_iProductItemRecipeId);
	}

	// The product room's worker out, between recipes.
	public void ExitBtn()
	{
		SelectThis().m_pLobbyWebRequest.RoomSlotExit(false, false);
	}
}
