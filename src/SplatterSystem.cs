using DG.Tweening;
using UnityEngine;

// Leaves pollution splatters on a map where a monster passes: pooled Pollution_liquid objects that hurt the character.
public class SplatterSystem
{
	private const int MAX_SPLATTER_COUNT = 30;

	private static SplatterSystem m_pInst;

	public static SplatterSystem Instance
	{
		get
		{
			if (m_pInst == null)
				m_pInst = new SplatterSystem();
			return m_pInst;
		}
	}

	public void Destroy()
	{
		m_pInst = null;
	}

	// Without data one plain splatter is left where asked; when too many lie about, the oldest dries up.
	public void LeaveSplatter(SplatterData data, Vector3 position, GameObject map, int pollutionDamage)
	{
		ObjPool pool = ObjPoolManager.GetInst().m_pPollutionLiquidPool;
		int count = data == null ? 1 : Mathf.Max(1, data.NumberOfSplattersPerEmission);
		for (int i = 0; i < count; i++)
		{
			if (pool.m_pObjList.Count >= MAX_SPLATTER_COUNT)
				pool.PushObject(pool.m_pObjList[0]);
			GameObject obj = pool.PopObject();
			obj.tag = "Pollution";
			obj.transform.SetParent(map.transform);
			obj.GetComponent<CircleCollider2D>().isTrigger = true;
			obj.GetComponent<PollutionObj>().m_iAttackPower = pollutionDamage;

			Color color = data == null ? Color.white : data.SplatterColor;
			color.a = data == null ? 1f : Random.Range(data.MinAlpha, data.MaxAlpha);
			obj.GetComponent<SpriteRenderer>().color = color;
			float range = data == null ? 0f : data.RandomPosRange;
			obj.transform.position = position + new Vector3(Random.Range(-range, range), Random.Range(-range, range), 0f);
			float scale = data == null ? 1f : Random.Range(data.MinScale, data.MaxScale);
			obj.transform.localScale = new Vector3(scale, scale, 1f);

			if (data != null && data.FadesOut)
				DOTween.Sequence().AppendInterval(data.SecondsUntilFadeOutStarts + data.FadeOutDuration).AppendCallback(() => pool.PushObject(obj));
		}
	}
}
