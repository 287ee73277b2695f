/*
 * Shows tutorial pages one at a time with a "current / total" counter. OpenPanel hides every page
 * and sets the index to -1 so that the first NextContent shows page 0. Stepping past the last page
 * advances the tutorial and destroys the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tutorial_PagePanel : MonoBehaviour
{
	public UILabel m_pContentNum;
	public List<GameObject> m_lTutorialPageList;

	private int m_iNowContent;

	public void OpenPanel()
	{
		for (int i = 0; i < m_lTutorialPageList.Count; i++)
		{
			m_lTutorialPageList[i].gameObject.SetActive(false);
		}
		m_iNowContent = -1;

		NextContent();
	}

	public void NextContent()
	{
		if (m_iNowContent >= 0)
		{
			m_lTutorialPageList[m_iNowContent].gameObject.SetActive(false);
		}
		m_iNowContent++;
		if (m_iNowContent < m_lTutorialPageList.Count)
		{
			UpdateContent();
		}
		else
		{
			TutorialManager.Instance.NextStep();
			DestroyImmediate(this.gameObject);
		}
	}
	/// <summary>
	/// Going back from page 0 hides nothing and clamps the index at 0, so page 0 stays shown.
	/// </summary>
	public void PrevContent()
	{
		if (m_iNowContent > 0)
		{
			m_lTutorialPageList[m_iNowContent].gameObject.SetActive(false);
		}
		m_iNowContent--;

		if (m_iNowContent >= 0)
		{
			UpdateContent();
		}
		else
		{
			m_iNowContent = 0;
		}
	}

	private void UpdateContent()
	{
		if (m_iNowContent == 0)
		{
			transform.Find("PrevStepBtn").gameObject.SetActive(false);
		}
		else
		{
			transform.Find("PrevStepBtn").gameObject.SetActive(true);
		}
		m_pContentNum.text = (m_iNowContent + 1).ToString()  + " / " + m_lTutorialPageList.Count;

		m_lTutorialPageList[m_iNowContent].gameObject.SetActive(true);
	}
}
