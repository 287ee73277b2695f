using System;
using ChemiJson;
using UnityEngine;
using Xunit;

public class PlayTests
{
	// A finger pressed on the stick at the screen's middle and dragged 100 pixels that way; zero lifts it.
	private static void Stick(JoyStick joyStick, Vector2 dir)
	{
		if (dir != Vector2.zero)
		{
			Engine.Touch(new Vector2(640f, 360f));
			joyStick.Press();
		}
		Engine.Touch(dir == Vector2.zero ? null : new Vector2(640f, 360f) + dir * 100f);
	}

	// Frames until the condition holds, which it must within the simulated seconds.
	private static void StepUntil(Func<bool> condition, float seconds)
	{
		for (int i = 0; i < seconds * 30f && !condition(); i++)
			Engine.Frame();
		Assert.True(condition());
	}

	// The play scene alone, for a citizen with a bot, without a server.
	private static PlayScene_Controller LoadPlay()
	{
		TestServer.Reset();
		GlobalManager.GetInst().LoadTables();
		TestServer.RegisterScenes();
		string json = "{\"rareType\":1,\"sexType\":1,\"skinColorId\":1,\"hairId\":1,\"faceId\":1,\"jobId\":1,\"grade\":2,\"con\":3,\"dex\":3,\"str\":3,\"luck\":3,"
			+ "\"pollutionLevel\":0,\"srl\":1,\"cureCnt\":0,\"hp\":50,\"rp\":40,\"shelterRoomTaskStartTs\":0,\"itemRecipeId\":0,\"lastExploreMapId\":0,\"desireId\":0,"
			+ "\"desireCnt\":0,\"citizenNamedId\":0,\"exp\":120,\"name\":\"Ann\",\"isExplore\":false,\"itemBotId\":401}";
		PlayerManager.GetInst().m_pSelectCharacter = CharacterManager.GetInst().CreateCharacterOwn((JsonObjectCollection)new JsonTextParser().Parse(json));
		MapManager.GetInst().SetNowSelectMap(1);
		MapManager.GetInst().selectPlayType = 1;
		Engine.LoadScene("PlayScene");
		Engine.Step(0.5f);
		return PlayScene_Controller.Instance;
	}

	[Fact]
	public void ExploreMovesFightsAndReportsTheKill()
	{
		GameServer server = TestServer.Login();
		try
		{
			GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pSelectCharacter = PlayerManager.GetInst().GetCharacter(1);
			GameObject.Find("SceneController").GetComponent<LobbyScene_WebRequest>().EquipItem(1, 4, 401, false);
			TestServer.StepUntil(() => PlayerManager.GetInst().GetCharacter(1).GetEquipItem(4) != null);
			PlayScene_Controller scene = TestServer.StartExplore(1, 1);
			Character character = scene.m_pChar;
			Assert.Equal(scene.GetNowStage().m_pMapGenerator.m_pStartTile.transform.position, character.transform.position);

			Stick(scene.m_pJoyStick, Vector2.right);
			Engine.Step(1f);
			Assert.True(character.transform.position.x > 2f);
			Stick(scene.m_pJoyStick, Vector2.zero);
			Engine.Frame();
			Vector3 stop = character.transform.position;
			Engine.Step(0.5f);
			Assert.Equal(stop, character.transform.position);

			// Off the start tile the play runs; with a monster in the bot's range its missiles hit until it falls.
			StepUntil(() => scene.IsStart(), 30f);
			Monster monster = scene.GetNowStage().m_pMonsters[0];
			monster.transform.position = character.transform.position + new Vector3(1.2f, 0f, 0f);
			StepUntil(() =>
			{
				Vector2 dir = monster.transform.position - character.transform.position;
				Stick(scene.m_pJoyStick, dir.magnitude < 1f ? Vector2.zero : dir.normalized);
				return monster.GetHp() < monster.GetMaxHp();
			}, 60f);
			Assert.True(monster.GetHp() < monster.GetMaxHp());
			Stick(scene.m_pJoyStick, Vector2.zero);
			StepUntil(() => monster.GetUnitState() == UnitBase.UnitState.Dead, 60f);
			Assert.Contains(monster.GetId(), scene.m_lKillMonsterList);

			scene.DropItemSet(character.transform, new int[,] { { 1, 100 } }, new int[,] { { 101, 100 } });
			scene.ExitBtn();
			TestServer.StepUntil(() => Engine.ActiveScene == "LobbyScene");

			// The lobby opens with what the explorer brought home.
			Engine.Frame();
			LobbyScene_Controller lobby = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
			Assert.True(lobby.m_pExploreReturnPanel.activeSelf);
			Assert.NotEmpty(PlayerManager.GetInst().GetCharacter(1).m_lHaveItem);
			Assert.Equal(PlayerManager.GetInst().GetCharacter(1).m_lHaveItem.Count, lobby.m_pExploreReturnPanel.GetComponent<LobbyScene_ExploreReturnPanel>().m_pExploreReturnListTable.transform.childCount);
			Assert.False(PlayerManager.GetInst().m_isEndExplore);

			// The server kept the kill: the next login shows the monster as met.
			TestServer.Reset();
			TestServer.LoadLogin();
			Assert.True(MonsterManager.GetInst().GetMonsterData(monster.GetId()).m_isKill);
		}
		finally
		{
			server.Stop();
		}
	}

