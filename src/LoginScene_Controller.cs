using UnityEngine;

// The login scene's controller on "SceneController": loads the tables, then AdbrixManager's setting
// chain goes on to the asset bundle version check and the login (LoginScene_WebRequest).
public class LoginScene_Controller : MonoBehaviour
{
	public LoginScene_WebRequest m_pLoginWebRequest;
	public GameObject m_pOkPanel;

	void Start()
	{
		GlobalManager.GetInst().LoadTables();
		AdbrixManager.Instance.IgaworksSetting();
	}

	public void OpenOkPanel(string str, UI_Ok.State state)
	{
		m_pOkPanel.GetComponent<UI_Ok>().OpenPanel(str, state, false);
	}
}
