using System.Collections.Generic;
using UnityEngine;
using ChemiJson;

// The banish confirm popup: a title, the banish points it gives and the data its OK action needs.
public class UI_BanishOkCancel : MonoBehaviour
{
	public enum State
	{
		CitizenKick,
		WaitCitizenKick,
	}

	public State m_eState;
	public JsonObjectCollection m_pDatas;

	public void OpenPanel(string title, string text, State state, JsonObjectCollection jsonCollection)
	{
		m_eState = state;
		m_pDatas = jsonCollection;
		gameObject.SetActive(true);
		transform.Find("Title").GetComponent<UILabel>().text = title;
		transform.Find("Label").GetComponent<UILabel>().text = text;
	}

	// Banishes the selected citizen, or the row's citizen (srl). The remove type says where it was chosen: 1 inside list,
	// 5 inside info, 6 waiting citizen's info; from a waiting list 2 (citizen) or 3 (mutant); 4 a rescued mutant of an explore.
	public void OkBtn()
	{
		gameObject.SetActive(false);
		LobbyScene_Controller lobbyScene = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
		bool isListKick = bool.Parse(m_pDatas["isListKick"].GetValue().ToString());
		int srl = m_pDatas["srl"] != null ? int.Parse(m_pDatas["srl"].GetValue().ToString()) : lobbyScene.m_pSelectCharacter.m_iId;
		List<int> srls = new List<int>();
		srls.Add(srl);
		if (m_eState == State.CitizenKick)
		{
			lobbyScene.m_pLobbyWebRequest.RemoveCharacter(srls, isListKick ? 1 : 5);
		}
		else if (!isListKick)
		{
			lobbyScene.m_pLobbyWebRequest.RemoveCharacter(srls, 6);
		}
		else
		{
			CharacterManager.CharacterOwn wait = PlayerManager.GetInst().m_lWaitCharacterList.Find(c => c.m_iId == srl);
			lobbyScene.m_pLobbyWebRequest.RemoveCharacter(srls, wait == null ? 4 : wait.m_pData.m_iGrade == 1 ? 3 : 2);
		}
	}

	public void CancelBtn()
	{
		gameObject.SetActive(false);
	}
}
