using System;
using UnityEngine;

// A row of CollectionRewardPanel: one theme's named citizens, its set reward and the claim buttons.
public class CollectionRewardContent : MonoBehaviour
{
	public void Refresh(CollectionRewardManager.ThemaData i)
	{
		// The theme's citizens, rewards and claim states from CollectionRewardManager.list_ServerData: issue 8.
		throw new NotImplementedException();
	}
}
