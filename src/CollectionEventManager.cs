using System.Collections.Generic;
using ChemiJson;

/// <summary>
/// Collection events from the login reply: items to hand in for a reward, and how often each
/// reward was taken.
/// </summary>
public class CollectionEventManager
{
	public class NeedItem
	{
		public int id;
		public int count;
	}

	public class EventItem
	{
		public int srl;
		public List<NeedItem> li_NeedItem = new List<NeedItem>();
		public int count;			// rewards taken
	}

	private static CollectionEventManager m_pInst;

	public List<EventItem> li_EventItem = new List<EventItem>();

	public static CollectionEventManager Instance
	{
		get
		{
			if (m_pInst == null)
			{
				m_pInst = new CollectionEventManager();
			}
			return m_pInst;
		}
	}

	public void Destroy()
	{
		m_pInst = null;
	}

	/// <summary>
	/// Replaces the event list; each entry is {srl, needItems: [{id, count}]}.
	/// </summary>
	public void ParseEvent(JsonArrayCollection collectionEvents)
	{
		li_EventItem.Clear();
		for (int i = 0; i < collectionEvents.Count; i++)
		{
			JsonObjectCollection obj = (JsonObjectCollection)collectionEvents[i];
			EventItem eventItem = new EventItem();
			eventItem.srl = int.Parse(obj["srl"].GetValue().ToString());
			JsonArrayCollection needItems = (JsonArrayCollection)obj["needItems"];
			for (int j = 0; j < needItems.Count; j++)
			{
				JsonObjectCollection need = (JsonObjectCollection)needItems[j];
				NeedItem needItem = new NeedItem();
				needItem.id = int.Parse(need["id"].GetValue().ToString());
				needItem.count = int.Parse(need["count"].GetValue().ToString());
				eventItem.li_NeedItem.Add(needItem);
			}
			li_EventItem.Add(eventItem);
		}
	}

	/// <summary>
	/// Sets the reward counts; each entry is {eventSrl, count}. Unknown events are skipped.
	/// </summary>
	public void ParseEventCount_Json(JsonArrayCollection collectionEvents)
	{
		for (int i = 0; i < collectionEvents.Count; i++)
		{
			JsonObjectCollection obj = (JsonObjectCollection)collectionEvents[i];
			int srl = int.Parse(obj["eventSrl"].GetValue().ToString());
			EventItem eventItem = li_EventItem.Find(e => e.srl == srl);
			if (eventItem != null)
			{
				eventItem.count = int.Parse(obj["count"].GetValue().ToString());
			}
		}
	}
}
