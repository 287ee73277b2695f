// Debug switches; all off in a release build.
public class CheatTools
{
	private static CheatTools m_pInst;

	public static CheatTools Instance
	{
		get
		{
			if (m_pInst == null)
				m_pInst = new CheatTools();
			return m_pInst;
		}
	}

	// Logs in with a test account and leaves the saved login ids alone.
	public bool useCustomLogin = false;

	public void Destroy()
	{
		m_pInst = null;
	}
}
