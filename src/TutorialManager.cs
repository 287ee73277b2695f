using UnityEngine;

// The first-play tutorial: whether it runs and which step it is on.
public class TutorialManager
{
	private static TutorialManager m_pInst;

	public static TutorialManager Instance
	{
		get
		{
			if (m_pInst == null)
				m_pInst = new TutorialManager();
			return m_pInst;
		}
	}

	public bool isEnable = false;

	private int m_iNowStep;

	public void Destroy()
	{
		m_pInst = null;
	}

	public int GetNowStep()
	{
		return m_iNowStep;
	}

	// Steps are numbered by hundreds (the citizen panel waits at step 900, the last): the step after it completes the
	// tutorial.
	public void NextStep()
	{
		m_iNowStep += 100;
		if (m_iNowStep == 1000)
		{
			GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pLobbyWebRequest.ClearTutorial(false, true);
		}
	}

	public void SkipTutorial()
	{
		isEnable = false;
	}
}
