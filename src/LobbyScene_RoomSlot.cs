using UnityEngine;

// A work slot of a room; m_iSlot is its index in the floor's work slots.
public class LobbyScene_RoomSlot : MonoBehaviour
{
	public int m_iSlot;
}
