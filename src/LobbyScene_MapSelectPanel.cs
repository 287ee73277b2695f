using UnityEngine;

// The explore map panel: a LobbyScene_MapSelectContent icon per map, and the challenge star prefab they use.
public class LobbyScene_MapSelectPanel : MonoBehaviour
{
	public GameObject m_pChallengeStarContent;

	public void OpenPanel()
	{
		gameObject.SetActive(true);

		LobbyScene_MapSelectContent[] contents = GetComponentsInChildren<LobbyScene_MapSelectContent>();
		for (int i = 0; i < contents.Length; i++)
		{
			contents[i].InitContent(MapManager.GetInst().GetMapData(contents[i].m_iMapId));
		}
	}

	public void ClosePanel()
	{
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pBlackBG.SetActive(false);
		gameObject.SetActive(false);
	}
}
