// Sound effects by name, and the mute around a rewarded ad. No audio device here: nothing is heard.
public class SoundManager
{
	private static SoundManager m_pInst;

	public static SoundManager Instance
	{
		get
		{
			if (m_pInst == null)
				m_pInst = new SoundManager();
			return m_pInst;
		}
	}

	private bool m_isAllSoundOff;

	public void Destroy()
	{
		m_pInst = null;
	}

	// Missing art: every clip is blank, so a shot ends as it starts and only the log tells of it.
	public void PlayShot(string name)
	{
		if (!m_isAllSoundOff)
			SubUtill.ShowLog("Sound " + name);
	}

	// A blank clip has already ended: nothing is left to stop.
	public void Stop(string name)
	{
	}

	public void OffAllSound()
	{
		m_isAllSoundOff = true;
	}

	public void OnAllSound()
	{
		m_isAllSoundOff = false;
	}
}
