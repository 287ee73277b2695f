using System;
using System.Collections.Generic;

// Sends a request to the game server and hands its reply to the scene's handlers.
public class WebServer
{
	public class RequestData
	{
		public enum Type
		{
			Play,
		}
	}

	// The game server's address: a setting, loopback by default; the host and the tests point it at their server's port.
	public static string m_strServerUrl = "http://127.0.0.1:8080/";

	private static WebServer m_pInst;

	public static WebServer Instance
	{
		get
		{
			if (m_pInst == null)
				m_pInst = new WebServer();
			return m_pInst;
		}
	}

	public void Destroy()
	{
		m_pInst = null;
	}

	public void StartWebRequest(string path, Dictionary<string, object> parameter, bool isLoading, RequestData.Type type)
	{
		throw new NotImplementedException();
	}
}
