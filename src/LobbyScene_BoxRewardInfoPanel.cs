using UnityEngine;

// The popup that tells what a lobby box (the random ad box) gives.
public class LobbyScene_BoxRewardInfoPanel : MonoBehaviour
{
	public void CloseOnlyPanel()
	{
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pBlackBG.SetActive(false);
		gameObject.SetActive(false);
	}
}
