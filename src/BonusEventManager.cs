using System.Collections.Generic;
using System.Globalization;
using ChemiJson;

/// <summary>
/// Time-limited bonus events from the login reply; a running event multiplies fuel or explore gold.
/// </summary>
public class BonusEventManager
{
	public class EventItem
	{
		public BonusEventType type;
		public float value;			// multiplier, e.g. 1.5
		public int startTs;
		public int endTs;
	}

	private static BonusEventManager m_pInst;

	public List<EventItem> li_EventItem = new List<EventItem>();

	public static BonusEventManager Instance
	{
		get
		{
			if (m_pInst == null)
			{
				m_pInst = new BonusEventManager();
			}
			return m_pInst;
		}
	}

	public void Destroy()
	{
		m_pInst = null;
	}

	/// <summary>
	/// Replaces the event list; each entry is {type, value, startTs, endTs}.
	/// </summary>
	public void ParseEvent(JsonArrayCollection jsonEvents)
	{
		li_EventItem.Clear();
		for (int i = 0; i < jsonEvents.Count; i++)
		{
			JsonObjectCollection obj = (JsonObjectCollection)jsonEvents[i];
			EventItem item = new EventItem();
			item.type = (BonusEventType)int.Parse(obj["type"].GetValue().ToString());
			item.value = float.Parse(obj["value"].GetValue().ToString(), CultureInfo.InvariantCulture);
			item.startTs = int.Parse(obj["startTs"].GetValue().ToString());
			item.endTs = int.Parse(obj["endTs"].GetValue().ToString());
			li_EventItem.Add(item);
		}
	}

	// The event of this type running at server time, or null.
	public EventItem FindEventItem(BonusEventType bonusEventType)
	{
		int now = SubUtill.GetServerTime();
		return li_EventItem.Find(e => e.type == bonusEventType && e.startTs <= now && now < e.endTs);
	}

	public int CalcEventApplyValue(BonusEventType bonusEventType, int iValue)
	{
		EventItem eventItem = FindEventItem(bonusEventType);
		return eventItem == null ? iValue : (int)(iValue * eventItem.value);
	}

	// Fuel of an item grade: 2 rare, 3 unique, any other normal.
	public int CalcEventApplyValue_Grade(int grade, int iValue)
	{
		BonusEventType type = grade == (int)ItemManager.eGradeType.eRare ? BonusEventType.FUEL_RARE : (grade == (int)ItemManager.eGradeType.eUnique ? BonusEventType.FUEL_UNIQUE : BonusEventType.FUEL_NORMAL);
		return CalcEventApplyValue(type, iValue);
	}
}
