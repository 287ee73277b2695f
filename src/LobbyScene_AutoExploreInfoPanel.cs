using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ChemiJson;

// The panel of a running auto-explore on one theme: its explorer and what can be done with it. The server's state of
// the runs is asked for every second (autoExplore/check), except while a request is out (its reply lifts the lock and
// refreshes).
public class LobbyScene_AutoExploreInfoPanel : MonoBehaviour
{
	public enum PanelState
	{
		Explore,
		List,
	}

	PanelState m_ePanelState;
	int m_iThemaId;
	bool m_isSecondUpdateLock;
	float m_fSecondTimer;

	public void OpenPanel(PanelState state, int themaId)
	{
		m_ePanelState = state;
		m_iThemaId = themaId;
		m_isSecondUpdateLock = false;
		gameObject.SetActive(true);
		CharacterStateUpdate();
	}

	public void SetSecondUpdateLock(bool isLock)
	{
		m_isSecondUpdateLock = isLock;
	}

	void Update()
	{
		m_fSecondTimer += Time.deltaTime;
		if (m_fSecondTimer >= 1)
		{
			m_fSecondTimer = 0;
			MapManager.AutoExploreInfo info = MapManager.GetInst().m_lAutoExploreInfoList.Find(d => d.m_iThemaId == m_iThemaId);
			if (!m_isSecondUpdateLock && info != null)
			{
				m_isSecondUpdateLock = true;
				WebRequest().AutoExploreUpdate(new List<MapManager.AutoExploreInfo> { info }, 3);
			}
		}
	}

	CharacterManager.CharacterOwn GetExplorer()
	{
		MapManager.AutoExploreInfo info = MapManager.GetInst().m_lAutoExploreInfoList.Find(d => d.m_iThemaId == m_iThemaId);
		return info == null ? null : PlayerManager.GetInst().GetCharacter(info.m_iCharacterSrl);
	}

	// The explorer's name, HP, RP and the items it found against what it can carry; one out of HP has had an accident
	// and waits to be revived or given up.
	public void CharacterStateUpdate()
	{
		transform.Find("Thema").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("MAP_THEMA_NAME_" + m_iThemaId);
		CharacterManager.CharacterOwn own = GetExplorer();
		Transform character = transform.Find("Character");
		character.gameObject.SetActive(own != null);
		if (own == null)
		{
			return;
		}

		CharacterManager cm = CharacterManager.GetInst();
		bool isAccident = cm.GetNowHp(own) <= 0;
		character.Find("Name").GetComponent<UILabel>().text = own.m_pData.m_strName;
		character.Find("Hp/Label").GetComponent<UILabel>().text = cm.GetNowHp(own) + " / " + cm.GetMaxHp(own);
		character.Find("Rp/Label").GetComponent<UILabel>().text = cm.GetNowRp(own) + " / " + cm.GetMaxRp(own);
		character.Find("Item/Label").GetComponent<UILabel>().text = own.m_lHaveItem.Sum(item => item.m_iCount) + " / " + cm.GetAutoItemMaxCount(own);
		character.Find("State").GetComponent<UILabel>().text = cm.GetNowCharacterState(own);
		character.Find("RevivalBtn").gameObject.SetActive(isAccident);
		character.Find("ReturnBtn").gameObject.SetActive(!isAccident);
		character.Find("ReExploreBtn").gameObject.SetActive(!isAccident);
		character.Find("ReturnEndBtn").gameObject.SetActive(!isAccident);
		character.Find("FastReturnBtn").gameObject.SetActive(!isAccident);
	}

	// Locks the refresh and gives the explorer's srl for a request about it.
	int Request()
	{
		m_isSecondUpdateLock = true;
		return GetExplorer().m_iId;
	}

	LobbyScene_WebRequest WebRequest()
	{
		return GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pLobbyWebRequest;
	}

	public void ReturnBtn()
	{
		WebRequest().AutoExploreReturnStart(Request(), m_iThemaId);
	}

	public void ReExploreBtn()
	{
		WebRequest().AutoExploreReExplore(Request(), m_iThemaId);
	}

	public void ReturnEndBtn()
	{
		WebRequest().AutoExploreReturnEnd(Request(), m_iThemaId);
	}

	public void FastReturnBtn()
	{
		WebRequest().AutoExploreFastReturnEnd(Request(), m_iThemaId);
	}

	public void GiveUpBtn()
	{
		WebRequest().AutoExploreGiveUp(Request(), m_iThemaId);
	}

	// Revived by watching an ad; the ad's end sends the revival.
	public void RevivalBtn()
	{
		JsonObjectCollection data = new JsonObjectCollection();
		data.Add(new JsonNumericValue("characterSrl", GetExplorer().m_iId));
		data.Add(new JsonNumericValue("themaId", m_iThemaId));
		AdManager.Instance.PlayAd(AdManager.State.AdAutoExploreRevival, data);
	}

	// Back to where it was opened from: the auto-explore list, or map select.
	public void ClosePanel()
	{
		LobbyScene_Controller lobby = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
		lobby.m_pBlackBG.SetActive(false);
		gameObject.SetActive(false);
		if (m_ePanelState == PanelState.List)
		{
			lobby.OpenAutoExploreListPanel();
		}
		else
		{
			lobby.OpenMapSelectPanel();
		}
	}
}
