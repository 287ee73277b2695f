using UnityEngine;

// A mutant rescued on an explore, as a row of the explore-return list; it can be banished there.
public class LobbyScene_MutationWaitListContent : MonoBehaviour
{
	CharacterManager.CharacterOwn m_pCharacterOwn;

	public void Init(CharacterManager.CharacterOwn characterOwn)
	{
		m_pCharacterOwn = characterOwn;
		transform.Find("Name").GetComponent<UILabel>().text = characterOwn.m_pData.m_strName;
		transform.Find("CitizenImg").GetComponent<UISprite>().spriteName = PublicFunction.GetCharacterSkinName(characterOwn.m_pData.m_iSkinColorId, characterOwn.m_pData.m_iSexType, characterOwn.m_pData.m_iGrade);
		transform.Find("Pollution").GetComponent<UILabel>().text = characterOwn.m_pData.m_iStartPollutionLevel.ToString();
	}

	public void KickBtn()
	{
		// The explorer stays selected: the rescued mutant goes by its srl.
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pFeedBackPanel.OpenListKickPanel(m_pCharacterOwn, UI_BanishOkCancel.State.WaitCitizenKick);
	}
}
