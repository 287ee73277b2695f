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
	public bool m_isTop;

	public void OpenPanel(string str, State state, bool isTop)
	{
		m_eState = state;
		m_isTop = isTop;
		gameObject.SetActive(true);
		transform.Find("Label").GetComponent<UILabel>().text = str;
	}
}
