// Stands in for Super Tilemap Editor (CreativeSpore.SuperTilemapEditor): a tilemap holds the tileset it draws from.
using UnityEngine;

namespace CreativeSpore.SuperTilemapEditor
{
	public class Tileset : ScriptableObject
	{
	}

	public class STETilemap : MonoBehaviour
	{
		public Tileset Tileset { get; set; }
	}
}
