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

	/// <summary>
	/// Here error set to true means the input passed; false means it is rejected.
	/// </summary>
	public void OkBtn()
	{
		LobbyScene_Controller lobbyScene = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
		bool error = true;
		// Only checks that both fields are filled; any further checking is left to MappingGet.
		if(m_pIdInput.value.Equals("") || m_pPwInput.value.Equals(""))
			error = false;

		// On a rejected input both fields are cleared before the message is shown.
		if(!error)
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
