using System.Collections;
using UnityEngine;

// Pooled explosion effect of a missile (ObjPoolManager.PopExplosion): shows a moment, then goes back to its pool.
public class ExplosionObj : MonoBehaviour
{
	private const float SHOW_TIME = 0.5f;

	public void Init()
	{
		StartCoroutine(PushLater());
	}

	private IEnumerator PushLater()
	{
		yield return new WaitForSeconds(SHOW_TIME);

		ObjPoolManager.GetInst().PushExplosion(gameObject);
	}
}
