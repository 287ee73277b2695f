using UnityEngine;

// The OK popup with a title, a message and a picture.
public class UI_ImgOk : MonoBehaviour
{
	public enum State
	{
		Normal,
	}

	public void OpenPanel(string title, string text, string imgName)
	{
		gameObject.SetActive(true);
		transform.Find("Title").GetComponent<UILabel>().text = title;
		transform.Find("Label").GetComponent<UILabel>().text = text;
		transform.Find("Img").GetComponent<UISprite>().spriteName = imgName;
	}

	public void OkBtn()
	{
		gameObject.SetActive(false);
	}
}
