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
