using UnityEngine;

// The popup that lists the suit, mask and bot a challenge map asks its explorer to wear.
public class ChallengeItemConditionPanel : MonoBehaviour
{
	public UIGrid m_pItemGrid;
	public GameObject m_pItemListContent;

	public void OpenChallengeItemCondition()
	{
		gameObject.SetActive(true);

		LobbyScene_Controller.ClearChildren(m_pItemGrid.transform);

		MapManager.MapData mapData = MapManager.GetInst().GetNowSelectMap();
		long[] srls = { mapData.m_iChallengeSuit, mapData.m_iChallengeMask, mapData.m_iChallengeBot };
		for (int i = 0; i < srls.Length; i++)
		{
			GameObject obj = NGUITools.AddChild(m_pItemGrid.gameObject, m_pItemListContent);
			obj.GetComponent<LobbyScene_ItemListContent>().Init(new ItemManager.Item(srls[i], 1), LobbyScene_ItemListContent.State.ChallengeCondtion);
		}

		m_pItemGrid.Reposition();
	}

	public void ClosePanel()
	{
		gameObject.SetActive(false);
	}
}
