using UnityEngine;
using ChemiJson;

// A pre-explore buff slot of the citizen info panel: the buff, its stock and the Select, Lock and Minus marks.
public class LobbyScene_PrepareBuffContent : MonoBehaviour
{
	public BuffManager.PrepareBuffData m_pPrepareBuff;
	LobbyScene_CitizenInfoPanel m_pPanel;

	public void Init(BuffManager.PrepareBuffData data, LobbyScene_CitizenInfoPanel panel)
	{
		m_pPrepareBuff = data;
		m_pPanel = panel;
		transform.Find("Icon").GetComponent<UISprite>().spriteName = PublicFunction.GetIconName((int)RewardManager.Type.PrepareBuff, data.m_iId);
		transform.Find("Select").gameObject.SetActive(false);
		transform.Find("Lock").gameObject.SetActive(false);
		transform.Find("Minus").gameObject.SetActive(false);
		CountUpdate();
	}

	// With none in stock the ad button stands in for the count.
	public void CountUpdate()
	{
		int count = BuffManager.GetInst().GetPrepareBuffData(m_pPrepareBuff.m_iId).m_iCount;
		transform.Find("Count").GetComponent<UILabel>().text = "X " + count;
		transform.Find("AdBtn").gameObject.SetActive(count == 0);
	}

	// Shows the buff's text under the grid; a buff in stock and not locked by the map is picked or dropped,
	// one out of stock is won by watching an ad.
	public void OnClick()
	{
		Transform explain = m_pPanel.m_pExploreBack.transform.Find("PrepareBuffExplain");
		explain.Find("Point").localPosition = new Vector3(transform.localPosition.x, 93f, 0);
		explain.Find("Name").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("PREPARE_BUFF_NAME_" + m_pPrepareBuff.m_iId);
		explain.Find("Explain").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("PREPARE_BUFF_EXPLAIN_" + m_pPrepareBuff.m_iId);

		if (transform.Find("Lock").gameObject.activeSelf)
		{
			return;
		}
		if (BuffManager.GetInst().GetPrepareBuffData(m_pPrepareBuff.m_iId).m_iCount > 0)
		{
			transform.Find("Select").gameObject.SetActive(!transform.Find("Select").gameObject.activeSelf);
		}
		else
		{
			JsonObjectCollection data = new JsonObjectCollection();
			data.Add(new JsonNumericValue("id", m_pPrepareBuff.m_iId));
			AdManager.Instance.PlayAd(AdManager.State.VideoPrepare, data);
		}
	}
}
