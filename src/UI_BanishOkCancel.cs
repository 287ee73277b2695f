using UnityEngine;
using ChemiJson;

// The banish confirm popup: a title, the banish points it gives and the data its OK action needs.
public class UI_BanishOkCancel : MonoBehaviour
{
	public enum State
	{
		CitizenKick,
		WaitCitizenKick,
	}

	public State m_eState;
	public JsonObjectCollection m_pDatas;

	public void OpenPanel(string title, string text, State state, JsonObjectCollection jsonCollection)
	{
		m_eState = state;
		m_pDatas = jsonCollection;
		gameObject.SetActive(true);
		transform.Find("Title").GetComponent<UILabel>().text = title;
		transform.Find("Label").GetComponent<UILabel>().text = text;
	}
}
