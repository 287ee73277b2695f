using UnityEngine;

// Item or ad box in a play stage; the character opens an item box by standing on it, an ad box by watching an ad.
public class BoxObj : ObjBase
{
	private const float OPEN_TIME = 2f;

	[HideInInspector]
	public int m_iAdBuffPackId;	// buff pack given for watching the ad (ad boxes)

	[HideInInspector]
	public int[,] m_aItemSetRate;	// {item id, rate} of an item box

	private float m_fOpenTimer;

	private void Update()
	{
		Character character = PlayScene_Controller.Instance.m_pChar;
		if (character.GetNowBox() != this)
			return;

		m_fOpenTimer += Time.deltaTime;
		if (m_fOpenTimer >= OPEN_TIME)
		{
			CloseBox();
			character.SetNowBox(null);
		}
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		if (!col.CompareTag("Character"))
			return;

		Character character = col.GetComponent<Character>();
		if (m_iAdBuffPackId == 0)
		{
			m_fOpenTimer = 0f;
			character.SetNowBox(this);
		}
		else if (character.GetNowAdBox() == null)
		{
			// The play stops while the ad plays; AdManager gives the pack and goes on.
			character.SetNowAdBox(this);
			Time.timeScale = 0f;
			character.SetNowSpeed(0f);
			AdManager.Instance.PlayAd(AdManager.State.AdBox);
		}
	}

	private void OnTriggerExit2D(Collider2D col)
	{
		if (col.CompareTag("Character") && col.GetComponent<Character>().GetNowBox() == this)
			col.GetComponent<Character>().SetNowBox(null);
	}

	// The box gives what it holds and goes.
	public void CloseBox()
	{
		PlayScene_Controller scene = PlayScene_Controller.Instance;
		if (m_iAdBuffPackId == 0)
			scene.DropItemSet(transform, new int[,] { { 1, 100 } }, m_aItemSetRate);
		else
			scene.m_isGetAdBox = true;
		gameObject.SetActive(false);
	}
}
