using UnityEngine;

// The OK popup: a message, and a State that says what the OK button does.
public class UI_Ok : MonoBehaviour
{
	public enum State
	{
		Normal,
		AdContinue,
		AdFail,
		GameExit,
		UnlockOccupation,
	}

	public State m_eState;

	public void OpenPanel(string str, State state, bool isTop)
	{
		m_eState = state;
		gameObject.SetActive(true);
		transform.Find("Label").GetComponent<UILabel>().text = str;
	}

	// The OK button: closes the popup, then does what its State says.
	public void OkBtn()
	{
		gameObject.SetActive(false);
		switch (m_eState)
		{
			case State.AdContinue:
			case State.AdFail:
				// No ad was watched: what was paused for it goes on without the reward.
				AdManager.Instance.AdFail();
				break;
			case State.GameExit:
				Application.Quit();
				break;
			case State.UnlockOccupation:
				GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().OpenOccupationPanel();
				break;
		}
	}
}
