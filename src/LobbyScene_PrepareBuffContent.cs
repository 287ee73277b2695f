using UnityEngine;

// A pre-explore buff slot of the citizen info panel: the buff, its stock and the Select, Lock and Minus marks.
public class LobbyScene_PrepareBuffContent : MonoBehaviour
{
	public BuffManager.PrepareBuffData m_pPrepareBuff;

	public void Init(BuffManager.PrepareBuffData data, LobbyScene_CitizenInfoPanel panel)
	{
		m_pPrepareBuff = data;
		transform.Find("Icon").GetComponent<UISprite>().spriteName = PublicFunction.GetIconName((int)RewardManager.Type.PrepareBuff, data.m_iId);
		transform.Find("Select").gameObject.SetActive(false);
		transform.Find("Lock").gameObject.SetActive(false);
		transform.Find("Minus").gameObject.SetActive(false);
		CountUpdate();
	}

	public void CountUpdate()
	{
		transform.Find("Count").GetComponent<UILabel>().text = "X " + BuffManager.GetInst().GetPrepareBuffData(m_pPrepareBuff.m_iId).m_iCount;
	}
}
