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
		// The callers often pass no callback.
		Social.ReportScore(score, leaderboardId, callback ?? (isSuccess => { }));
	}

	public void ReportProgress(string achievementId, double progress, Action<bool> callback)
	{
		Social.ReportProgress(achievementId, progress, callback ?? (isSuccess => { }));
	}
}
