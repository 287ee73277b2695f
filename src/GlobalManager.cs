/*
 * Holds the constant table as raw key-to-text pairs and, through LoadTables, fills it and the
 * other managers' tables from JSON text assets. GetInst creates the single instance lazily. The
 * GetConstValue family reads the dictionary that LoadTables replaced, so constants exist only
 * after it has run. LoadTables sends every table through Load, which deserializes with one shared
 * option set whose converter turns nested JSON arrays into int[,]. A few tables are linked after
 * loading, so their order inside LoadTables matters: monster drops before monsters, and collection
 * themes before the flat character list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

/// <summary>
/// Global constants by key (the Const table); GetConstValue gives the raw text that callers parse.
/// LoadTables fills the constants, the texts and every manager's tables from Resources once.
/// </summary>
public class GlobalManager
{
	/// <summary>
	/// Created on the first GetInst call. Destroy clears it, so the next call builds an instance
	/// with no constants and the load flag unset.
	/// </summary>
	private static GlobalManager m_pInst;

	/// <summary>
	/// LoadTables assigns a new dictionary here rather than filling this one, so a reference taken
	/// before loading keeps pointing at the empty starting dictionary.
	/// </summary>
	public Dictionary<string, string> m_dConstData = new Dictionary<string, string>();
	private bool m_isLoaded;

	public static GlobalManager GetInst()
	{
		if (m_pInst == null)
		{
			m_pInst = new GlobalManager();
		}
		return m_pInst;
	}

	public void Destroy()
	{
		m_pInst = null;
	}

	// An unknown key throws KeyNotFoundException.
	public string GetConstValue(string key)
	{
		return m_dConstData[key];
	}

	public int GetConstValue_Int(string key)
	{
		// int.Parse reads with the current culture and throws FormatException for non-integer text
		// such as "1.5".
		return int.Parse(GetConstValue(key));
	}

	public float GetConstValue_Float(string key)
	{
		// The invariant culture makes "0.25" parse as 0.25 on every device, including those whose
		// locale writes the decimal separator as a comma.
		return float.Parse(GetConstValue(key), CultureInfo.InvariantCulture);
	}

	// Loads once per instance: Destroy, then GetInst, to load again (the managers' Destroy empties them).
	public void LoadTables()
	{
		if (m_isLoaded)
		{
			return;
		}
		// Set before any table is read, so a later call on this instance returns at once.
		m_isLoaded = true;

		// Keys are constant names. Values stay as text and are parsed only when a GetConstValue_*
		// call asks for them.
		m_dConstData = Load<Dictionary<string, string>>("Table/Const");
		LanguageManager lm = LanguageManager.GetInst();
		lm.m_dKorean = Load<Dictionary<string, string>>("Language/Korean");
		lm.m_dEnglish = Load<Dictionary<string, string>>("Language/English");
		// The other languages have no text files yet: they show the English texts rather than fail on every known key.
		lm.m_dGerman = lm.m_dTurkish = lm.m_dPortuguese = lm.m_dSpanish = lm.m_dRussian = lm.m_dFrench = lm.m_dEnglish;
		lm.m_dChineseSimplified = lm.m_dChineseTraditional = lm.m_dThai = lm.m_dIndonesian = lm.m_dVietnamese = lm.m_dEnglish;

		// Each assignment below replaces the manager's list with the deserialized one, dropping
		// whatever the manager held before.
		CharacterManager cm = CharacterManager.GetInst();
		cm.m_lDefaultGenDataList = Load<List<CharacterManager.CharacterGenData>>("Table/DefaultGen");
		cm.m_lMutationGenDataList = Load<List<CharacterManager.MutationGenData>>("Table/MutationGen");
		cm.m_lCitizenGenDataList = Load<List<CharacterManager.CitizenGenData>>("Table/CitizenGen");
		cm.m_lCitizenNamedDataList = Load<List<CharacterManager.CitizenNamedData>>("Table/CitizenNamed");
		cm.m_lCitizenRareTypeDataList = Load<List<CharacterManager.CitizenRareTypeData>>("Table/CitizenRareType");
		cm.m_lAbilityConDataList = Load<List<CharacterManager.AbilityConData>>("Table/AbilityCon");
		cm.m_lAbilityDexDataList = Load<List<CharacterManager.AbilityDexData>>("Table/AbilityDex");
		cm.m_lAbilityStrDataList = Load<List<CharacterManager.AbilityStrData>>("Table/AbilityStr");
		cm.m_lAbilityLuckDataList = Load<List<CharacterManager.AbilityLuckData>>("Table/AbilityLuck");
		cm.m_lHairDataList = Load<List<CharacterManager.HairData>>("Table/Hair");
		cm.m_lFaceDataList = Load<List<CharacterManager.FaceData>>("Table/Face");
		cm.m_lCitizenLevelDataList = Load<List<CharacterManager.CitizenLevelData>>("Table/CitizenLevel");
		cm.m_lMutationCureDataList = Load<List<CharacterManager.MutationCureData>>("Table/MutationCure");
		cm.m_lCitizenHpPlusHappiness = Load<List<CharacterManager.CitizenHpPlusHappiness>>("Table/CitizenHpPlusHappiness");
		cm.m_lHappinessCreate = Load<List<CharacterManager.HappinessCreate>>("Table/HappinessCreate");
		cm.m_lHappinessDesire = Load<List<CharacterManager.HappinessDesire>>("Table/HappinessDesire");
		cm.m_lMutationGachaDataList = Load<List<CharacterManager.MutationGachaData>>("Table/MutationGacha");
		cm.m_lMutationPollutionLevelDataList = Load<List<CharacterManager.MutationPollutionLevelData>>("Table/MutationPollutionLevel");
		cm.m_lCitizenGachaDataList = Load<List<CharacterManager.CitizenGachaData>>("Table/CitizenGacha");
		cm.m_lCitizenNamedGachaDataList = Load<List<CharacterManager.CitizenNamedGachaData>>("Table/CitizenNamedGacha");
		cm.m_lFirstNameList = Load<List<string>>("Table/FirstName");
		cm.m_lLastNameList = Load<List<string>>("Table/LastName");

		ItemManager im = ItemManager.GetInst();
		im.m_lItemDataList = Load<List<ItemManager.ItemData>>("Table/Item");
		im.m_lItemRecipeDataList = Load<List<ItemManager.ItemRecipeData>>("Table/ItemRecipe");
		im.m_lItemGrade = Load<List<ItemManager.ItemGrade>>("Table/ItemGrade");
		im.m_lItemGradeMat = Load<List<ItemManager.ItemGradeMaterial>>("Table/ItemGradeMaterial");
		im.m_lItemSuitDataList = Load<List<ItemManager.ItemSuitData>>("Table/ItemSuit");
		im.m_lItemSuitLevelDataList = Load<List<ItemManager.ItemSuitLevelData>>("Table/ItemSuitLevel");
		im.m_lItemMaskDataList = Load<List<ItemManager.ItemMaskData>>("Table/ItemMask");
		im.m_lItemMaskLevelDataList = Load<List<ItemManager.ItemMaskLevelData>>("Table/ItemMaskLevel");
		im.m_lItemBotDataList = Load<List<ItemManager.ItemBotData>>("Table/ItemBot");
		im.m_lItemBotLevelDataList = Load<List<ItemManager.ItemBotLevelData>>("Table/ItemBotLevel");
		InventoryManager.GetInst().m_lInventoryDataList = Load<List<InventoryManager.InventoryData>>("Table/Inventory");

		// A monster's drop list is the drop rows its m_aDropId names.
		MonsterManager mm = MonsterManager.GetInst();
		mm.m_lMonsterDropDataList = Load<List<MonsterManager.MonsterDropData>>("Table/MonsterDrop");
		mm.m_lMonsterMoveDataList = Load<List<MonsterManager.MonsterMoveData>>("Table/MonsterMove");
		mm.m_lMonsterSetDataList = Load<List<MonsterManager.MonsterSetData>>("Table/MonsterSet");
		mm.m_lMonsterDataList = Load<List<MonsterManager.MonsterData>>("Table/Monster");
		foreach (MonsterManager.MonsterData monsterData in mm.m_lMonsterDataList)
		{
			// Needs the drop table loaded above. Example: m_aDropId {3, 7} picks every drop row
			// whose m_iId is 3 or 7, in the drop table's order rather than the array's; an id with
			// no row is simply skipped.
			monsterData.li_MonsterDrop = mm.m_lMonsterDropDataList.FindAll(d => Array.IndexOf(monsterData.m_aDropId, d.m_iId) >= 0);
		}
		MissileManager.Instance.m_lMissileDataList = Load<List<MissileManager.MissileData>>("Table/Missile");

		RewardManager rm = RewardManager.GetInst();
		rm.m_lDailyRewardDataList = Load<List<RewardManager.DailyRewardData>>("Table/DailyReward");
		// Object keys in this JSON are numeric strings, so "12" becomes the int key 12 with its
		// reward list.
		rm.m_dPackageRewardDataList = Load<Dictionary<int, List<RewardManager.RewardData>>>("Table/PackageReward");
		rm.m_lGachaDataList = Load<List<RewardManager.Gacha>>("Table/Gacha");
		rm.m_lPvPRankRewardDataList = Load<List<RewardManager.PvPRankRewardData>>("Table/PvPRankReward");
		CollectionRewardManager.Instance.list_ThemaData = Load<List<CollectionRewardManager.ThemaData>>("Table/CollectionThema");
		// Rebuilt from nothing on each load, then filled theme by theme in table order; a
		// character listed under two themes appears twice.
		CollectionRewardManager.Instance.list_Character = new List<CollectionRewardManager.CharacterData>();
		foreach (CollectionRewardManager.ThemaData themaData in CollectionRewardManager.Instance.list_ThemaData)
		{
			CollectionRewardManager.Instance.list_Character.AddRange(themaData.list_Character);
		}

		MapManager.GetInst().m_lThemaDataList = Load<List<MapManager.ThemaData>>("Table/Thema");
		MapManager.GetInst().m_lMapDataList = Load<List<MapManager.MapData>>("Table/Map");
		StageManager.GetInst().m_lStageDataList = Load<List<StageManager.StageData>>("Table/Stage");
		RoomManager.GetInst().m_lRoomsDataList = Load<List<RoomManager.RoomsData>>("Table/Rooms");
		RoomManager.GetInst().m_lRoomLevelDataList = Load<List<RoomManager.RoomLevelData>>("Table/RoomLevel");
		RoomManager.GetInst().m_lFloorUnlockConditionList = Load<List<RoomManager.FloorUnlockCondition>>("Table/FloorUnlockCondition");
		RoomManager.GetInst().m_lOriginalRoomFloorData = Load<List<RoomManager.RoomFloorData>>("Table/RoomFloor");
		MissionManager.GetInst().m_lMissionDataList = Load<List<MissionManager.MissionData>>("Table/Mission");
		MarketManager.GetInst().m_lMarketSaleDataList = Load<List<MarketManager.MarketSaleData>>("Table/MarketSale");
		BuffManager.GetInst().m_lBuffDataList = Load<List<BuffManager.buffData>>("Table/Buff");
		BuffManager.GetInst().m_lBuffSetDataList = Load<List<BuffManager.BuffSetData>>("Table/BuffSet");
		BuffManager.GetInst().m_lPrepareBuffDataList = Load<List<BuffManager.PrepareBuffData>>("Table/PrepareBuff");
		GuideManager.GetInst().m_lGuideList = Load<List<GuideManager.GuideData>>("Table/Guide");
		GuideManager.GetInst().m_lGuideStep = Load<List<GuideManager.GuideStepData>>("Table/GuideStep");
		InvasionManager.GetInst().m_lOccupationDataList = Load<List<InvasionManager.OccupationData>>("Table/Occupation");
	}

	/// <summary>
	/// IncludeFields is needed because the table classes, such as GuideData, keep their data in
	/// public fields, which the serializer otherwise ignores. The one instance is reused for every
	/// Load call.
	/// </summary>
	private static readonly JsonSerializerOptions m_pJsonOptions = new JsonSerializerOptions { IncludeFields = true, Converters = { new IntMatrixConverter() } };

	private static T Load<T>(string path)
	{
		// The path is relative to a Resources folder and has no extension. The whole asset text is
		// deserialized as T in one call.
		return JsonSerializer.Deserialize<T>(Resources.Load<TextAsset>(path).text, m_pJsonOptions);
	}

	// int[,] tables are written as arrays of equal rows.
	private class IntMatrixConverter : JsonConverter<int[,]>
	{
		public override int[,] Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			int[][] rows = JsonSerializer.Deserialize<int[][]>(ref reader, options);
			// The column count comes from the first row. Example: [[1,2,3],[4,5,6]] gives a 2 by 3
			// matrix, and an empty array gives 0 by 0. A shorter later row leaves its missing
			// cells at 0, and a longer one throws IndexOutOfRangeException.
			int[,] matrix = new int[rows.Length, rows.Length == 0 ? 0 : rows[0].Length];
			for (int i = 0; i < rows.Length; i++)
			{
				for (int j = 0; j < rows[i].Length; j++)
				{
					matrix[i, j] = rows[i][j];
				}
			}
			return matrix;
		}

		public override void Write(Utf8JsonWriter writer, int[,] value, JsonSerializerOptions options)
		{
			// Tables are only read, so writing an int[,] with these options throws.
			throw new NotSupportedException();
		}
	}
}
