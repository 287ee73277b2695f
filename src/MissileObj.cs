/*
 * Runs a pooled 2D projectile from launch until it goes back to the pool. Init reads the missile
 * data and adds up the attack effects it lists. For player shots it also adds the firing
 * character's buffs, then tints and scales the sprite. Each physics step, FixedUpdate picks a
 * Check method by move type, and every path ends in BaseMissileUpdate, which sets velocity and
 * depth. Trigger and collision callbacks apply damage, bounce off walls or call Explosion, and
 * MissileDestory makes sure the object is pushed to the pool only once.
 */
using UnityEngine;

public class MissileObj : MonoBehaviour 
{
    private bool isPlayerMissile;
    private MissileManager.MoveType moveType;

	// 미사일 타격시 효과
	private int m_iDamage;
    /// <summary>
    /// When true, a non-forced Explosion leaves the missile flying, so it can go on to hit more
    /// targets.
    /// </summary>
    private bool m_bPass;
	/// <summary>
	/// Both add up across matching attack entries and buffs. An explosion range of zero means no
	/// area damage, and any other value also sets the explosion effect's scale.
	/// </summary>
	private float m_fExplosionRange, m_fKnockbackPower;

	/// <summary>
	/// Seconds of active flight, advanced only in BaseMissileUpdate. Guided steering waits until
	/// this passes 0.25.
	/// </summary>
	private float m_fMissileTimer;
	/// <summary>
	/// Velocity is this times fixedDeltaTime times m_vDir. AttackSpeed buffs add to it for player
	/// missiles.
	/// </summary>
	private float m_fMissileSpeed;
	
    /// <summary>
    /// Null unless a Poison attack entry or a missile buff supplies one. On hit the buff gets
    /// damage times m_fValue percent, so 20 damage with a value of 25 gives 5.
    /// </summary>
    private BuffManager.buffData m_PoisonBuff;
    private BuffManager.buffData m_SlowBuff;

    /// <summary>
    /// Position at the last distance sample, so CalcMoveDistance adds up the length of the path
    /// rather than the straight-line displacement.
    /// </summary>
    private Vector2 m_vBeforePos;
	/// <summary>
	/// Path length since Init, or since the boomerang stopped. It is compared with data.distance
	/// for range limits and with moveValue to stop guided steering.
	/// </summary>
	public float moveDistance;
    public float boomerangRemainDistance;
    /// <summary>
    /// 0 means flying out, 1 hovering, 2 returning to the source.
    /// </summary>
    private int boomerangState;
    private float boomerangTime;

    /// <summary>
    /// Bounces used so far. Once this reaches moveValue, the next wall contact explodes the
    /// missile.
    /// </summary>
    private int reflectCount;

    private float sizeUpTime;
    /// <summary>
    /// Uniform scale. It starts at data.size, and SizeUp missiles grow it with distance.
    /// </summary>
    private float currentSize;

    /// <summary>
    /// Current heading, changed by steering and reflection. It is not normalized here, so its
    /// length scales the velocity.
    /// </summary>
    public Vector2 m_vDir;
    private Vector3 m_vMissilePos;
    private Rigidbody2D m_pMissileRigidbody;
    private CapsuleCollider2D m_pCapColl;
    private PlayScene_Controller m_pPlayScene;
    private MissileManager.MissileData m_pMissileData;
    /// <summary>
    /// The origin is where a boomerang returns to. The target is what a guided missile steers
    /// toward.
    /// </summary>
    private GameObject m_pOrigin, m_pTarget;

