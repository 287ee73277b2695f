/*
 * Init assigns the one Tileset in value to every STETilemap on this object or its children.
 */
using UnityEngine;
using CreativeSpore.SuperTilemapEditor;

public class SetObjectValue : MonoBehaviour
{
	public Tileset value;

	public void Init()
	{
		STETilemap[] tileMapList = transform.GetComponentsInChildren<STETilemap>();

		foreach( STETilemap map in tileMapList )
		{
			map.Tileset = value;
		}
	}
}
