using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Issues the login scene's server requests: the asset bundle version, then the login, whose reply
/// PlayerManager.ParseLoginData reads before the lobby loads. A failure shows the path and its code,
/// and OK ends the game.
/// </summary>
public class LoginScene_WebRequest : MonoBehaviour
{
	public LoginScene_Controller m_pLoginScene;

	public void GetAssetBundleVer()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();

		WebServer.Instance.StartWebRequest("user/getAssetBundleVer", data, true, WebServer.RequestData.Type.Play);
	}

	public void GetAssetBundleVerComplete()
	{
		Login();
	}

	public void GetAssetBundleVerFail(int failType)
	{
		m_pLoginScene.OpenOkPanel("user/getAssetBundleVer\n" + failType, UI_Ok.State.GameExit);
	}

	/// <summary>
	/// Logs in as a guest: the id a previous login saved, else this device's id.
	/// </summary>
	public void Login()
	{
		string guestId = PlayerPrefs.GetString("GuestLoginID", string.Empty);

		List<object> channel = new List<object>();
		channel.Add(0);
		channel.Add(guestId != string.Empty ? guestId : SystemInfo.deviceUniqueIdentifier);

		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("channel", channel);

		WebServer.Instance.StartWebRequest("user/login", data, true, WebServer.RequestData.Type.Play);
	}

	// Logged in: the maintenance popup's step is over, so closing a later LiveOps popup does not quit the game.
	public void LoginComplete()
	{
		AdbrixManager.Instance.Init();
		AutoFade.LoadLevel("LobbyScene");
	}

	public void LoginFail(int failType)
	{
		m_pLoginScene.OpenOkPanel("user/login\n" + failType, UI_Ok.State.GameExit);
	}
}