    /// <summary>
    /// Set by MissileDestory and cleared by Init. While it is set, FixedUpdate does nothing.
    /// </summary>
    private bool m_isDestory;
    private void FixedUpdate()
    {
        if (m_isDestory)
        {
            return;
        }

        if (m_pPlayScene == null)
        {
            Debug.Log("플레이 씬이 왜 널이야");
            return;
        }

        if (m_pPlayScene.GetUpdate())
        {
            switch (moveType)
            {
                case MissileManager.MoveType.Normal: CheckNormalMissile(); break;
                case MissileManager.MoveType.Boomerang: CheckBoomerangMissile(); break;
                case MissileManager.MoveType.Reflection: CheckReflectionMissile(); break;
                case MissileManager.MoveType.Guide: CheckGuideMissile(); break;
                case MissileManager.MoveType.SizeUp: CheckSizeUpMissile(); break;
                // Falling missiles get no movement from this component.
                case MissileManager.MoveType.Falling: break;   
            }
        }
        else
        {
            // While the scene reports no update, the missile is held in place.
            m_pMissileRigidbody.velocity = Vector2.zero;
        }
    }

    /// <summary>
    /// Must run after the object is taken from the pool and before its next physics step, because
    /// FixedUpdate relies on the rigidbody, collider and scene fetched here.
    /// </summary>
    public void Init(bool _isPlayer , MissileManager.MissileData data, GameObject source, GameObject target, Vector2 dir, int default_damage)
    {
        m_pCapColl = GetComponent<CapsuleCollider2D>();
        m_pMissileRigidbody = GetComponent<Rigidbody2D>();
        m_pPlayScene = PlayScene_Controller.Instance;

        SoundManager.Instance.PlayShot("fire");

        m_isDestory = false;

        // The collider starts as a trigger. Only a reflecting missile with bounces left makes it
        // solid for a moment.
        m_pCapColl.enabled = true;
        m_pCapColl.isTrigger = true;

        m_pMissileData = data;
        isPlayerMissile = _isPlayer;
        m_vDir = dir;
        MissileDirUpdate(m_vDir);

        m_pOrigin = source;
        m_pTarget = target;

        // Starting the sample here keeps moveDistance from counting the jump from the missile's
        // earlier pooled position.
        m_vBeforePos = transform.position;
		moveDistance = 0;

		m_fMissileTimer = 0;

        m_bPass = false;
		m_fExplosionRange = 0;
		m_fKnockbackPower = 0;

        m_fMissileSpeed = data.speed;

        boomerangState = 0;

        reflectCount = 0;

        m_PoisonBuff = null;
		m_SlowBuff = null;

        // attackType and attackValue are read as parallel lists, where the first value of entry i
        // is the knockback, explosion range or buff id for type i. Knockback and explosion add up.
        // For poison and slow, a later entry replaces an earlier one.
        for (int i = 0; i < data.attackType.Count; i++)
        {
            MissileManager.AttackType eType = (MissileManager.AttackType)data.attackType[i];

            switch (eType)
            {
                case MissileManager.AttackType.KnockBack: m_fKnockbackPower += data.attackValue[i][0]; break;
                case MissileManager.AttackType.Pass: m_bPass = true; break;
                case MissileManager.AttackType.Explore: m_fExplosionRange += data.attackValue[i][0]; break;
                case MissileManager.AttackType.Poison: m_PoisonBuff = BuffManager.GetInst().GetBuffData(data.attackValue[i][0]); break;
                case MissileManager.AttackType.Slow: m_SlowBuff = BuffManager.GetInst().GetBuffData(data.attackValue[i][0]); break;
            }
        }
        
		moveType = (MissileManager.MoveType)data.moveType;
		switch (moveType)
        {
            case MissileManager.MoveType.Normal: break;
            case MissileManager.MoveType.Boomerang: break;
            case MissileManager.MoveType.Reflection: break;
            case MissileManager.MoveType.Guide: break;
            case MissileManager.MoveType.Falling: break;
        }

        // GetBuff only tests that a buff of the type exists. Each loop then adds every matching
        // entry in the character's buff list.
        if (isPlayerMissile)
        {
            m_iDamage = default_damage;

            if (m_pPlayScene.m_pChar.GetBuff(BuffManager.Type.AttackUp, 0, false) != null)
            {
                for (int i = 0; i < m_pPlayScene.m_pChar.m_lBuffList.Count; i++)
                {
                    if (m_pPlayScene.m_pChar.m_lBuffList[i].m_pBuffData.m_eType == BuffManager.Type.AttackUp)
                    {
                        m_iDamage += (int)m_pPlayScene.m_pChar.m_lBuffList[i].m_fValue;
                    }
                }
            }

            // A MissileMoveType value of 3 turns the shot into a guided one with moveValue 99, so
            // it steers for up to 99 units of travel. A value of 2 makes it piercing.
            if (m_pPlayScene.m_pChar.GetBuff(BuffManager.Type.MissileMoveType, 0, false) != null)
            {
                if ((int)m_pPlayScene.m_pChar.GetBuff(BuffManager.Type.MissileMoveType, 0, false).m_fValue == 3)
                {
                    moveType = MissileManager.MoveType.Guide;
                    m_pMissileData.moveValue = 99;
                }
                if ((int)m_pPlayScene.m_pChar.GetBuff(BuffManager.Type.MissileMoveType, 0, false).m_fValue == 2)
                {
					m_bPass = true;
                }
            }

            if (m_pPlayScene.m_pChar.GetBuff(BuffManager.Type.MissileBuffType, 0, false) != null)
            {
                // The buff's value is a buff id. The looked-up data replaces the slow or poison
                // buff depending on its type, and other types are ignored.
                int buffID = (int)m_pPlayScene.m_pChar.GetBuff(BuffManager.Type.MissileBuffType, 0, false).m_fValue;
                BuffManager.buffData buffData = BuffManager.GetInst().GetBuffData(buffID);
                if (buffData.m_eType == BuffManager.Type.SpeedDown)
                {
                    m_SlowBuff = buffData;
                }
                else if (buffData.m_eType == BuffManager.Type.Poison)
                {
                    m_PoisonBuff = buffData;
                }
            }

            if (m_pPlayScene.m_pChar.GetBuff(BuffManager.Type.Knockback, 0, false) != null)
            {
                for (int i = 0; i < m_pPlayScene.m_pChar.m_lBuffList.Count; i++)
                {
                    if (m_pPlayScene.m_pChar.m_lBuffList[i].m_pBuffData.m_eType == BuffManager.Type.Knockback)
                    {
                        m_fKnockbackPower += m_pPlayScene.m_pChar.m_lBuffList[i].m_fValue;
                    }
                }
            }

            if (m_pPlayScene.m_pChar.GetBuff(BuffManager.Type.ExplosionRange, 0, false) != null)
            {
                for (int i = 0; i < m_pPlayScene.m_pChar.m_lBuffList.Count; i++)
                {
                    if (m_pPlayScene.m_pChar.m_lBuffList[i].m_pBuffData.m_eType == BuffManager.Type.ExplosionRange)
                    {
                        m_fExplosionRange += m_pPlayScene.m_pChar.m_lBuffList[i].m_fValue;
                    }
                }
            }

            if (m_pPlayScene.m_pChar.GetBuff(BuffManager.Type.AttackSpeed, 0, false) != null)
            {
                for (int i = 0; i < m_pPlayScene.m_pChar.m_lBuffList.Count; i++)
                {
                    if (m_pPlayScene.m_pChar.m_lBuffList[i].m_pBuffData.m_eType == BuffManager.Type.AttackSpeed)
                    {
                        m_fMissileSpeed += m_pPlayScene.m_pChar.m_lBuffList[i].m_fValue;
                    }
                }
            }
        }
        else
        {
            m_iDamage = default_damage;
        }



        // The IsBomb child is shown exactly when the missile has area damage.
        if (m_fExplosionRange != 0)
        {
            transform.Find("IsBomb").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("IsBomb").gameObject.SetActive(false);
        }

        SpriteRenderer bulletSprite = GetComponent<SpriteRenderer>();
        SpriteRenderer debuffSprite = transform.Find("DebuffType").GetComponent<SpriteRenderer>();

        Color bulletColor = Color.magenta;
        Color debuffColor = Color.magenta;

        // Only the first matching case sets the colors, in this order: guided, piercing,
        // explosive, knockback of at least 10, poison, slow, then plain. A piercing poison shot
        // therefore takes the piercing colors.
        if (moveType == MissileManager.MoveType.Guide)
        {
            bulletColor = SubUtill.GetFloatColor(234, 172, 162);
            debuffColor = SubUtill.GetFloatColor(23, 59, 101);
        }
        else if (m_bPass)
        {
            bulletColor = SubUtill.GetFloatColor(214, 213, 213);
            debuffColor = SubUtill.GetFloatColor(23, 59, 101);
        }
        else if (m_fExplosionRange != 0)
        {
            bulletColor = SubUtill.GetFloatColor(127, 127, 127);
            debuffColor = SubUtill.GetFloatColor(23, 59, 101);
        }
        else if (m_fKnockbackPower >= 10f)
        {
            bulletColor = SubUtill.GetFloatColor(217, 217, 173);
            debuffColor = SubUtill.GetFloatColor(23, 59, 101);
        }
        else if (m_PoisonBuff != null)
        {
            bulletColor = SubUtill.GetFloatColor(152, 207, 214);
            debuffColor = SubUtill.GetFloatColor(96, 38, 98);
        }
        else if (m_SlowBuff != null)
        {
            bulletColor = SubUtill.GetFloatColor(152, 207, 214);
            debuffColor = SubUtill.GetFloatColor(52, 49, 48);
        }
        else
        {
            bulletColor = SubUtill.GetFloatColor(152, 207, 214);
            debuffColor = SubUtill.GetFloatColor(23, 59, 101);
        }

        bulletSprite.color = bulletColor;
        debuffSprite.color = debuffColor;

        sizeUpTime = 0;
        currentSize = data.size;

        // Scale is set last, so SizeUp growth starts from data.size.
        transform.localScale = new Vector3(currentSize, currentSize, 1);

    }

