using UnityEngine;

// The popup of the lobby's random ad box: what watching its ad gives (the ad's end asks for the reward).
public class LobbyScene_BoxRewardInfoPanel : MonoBehaviour
{
	public void OpenPanel()
	{
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pBlackBG.SetActive(true);
		gameObject.SetActive(true);
		transform.Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("LOBBY_AD_BOX_EXPLAIN");
	}

	public void AdBtn()
	{
		AdManager.Instance.PlayAd(AdManager.State.VideoRandom);
	}

	public void CloseOnlyPanel()
	{
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pBlackBG.SetActive(false);
		gameObject.SetActive(false);
	}
}
