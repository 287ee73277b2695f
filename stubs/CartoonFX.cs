// Stands in for Cartoon FX (JMO Assets): the project's copy of CFX_AutoDestructShuriken, which can be told to end its effect.
using UnityEngine;

public class CFX_AutoDestructShuriken : MonoBehaviour
{
	public void DestroyEffect()
	{
		Destroy(gameObject);
	}
}