    private void MissileDirUpdate(Vector2 dir)
    {
        // Rotates the left-facing sprite to point along dir. For example, dir (0,1) gives -90
        // degrees.
        transform.rotation = Quaternion.Euler(0, 0,Vector2.SignedAngle(Vector2.left, dir));
    }
    
    /// <summary>
    /// Always damages the scene's character rather than whatever was touched.
    /// </summary>
    public void CharacterDamage()
	{
		// The character is hurt only while Normal or Dig, after the stage has started, and while not
		// invincible.
		if (m_pPlayScene.m_pChar.GetUnitState() == UnitBase.UnitState.Normal || m_pPlayScene.m_pChar.GetUnitState() == UnitBase.UnitState.Dig)
        {
            if(m_pPlayScene.m_pChar.m_pPlayScene.IsStart() && m_pPlayScene.m_pChar.m_isInvincible == false)
            {
                bool result = m_pPlayScene.m_pChar.SufferHp(m_iDamage,true,true);
                // Debuffs are added only when SufferHp reports that the hit landed.
                if (result)
                {
                    if (m_PoisonBuff != null) m_pPlayScene.m_pChar.AddBuff(m_PoisonBuff, (int)(m_iDamage * (m_PoisonBuff.m_fValue / 100f)));
                    if (m_SlowBuff != null) m_pPlayScene.m_pChar.AddBuff(m_SlowBuff, m_SlowBuff.m_fValue);
                }
            }
        }
	}
    
