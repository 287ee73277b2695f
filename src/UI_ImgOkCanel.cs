using UnityEngine;

// The OK/Cancel popup with a title, a message and a picture; State says what the OK button does.
public class UI_ImgOkCanel : MonoBehaviour
{
	public enum State
	{
		LackFuel,
		LackInventory,
		LackMutationList,
	}

	public State m_eState;

	public void OpenPanel(string title, string text, string imgName, State state)
	{
		m_eState = state;
		gameObject.SetActive(true);
		transform.Find("Title").GetComponent<UILabel>().text = title;
		transform.Find("Label").GetComponent<UILabel>().text = text;
		transform.Find("Img").GetComponent<UISprite>().spriteName = imgName;
	}
}
