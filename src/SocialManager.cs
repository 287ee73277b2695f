using System;
using UnityEngine;

// Leaderboards ("Leaderboard_N") and achievements ("Achievement_N") of the phone's game service.
public class SocialManager
{
	private static SocialManager m_pInst;

	public static SocialManager GetInst()
	{
		if (m_pInst == null)
			m_pInst = new SocialManager();
		return m_pInst;
	}

	public void Destroy()
	{
		m_pInst = null;
	}

	public void ReportScore(long score, string leaderboardId, Action<bool> callback = null)
	{
		if (!IsSignIn(callback))
			return;

		throw new NotImplementedException();
	}

	public void ReportProgress(string achievementId, double progress, Action<bool> callback)
	{
		if (!IsSignIn(callback))
			return;

		throw new NotImplementedException();
	}

	// Only a signed-in player's reports reach the service; the others fail at once.
	private bool IsSignIn(Action<bool> callback)
	{
		if (Social.localUser.authenticated)
			return true;

		if (callback != null)
			callback(false);
		return false;
	}
}