	public void MonsterDamage(Monster monster, Vector2 knockbackDir)
	{
		if (monster.GetUnitState()!= UnitBase.UnitState.Dead)
		{
			// Knockback and debuffs are applied before SufferHp. A missile with no knockback still
			// calls StartKnockback with a power of 0.
			monster.StartKnockback(knockbackDir, m_fKnockbackPower);
			if (m_PoisonBuff != null) monster.AddBuff(m_PoisonBuff, (int)(m_iDamage* (m_PoisonBuff.m_fValue / 100f)));
			if (m_SlowBuff != null) monster.AddBuff(m_SlowBuff, m_SlowBuff.m_fValue);
			
			monster.SufferHp(m_iDamage,false);
		}
	}
    
    /// <summary>
    /// Spawns the visual effect and, for explosive missiles, damages the opposing side inside the
    /// blast circle. isUnconditionalEnd removes even piercing missiles. When it is false, only
    /// non-piercing missiles are removed.
    /// </summary>
    private void Explosion(bool isUnconditionalEnd)
    {
        SoundManager.Instance.PlayShot("p1");
        ExplosionObj explosion;

        // Explosive hits use Explosion_2 scaled by the range, so a range of 2 gives scale 2. Other
        // hits use Explosion_1 at scale 0.3.
        if (m_fExplosionRange != 0)
        {
            explosion = ObjPoolManager.GetInst().PopExplosion("Explosion_2");
        }
        else
        {
            explosion = ObjPoolManager.GetInst().PopExplosion("Explosion_1");
        }

        explosion.transform.parent = m_pPlayScene.GetNowStage().m_pMap.transform;
        explosion.transform.localScale = new Vector3(1f, 1f, 1f);

        if (m_fExplosionRange != 0)
        {
            explosion.transform.localScale = explosion.transform.localScale * m_fExplosionRange;
        }
        else
        {
            explosion.transform.localScale = explosion.transform.localScale * 0.3f;
        }

        explosion.transform.position = transform.position;
        explosion.Init();
    
        if (m_fExplosionRange != 0 && m_pPlayScene.IsStart())
        {
            // The radius is half the range, so a range of 3 checks 1.5 units around the missile.
            Collider2D[] mon = Physics2D.OverlapCircleAll((Vector2)transform.position, m_fExplosionRange * 0.5f);

            for (int i = 0; i < mon.Length; i++)
            {
                if (isPlayerMissile)
                {
                    if (mon[i].CompareTag("Monster_Target"))
                    {
                        // Target colliders sit on a child, so the Monster is taken from the
                        // parent. Knockback pushes away from the blast centre.
                        Monster monster = mon[i].transform.parent.GetComponent<Monster>(); 
                        Vector2 dir = ((Vector2)monster.transform.position - (Vector2)transform.position).normalized;
                        MonsterDamage(monster, dir);
                    }
                }
                else
                {
                    if (mon[i].CompareTag("Character_Target"))
                    {
                        // Runs once for each matching collider found in the circle.
                        CharacterDamage();
                    }
                }
            }
        }

        if (isUnconditionalEnd)
        {
            MissileDestory();
        }
        else
        {
            if(m_bPass == false)
                MissileDestory();
        }
    }

