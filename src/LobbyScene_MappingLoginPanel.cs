/*
 * Takes an id and a password to fetch an existing mapped account. OpenPanel clears both fields,
 * and OkBtn sends them through the lobby's web request MappingGet when neither is empty.
 * ClosePanel returns to the settings panel.
 */
using UnityEngine;

public class LobbyScene_MappingLoginPanel : MonoBehaviour
{
	public UIInput m_pIdInput = null;
	public UIInput m_pPwInput = null;
	
	public void OpenPanel()
	{
		this.gameObject.SetActive(true);
		m_pIdInput.value = "";
		m_pPwInput.value = "";
	}
	public void ClosePanel()
	{
		LobbyScene_Controller lobbyScene = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
		this.gameObject.SetActive(false);
		lobbyScene.OpenSettingPanel();
	}

	public void OkBtn()
	{
		LobbyScene_Controller lobbyScene = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
		bool isValid = true;
		// Only checks that the fields are not empty; on failure it clears both fields and shows
		// the MAPPING_REGIST_ERROR panel.
		if(m_pIdInput.value.Equals("") || m_pPwInput.value.Equals(""))
			isValid = false;

		if(!isValid)
		{
			m_pIdInput.value = "";
			m_pPwInput.value = "";
			lobbyScene.OpenOkPanel(LanguageManager.GetInst().GetText("MAPPING_REGIST_ERROR"),UI_Ok.State.Normal,false);
		}
		else
		{
			lobbyScene.m_pLobbyWebRequest.MappingGet(m_pIdInput.value,m_pPwInput.value);
		}
	}
}
