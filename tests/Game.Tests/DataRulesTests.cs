/*
 * Checks rules carried by the game's tables by calling the game's own managers, which are shared
 * singletons. Every test calls Load first, so it starts from a reset test server with freshly
 * loaded tables. Rows that would normally come from the server are built from JSON text with the
 * ChemiJson parser. One test scans the source files in the src folder, which SourceDir finds by
 * walking upward from the test binary folder. The Citizen helper builds a bare worker for the
 * happiness and gold checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using ChemiJson;
using UnityEngine;
using Xunit;

// The rules the tables carry, through the game's own managers after GlobalManager.LoadTables.
public class DataRulesTests
{
	private static void Load()
	{
		TestServer.Reset();
		GlobalManager.GetInst().LoadTables();
	}

	private static JsonArrayCollection Json(string text)
	{
		// The cast means the text must be a JSON array; parsing an object here would throw
		// InvalidCastException.
		return (JsonArrayCollection)new JsonTextParser().Parse(text);
	}

	private static string SourceDir()
	{
		DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
		// Climbs one parent at a time until a folder holds src/GlobalManager.cs; past the drive
		// root dir becomes null and the next check throws.
		while (!File.Exists(Path.Combine(dir.FullName, "src", "GlobalManager.cs")))
		{
			dir = dir.Parent;
		}
		return Path.Combine(dir.FullName, "src");
	}

	// A level 1 citizen of no CON at its full 100 HP.
	private static CharacterManager.CharacterOwn Citizen(int id, int jobId)
	{
		CharacterManager.CharacterOwn citizen = new CharacterManager.CharacterOwn();
		citizen.m_iId = id;
		citizen.m_pData = new CharacterManager.CharacterBaseData { m_iGrade = 2, m_iJobId = jobId };
		// The equip list is set empty rather than left null, so code that reads the citizen's
		// equipment gets an empty list.
		citizen.m_lEquipItem = new List<ItemManager.Item>();
		citizen.m_iHp = 100;
		return citizen;
	}

	[Fact]
	public void EveryGenIdMakesACitizenWhoseHairAndFaceFitItsSex()
	{
		Load();
		CharacterManager cm = CharacterManager.GetInst();
		foreach (CharacterManager.CharacterGenData gen in cm.m_lDefaultGenDataList)
		{
			// Creation is random, so each gen row is drawn 30 times; each pick must come from that
			// row's lists, and a hair or face of sex type 3 fits either sex.
			for (int i = 0; i < 30; i++)
			{
				CharacterManager.CharacterBaseData data = cm.CreateCharacterBase(gen.m_iId);
				Assert.Contains(data.m_iSexType, gen.m_aSexType);
				Assert.Contains(data.m_iJobId, gen.m_aJobId);
				Assert.Contains(cm.GetHairData(data.m_iHairId).m_iSexType, new int[] { data.m_iSexType, 3 });
				Assert.Contains(cm.GetFaceData(data.m_iFaceId).m_iSexType, new int[] { data.m_iSexType, 3 });
				// The name must be exactly two runs of non-space characters joined by one space.
				Assert.Matches("^\\S+ \\S+$", data.m_strName);
			}
		}
	}

	[Fact]
	public void EveryConstantAndTextTheFilesNameResolves()
	{
		Load();
		List<string> missing = new List<string>();
		foreach (string file in Directory.GetFiles(SourceDir(), "*.cs"))
		{
			string code = File.ReadAllText(file);
			// Matches GetConstValue, GetConstValue_Int and GetConstValue_Float called with a
			// string literal; a float constant stored as "1.5" would still be listed, because
			// every value must parse as an int.
			foreach (Match match in Regex.Matches(code, "GetConstValue(?:_Int|_Float)?\\s*\\(\\s*\"(\\w+)\""))
			{
				if (!GlobalManager.GetInst().m_dConstData.TryGetValue(match.Groups[1].Value, out string value) || !int.TryParse(value, out int _))
				{
					missing.Add(match.Groups[1].Value);
				}
			}
			// Only the literal LanguageManager.GetInst().GetText("KEY") form is found, and the key
			// must exist in both the Korean and the English table; calls that pass a variable key
			// are not checked.
			foreach (Match match in Regex.Matches(code, "LanguageManager\\.GetInst\\s*\\(\\s*\\)\\s*\\.\\s*GetText\\s*\\(\\s*\"(\\w+)\"\\s*[,)]"))
			{
				if (!LanguageManager.GetInst().m_dKorean.ContainsKey(match.Groups[1].Value) || !LanguageManager.GetInst().m_dEnglish.ContainsKey(match.Groups[1].Value))
				{
					missing.Add(match.Groups[1].Value);
				}
			}
		}
		// All names are gathered before this one assert, so a failure lists every unresolved name
		// at once.
		Assert.Empty(missing);
	}

	[Fact]
	public void CitizenLevelFollowsTheNextExpOfEachRow()
	{
		Load();
		CharacterManager cm = CharacterManager.GetInst();
		Assert.Equal(1, cm.GetCitizenLevelByExp(99));
		Assert.Equal(2, cm.GetCitizenLevelByExp(100));
		Assert.Equal(5, cm.GetCitizenLevelByExp(5000));
		Assert.False(cm.IsMaxLevel(999));
		Assert.True(cm.IsMaxLevel(1000));
	}

	[Fact]
	public void LevelUpPreviewShowsTheNewLevelAndLeavesTheItem()
	{
		Load();
		// Work suit 201 (grade 1, exp weight 10): level 1 ends at 20 exp, 2 at 50, 3 at 90.
		ItemManager.Item item = new ItemManager.Item(30 * 10000 + 201, 1);
		Assert.Equal(2, item.GetLevel());

		// Exp 30 is past level 1's end at 20, so the item is level 2; adding 40 gives 70, past 50,
		// so the preview is level 3 with rate (70-50)/(90-50) = 0.5, and m_iExp stays 30.
		float rate = item.GetNextLvUpRate(out int level, 40);
		Assert.Equal(3, level);
		Assert.Equal(0.5f, rate, 3);
		Assert.Equal(30, item.m_iExp);
		Assert.Equal(2, item.GetLevel());
	}

	[Fact]
	public void GoldRoundCountsOpenGoldRoomsByEachWorkersHappiness()
	{
		Load();
		RoomManager rm = RoomManager.GetInst();
		rm.ParseRoomsData(Json("[{\"id\":2,\"level\":1},{\"id\":4,\"level\":1}]"), rm.m_lRoomFloorData);
		// Floor 4 is the mine (gold, miners' room), floor 2 the living quarters.
		rm.GetRoomFloorData(4).m_dWorkSlotList[1] = Citizen(1, 1);
		rm.GetRoomFloorData(4).m_dWorkSlotList[2] = Citizen(2, 2);
		rm.GetRoomFloorData(2).m_dWorkSlotList[1] = Citizen(3, 1);

		// Basic 50 + full health 10, + 10 for the miner in the mine.
		Assert.Equal(70, CharacterManager.GetInst().GetNowHappinessRate(rm.GetRoomFloorData(4).m_dWorkSlotList[1]));
		Assert.Equal(60, CharacterManager.GetInst().GetNowHappinessRate(rm.GetRoomFloorData(4).m_dWorkSlotList[2]));
		// The round is 20 for the miner at 70 plus 10 for the worker at 60, which is 30; the
		// worker on floor 2 adds nothing.
		Assert.Equal(20, CharacterManager.GetInst().GetCreateGoldByHappinessRate(70));
		Assert.Equal(10, CharacterManager.GetInst().GetCreateGoldByHappinessRate(60));
		Assert.Equal(30, rm.GetTotalProductionAmount());
	}

	[Fact]
	public void MissionProgressCountsOnlyMatchingTargetsFromTheSavedCount()
	{
		Load();
		PlayerPrefs.SetInt("MissionCount_1", 0);
		// The saved 4 is read while parsing, since mission 2 later shows 5 even though the key is
		// set back to 0 after the parse.
		PlayerPrefs.SetInt("MissionCount_2", 4);
		PlayerPrefs.SetInt("MissionCount_3", 0);
		MissionManager mm = MissionManager.GetInst();
		mm.ParseMissionData(Json("[{\"id\":1},{\"id\":2},{\"id\":3}]"));
		PlayerPrefs.SetInt("MissionCount_2", 0);
		List<MissionManager.MissionData> missions = PlayerManager.GetInst().m_pMissionList;

		// Mission 1 counts any monster, 2 only monster 1, 3 item 101 on map 1 only.
		mm.IncreaseActiveMissionData(MissionManager.MissionType.SpecificMonster, 1, 1);
		// Mission 2 gains only the one kill of monster 1 (4 + 1 = 5); the monster 4 kill is not
		// counted for it.
		mm.IncreaseActiveMissionData(MissionManager.MissionType.SpecificMonster, 4, 1);
		mm.IncreaseActiveMissionData(MissionManager.MissionType.TotalMonster, 4, 2);
		mm.IncreaseActiveMissionData(MissionManager.MissionType.SpecificItem, 101, 3, 2);
		// Mission 3 takes this map 1 pickup and nothing from the call with 3 before it.
		mm.IncreaseActiveMissionData(MissionManager.MissionType.SpecificItem, 101, 1, 1);

		Assert.Equal(2, missions[0].m_iNowCount);
		Assert.Equal(5, missions[1].m_iNowCount);
		Assert.Equal(1, missions[2].m_iNowCount);
	}

	[Fact]
	public void MapsOpenAlongTheChainAndItemsTraceToTheirThemes()
	{
		Load();
		MapManager mm = MapManager.GetInst();
		mm.ParseMapData(Json("[{\"mapId\":1,\"isClear\":true,\"challengeTime\":0,\"star\":0},{\"mapId\":2,\"isClear\":false,\"challengeTime\":0,\"star\":0}]"));
		Assert.Equal(2, mm.GetLastOpenMapData().m_iId);
		// Map 2 opens because map 1 is cleared; map 3 stays shut because map 2 is not.
		Assert.True(mm.IsUnlockConditionCheck(mm.GetMapData(2)));
		Assert.False(mm.IsUnlockConditionCheck(mm.GetMapData(3)));

		// The armor kit drops in factory stages and from the boss, whose drop list also reaches
		// the sewer and the Infinity Shelter through monster set 3.
		Assert.Equal(new List<int> { 1, 2, 3 }, PublicFunction.FindAppearMap(192));
		Assert.Empty(PublicFunction.FindAppearMap(501));
	}

	// A citizen loaded with a named id marks that named citizen collected in the book.
	[Fact]
	public void ALoadedNamedCitizenIsCollected()
	{
		Load();
		// After Load the named entry is uncollected, so the true afterwards comes from
		// CreateCharacterOwn reading citizenNamedId 1.
		Assert.False(CharacterManager.GetInst().GetCitizenNamedData(1).m_isCollect);
		string json = "{\"rareType\":2,\"sexType\":1,\"skinColorId\":1,\"hairId\":1,\"faceId\":1,\"jobId\":1,\"grade\":2,\"con\":3,\"dex\":3,\"str\":3,\"luck\":3,"
			+ "\"pollutionLevel\":0,\"srl\":9,\"cureCnt\":0,\"hp\":50,\"rp\":40,\"shelterRoomTaskStartTs\":0,\"itemRecipeId\":0,\"lastExploreMapId\":0,\"desireId\":0,"
			+ "\"desireCnt\":0,\"citizenNamedId\":1,\"exp\":0,\"name\":\"Ann\",\"isExplore\":false}";
		CharacterManager.GetInst().CreateCharacterOwn((JsonObjectCollection)new JsonTextParser().Parse(json));
		Assert.True(CharacterManager.GetInst().GetCitizenNamedData(1).m_isCollect);
	}

	// A map piece of one name is each theme's own.
	[Fact]
	public void AMapPieceIsLoadedForItsTheme()
	{
		Load();
		// The same piece name under two theme keys must yield two different objects.
		Assert.NotSame(ResourcesManager.GetInst().GetMapPieceResources("1", "Wall"), ResourcesManager.GetInst().GetMapPieceResources("2", "Wall"));
	}
}