    public void MissileDestory()
    {
		// The flag turns later calls into no-ops, so a missile that is destroyed twice in one step
		// is pushed to the pool only once.
		if (!m_isDestory)
        {
            m_isDestory = true;
            gameObject.SetActive(false);
            m_pCapColl.enabled = false;
            ObjPoolManager.GetInst().PushMissile(m_pMissileData.resourceName, gameObject);
        }
    }

    /// <summary>
    /// Fires only while the collider is solid, which OnTriggerEnter2D allows for a reflecting
    /// missile with bounces left. The heading is mirrored about the first contact normal, so (1,0)
    /// against a normal of (-1,0) becomes (-1,0). The collider then goes back to being a trigger.
    /// </summary>
    private void OnCollisionStay2D(Collision2D col)
    {
        if (col.collider.CompareTag("Untagged") || col.collider.CompareTag("PrevPos") || col.collider.CompareTag("NextPos"))
        {
            if (moveType == MissileManager.MoveType.Reflection)
            {
                if (reflectCount < m_pMissileData.moveValue)
                {
                    reflectCount++;
                    m_vDir = Vector2.Reflect(m_vDir, col.contacts[0].normal);
                }
                else
                {
                    Explosion(true);
                }
            }
        }

        m_pCapColl.isTrigger = true;
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Enemy missiles react only to the character, and player missiles only to monsters.
        // Explosive missiles skip direct damage, because Explosion applies area damage that also
        // covers this target.
        if (col.CompareTag("Character_Target"))
        {
            if (!isPlayerMissile)
            {
				if (m_fExplosionRange == 0)
				{
					CharacterDamage();
				}

				Explosion(false);
            }
        }
        else if (col.CompareTag("Monster_Target"))
        {
            if (isPlayerMissile)
            {
                Monster monster = col.transform.parent.GetComponent<Monster>();

                if (monster.GetUnitState() != UnitBase.UnitState.Dead)
                {
					if (m_fExplosionRange == 0)
					{
						MonsterDamage(monster, m_vDir.normalized);
					}
						Explosion(false);
				}
            }
        }
        else if (col.CompareTag("Untagged") || col.CompareTag("PrevPos") || col.CompareTag("NextPos"))
        {
            // On walls, a reflecting missile with bounces left turns solid so the collision
            // callback can bounce it. Once out of bounces, it explodes and is removed. Other move
            // types ignore walls here.
            if (moveType == MissileManager.MoveType.Reflection)
            {
                if (reflectCount < m_pMissileData.moveValue)
                {
                    m_pCapColl.isTrigger = false;
                }
                else
                {
                    m_pCapColl.isTrigger = true;
                    Explosion(true);
                }
            }
        }
    }

