using UnityEngine;

// The login scene's controller on "SceneController".
public class LoginScene_Controller : MonoBehaviour
{
	public LoginScene_WebRequest m_pLoginWebRequest;
	public GameObject m_pOkPanel;

	public void OpenOkPanel(string str, UI_Ok.State state)
	{
		m_pOkPanel.GetComponent<UI_Ok>().OpenPanel(str, state, false);
	}
}
