using System;
using System.Collections.Generic;
using UnityEngine;

// The explore scene: builds the stages, drives the character and the monsters, and counts what the run gains.
public class PlayScene_Controller : MonoBehaviour
{
	// One map of the run.
	public class Stage
	{
		public int m_iId;
		public bool m_isClear;
		public GameObject m_pMap;
		public MapGenerator m_pMapGenerator;
		public List<Monster> m_pMonsters = new List<Monster>();
	}

	public enum ShowUpMessageType
	{
		Normal,
	}

	// A text that floats up over a unit.
	public class ShowUpMessage
	{
		public ShowUpMessageType m_eType;
		public string m_str;
	}

	private static PlayScene_Controller m_pInst;

	public static PlayScene_Controller Instance
	{
		get { return m_pInst; }
	}

	public PlayScene_WebRequest m_pPlayWebRequest;

	public JoyStick m_pJoyStick;

	public UIGrid m_pBuffGrid;

	public GameObject m_pDebuffIcon;	// prefab

	public GameObject m_pTextMesh;	// prefab with TextMesh and TextMeshOutLine

	public UILabel m_pNavigatorDistance;

	public UISprite m_pNavigatorStick;

	public GameObject m_pResultPanel;

	public GameObject m_pMarketBackPanel;

	[HideInInspector]
	public GameObject m_pMarketPanel;

	[HideInInspector]
	public Character m_pChar;

	// What the run gained, sent with explore/exit.
	[HideInInspector]
	public float m_fGameTimer;
	[HideInInspector]
	public int m_iGetExp;
	[HideInInspector]
	public int m_iGetGold;
	[HideInInspector]
	public int m_iGetRuby;
	[HideInInspector]
	public bool m_isGetAdBox;
	public Dictionary<int, int> m_dGetItemList = new Dictionary<int, int>();	// item id -> count
	public List<RescueCharacter> m_lGetCharacterList = new List<RescueCharacter>();
	public List<int> m_lKillMonsterList = new List<int>();

	[HideInInspector]
	public bool m_isAdRevival;
	[HideInInspector]
	public int resurrectionCount;

	private Dictionary<int, Stage> m_dStageMap = new Dictionary<int, Stage>();
	private int m_iNowStageNum;
	private bool m_isStart;
	private bool m_isUpdate;
	private bool m_isClear;

	private void Awake()
	{
		m_pInst = this;
	}

	public Dictionary<int, Stage> GetStageMap()
	{
		return m_dStageMap;
	}

	public Stage GetNowStage()
	{
		return m_dStageMap[m_iNowStageNum];
	}

	public int GetNowStageNum()
	{
		return m_iNowStageNum;
	}

	// Play runs (the character may be hurt) from leaving the start tile until it is reached again.
	public bool IsStart()
	{
		return m_isStart;
	}

	public void SetStart(bool isStart)
	{
		m_isStart = isStart;
	}

	// Missiles and monsters move only while this is set.
	public bool GetUpdate()
	{
		return m_isUpdate;
	}

	public void SetUpdate(bool isUpdate)
	{
		m_isUpdate = isUpdate;
	}

	// Set when the boss of a map not cleared before is killed.
	public bool GetClear()
	{
		return m_isClear;
	}

	public void SetClear(bool isClear)
	{
		m_isClear = isClear;
	}

	public void KillMonster(int id)
	{
		m_lKillMonsterList.Add(id);
	}

	public void AddExpBar(int exp)
	{
		throw new NotImplementedException();
	}

	public void DropGold(Transform target)
	{
		throw new NotImplementedException();
	}

	public void DropRuby(Transform target)
	{
		throw new NotImplementedException();
	}

	// cntRate rows are {item count, rate}; setRate rows pick the item set.
	public void DropItemSet(Transform target, int[,] cntRate, int[,] setRate)
	{
		throw new NotImplementedException();
	}

	public void RemainMonsterCheck()
	{
		throw new NotImplementedException();
	}

	public void SetMonsterLabel()
	{
		throw new NotImplementedException();
	}

	public void SetPollutionLabel()
	{
		throw new NotImplementedException();
	}

	public void MoveCameraEndTile()
	{
		throw new NotImplementedException();
	}

	public void StageClearEffect()
	{
		throw new NotImplementedException();
	}

	public void PrevMap()
	{
		throw new NotImplementedException();
	}

	public void ShowUpStringEffect(Transform target, Vector2 localPos, Vector3 scale, ShowUpMessage message, Color mainColor, Color outlineColor)
	{
		throw new NotImplementedException();
	}

	public void OpenOkPanel(string str, UI_Ok.State state)
	{
		throw new NotImplementedException();
	}

	public void OpenLoadingPanel(string str)
	{
		throw new NotImplementedException();
	}

	public void CloseLoadingPanel()
	{
		throw new NotImplementedException();
	}

	public void OpenRewardResultPanel(LobbyScene_RewardResultPanel.PanelState panelState, LobbyScene_RewardResultPanel.BoxType boxType)
	{
		throw new NotImplementedException();
	}

	public void CloseMarketPanel()
	{
		m_pMarketPanel.GetComponent<LobbyScene_MarketPanel>().ClosePanel();
	}
}
