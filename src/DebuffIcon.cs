using UnityEngine;

// Icon under a unit's DebuffGird for one debuff it suffers.
public class DebuffIcon : MonoBehaviour
{
	[HideInInspector]
	public BuffManager.buffData m_pBuffData;

	public void Init(BuffManager.buffData buffData)
	{
		m_pBuffData = buffData;
		GetComponent<tk2dSprite>().SetSprite(buffData.m_strResName);
	}
}
