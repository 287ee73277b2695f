/*
 * Lets the player choose the game's language from the lobby settings. Each button method stores a
 * fixed language name through LanguageManager.SetBaseLanguage and then reloads the lobby scene.
 * OpenPanel caches the scene controller and shows only the global language grid. ClosePanel needs
 * that cached controller: it hides the panel and the black background and reopens the settings
 * panel.
 */
using UnityEngine;

public class LobbyScene_LanguagePanel : MonoBehaviour
{
	private LobbyScene_Controller m_pLobbyScene = null;
	
	public void OpenPanel()
	{
		m_pLobbyScene = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
		this.gameObject.SetActive(true);
		// The Korea grid stays hidden, and the global grid is switched off and back on, so it ends
		// up active whatever state it was in before.
		transform.Find("KoreaLanguageGrid").gameObject.SetActive(false);
		transform.Find("GlobalLanguageGrid").gameObject.SetActive(false);
		transform.Find("GlobalLanguageGrid").gameObject.SetActive(true);
	}
	public void ClosePanel()
	{
		m_pLobbyScene.m_pBlackBG.SetActive(false);
		this.gameObject.SetActive(false);
		m_pLobbyScene.OpenSettingPanel();
	}

	/// <summary>
	/// Sets PlayerManager's m_isLobbySceneRandomEventCheck to false before the reload, then loads
	/// LobbyScene through AutoFade.
	/// </summary>
	void GoToLobbyScene()
	{
		PlayerManager.GetInst ().m_isLobbySceneRandomEventCheck = false;
		AutoFade.LoadLevel("LobbyScene"); 
	}

	/// <summary>
	/// Each button passes one fixed name string to SetBaseLanguage and then reloads; another
	/// language needs another method of this same shape.
	/// </summary>
	public void KoreanBtn(){LanguageManager.GetInst().SetBaseLanguage("Korean"); GoToLobbyScene();}
	public void EnglishBtn(){LanguageManager.GetInst().SetBaseLanguage("English"); GoToLobbyScene();}
	public void GermanBtn(){LanguageManager.GetInst().SetBaseLanguage("German"); GoToLobbyScene();}
	public void TurkishBtn(){LanguageManager.GetInst().SetBaseLanguage("Turkish"); GoToLobbyScene();}
	public void PortugueseBtn(){LanguageManager.GetInst().SetBaseLanguage("Portuguese"); GoToLobbyScene();}
	public void SpanishBtn(){LanguageManager.GetInst().SetBaseLanguage("Spanish"); GoToLobbyScene();}
	public void RussianBtn(){LanguageManager.GetInst().SetBaseLanguage("Russian"); GoToLobbyScene();}
	public void FrenchBtn(){LanguageManager.GetInst().SetBaseLanguage("French"); GoToLobbyScene();}
	public void ChineseSimplifiedBtn(){LanguageManager.GetInst().SetBaseLanguage("ChineseSimplified"); GoToLobbyScene();}
	public void ChineseTraditionalBtn(){LanguageManager.GetInst().SetBaseLanguage("ChineseTraditional"); GoToLobbyScene();}
	public void ThaiBtn(){LanguageManager.GetInst().SetBaseLanguage("Thai"); GoToLobbyScene();}
	public void IndonesianBtn(){LanguageManager.GetInst().SetBaseLanguage("Indonesian"); GoToLobbyScene();}
	public void VietnameseBtn(){LanguageManager.GetInst().SetBaseLanguage("Vietnamese"); GoToLobbyScene();}
}
