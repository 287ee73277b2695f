// Stands in for the Google Play Games plugin: the player is never signed in.
namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		private static PlayGamesPlatform m_pInst;
		public static PlayGamesPlatform Instance
		{
			get
			{
				if (m_pInst == null)
					m_pInst = new PlayGamesPlatform();
				return m_pInst;
			}
		}

		// Nobody is signed in, so there is nothing to sign out.
		public void SignOut()
		{
		}
	}
}
