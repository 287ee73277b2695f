using UnityEngine;

// A filter toggle of the inventory panel: which items the list shows while it is on.
public class LobbyScene_ItemListShow : MonoBehaviour
{
	public enum ShowType
	{
		All,
		Material,
		Suit,
		Mask,
		Bot,
	}

	public ShowType m_eShowType;
}
