/*
 * Takes an id and a password typed twice to register a mapped account. OpenPanel clears all three
 * fields and sets placeholder texts for the id and the first password. OkBtn validates the input
 * and sends the id and first password through MappingRegist, and ClosePanel returns to settings.
 */
using UnityEngine;

public class LobbyScene_MappingRegistPanel : MonoBehaviour
{
	public UIInput m_pIdInput = null;
	public UIInput m_pPw1Input = null;
	public UIInput m_pPw2Input = null;
	
	public void OpenPanel()
	{
		this.gameObject.SetActive(true);
		m_pIdInput.value = "";
		m_pPw1Input.value = "";
		m_pPw2Input.value = "";
		m_pIdInput.defaultText = LanguageManager.GetInst().GetText("MAPPING_REGIST_ID_INPUT");
		m_pPw1Input.defaultText = LanguageManager.GetInst().GetText("MAPPING_REGIST_PASSWORD_INPUT");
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
		// Every check runs, and any failure sets isValid to false. The fields must all be filled,
		// the id must pass SubUtill.MappingIdCheck and be 5 to 10 characters, and the first
		// password must pass MappingPasswordCheck and be 5 to 10 characters. Both passwords must
		// also match, so an id of "abc" fails on length alone.
		bool isValid = true;
		if(m_pIdInput.value.Equals("") || m_pPw1Input.value.Equals("") || m_pPw2Input.value.Equals(""))
			isValid = false;
		if(!SubUtill.MappingIdCheck(m_pIdInput.value))
			isValid = false;
		if(m_pIdInput.value.Length > 10 || m_pIdInput.value.Length < 5)
			isValid = false;
		if(!SubUtill.MappingPasswordCheck(m_pPw1Input.value))
			isValid = false;
		if(m_pPw1Input.value.Length > 10 || m_pPw1Input.value.Length < 5)
			isValid = false;
		if(!m_pPw1Input.value.Equals(m_pPw2Input.value))
			isValid = false;

		// On failure, all three fields are cleared and one shared error text is shown, which does
		// not say which rule failed.
		if(!isValid)
		{
			m_pIdInput.value = "";
			m_pPw1Input.value = "";
			m_pPw2Input.value = "";
			lobbyScene.OpenOkPanel(LanguageManager.GetInst().GetText("MAPPING_REGIST_ERROR"),UI_Ok.State.Normal,false);
		}
		else
		{
			// The second password is used only for the equality check and is not sent.
			lobbyScene.m_pLobbyWebRequest.MappingRegist(m_pIdInput.value,m_pPw1Input.value);
		}
	}

	/// <summary>
	/// Submit and Change only write a message to the debug log.
	/// </summary>
	public void Submit()
	{
		Debug.Log("Submit");
	}
	public void Change()
	{
		Debug.Log("Change");
	}
}
