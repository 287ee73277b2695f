// Changes scene; nothing is drawn, so there is no fade to show.
public class AutoFade
{
	public static void LoadLevel(string sceneName)
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
	}
}
