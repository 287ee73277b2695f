using UnityEngine;

// The explore map panel: a LobbyScene_MapSelectContent icon per map, the chosen map's info with its explore,
// challenge and auto-explore buttons, and the challenge star prefab the icons use.
public class LobbyScene_MapSelectPanel : MonoBehaviour
{
	public GameObject m_pChallengeStarContent;
	public GameObject m_pMapInfo;

	public void OpenPanel()
	{
		gameObject.SetActive(true);
		m_pMapInfo.SetActive(false);

		// An icon per explore map (ids from 1000 are the Infinity Shelter's), named after its map.
		for (int i = 0; i < MapManager.GetInst().m_lMapDataList.Count; i++)
		{
			MapManager.MapData data = MapManager.GetInst().m_lMapDataList[i];
			if (data.m_iId < 1000)
			{
				LobbyScene_MapSelectContent content = transform.Find("MapGrid/Map" + data.m_iId).GetComponent<LobbyScene_MapSelectContent>();
				content.m_iMapId = data.m_iId;
				content.InitContent(data);
			}
		}
	}

	public void ClosePanel()
	{
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pBlackBG.SetActive(false);
		gameObject.SetActive(false);
	}

	// A locked map is unlocked for gold when it is the next one and its condition is met; an open one is chosen
	// (a challenge map names the suit it asks for).
	public void SelectMap(int mapId)
	{
		LobbyScene_Controller lobby = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
		MapManager.MapData data = MapManager.GetInst().GetMapData(mapId);
		if (data.m_isLock)
		{
			if (MapManager.GetInst().GetLastOpenMapData().m_iNextId != mapId || !MapManager.GetInst().IsUnlockConditionCheck(data))
			{
				return;
			}
			if (PlayerManager.GetInst().GetGold() >= data.m_iUnlockGold)
			{
				lobby.m_pLobbyWebRequest.UnlockMap(mapId);
			}
			else
			{
				lobby.OpenOkPanel(LanguageManager.GetInst().GetText("LACK_GOLD"), UI_Ok.State.Normal, false);
			}
			return;
		}

		MapManager.GetInst().SetNowSelectMap(mapId);
		m_pMapInfo.SetActive(true);
		m_pMapInfo.transform.Find("Name").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("MAP_" + mapId);
		m_pMapInfo.transform.Find("Thema").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("MAP_THEMA_NAME_" + data.m_iThemaId);
		m_pMapInfo.transform.Find("ChallengeBtn").gameObject.SetActive(data.m_iChallengeSuit != 0);
	}

	// The play type says which the citizen list picks for: an explore or a challenge.
	public void ExploreBtn()
	{
		MapManager.GetInst().selectPlayType = 1;
		ClosePanel();
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().OpenCitizenListPanel(LobbyScene_CitizenListPanel.PanelState.ExploreStart, true);
	}

	public void ChallengeBtn()
	{
		MapManager.GetInst().selectPlayType = 2;
		ClosePanel();
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().OpenChallengeCitizenListPanel();
	}

	// The theme's auto explore under way is checked with the server first; without one its explorer is picked.
	public void AutoExploreBtn()
	{
		LobbyScene_Controller lobby = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
		int themaId = MapManager.GetInst().GetNowSelectThema().m_iId;
		MapManager.AutoExploreInfo info = MapManager.GetInst().m_lAutoExploreInfoList.Find(d => d.m_iThemaId == themaId);
		if (info != null)
		{
			lobby.m_pLobbyWebRequest.AutoExploreUpdate(new System.Collections.Generic.List<MapManager.AutoExploreInfo> { info }, 1);
		}
		else
		{
			ClosePanel();
			lobby.OpenAutoExploreCitizenListPanel(LobbyScene_AutoExploreCitizenListPanel.PanelState.AutoExploreMapSelect, true);
		}
	}

	// A challenge reward of the chosen map's theme, once.
	public void ChallengeRewardBtn(int rewardId)
	{
		MapManager.ThemaData thema = MapManager.GetInst().GetNowSelectThema();
		if (!thema.m_lChallengeRewardIds.Contains(rewardId))
		{
			GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pLobbyWebRequest.ChallengeRewardGet(thema.m_iId, rewardId);
		}
	}
}
