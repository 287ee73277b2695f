/*
 * One row in the guide list: Init labels it with GUIDE_TITLE_ plus the guide id, and OpenGuide
 * hides the list panel and opens that guide with the GuideList state.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LobbyScene_GuideListContent : MonoBehaviour
{
	private GuideManager.GuideData m_pGuideData;

	public void Init(GuideManager.GuideData data)
	{
		m_pGuideData = data;
		this.transform.Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("GUIDE_TITLE_" + m_pGuideData.m_iId);
	}

	public void OpenGuide()
	{
		LobbyScene_Controller _pSceneControl = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();

		_pSceneControl.m_pGuideListPanel.SetActive(false);
		_pSceneControl.OpenGuidePanel(m_pGuideData, LobbyScene_GuidePanel.PanelState.GuideList);
	}
}
