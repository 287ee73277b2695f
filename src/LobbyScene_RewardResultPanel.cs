using System;
using UnityEngine;

// The reward popup of the lobby and play scenes: the box (BoxType) and the rewards of the last reply; PanelState says what gave them.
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

	PanelState m_ePanelState;
	BoxType m_eBoxType;

	public void OpenPanel(PanelState state, BoxType boxType = BoxType.Default)
	{
		m_ePanelState = state;
		m_eBoxType = boxType;
		gameObject.SetActive(true);
		// The box opening and RewardManager.m_lParseRewardDataList: issue 8.
		throw new NotImplementedException();
	}
}
