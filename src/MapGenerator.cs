using UnityEngine;

// Builds one stage's map from its theme's pieces: a row from the start tile at the origin to the end tile,
// walls round it, a pass tile, a trap and a pollution pool on it, the stage's monsters, and on the last
// stage the boss and a mutant to rescue.
public class MapGenerator
{
	private const float MAP_LENGTH = 20f;
	private const float MAP_HALF_HEIGHT = 4f;
	private const int HAZARD_DAMAGE = 5;

	public GameObject m_pStartTile;
	public GameObject m_pEndTile;	// the map's end tile, where it has one
	public BoxObj m_pRewardBox;

	private GameObject m_pMap;
	private string m_strThema;

	public GameObject Generate(PlayScene_Controller scene, PlayScene_Controller.Stage stage, int stageNum, bool isLast)
	{
		MapManager.MapData mapData = MapManager.GetInst().GetNowSelectMap();
		m_strThema = mapData.m_iThemaId.ToString();
		m_pMap = (GameObject)Object.Instantiate(ResourcesManager.GetInst().GetMapResources("Map_" + m_strThema));
		m_pMap.transform.position = new Vector3((stageNum - 1) * 100f, 0f, 0f);
		m_pMap.SetActive(false);

		m_pStartTile = Piece("StartTile", "StartTile", Vector2.zero, new Vector2(2f, 2f), true);
		m_pStartTile.AddComponent<StartTileObj>();
		if (!isLast)
		{
			m_pEndTile = Piece("EndTile", "NextPos", new Vector2(MAP_LENGTH, 0f), new Vector2(2f, 2f), true);
			m_pEndTile.SetActive(false);
		}

		Piece("Wall", "Untagged", new Vector2(MAP_LENGTH * 0.5f, MAP_HALF_HEIGHT + 0.5f), new Vector2(MAP_LENGTH + 6f, 1f), false);
		Piece("Wall", "Untagged", new Vector2(MAP_LENGTH * 0.5f, -MAP_HALF_HEIGHT - 0.5f), new Vector2(MAP_LENGTH + 6f, 1f), false);
		Piece("Wall", "Untagged", new Vector2(-3f, 0f), new Vector2(1f, MAP_HALF_HEIGHT * 2f), false);
		Piece("Wall", "Untagged", new Vector2(MAP_LENGTH + 3f, 0f), new Vector2(1f, MAP_HALF_HEIGHT * 2f), false);

		Piece("PassTile", "PassTile", new Vector2(MAP_LENGTH * 0.5f, 2.5f), new Vector2(3f, 2f), true).AddComponent<PassTileObj>();
		Piece("Trap", "Trap", new Vector2(MAP_LENGTH * 0.5f, -2.5f), new Vector2(1f, 1f), true).AddComponent<TrapObj>().m_iDamage = HAZARD_DAMAGE;
		SplatterSystem.Instance.LeaveSplatter(null, m_pMap.transform.position + new Vector3(MAP_LENGTH * 0.75f, 2.5f, 0f), m_pMap, HAZARD_DAMAGE);

		// Each row of the stage's monster sets is a slot filled at its rate (percent); set -1 stays empty.
		int[,] setRate = StageManager.GetInst().GetStageById(stage.m_iId).m_aMonsterSetRate;
		for (int i = 0; i < setRate.GetLength(0); i++)
		{
			if (setRate[i, 0] == -1 || Random.Range(0, 100) >= setRate[i, 1])
				continue;
			int monsterId = PlayScene_Controller.RandomPick(MonsterManager.GetInst().GetMonsterSetData(setRate[i, 0]).m_aSet);
			int count = stage.m_pMonsters.Count;
			stage.m_pMonsters.Add(MakeMonster(scene, monsterId, new Vector2(6f + count % 4 * 3f, count / 4 % 2 == 0 ? 1.5f : -1.5f), false));
		}
		if (isLast)
		{
			if (mapData.m_iBossRate != 0 && Random.Range(0, 100) < mapData.m_iBossRate)
				stage.m_pMonsters.Add(MakeMonster(scene, mapData.m_iBossId, new Vector2(MAP_LENGTH - 3f, 0f), true));

			if (CharacterManager.GetInst().m_lDefaultGenDataList.Count != 0)
			{
				int genId = CharacterManager.GetInst().m_lDefaultGenDataList[Random.Range(0, CharacterManager.GetInst().m_lDefaultGenDataList.Count)].m_iId;
				RescueCharacter rescue = Place(ResourcesManager.GetInst().GetCharacterResources("RescueCharacter"), "Rescue", new Vector2(MAP_LENGTH - 2f, 2.5f), new Vector2(1f, 1f), true).AddComponent<RescueCharacter>();
				rescue.m_pTempCharacterOwn = CharacterManager.GetInst().CreateTempCharacterOwn(genId);
				// The citizen found is a mutant, polluted by a mutation gen row's start pollution.
				int mutationId = CharacterManager.GetInst().m_lMutationGenDataList[Random.Range(0, CharacterManager.GetInst().m_lMutationGenDataList.Count)].m_iId;
				rescue.m_pTempCharacterOwn.m_pData.m_iGrade = 1;
				rescue.m_pTempCharacterOwn.m_pData.m_iStartPollutionLevel = PlayScene_Controller.RandomPick(CharacterManager.GetInst().GetMutationGenData(mutationId).m_aStartPollutionLevel);
			}
		}
		return m_pMap;
	}

