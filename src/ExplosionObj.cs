using System;
using UnityEngine;

// Pooled explosion effect of a missile (ObjPoolManager.PopExplosion).
public class ExplosionObj : MonoBehaviour
{
	public void Init()
	{
		throw new NotImplementedException();
	}
}
