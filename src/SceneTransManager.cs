/// <summary>
/// Carries across scenes whose shelter the lobby shows: the player's own, or a PvP raid seen by the
/// attacker or the defender.
/// </summary>
public class SceneTransManager
{
	public enum ViewPoint
	{
		ePlayerView,
		eAttackerView,
		eDefenderView,
	}

	private static SceneTransManager m_pInst;

	public ViewPoint m_eViewPoint = ViewPoint.ePlayerView;

	public static SceneTransManager GetInst()
	{
		if (m_pInst == null)
		{
			m_pInst = new SceneTransManager();
		}
		return m_pInst;
	}

	public void Destroy()
	{
		m_pInst = null;
	}

	public ViewPoint GetLobbyViewPoint()
	{
		return m_eViewPoint;
	}

	// Gate hp of the shelter on show: the player's own, or the raided one in a PvP view.
	public int GetGateHp()
	{
		if (m_eViewPoint == ViewPoint.ePlayerView)
		{
			return PlayerManager.GetInst().m_iGateHP;
		}
		return PvPManager.GetInst().m_iGateHp;
	}
}
