using UnityEngine;
using ChemiJson;

// The reward popup of the lobby and play scenes: the box (BoxType) and a row per reward of the last reply
// (RewardManager.m_lParseRewardDataList); PanelState says what gave them, and OK goes back there.
public class LobbyScene_RewardResultPanel : MonoBehaviour
{
	public enum PanelState
	{
		StorageDefault,
		StorageDaily,
		StorageRePayment,
		LobbyMarket,
		PlayMarket,
		WorkShop,
		StaterLeadPopUp,
		LobbyRandomAdBox,
		BanishPointGacha,
		BossReward,
		ChallengeReward,
		CollectionCharacter,
		CollectionEvent,
		GuideMissionReward,
	}

	public enum BoxType
	{
		Default,
		Normal,
		Rare,
		Uniq,
		Gold,
		Ruby,
		Starter1,
		Starter2,
		AdBox,
	}

	public UIGrid m_pRewardGrid;
	public GameObject m_pRewardContent;

	PanelState m_ePanelState;

	public void OpenPanel(PanelState state, BoxType boxType = BoxType.Default)
	{
		m_ePanelState = state;
		gameObject.SetActive(true);

		transform.Find("Box").gameObject.SetActive(boxType != BoxType.Default);
		transform.Find("Box").GetComponent<UISprite>().spriteName = "reward_box_" + boxType.ToString().ToLower();

		LobbyScene_Controller.ClearChildren(m_pRewardGrid.transform);
		for (int i = 0; i < RewardManager.GetInst().m_lParseRewardDataList.Count; i++)
		{
			RewardManager.RewardData data = RewardManager.GetInst().m_lParseRewardDataList[i];
			GameObject content = NGUITools.AddChild(m_pRewardGrid.gameObject, m_pRewardContent);
			// A citizen's ref is the character itself, any other's the count.
			bool isCharacter = data.m_eType == RewardManager.Type.Character;
			int count = isCharacter ? 0 : int.Parse(data.m_strRef);
			PublicFunction.IconSetting((int)data.m_eType, data.m_iRefId, count, content.transform.Find("Bg").GetComponent<UISprite>(), content.transform.Find("Bg/Icon").GetComponent<UISprite>(), content.transform.Find("Count").GetComponent<UILabel>());
			content.transform.Find("Name").GetComponent<UILabel>().text = isCharacter
				? ((JsonObjectCollection)new JsonTextParser().Parse(data.m_strRef))["name"].GetValue().ToString()
				: PublicFunction.GetItemDesc((int)data.m_eType, data.m_iRefId, count);
		}
		m_pRewardGrid.Reposition();
	}

	// The rewards are taken: what is new joins the collection, and the panel that gave them comes back.
	public void OkBtn()
	{
		RewardManager.GetInst().NewCollectionAdd();
		gameObject.SetActive(false);

		LobbyScene_Controller lobby = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
		if (lobby == null)
		{
			return;
		}
		lobby.m_pBlackBG.SetActive(false);
		if (m_ePanelState == PanelState.StorageDefault)
		{
			lobby.m_pLobbyWebRequest.StorageGet();
		}
		else if (m_ePanelState == PanelState.WorkShop)
		{
			lobby.m_pWorkshopPanel.GetComponent<LobbyScene_WorkshopPanel>().OpenPanel(false);
		}
		else if (m_ePanelState == PanelState.BanishPointGacha)
		{
			lobby.OpenBanishPointPanel(LobbyScene_BanishPointPanel.PanelState.Menu);
		}
		else if (m_ePanelState == PanelState.ChallengeReward)
		{
			lobby.OpenMapSelectPanel();
		}
	}
}
