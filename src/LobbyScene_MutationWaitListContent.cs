using UnityEngine;

// A mutant rescued on an explore, as a row of the explore-return list.
public class LobbyScene_MutationWaitListContent : MonoBehaviour
{
	public void Init(CharacterManager.CharacterOwn characterOwn)
	{
		transform.Find("Name").GetComponent<UILabel>().text = characterOwn.m_pData.m_strName;
	}
}
