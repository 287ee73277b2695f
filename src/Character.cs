using System.Collections;
using UnityEngine;

// The player's citizen in the play scene: walks by the joystick, its bot fires at the nearest monster in range.
public class Character : UnitBase
{
	private const float HIT_INVINCIBLE_TIME = 1f;

	public Collider2D coll_Target;	// the "Character_Target" collider that missiles and monsters aim at

	[HideInInspector]
	public CharacterManager.CharacterOwn m_pCharacterOwn;

	[HideInInspector]
	public bool m_isInvincible;

	private float m_fMaxRp;

	private float m_fRp;

	private bool m_isMoveLock;

	private BoxObj m_pNowBox;

	private BoxObj m_pNowAdBox;

	private RescueCharacter m_pNowRescueCharacter;

	private ItemManager.ItemBotData m_pBotData;	// of the equipped bot, null without one

	private float m_fAttackTimer;

	private IEnumerator m_cInvincibleCoroutine;

	public override void Start()
	{
		base.Start();

		SetMaxHp(CharacterManager.GetInst().GetMaxHp(m_pCharacterOwn));
		base.SetHp(m_pCharacterOwn.m_iHp);
		m_fMaxRp = CharacterManager.GetInst().GetMaxRp(m_pCharacterOwn);
		m_fRp = m_pCharacterOwn.m_iRp;
		SetMoveSpeed(CharacterManager.GetInst().GetMaxSpeed(m_pCharacterOwn));
		SetNowSpeed(GetMoveSpeed());

		ItemManager.Item bot = m_pCharacterOwn.GetEquipItem((int)ItemManager.ePartType.eBot);
		if (bot != null)
			m_pBotData = ItemManager.GetInst().GetBotItemDataByItemId(bot.m_iSrl);
	}

	// Walking spends RP while the play runs; the bot fires when it is ready and a monster is in range.
	public override void UnitUpdate()
	{
		if (GetUnitState() == UnitState.Dead)
			return;

		if (!m_isMoveLock)
			SetMoveDir(m_pPlayScene.m_pJoyStick.GetJoyStickVector());
		base.UnitUpdate();
		SetSkeletonAnimation(GetMoveDir() == Vector2.zero ? "idle" : "run");

		if (m_pPlayScene.IsStart())
		{
			m_fRp = Mathf.Max(0f, m_fRp - Time.fixedDeltaTime);
			Attack();
		}
		SetZPos();
	}

	private void Attack()
	{
		m_fAttackTimer += Time.fixedDeltaTime;
		if (m_pBotData == null || m_fAttackTimer < m_pBotData.m_fAttackDelay)
			return;

		// The detect range is a square's side, as the monsters' is.
		Monster target = null;
		float distance = m_pBotData.m_fDetectRagne * 0.5f;
		foreach (Monster monster in m_pPlayScene.GetNowStage().m_pMonsters)
		{
			float d = Vector2.Distance(monster.transform.position, transform.position);
			if (monster.GetUnitState() != UnitState.Dead && monster.gameObject.activeSelf && d <= distance)
			{
				target = monster;
				distance = d;
			}
		}
		if (target == null)
			return;

		m_fAttackTimer = 0f;
		Vector2 targetPos = (Vector2)target.transform.position + target.transform.Find("TargetCollider").GetComponent<CapsuleCollider2D>().offset;
		Vector2 selfPos = (Vector2)transform.position + coll_Target.offset;
		StartCoroutine(MissileManager.Instance.MissileFire(true, MissileManager.Instance.GetMissileData(m_pBotData.m_iMissileId), gameObject, target.gameObject, (targetPos - selfPos).normalized, m_pCharacterOwn.GetAttackDmg()));
	}

	public override void Move(Vector2 dir)
	{
		float speed = GetNowSpeed();
		Buff slow = GetBuff(BuffManager.Type.SpeedDown);
		if (slow != null)
			speed = Mathf.Max(0f, speed - speed * (slow.m_fValue / 100f));
		GetRigidbody().velocity = dir * speed * Time.fixedDeltaTime;
	}

	// The citizen's own hp follows the unit's, as explore/exit reports it.
	public override void SetHp(float value)
	{
		base.SetHp(value);
		m_pCharacterOwn.m_iHp = Mathf.CeilToInt(GetHp());

		if (GetHp() <= 0f && GetUnitState() != UnitState.Dead)
		{
			SetUnitState(UnitState.Dead);
			SetSkeletonAnimationLoop(false);
			SetSkeletonAnimation("dead");
			SetNowSpeed(0f);
			Move(GetMoveDir());
			MoveEnd(true);
		}
	}

