using System;
using System.Collections.Generic;
using ChemiJson;
using UnityEngine;
using Xunit;

// Rules of the lobby's lists, through their panels in the lobby scene.
public class PanelTests
{
	private static CharacterManager.CharacterOwn Own(int srl, string name, int grade)
	{
		string json = "{\"rareType\":1,\"sexType\":1,\"skinColorId\":1,\"hairId\":1,\"faceId\":1,\"jobId\":1,\"grade\":" + grade
			+ ",\"con\":3,\"dex\":3,\"str\":3,\"luck\":3,\"pollutionLevel\":2,\"srl\":" + srl + ",\"cureCnt\":0,\"hp\":50,\"rp\":40,\"shelterRoomTaskStartTs\":0,"
			+ "\"itemRecipeId\":0,\"lastExploreMapId\":0,\"desireId\":0,\"desireCnt\":0,\"citizenNamedId\":0,\"exp\":120,\"name\":\"" + name + "\",\"isExplore\":false}";
		return CharacterManager.GetInst().CreateCharacterOwn((JsonObjectCollection)new JsonTextParser().Parse(json));
	}

	private static List<string> Names(UIReuseGrid grid)
	{
		List<string> names = new List<string>();
		for (int i = 0; i < grid.transform.childCount; i++)
		{
			names.Add(grid.transform.GetChild(i).Find("Name").GetComponent<UILabel>().text);
		}
		names.Sort();
		return names;
	}

	[Fact]
	public void ExploreListLeavesOutMutantsAndCitizensAwayOrBackWithLoot()
	{
		Engine.Reset();
		GlobalManager.GetInst().Destroy();
		CharacterManager.GetInst().Destroy();
		MapManager.GetInst().Destroy();
		PlayerManager.GetInst().Destroy();
		GlobalManager.GetInst().LoadTables();
		Engine.RegisterScene("LobbyScene", ("SceneController", new Type[] { typeof(LobbyScene_Controller), typeof(LobbyScene_WebRequest) }),
			("PvPController", new Type[] { typeof(LobbyScene_PvPControl) }));
		List<CharacterManager.CharacterOwn> list = PlayerManager.GetInst().m_lCharacterList;
		list.Add(Own(1, "Ann", 2));
		list.Add(Own(2, "Bob", 2));
		list.Add(Own(3, "Cid", 2));
		list.Add(Own(4, "Mut", 1));
		list[1].m_iExploreWaitType = 1;
		MapManager.GetInst().m_lAutoExploreInfoList.Add(new MapManager.AutoExploreInfo { m_iCharacterSrl = 3, m_iThemaId = 1 });
		Engine.LoadScene("LobbyScene");
		LobbyScene_Controller lobby = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
		UIReuseGrid grid = lobby.m_pCitizenListPanel.GetComponent<LobbyScene_CitizenListPanel>().m_pReuseGrid;

		lobby.OpenCitizenListPanel(LobbyScene_CitizenListPanel.PanelState.ExploreStart, true);
		Assert.Equal(new List<string> { "Ann" }, Names(grid));

		lobby.OpenCitizenListPanel(LobbyScene_CitizenListPanel.PanelState.AllShow, true);
		Assert.Equal(new List<string> { "Ann", "Bob", "Cid" }, Names(grid));
	}
}
