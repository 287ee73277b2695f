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

	// Banishes the selected citizen. The remove type says where it was chosen: 1 inside list, 5 inside info,
	// 2 waiting list, 6 waiting citizen's info.
	public void OkBtn()
	{
		gameObject.SetActive(false);
		LobbyScene_Controller lobbyScene = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
		bool isListKick = bool.Parse(m_pDatas["isListKick"].GetValue().ToString());
		List<int> srls = new List<int>();
		srls.Add(lobbyScene.m_pSelectCharacter.m_iId);
		if (m_eState == State.CitizenKick)
		{
			lobbyScene.m_pLobbyWebRequest.RemoveCharacter(srls, isListKick ? 1 : 5);
		}
		else
		{
			lobbyScene.m_pLobbyWebRequest.RemoveCharacter(srls, isListKick ? 2 : 6);
		}
	}

	public void CancelBtn()
	{
		gameObject.SetActive(false);
	}
}
