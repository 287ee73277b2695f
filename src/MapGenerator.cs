using UnityEngine;

// Builds one stage's map from its pieces.
public class MapGenerator
{
	public GameObject m_pEndTile;	// the map's end tile, where it has one
}