    /// <summary>
    /// 타겟의 위치를 얻는 함수
    /// </summary>
    /// <param name="_target">타겟 오브젝트</param>
    /// <returns>타겟의 월드포지션</returns>
    private Vector2 GetTargetPos(GameObject _target)
    {
        Vector2 targetPos;

        // When a TargetCollider child exists, its capsule offset is added to the root position, so
        // the aim point is the hit area rather than the pivot.
        Transform targetCollider = _target.transform.Find("TargetCollider");

        if (targetCollider == null)
        {
            targetPos = _target.transform.position;
        }
        else
        {
            targetPos = (Vector2)_target.transform.position +  targetCollider.GetComponent<CapsuleCollider2D>().offset;
        }

        return targetPos;
    }

    /// <summary>
    /// 프레임 마다 움직인 거리를 계산하는 함수
    /// </summary>
    private void CalcMoveDistance()
    {
        // Adds the straight segment since the last sample, so curved paths count their full
        // length.
        moveDistance += Vector2.Distance(m_vBeforePos, transform.position);
        m_vBeforePos = transform.position;
    }

    private void BaseMissileUpdate()
    {
        MissileDirUpdate(m_vDir);
        m_pMissileRigidbody.velocity = m_vDir * m_fMissileSpeed * Time.fixedDeltaTime;

        m_vMissilePos.x = transform.position.x;
        m_vMissilePos.y = transform.position.y;
        // Depth follows y. For example, y = 5 gives z = -9.5 and y = -5 gives z = -10.5.
        m_vMissilePos.z = transform.position.y * 0.1f - 10f;
        transform.position = m_vMissilePos;

        m_fMissileTimer += Time.fixedDeltaTime;
    }

    private void CheckNormalMissile()
    {
        BaseMissileUpdate();

        // A distance of zero means unlimited range, and moveDistance is then never updated.
        if (m_pMissileData.distance != 0)
        {
            CalcMoveDistance();
            if (m_pMissileData.distance <= moveDistance)
            {
                Explosion(true);
                return;
            }
        }
    }