	// Stage 2's start tile leads back beside stage 1's end tile (not onto it), with a rescued citizen safe; stage 1's ends the run.
	[Fact]
	public void StartTilesGoBackAMapThenEndTheRun()
	{
		PlayScene_Controller scene = LoadPlay();
		Character character = scene.m_pChar;
		foreach (Monster monster in scene.GetNowStage().m_pMonsters)
			monster.SetHp(0f);
		StepUntil(() => scene.GetUpdate(), 5f);
		character.transform.position = scene.GetNowStage().m_pMapGenerator.m_pEndTile.transform.position;
		Engine.Step(0.5f);
		Assert.Equal(2, scene.GetNowStageNum());
		Assert.False(scene.IsStart());

		Vector3 startTile = scene.GetNowStage().m_pMapGenerator.m_pStartTile.transform.position;
		character.transform.position = startTile + new Vector3(3f, 0f, 0f);
		Engine.Step(0.2f);
		Assert.True(scene.IsStart());
		Assert.True(character.m_isInvincible);

		// The citizen of the last stage rides along and is safe at the start tile.
		RescueCharacter rescue = scene.GetNowStage().m_pMap.GetComponentsInChildren<RescueCharacter>()[0];
		character.transform.position = rescue.transform.position;
		Engine.Step(0.2f);
		Assert.Same(rescue, character.GetNowRescueCharacter());
		character.transform.position = startTile;
		Engine.Step(1f);
		Assert.Equal(1, scene.GetNowStageNum());
		Assert.True(scene.IsStart());
		Assert.Null(character.GetNowRescueCharacter());
		Assert.Contains(rescue, scene.m_lGetCharacterList);

		character.transform.position = scene.GetNowStage().m_pMapGenerator.m_pStartTile.transform.position;
		Engine.Step(2f);
		Assert.True(scene.m_pResultPanel.activeSelf);
		Assert.False(scene.m_pResultPanel.transform.Find("DeadBack").gameObject.activeSelf);
		Assert.Equal(1, scene.m_pResultPanel.transform.Find("CharacterGrid").childCount);
		Assert.False(scene.GetUpdate());
	}

	// The citizen carries no more items than its strength allows.
	[Fact]
	public void DropsStopAtTheCarryingLimit()
	{
		PlayScene_Controller scene = LoadPlay();
		int max = CharacterManager.GetInst().GetItemMaxCount(scene.m_pChar.m_pCharacterOwn);
		scene.DropItemSet(scene.m_pChar.transform, new int[,] { { max - 1, 100 } }, new int[,] { { 101, 100 } });
		scene.DropItemSet(scene.m_pChar.transform, new int[,] { { 5, 100 } }, new int[,] { { 102, 100 } });
		Assert.Equal(max - 1, scene.m_dGetItemList[101]);
		Assert.Equal(1, scene.m_dGetItemList[102]);
	}

	// A dead citizen takes no more hits; the ruby revival (explore/resurrection) brings it back, briefly invincible.
	[Fact]
	public void DeathOpensTheResultAndRevivalResumes()
	{
		GameServer server = TestServer.Login();
		try
		{
			PlayScene_Controller scene = TestServer.StartExplore(1, 2);
			Character character = scene.m_pChar;
			Assert.True(character.SufferHp(1000, true, true));
			Assert.Equal(UnitBase.UnitState.Dead, character.GetUnitState());
			Assert.Equal(0, character.m_pCharacterOwn.m_iHp);
			Assert.False(character.SufferHp(10, true, true));
			Assert.True(scene.m_pResultPanel.transform.Find("DeadBack").gameObject.activeInHierarchy);
			Assert.False(scene.GetUpdate());

			scene.RevivalBtn();
			TestServer.StepUntil(() => !scene.m_pResultPanel.activeSelf);
			Assert.Equal(UnitBase.UnitState.Normal, character.GetUnitState());
			Assert.Equal(1, scene.resurrectionCount);
			Assert.True(scene.GetUpdate());
			Assert.False(character.SufferHp(10, true, true));
		}
		finally
		{
			server.Stop();
		}
	}
}