	// HP and RP cures act at once; a buff of a kind already running takes its place unless values add up.
	public override void AddBuff(BuffManager.buffData buffData, float changeValue = 0f)
	{
		float value = changeValue == 0f ? buffData.m_fValue : changeValue;
		if (buffData.m_eType == BuffManager.Type.HpPlus)
		{
			SetHp(Mathf.Min(GetMaxHp(), GetHp() + value));
			return;
		}
		if (buffData.m_eType == BuffManager.Type.RpPlus)
		{
			m_fRp = Mathf.Min(m_fMaxRp, m_fRp + value);
			return;
		}

		Buff buff = m_lBuffList.Find(b => b.m_pBuffData.m_eType == buffData.m_eType && !buffData.m_isValueAccrue);
		if (buff == null)
		{
			buff = new Buff();
			buff.m_pUnitBase = this;
			m_lBuffList.Add(buff);

			// A debuff's icon is on the unit, a buff's on the screen's buff grid.
			GameObject icon = NGUITools.AddChild(buffData.m_isDebuff ? m_pDebuffGrid.gameObject : m_pPlayScene.m_pBuffGrid.gameObject, m_pPlayScene.m_pDebuffIcon);
			icon.GetComponent<DebuffIcon>().Init(buffData);
			if (buffData.m_isDebuff)
				m_pDebuffGrid.Reposition();
			else
			{
				buff.m_pBuffUiObj = icon;
				m_pPlayScene.m_pBuffGrid.Reposition();
			}
		}
		buff.m_pBuffData = buffData;
		buff.m_fValue = value;
		buff.m_iConsumeValue = buffData.m_iConsumeValue;
		buff.m_fNowConsumeValue = 0f;
		buff.m_isActive = false;
		buff.m_isEnd = false;
	}

	public override Buff GetBuff(BuffManager.Type buffType, int conditionValue = 0, bool isLock = false)
	{
		return m_lBuffList.Find(b => b.m_pBuffData.m_eType == buffType && b.ConditionCheck(conditionValue) && b.m_isLock == isLock);
	}

	public float GetMaxRp()
	{
		return m_fMaxRp;
	}

	public float GetRp()
	{
		return m_fRp;
	}

	public void SetMoveLock(bool isLock)
	{
		m_isMoveLock = isLock;
	}

	public BoxObj GetNowBox()
	{
		return m_pNowBox;
	}

	public void SetNowBox(BoxObj box)
	{
		m_pNowBox = box;
	}

	public BoxObj GetNowAdBox()
	{
		return m_pNowAdBox;
	}

	public void SetNowAdBox(BoxObj box)
	{
		m_pNowAdBox = box;
	}

	public RescueCharacter GetNowRescueCharacter()
	{
		return m_pNowRescueCharacter;
	}

	public void SetNowRescueChracter(RescueCharacter rescue)
	{
		m_pNowRescueCharacter = rescue;
	}

	// Gives every buff of the pack.
	public void GetBuffPack(int id)
	{
		int[] buffIds = BuffManager.GetInst().GetBuffPackData(id).m_aBuffIds;
		for (int i = 0; i < buffIds.Length; i++)
		{
			AddBuff(BuffManager.GetInst().GetBuffData(buffIds[i]));
		}
	}

	// Returns whether the damage was taken: not while invincible or dead; a hit gives a moment of invincibility.
	public bool SufferHp(int damage, bool isShowMessage, bool isShake)
	{
		if (m_isInvincible || GetUnitState() == UnitState.Dead)
			return false;

		if (isShowMessage)
		{
			PlayScene_Controller.ShowUpMessage message = new PlayScene_Controller.ShowUpMessage();
			message.m_str = "HP -" + damage;
			message.m_eType = PlayScene_Controller.ShowUpMessageType.Normal;
			m_pPlayScene.ShowUpStringEffect(transform, new Vector2(0f, 1f), new Vector3(0.5f, 0.5f, 1f), message, new Color(248f / 255f, 0f, 0f), new Color(45f / 255f, 0f, 0f));
		}

		SetHp(GetHp() - damage);
		if (GetUnitState() != UnitState.Dead)
			StartInvincible(HIT_INVINCIBLE_TIME);
		return true;
	}

	public void StartInvincible(float time)
	{
		if (m_cInvincibleCoroutine != null)
			StopCoroutine(m_cInvincibleCoroutine);
		m_cInvincibleCoroutine = Invincible(time);
		StartCoroutine(m_cInvincibleCoroutine);
	}

	private IEnumerator Invincible(float time)
	{
		m_isInvincible = true;
		SetSkeletonAlpha(0.5f);
		yield return new WaitForSeconds(time);

		m_isInvincible = false;
		SetSkeletonAlpha(1f);
		m_cInvincibleCoroutine = null;
	}

	public void StartRevival(float hp, float rp)
	{
		SetUnitState(UnitState.Normal);
		SetSkeletonAnimationLoop(true);
		SetHp(hp);
		m_fRp = rp;
		SetMoveLock(false);
		SetNowSpeed(GetMoveSpeed());
		m_pPlayScene.SetStart(true);
		m_pPlayScene.SetUpdate(true);
		StartInvincible(2f);
	}

	// The run is over: dead, the result at once; else the citizen walks out past the start tile first.
	public void MoveEnd(bool isDead)
	{
		m_pPlayScene.SetStart(false);
		if (isDead)
		{
			m_pPlayScene.OpenResultPanel(true);
			return;
		}
		SetMoveDir(Vector2.left);
		StartCoroutine(WalkOut());
	}

	private IEnumerator WalkOut()
	{
		yield return new WaitForSeconds(1f);

		SetNowSpeed(0f);
		Move(GetMoveDir());
		m_pPlayScene.OpenResultPanel(false);
	}

	// The end tile of a cleared stage leads on.
	private void OnTriggerEnter2D(Collider2D col)
	{
		if (col.CompareTag("NextPos") && GetUnitState() != UnitState.Dead)
			m_pPlayScene.NextMap();
	}
}
