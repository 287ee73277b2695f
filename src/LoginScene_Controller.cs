using UnityEngine;

// The login scene's controller on "SceneController": loads the tables, then AdbrixManager's setting
// chain goes on to the asset bundle version check and the login (LoginScene_WebRequest).
public class LoginScene_Controller : MonoBehaviour
{
	public LoginScene_WebRequest m_pLoginWebRequest;
	public GameObject m_pOkPanel;

	// Back here from the lobby (a new account, a drop-out) the last login's player is still held: a login starts afresh.
	void Start()
	{
		PlayerManager.GetInst().Destroy();
		CharacterManager.GetInst().Destroy();
		InventoryManager.GetInst().Destroy();
		ItemManager.GetInst().Destroy();
		RoomManager.GetInst().Destroy();
		MapManager.GetInst().Destroy();
		MissionManager.GetInst().Destroy();
		MarketManager.GetInst().Destroy();
		StorageManager.GetInst().Destroy();
		BuffManager.GetInst().Destroy();
		RewardManager.GetInst().Destroy();
		PvPManager.GetInst().Destroy();
		GlobalManager.GetInst().Destroy();
		TutorialManager.Instance.Destroy();
		GlobalManager.GetInst().LoadTables();
		AdbrixManager.Instance.IgaworksSetting();
	}

	public void OpenOkPanel(string str, UI_Ok.State state)
	{
		m_pOkPanel.GetComponent<UI_Ok>().OpenPanel(str, state, false);
	}
}
