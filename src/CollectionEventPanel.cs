using UnityEngine;

// The lobby panel of the collection events (hand in items for rewards).
public class CollectionEventPanel : MonoBehaviour
{
	public void Hide()
	{
		gameObject.SetActive(false);
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pBlackBG.SetActive(false);
	}
}
