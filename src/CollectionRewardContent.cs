using UnityEngine;

// A row of CollectionRewardPanel: one theme's named citizens, each with its reward for collecting it, and the
// theme's set reward once all are collected. The server's entry for the theme (list_ServerData, by theme id)
// lists the citizens already rewarded (characterReward) and whether the set reward was taken (rewardComplete).
public class CollectionRewardContent : MonoBehaviour
{
	CollectionRewardManager.ThemaData m_pThemaData;

	public void Refresh(CollectionRewardManager.ThemaData themaData)
	{
		m_pThemaData = themaData;
		CollectionRewardManager.CharacterCollectionData serverData = CollectionRewardManager.Instance.list_ServerData.Find(d => d.id == themaData.id);
		bool isAllCollect = true;

		transform.Find("Title").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("COLLECTION_THEMA_NAME_" + themaData.id);
		for (int j = 0; j < themaData.list_Character.Count; j++)
		{
			CollectionRewardManager.CharacterData character = themaData.list_Character[j];
			CharacterManager.CitizenNamedData namedData = CharacterManager.GetInst().GetCitizenNamedData(character.characterId);
			bool isReward = serverData != null && serverData.characterReward.Contains(character.characterId);
			isAllCollect &= namedData.m_isCollect;

			Transform slot = transform.Find("Character" + j);
			slot.Find("Name").GetComponent<UILabel>().text = namedData.m_isCollect ? namedData.m_strName : "???";
			PublicFunction.IconSetting(character.reward_Type, character.reward_RefId, character.reward_Ref, slot.Find("Reward").GetComponent<UISprite>(), slot.Find("Reward/Icon").GetComponent<UISprite>(), slot.Find("Reward/Count").GetComponent<UILabel>());
			slot.Find("GetBtn").gameObject.SetActive(namedData.m_isCollect && !isReward);
			slot.Find("Check").gameObject.SetActive(isReward);
		}

		bool isSetReward = serverData != null && serverData.rewardComplete != 0;
		PublicFunction.IconSetting(themaData.reward_Type, themaData.reward_RefId, themaData.reward_Ref, transform.Find("SetReward").GetComponent<UISprite>(), transform.Find("SetReward/Icon").GetComponent<UISprite>(), transform.Find("SetReward/Count").GetComponent<UILabel>());
		transform.Find("SetRewardBtn").gameObject.SetActive(isAllCollect && !isSetReward);
		transform.Find("SetRewardCheck").gameObject.SetActive(isSetReward);
	}

	public void OnClick_CharacterReward(int index)
	{
		CollectionRewardManager.CharacterData character = m_pThemaData.list_Character[index];
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pLobbyWebRequest.GetCharacterReward(character.characterId, character.id);
	}

	public void OnClick_SetReward()
	{
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pLobbyWebRequest.GetSetCharacterReward(m_pThemaData.id);
	}

	// A collected citizen is shown in the collection panel's citizen explain panel.
	public void OnClick_Character(int index)
	{
		CharacterManager.CitizenNamedData namedData = CharacterManager.GetInst().GetCitizenNamedData(m_pThemaData.list_Character[index].characterId);
		if (namedData.m_isCollect)
		{
			GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().collectionRewardPanel.transform.Find("CharacterExplainPanel").GetComponent<LobbyScene_CharacterExplainPanel>().Show(namedData.m_iId);
		}
	}
}
