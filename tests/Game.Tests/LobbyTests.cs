using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The lobby after a login against the server stand-in.
public class LobbyTests
{
	// Logged in, the lobby started (the luck table's event rate set first). The prefab cache goes too: Engine.Reset
	// destroyed what it held.
	private static GameServer Login(int randomEventRate = 0)
	{
		ResourcesManager.GetInst().Destroy();
		GameServer server = TestServer.Login();
		CharacterManager.GetInst().m_lAbilityLuckDataList.ForEach(d => d.m_iRandomEventRate = randomEventRate);
		Engine.Frame();
		return server;
	}

	private static LobbyScene_Controller Lobby()
	{
		return GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
	}

	private static LobbyScene_CharacterUnit Unit(int srl)
	{
		return Lobby().m_lCharacterUnitList.Find(u => u.m_pCharacterOwn.m_iId == srl);
	}

	[Fact]
	public void LobbyShowsTheGoodsTheFloorsAndAUnitPerCitizen()
	{
		GameServer server = Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			Assert.Equal(PlayerManager.GetInst().GetGold().ToString(), lobby.m_pBasicPanel.transform.Find("Goods/GoldLabel").GetComponent<UILabel>().text);
			Assert.Equal(PlayerManager.GetInst().GetRuby().ToString(), lobby.m_pBasicPanel.transform.Find("Goods/RubyLabel").GetComponent<UILabel>().text);
			Assert.Equal(RoomManager.GetInst().m_lRoomFloorData.Count, lobby.m_pRooms.transform.childCount);

			List<int> citizens = PlayerManager.GetInst().m_lCharacterList.ConvertAll(c => c.m_iId);
			List<int> units = lobby.m_lCharacterUnitList.ConvertAll(u => u.m_pCharacterOwn.m_iId);
			citizens.Sort();
			units.Sort();
			Assert.Equal(citizens, units);
			// A worker stands in its room; the others walk the open floors.
			Assert.Equal("Floor3", Unit(2).transform.parent.name);
			Assert.Equal(LobbyScene_CharacterUnit.CharacterMoveState.SlotEntry, Unit(2).GetUnitState());
			Assert.False(RoomManager.GetInst().GetRoomFloorData(Unit(3).m_iNowFloor).m_isLock);
		}
		finally
		{
			server.Stop();
		}
	}

	// The OK/Cancel popup waits for OK before its action: here the inventory upgrade the inventory panel asked for.
	[Fact]
	public void OkCancelPopupActsOnlyOnOk()
	{
		GameServer server = Login();
		try
		{
			LobbyScene_Controller lobby = Lobby();
			lobby.OpenItemListPanel(true, LobbyScene_InventoryPanel.Type.Normal, LobbyScene_InventoryPanel.PanelState.Normal);
			lobby.m_pItemListPanel.GetComponent<LobbyScene_InventoryPanel>().UpgradeInventory();
			UI_OkCancel popup = lobby.m_pFeedBackPanel.transform.Find("OkCancelBack").GetComponent<UI_OkCancel>();
			Assert.True(popup.gameObject.activeInHierarchy);

			popup.CancelBtn();
			Engine.Step(1f);
			Assert.Equal(1, InventoryManager.GetInst().m_iNowInventoryLevel);

			lobby.m_pItemListPanel.GetComponent<LobbyScene_InventoryPanel>().UpgradeInventory();
			popup.OkBtn();
			Assert.False(popup.gameObject.activeInHierarchy);
			TestServer.StepUntil(() => InventoryManager.GetInst().m_iNowInventoryLevel == 2);
			Assert.Equal(2, InventoryManager.GetInst().m_iNowInventoryLevel);
		}
		finally
		{
			server.Stop();
		}
	}

	// Random events come once a login, to workers of the production rooms; a touch pays one out.
	[Fact]
	public void RandomEventsComeOnceALoginToProductionWorkers()
	{
		GameServer server = Login(100);
		try
		{
			Assert.True(Unit(2).m_isRandomEvent);
			Assert.True(Unit(2).m_pRandomEventIcon.activeSelf);
			Assert.False(Unit(1).m_isRandomEvent);

			typeof(LobbyScene_CharacterUnit).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Unit(2), null);
			TestServer.StepUntil(() => !Unit(2).m_isRandomEvent);
			Assert.False(Unit(2).m_pRandomEventIcon.activeSelf);

			AutoFade.LoadLevel("LobbyScene");
			Engine.Frame();
			Engine.Frame();
			Assert.False(Unit(2).m_isRandomEvent);
		}
		finally
		{
			server.Stop();
		}
	}
}
