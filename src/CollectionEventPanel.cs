/*
 * Builds one row per event in CollectionEventManager's list, fills each row's item grid with
 * LobbyScene_UnlockFloorItemContent entries tagged with the event's srl, and shows the reward
 * button only when every entry reports owning its item. Show and Hide switch the lobby's black
 * backdrop on and off along with the panel. The click handlers take a position in that same event
 * list.
 */
using UnityEngine;

// The lobby panel of the collection events: per event the items to hand in (owned against needed, each
// with its ad or daily button), and its reward once all are owned.
public class CollectionEventPanel : MonoBehaviour
{
	public UIGrid m_pEventGrid;
	public GameObject m_pEventContent;
	public GameObject m_pItemContent;

	public void Show()
	{
		gameObject.SetActive(true);
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pBlackBG.SetActive(true);

		// Old rows are cleared first, so calling Show again rebuilds rather than stacking rows.
		LobbyScene_Controller.ClearChildren(m_pEventGrid.transform);
		for (int i = 0; i < CollectionEventManager.Instance.li_EventItem.Count; i++)
		{
			CollectionEventManager.EventItem eventItem = CollectionEventManager.Instance.li_EventItem[i];
			GameObject content = NGUITools.AddChild(m_pEventGrid.gameObject, m_pEventContent);
			content.transform.Find("Count").GetComponent<UILabel>().text = eventItem.count.ToString();
			UIGrid itemGrid = content.transform.Find("ItemGrid").GetComponent<UIGrid>();
			// Starts true, so an event with no needed items shows its reward button.
			bool isHaveAll = true;
			for (int j = 0; j < eventItem.li_NeedItem.Count; j++)
			{
				LobbyScene_UnlockFloorItemContent item = NGUITools.AddChild(itemGrid.gameObject, m_pItemContent).GetComponent<LobbyScene_UnlockFloorItemContent>();
				item.Init(eventItem.li_NeedItem[j].id, eventItem.li_NeedItem[j].count);
				item.SetEventContentSrl(eventItem.srl);
				isHaveAll &= item.IsHaveItem();
			}
			itemGrid.Reposition();
			content.transform.Find("RewardBtn").gameObject.SetActive(isHaveAll);
		}
		m_pEventGrid.Reposition();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pBlackBG.SetActive(false);
	}

	public void OnClick_Reward(int index)
	{
		// An index outside the event list makes the list indexer throw before any request is sent.
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pLobbyWebRequest.GetCollectionReward(CollectionEventManager.Instance.li_EventItem[index].srl);
	}

	// Where each of the event's items is found.
	public void OnClick_Info(int index)
	{
		GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().itemExplainPanel.OpenCollectionEventExplain(CollectionEventManager.Instance.li_EventItem[index]);
	}
}
