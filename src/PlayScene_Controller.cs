using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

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

	private const int MAX_INFO_COUNT = 5;

	private static PlayScene_Controller m_pInst;

	public static PlayScene_Controller Instance
	{
		get { return m_pInst; }
	}

	public PlayScene_WebRequest m_pPlayWebRequest;

	public JoyStick m_pJoyStick;

	public FollowCam m_pFollowCam;

	public UIGrid m_pBuffGrid;

	public GameObject m_pDebuffIcon;	// prefab

	public GameObject m_pTextMesh;	// prefab with TextMesh and TextMeshOutLine

	public UILabel m_pNavigatorDistance;

	public UISprite m_pNavigatorStick;

	public UILabel m_pGoldLabel;
	public UILabel m_pRubyLabel;
	public UILabel m_pHpLabel;
	public UILabel m_pRpLabel;
	public UILabel m_pTimeLabel;
	public UILabel m_pMonsterLabel;
	public UILabel m_pPollutionLabel;
	public UISlider m_pExpBar;

	public UIGrid m_pInfoGrid;	// the last messages of the run
	public GameObject m_pInfoContent;	// prefab with PlayScene_ExploreInfoContent
	public PlayScene_CharacterContent m_pRescueContent;	// the citizen riding along

	public GameObject m_pResultPanel;	// children Gold, Ruby, Exp, Time, ItemGrid, CharacterGrid, DeadBack
	public GameObject m_pItemContent;	// prefab with PlayScene_ItemContent
	public GameObject m_pCharacterContent;	// prefab with PlayScene_CharacterContent

	public UI_Ok m_pOkPanel;

	public GameObject m_pLoadingPanel;

	public LobbyScene_RewardResultPanel m_pRewardResultPanel;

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
	private int m_iNowStageNum;	// from 1
	private bool m_isStart;
	private bool m_isUpdate;
	private bool m_isClear;
	private bool m_isAdBoxMade;

	private void Awake()
	{
		m_pInst = this;
		m_pPlayWebRequest.m_pPlayScene = this;
	}

	private void OnDestroy()
	{
		if (m_pInst == this)
			m_pInst = null;
	}

	// The stages of the selected map, the citizen of the explore start on the first start tile, then play.
	private void Start()
	{
		ObjPoolManager.GetInst().UnLoadObj();
		ObjPoolManager.GetInst().LoadPollutionLiquidPool(10);

		int[] stageIds = MapManager.GetInst().GetNowSelectMap().m_aStageData;
		for (int i = 0; i < stageIds.Length; i++)
		{
			Stage stage = new Stage();
			stage.m_iId = stageIds[i];
			stage.m_pMapGenerator = new MapGenerator();
			stage.m_pMap = stage.m_pMapGenerator.Generate(this, stage, i + 1, i + 1 == stageIds.Length);
			m_dStageMap.Add(i + 1, stage);
		}

		GameObject obj = MapGenerator.MakeUnit(ResourcesManager.GetInst().GetCharacterResources("Character"), null, "Character", Vector2.zero);
		m_pChar = obj.AddComponent<Character>();
		m_pChar.coll_Target = obj.transform.Find("TargetCollider").GetComponent<CapsuleCollider2D>();
		m_pChar.m_pCharacterOwn = PlayerManager.GetInst().m_pSelectCharacter;
		m_pChar.SetPlayScene(this);

		m_pJoyStick.gameObject.SetActive(true);
		m_pFollowCam.gameObject.SetActive(true);
		m_pFollowCam.m_vOffset = new Vector3(0f, 0f, -10f);
		m_pFollowCam.m_pfSmoothing = 5f;

		ChangeStage(1, false);
		SetPollutionLabel();
		AddExpBar(0);
		StartCoroutine(AddPrepareBuffs());
	}

	// The buffs taken into the explore, once the character has started.
	private IEnumerator AddPrepareBuffs()
	{
		yield return null;

		for (int i = 0; i < BuffManager.GetInst().m_lSelectPrepareBuffIds.Count; i++)
		{
			BuffManager.buffData buffData = BuffManager.GetInst().GetBuffData(BuffManager.GetInst().m_lSelectPrepareBuffIds[i]);
			if (buffData != null)
				m_pChar.AddBuff(buffData);
		}
	}

	// A stage's units start on the next frame; they are driven from then on.
	private IEnumerator ResumeUpdate()
	{
		yield return null;

		SetUpdate(true);
	}

	// Each unit's step while the stage runs (Monster has no update of its own).
	private void FixedUpdate()
	{
		if (!m_isUpdate)
			return;

		if (m_isStart)
			m_fGameTimer += Time.fixedDeltaTime;

		m_pChar.UpdateBuff();
		m_pChar.UnitUpdate();
		m_pChar.Move(m_pChar.GetMoveDir());

		List<Monster> monsters = GetNowStage().m_pMonsters;
		for (int i = 0; i < monsters.Count && m_isUpdate; i++)
		{
			if (!monsters[i].gameObject.activeInHierarchy)
				continue;
			monsters[i].UpdateBuff();
			monsters[i].UnitUpdate();
			monsters[i].Move(monsters[i].GetMoveDir());
		}
	}

	private void Update()
	{
		m_pFollowCam.CameraUpdate();

		if (m_pChar == null)
			return;

		m_pHpLabel.text = ((int)m_pChar.GetHp()).ToString();
		m_pRpLabel.text = (int)m_pChar.GetRp() + " / " + (int)m_pChar.GetMaxRp();
		m_pTimeLabel.text = ((int)m_fGameTimer / 60).ToString("00") + ":" + ((int)m_fGameTimer % 60).ToString("00");

		// The navigator points the way out: to the end tile once it shows, else to the start tile.
		if (m_pNavigatorDistance.gameObject.activeSelf)
		{
			MapGenerator gen = GetNowStage().m_pMapGenerator;
			GameObject goal = gen.m_pEndTile != null && gen.m_pEndTile.activeSelf ? gen.m_pEndTile : gen.m_pStartTile;
			Vector2 dir = goal.transform.position - m_pChar.transform.position;
			m_pNavigatorDistance.text = (int)dir.magnitude + "m";
			m_pNavigatorStick.transform.rotation = Quaternion.Euler(0f, 0f, Vector2.SignedAngle(Vector2.up, dir));
		}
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

	// Set when the boss of a map not cleared before is killed, or every stage of a map without a boss is cleared.
	public bool GetClear()
	{
		return m_isClear;
	}

	public void SetClear(bool isClear)
	{
		m_isClear = isClear;
	}

	// Shows the stage's map and puts the character on its start tile, or beside its end tile when coming back.
	private void ChangeStage(int stageNum, bool isAtEnd)
	{
		if (m_iNowStageNum != 0)
			GetNowStage().m_pMap.SetActive(false);
		ObjPoolManager.GetInst().UnLoadObj_WithOutPollution();

		m_iNowStageNum = stageNum;
		Stage stage = GetNowStage();
		stage.m_pMap.SetActive(true);

		SetStart(isAtEnd);
		m_pNavigatorDistance.gameObject.SetActive(isAtEnd);
		m_pNavigatorStick.gameObject.SetActive(isAtEnd);
		if (isAtEnd)
			m_pChar.transform.position = stage.m_pMapGenerator.m_pEndTile.transform.position + new Vector3(-2f, 0f, 0f);
		else
			m_pChar.transform.position = stage.m_pMapGenerator.m_pStartTile.transform.position;
		m_pFollowCam.SetTarget(m_pChar.transform);
		SetMonsterLabel();

		// A stage that drew no monsters is clear at once.
		if (stage.m_pMonsters.Count == 0 && !stage.m_isClear)
		{
			stage.m_isClear = true;
			if (stage.m_pMapGenerator.m_pEndTile != null)
				stage.m_pMapGenerator.m_pEndTile.SetActive(true);
			SetPollutionLabel();
			RemainMonsterCheck();
		}
		SetUpdate(false);
		StartCoroutine(ResumeUpdate());
	}

	// The character reached the end tile of a cleared stage.
	public void NextMap()
	{
		if (GetNowStage().m_isClear && m_dStageMap.ContainsKey(m_iNowStageNum + 1))
			ChangeStage(m_iNowStageNum + 1, false);
	}

	public void PrevMap()
	{
		ChangeStage(m_iNowStageNum - 1, true);
	}

	public void KillMonster(int id)
	{
		m_lKillMonsterList.Add(id);
	}

	public void AddExpBar(int exp)
	{
		m_iGetExp += exp;
		CharacterManager.CharacterOwn own = m_pChar.m_pCharacterOwn;
		own.m_iPlusExp += exp;
		int level = CharacterManager.GetInst().GetCitizenLevelByExp(own.GetExp());
		m_pExpBar.value = (float)CharacterManager.GetInst().GetNowExp(own) / CharacterManager.GetInst().GetCitizenLevelData(level).m_iNextExp;
	}

	// A monster leaves gold by its exp, a boss one ruby too.
	public void DropGold(Transform target)
	{
		int gold = MonsterManager.GetInst().GetMonsterData(target.GetComponent<Monster>().GetId()).m_iExp;
		if (gold <= 0)
			return;
		m_iGetGold += gold;
		m_pGoldLabel.text = m_iGetGold.ToString();
		AddInfo(PublicFunction.GetItemDesc((int)RewardManager.Type.Gold, 0, gold), PlayScene_ExploreInfoContent.Type.Gold, 0);
	}

	public void DropRuby(Transform target)
	{
		if (!target.GetComponent<Monster>().m_isBoss)
			return;
		m_iGetRuby += 1;
		m_pRubyLabel.text = m_iGetRuby.ToString();
		AddInfo(PublicFunction.GetItemDesc((int)RewardManager.Type.Ruby, 0, 1), PlayScene_ExploreInfoContent.Type.Ruby, 0);
	}

	// cntRate rows are {item count, rate}; setRate rows {item id, rate}. Nothing is taken beyond what the citizen can carry.
	public void DropItemSet(Transform target, int[,] cntRate, int[,] setRate)
	{
		int count = RandomPick(cntRate);
		int carried = 0;
		foreach (KeyValuePair<int, int> item in m_dGetItemList)
			carried += item.Value;
		int max = CharacterManager.GetInst().GetItemMaxCount(m_pChar.m_pCharacterOwn);

		for (int i = 0; i < count && carried < max; i++, carried++)
		{
			int itemId = RandomPick(setRate);
			if (itemId <= 0)
				continue;
			m_dGetItemList.TryGetValue(itemId, out int have);
			m_dGetItemList[itemId] = have + 1;
			AddInfo(PublicFunction.GetItemDesc((int)RewardManager.Type.Item, itemId, 1), PlayScene_ExploreInfoContent.Type.Item, itemId);
		}
	}

	// Column 0 of the row drawn by the weights in column 1; -1 when nothing can be drawn.
	public static int RandomPick(int[,] rates)
	{
		int total = 0;
		for (int i = 0; i < rates.GetLength(0); i++)
			total += rates[i, 1];
		int pick = Random.Range(0, total);
		for (int i = 0; i < rates.GetLength(0); i++)
		{
			if (pick < rates[i, 1])
				return rates[i, 0];
			pick -= rates[i, 1];
		}
		return -1;
	}

	private int GetAliveMonsterCount()
	{
		return GetNowStage().m_pMonsters.FindAll(m => m.GetUnitState() != UnitBase.UnitState.Dead).Count;
	}

	// When the stage's last monster is down: its reward box, and once a run an ad box of a buff pack.
	public void RemainMonsterCheck()
	{
		Stage stage = GetNowStage();
		if (GetAliveMonsterCount() != 0 || stage.m_pMapGenerator.m_pRewardBox != null)
			return;

		stage.m_pMapGenerator.m_pRewardBox = stage.m_pMapGenerator.MakeBox(stage, 0);
		List<BuffManager.BuffSetData> packs = BuffManager.GetInst().m_lBuffSetDataList;
		if (!m_isAdBoxMade && packs.Count != 0)
		{
			m_isAdBoxMade = true;
			stage.m_pMapGenerator.MakeBox(stage, packs[Random.Range(0, packs.Count)].m_iId);
		}
	}

	public void SetMonsterLabel()
	{
		m_pMonsterLabel.text = GetAliveMonsterCount() + " / " + GetNowStage().m_pMonsters.Count;
	}

	// The stages cleared of their monsters (and so of new pollution). All of them clear a map without a boss, and open
	// again the start tiles that an Infinity Shelter floor locks until it is clear.
	public void SetPollutionLabel()
	{
		int clear = 0;
		foreach (KeyValuePair<int, Stage> kvp in m_dStageMap)
		{
			if (kvp.Value.m_isClear)
				clear++;
		}
		m_pPollutionLabel.text = clear + " / " + m_dStageMap.Count;
		if (clear == m_dStageMap.Count && MapManager.GetInst().GetNowSelectMap().m_iBossRate == 0)
		{
			SetClear(true);
			foreach (KeyValuePair<int, Stage> kvp in m_dStageMap)
				kvp.Value.m_pMapGenerator.m_pStartTile.GetComponent<BoxCollider2D>().isTrigger = true;
		}
	}

	// The end tile shows and the camera looks at it a moment; then the character may go on.
	public void MoveCameraEndTile()
	{
		GameObject endTile = GetNowStage().m_pMapGenerator.m_pEndTile;
		endTile.SetActive(true);
		m_pFollowCam.SetTarget(endTile.transform);
		StartCoroutine(ReturnCamera());
	}

	private IEnumerator ReturnCamera()
	{
		yield return new WaitForSeconds(1.5f);

		m_pFollowCam.SetTarget(m_pChar.transform);
		m_pJoyStick.gameObject.SetActive(true);
		m_pChar.SetNowSpeed(m_pChar.GetMoveSpeed());
		SetUpdate(true);
		StageClearEffect();
	}

	public void StageClearEffect()
	{
		ShowUpMessage message = new ShowUpMessage();
		message.m_eType = ShowUpMessageType.Normal;
		message.m_str = LanguageManager.GetInst().GetText("STAGE_CLEAR");
		ShowUpStringEffect(m_pChar.transform, new Vector2(0f, 1f), new Vector3(1f, 1f, 1f), message, new Color(1f, 1f, 0f), new Color(0f, 0f, 0f));
	}

	// The text rises over the target for a second; a unit's texts stack while they show.
	public void ShowUpStringEffect(Transform target, Vector2 localPos, Vector3 scale, ShowUpMessage message, Color mainColor, Color outlineColor)
	{
		UnitBase unit = target.GetComponent<UnitBase>();
		GameObject obj = Instantiate(m_pTextMesh, target);
		obj.name = "ShowUp";
		obj.transform.localPosition = localPos + new Vector2(0f, unit == null ? 0f : unit.m_iNowShowUpMessageIndex++ * 0.2f);
		obj.transform.localScale = scale;
		obj.GetComponent<TextMesh>().text = message.m_str;
		TextMeshOutLine outLine = obj.GetComponent<TextMeshOutLine>();
		outLine.Init();
		outLine.SetTextColor(mainColor);
		outLine.SetOutLineColor(outlineColor);

		DOTween.Sequence().Append(obj.transform.DOLocalMoveY(obj.transform.localPosition.y + 0.5f, 1f)).AppendCallback(() =>
		{
			if (unit != null)
				unit.m_iNowShowUpMessageIndex = Mathf.Max(0, unit.m_iNowShowUpMessageIndex - 1);
			Destroy(obj);
		});
	}

	// One line of the run's messages, the oldest going when there are too many.
	private void AddInfo(string str, PlayScene_ExploreInfoContent.Type type, int id)
	{
		GameObject obj = NGUITools.AddChild(m_pInfoGrid.gameObject, m_pInfoContent);
		obj.GetComponent<PlayScene_ExploreInfoContent>().Init(str, type, id);
		if (m_pInfoGrid.transform.childCount > MAX_INFO_COUNT)
			DestroyImmediate(m_pInfoGrid.transform.GetChild(0).gameObject);
		m_pInfoGrid.Reposition();
	}

	// The citizen riding along, or none.
	public void SetRescueContent(RescueCharacter rescue)
	{
		m_pRescueContent.gameObject.SetActive(rescue != null);
		if (rescue != null)
			m_pRescueContent.Init(rescue.m_pTempCharacterOwn);
	}

	// The run's gains; the revive buttons when the character died.
	public void OpenResultPanel(bool isDead)
	{
		SetUpdate(false);
		m_pJoyStick.Release();
		m_pResultPanel.SetActive(true);
		Transform panel = m_pResultPanel.transform;
		panel.Find("Gold").GetComponent<UILabel>().text = m_iGetGold.ToString();
		panel.Find("Ruby").GetComponent<UILabel>().text = m_iGetRuby.ToString();
		panel.Find("Exp").GetComponent<UILabel>().text = m_iGetExp.ToString();
		panel.Find("Time").GetComponent<UILabel>().text = m_pTimeLabel.text;
		panel.Find("DeadBack").gameObject.SetActive(isDead);

		UIGrid grid = panel.Find("ItemGrid").GetComponent<UIGrid>();
		LobbyScene_Controller.ClearChildren(grid.transform);
		foreach (KeyValuePair<int, int> item in m_dGetItemList)
			NGUITools.AddChild(grid.gameObject, m_pItemContent).GetComponent<PlayScene_ItemContent>().InitContent(item.Key, item.Value);
		grid.Reposition();

		grid = panel.Find("CharacterGrid").GetComponent<UIGrid>();
		LobbyScene_Controller.ClearChildren(grid.transform);
		for (int i = 0; i < m_lGetCharacterList.Count; i++)
			NGUITools.AddChild(grid.gameObject, m_pCharacterContent).GetComponent<PlayScene_CharacterContent>().Init(m_lGetCharacterList[i].m_pTempCharacterOwn);
		grid.Reposition();
	}

	// Buttons.
	public void ExitBtn()
	{
		m_pPlayWebRequest.ExploreExit();
	}

	public void RevivalBtn()
	{
		m_pPlayWebRequest.ExploreResurrection();
	}

	public void AdRevivalBtn()
	{
		m_isAdRevival = true;
		AdManager.Instance.PlayAd(AdManager.State.AdRevival);
	}

	public void MarketBtn()
	{
		// The market panel destroys itself on close, so a new one is made from its prefab.
		if (m_pMarketPanel == null)
			m_pMarketPanel = NGUITools.AddChild(m_pMarketBackPanel, ResourcesManager.GetInst().GetUIResources("MarketPanel") as GameObject);
		m_pMarketBackPanel.transform.Find("BlackBack").gameObject.SetActive(true);
		m_pMarketPanel.GetComponent<LobbyScene_MarketPanel>().OpenPanel(LobbyScene_MarketPanel.PanelTap.Default, LobbyScene_MarketPanel.PanelState.None);
	}

	public void OpenOkPanel(string str, UI_Ok.State state)
	{
		m_pOkPanel.OpenPanel(str, state, true);
	}

	public void OpenLoadingPanel(string str)
	{
		m_pLoadingPanel.SetActive(true);
		m_pLoadingPanel.transform.Find("Label").GetComponent<UILabel>().text = str;
	}

	public void CloseLoadingPanel()
	{
		m_pLoadingPanel.SetActive(false);
	}

	public void OpenRewardResultPanel(LobbyScene_RewardResultPanel.PanelState panelState, LobbyScene_RewardResultPanel.BoxType boxType)
	{
		m_pRewardResultPanel.OpenPanel(panelState, boxType);
	}

	public void CloseMarketPanel()
	{
		m_pMarketPanel.GetComponent<LobbyScene_MarketPanel>().ClosePanel();
	}
}