    private void CheckGuideMissile()
    {

        // Steering starts after 0.25 seconds and stops once moveDistance reaches moveValue. Each
        // step turns by the angle to the target times 0.05 divided by the distance, clamped to 1.
        // At distance 0.5 it turns 10 percent of the way, and at 0.05 or closer it turns fully.
        if (m_fMissileTimer > 0.25f && moveDistance < m_pMissileData.moveValue)
        {
            Vector2 posTar = GetTargetPos(m_pTarget);
            Vector2 dirTarget = (posTar - (Vector2)transform.position).normalized;
            m_vDir = Quaternion.Euler(0, 0, Mathf.Clamp01(0.05f / Vector2.Distance(posTar, transform.position)) * Vector2.SignedAngle(m_vDir, dirTarget)) * m_vDir;

            // If the target dies, the missile switches to Normal movement and flies straight on.
            if (m_pTarget.GetComponent<Monster>() != null && m_pTarget.GetComponent<Monster>().GetUnitState() == UnitBase.UnitState.Dead)
            {
                moveType = MissileManager.MoveType.Normal;
            }
            if (m_pTarget.GetComponent<Character>() != null && m_pTarget.GetComponent<Character>().GetUnitState() == UnitBase.UnitState.Dead)
            {
                moveType = MissileManager.MoveType.Normal;
            }
            
        }

        CheckNormalMissile();

    }

    private void CheckBoomerangMissile()
    {
        // 부메랑이 날아가는 상태

        if (boomerangState == 0)
        {
            // On the way out it moves like a normal missile until its range is reached, then stops
            // and resets moveDistance. With a distance of zero it never stops.
            BaseMissileUpdate();

            if(m_pMissileData.distance != 0)
            {
                CalcMoveDistance();
                if (m_pMissileData.distance <= moveDistance)
                {
                    boomerangState = 1;
                    boomerangTime = 0;
                    moveDistance = 0;
                    m_pMissileRigidbody.velocity = Vector2.zero;
                    return;
                }
            }

        }
        // 부메랑이 멈춰있는 상태
        else if(boomerangState == 1)
        {
            // moveValue here is the hover time in seconds.
            boomerangTime += Time.fixedDeltaTime;

            if (boomerangTime >= m_pMissileData.moveValue)
            {
                boomerangState = 2;
                return;
            }
        }
        // 부메랑이 돌아오는 상태
        else if(boomerangState == 2)
        {
            Vector2 posOrigin = GetTargetPos(m_pOrigin);
            Vector2 dirOrigin = (posOrigin - (Vector2)transform.position).normalized;
            // The heading turns fully toward the origin each step, so the return is a direct
            // chase.
            m_vDir = Quaternion.Euler(0, 0, Vector2.SignedAngle(m_vDir, dirOrigin)) * m_vDir;
            BaseMissileUpdate();

            boomerangRemainDistance = (posOrigin - (Vector2) transform.position).magnitude;
            // Within 0.1 units of the origin's aim point, the missile is removed without an
            // explosion.
            if (boomerangRemainDistance <= 0.1)
            {
                MissileDestory();
                return;
            }
        }
        
    }

    private void CheckReflectionMissile()
    {
        // Bounces come from the collision callbacks. Between them, it flies and is range-limited
        // like a normal missile.
        CheckNormalMissile();
    }

    private void CheckSizeUpMissile()
    {
        // Size grows linearly from data.size to moveValue over the data's distance. With size 1,
        // moveValue 3 and distance 10, it is 2 after 5 units. The previous step's moveDistance is
        // used, because CheckNormalMissile updates it afterwards.
        float r = (moveDistance / m_pMissileData.distance) * ( m_pMissileData.moveValue - m_pMissileData.size);

        currentSize = m_pMissileData.size + r;

        transform.localScale = new Vector3(currentSize, currentSize, 1);

        CheckNormalMissile();
    }
}