	// An item box of the stage's box items, or an ad box of a buff pack (packId non-zero), in the middle of the map.
	public BoxObj MakeBox(PlayScene_Controller.Stage stage, int packId)
	{
		Object prefab = packId == 0 ? ResourcesManager.GetInst().GetItemBoxResources(m_strThema) : ResourcesManager.GetInst().GetAdBoxResources("AdBoxObj") as Object;
		BoxObj box = Place(prefab, "Box", new Vector2(MAP_LENGTH * 0.5f, packId == 0 ? 0f : -1f), new Vector2(1f, 1f), true).AddComponent<BoxObj>();
		box.m_iAdBuffPackId = packId;
		box.m_aItemSetRate = StageManager.GetInst().GetStageById(stage.m_iId).m_aBoxItemSetRate;
		return box;
	}

	private GameObject Piece(string key, string tag, Vector2 pos, Vector2 size, bool isTrigger)
	{
		return Place(ResourcesManager.GetInst().GetMapPieceResources(m_strThema, key), tag, pos, size, isTrigger);
	}

	private GameObject Place(Object prefab, string tag, Vector2 pos, Vector2 size, bool isTrigger)
	{
		GameObject obj = (GameObject)Object.Instantiate(prefab, m_pMap.transform);
		obj.tag = tag;
		obj.transform.localPosition = pos;
		BoxCollider2D box = obj.AddComponent<BoxCollider2D>();
		box.size = size;
		box.isTrigger = isTrigger;
		return obj;
	}

	private Monster MakeMonster(PlayScene_Controller scene, int id, Vector2 pos, bool isBoss)
	{
		GameObject obj = MakeUnit(ResourcesManager.GetInst().GetMonsterResources(MonsterManager.GetInst().GetMonsterData(id).m_strResName), m_pMap.transform, "Monster", pos);
		Monster monster = obj.AddComponent<Monster>();
		monster.SetId(id);
		monster.SetPlayScene(scene);
		monster.m_isBoss = isBoss;
		return monster;
	}

	// A body for a unit prefab: its rigidbody and collider, tagged, and a trigger child TargetCollider tagged <tag>_Target that missiles hit.
	public static GameObject MakeUnit(Object prefab, Transform parent, string tag, Vector2 pos)
	{
		GameObject obj = (GameObject)Object.Instantiate(prefab, parent);
		obj.tag = tag;
		obj.transform.localPosition = pos;
		obj.AddComponent<Rigidbody2D>();
		obj.AddComponent<CapsuleCollider2D>().size = new Vector2(0.8f, 0.8f);
		Transform target = obj.transform.Find("TargetCollider");
		target.gameObject.tag = tag + "_Target";
		CapsuleCollider2D coll = target.gameObject.AddComponent<CapsuleCollider2D>();
		coll.isTrigger = true;
		coll.offset = new Vector2(0f, 0.3f);
		return obj;
	}
}
