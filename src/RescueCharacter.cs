using UnityEngine;

// A citizen found in a play stage who rides with the character until a start tile is reached.
public class RescueCharacter : ObjBase
{
	[HideInInspector]
	public CharacterManager.TempCharacterOwn m_pTempCharacterOwn;

	private void OnTriggerEnter2D(Collider2D col)
	{
		if (!col.CompareTag("Character"))
			return;

		Character character = col.GetComponent<Character>();
		if (character.GetNowRescueCharacter() != null || character.GetUnitState() == UnitBase.UnitState.Dead)
			return;

		character.SetNowRescueChracter(this);
		GetComponent<BoxCollider2D>().enabled = false;
		transform.SetParent(character.transform);
		transform.localPosition = new Vector3(-0.6f, 0f, 0f);
		character.m_pPlayScene.SetRescueContent(this);
	}

	// Safe at the start tile: the citizen counts as found.
	public void RescueOut()
	{
		PlayScene_Controller scene = PlayScene_Controller.Instance;
		scene.m_lGetCharacterList.Add(this);
		scene.SetRescueContent(null);
		gameObject.SetActive(false);
	}
}
