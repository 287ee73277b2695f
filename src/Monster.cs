/*
 * Runs one enemy unit on top of UnitBase. Start loads stats, movement, detection and pattern
 * settings from MonsterManager by id, and builds the HP bar link, an optional boss label and a "!"
 * detection marker. Each UnitUpdate picks an animation, leaves pollution splatters on a timer and
 * runs MonsterStateUpdate, which moves between StandBy and Detect by distance and a raycast
 * line-of-sight test and fires missiles when the shared attack timer is full. Move turns the
 * current state into rigidbody velocity through SetVelocity, which applies slow-down buffs and a
 * decaying knockback. Collisions turn the monster around, and touching the character deals damage.
 * When HP reaches zero, MonsterDead stops the coroutines, grants rewards and drops, checks for a
 * stage clear and hides the object once the dead animation has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Monster : UnitBase
{
    #region  [편집]
    /// <summary>
    /// How the monster moves while in StandBy. SetMonsterState uses it to choose speed and a
    /// starting direction, and CollisionCheck uses it to choose how the monster turns on impact.
    /// Start casts the table value straight to this enum, so the member order must match the data.
    /// </summary>
    public enum StandByMove
    {
        Stop,           // 제자리에서 가만히 있기
        FreeMove,       // 충돌시 난반사 이동하게 하기
        StraightMove,   // 직선 한방향으로 계속 가고 충돌시 반대로
        DiagonalMove,   // 대각선으로  계속 가고 충돌시난반사
    }
    /// <summary>
    /// What ActionCheck fires. It is used for both the StandBy action and the after-detection
    /// action, and it is cast from integers in the move data, so the member order is significant.
    /// </summary>
    public enum Action
    {
        None,           // 공격x
        TargetFire,     // 플레이어를 향해 발사
        RandomFire,     // 난수로 값을 뽑아 랜덤으로 발사
        LeftFire,       // 왼쪽으로 발사
        RightFire,      // 오른쪽으로 발사
        BottomFire,     // 아래로 발사
        TopFire,        // 위로 발사
    }
    /// <summary>
    /// Read by CharacterSufferDamage after the character has taken contact damage.
    /// </summary>
    public enum CollisionAction
    {
        None,           // 부딪혔을때 탄막에 피격당하지만 그냥 날아감
        Suicide,        // 날라가면서 부딪혔을때 자폭
    }

    /// <summary>
    /// Only two states exist. DetectionRangeCheck switches to Detect, and DetectionStopRangeCheck,
    /// a Rush collision or the jump's StandByDelay switches back.
    /// </summary>
    public enum MonsterState
    {
        StandBy,    // 대기상태 - 이동,공격 가능
        Detect,     // 탐지상태 - 이동,공격 가능
    }

    /// <summary>
    /// Chosen once per detection by StartDetectAfterMove. It then steers DetectAfterMove on every
    /// Move call, and DetectAfterMoveCheck and CollisionCheck decide how Detect ends. Dig has empty
    /// cases everywhere, so it does nothing.
    /// </summary>
    public enum DetectionAfterMove
    {
        KeepStandByMove,// StandBy Move유지
        Trace,          // 추적
        Rush,           // 돌진
        Stop,           // 정지
        Jump,           // 점프 
        Dig             // 땅파고들기
    }
    /// <summary>
    /// Cast from m_pMonsterData.m_iPatternType. It selects how SetPattern advances patternIndex
    /// through m_aPatternId.
    /// </summary>
    public enum PatternType
    {
        None,
        InOrder,
        Random
    }
    #endregion

    /// <summary>
    /// Public and set only through SetMonsterState elsewhere in this class. Writing it directly
    /// skips the speed and direction setup that SetMonsterState does.
    /// </summary>
    public MonsterState m_eMonsterState = MonsterState.StandBy;

    [HideInInspector]
    public Monster.StandByMove m_eStandByMove; // 대기상태에서 움직이는 방식
    [HideInInspector]
    public Monster.Action m_eStandByAction;                // 대기상태에서 액션
    [HideInInspector]
    public bool m_isDetection;                              // 몬스터가 캐릭터를 감지할 것인가
    /// <summary>
    /// DetectionRangeCheck uses half of this value as a radius. For example, 10 detects the
    /// character within 5 units.
    /// </summary>
    [HideInInspector]
    public float m_fDetectionRange = 0f;                    // 몬스터 감지 범위 정사각형 크기
    [HideInInspector]
    public Monster.DetectionAfterMove m_eDetectionAfterMove;// 캐릭터가 감지된후 움직임
    [HideInInspector]
    public Monster.Action m_eDetectionAfterAction;          // 캐릭터가 감지된후 액션
    /// <summary>
    /// DetectionStopRangeCheck drops back to StandBy once the distance reaches half of this value.
    /// For example, 12 ends detection at 6 units or more.
    /// </summary>
    [HideInInspector]
    public float m_fDetectionkStopRange = 0f;               // 몬스터 정지 범위 정사각형 크기
    [HideInInspector]
    public Monster.CollisionAction m_eCollisionAction;      // 캐릭터와 충돌시 행동
    [HideInInspector]
    public bool m_isPollutionMove;                          // 지정된 프레임마다 장판생성 유무
    [HideInInspector]
    public SplatterData m_pSplatterData = null;             // 장판 DATA
    [HideInInspector]
    public float m_fPollutionTime;                           // 장판 생성 간격
    private float m_fPollutionTimer;                        // 장판생성 누적 시간

    /// <summary>
    /// Set when the jump starts, as the straight distance to the character. The jump ends once
    /// m_fAccrueDistance reaches it.
    /// </summary>
    private float m_fTagetDistance;                         // 점프시 현재 좌표와 타겟과의 거리
    private float m_fAccrueDistance;                        // 점프시 이동 누적 수치
    /// <summary>
    /// Holds the previous position during a jump, so each DetectAfterMove call adds only the
    /// distance covered since the last call.
    /// </summary>
    private Vector2 m_fStartPos;                            // 최초 몬스터 좌표 저장
    private float m_fHpProgressShowTime = 2f;               // 키면 2초간 hp바 보이도록 하는 변수
    private tk2dUIProgressBar m_pHpProgress;                // Hp바
    /// <summary>
    /// Reset to 0 by ShowStartHpBar. UnitUpdate hides the bar once this passes
    /// m_fHpProgressShowTime.
    /// </summary>
    private float m_fHpProgressShowTimer;                   // 키면 유지시간 만큼 hp바 보임
    /// <summary>
    /// While true, SetVelocity uses the knockback direction and power instead of normal movement.
    /// SetVelocity clears it once the power has decayed to 20 or less.
    /// </summary>
    private bool m_isKnockBack;                  // 넉백 상태 여부
    private Vector2 m_vKnockbackDir;                        // 넉백 방향
    private float m_fKnockbackPower;                        // 넉백 파워
    /// <summary>
    /// These three handles let each Start*Delay stop a pending run of the same kind before starting
    /// a new one. MonsterDead clears them.
    /// </summary>
    IEnumerator m_cStandbyCoroutine;                        // 대기시간 코루틴
    IEnumerator m_cAppearCoroutine;                         // 공중에서 내려오는 시간 코루틴
    IEnumerator m_cDisAppearCoroutine;                      // 땅속에 들어가는 시간 코루틴

    private int m_iId;                                      // 식별 Id
    private bool m_isJumping;                              // 몬스터가 점프하고 있는지 판단
    private bool m_isSuicide;                              // 몬스터가 자폭했는지 판단
    private float m_fBossTimer;                             // 보스전 타이머
    private float m_fBossAttackTime;                        // 보스전에서 공격 대기시간

    [HideInInspector]
    public bool m_isBoss;                                  // 보스몹 판단
    /// <summary>
    /// Counts up each MonsterStateUpdate and is clamped at m_fLongAttackDelay. ActionCheck fires
    /// only when it is full and then resets it to 0.
    /// </summary>
    private float m_fAttackTimer;                           // 공격 대기시간
    /// <summary>
    /// The "!" marker built in Start. MonsterStateUpdate shows it in Detect and hides it in
    /// StandBy.
    /// </summary>
    private GameObject m_pTargetDetect;           // 플레이어가 감지될수 있는 몬스터가 감지시 보임
    
    [SerializeField]
    private MonsterManager.MonsterData m_pMonsterData;      // 몬스터에 대한 정보
    [HideInInspector]
    public UnityEngine.CapsuleCollider2D m_pTargetCollider;       // 플레이어를 타겟으로 공격하는 몬스터는 이 콜라이더 기준으로 공격

    /// <summary>
    /// patternTimer counts toward patternEndTime. When it gets there, PatternUpdate fires
    /// currentMissileData and SetPattern loads the slot at patternIndex for the next round.
    /// </summary>
    private PatternType patternType;
    private MissileManager.MissileData currentMissileData;
    private float patternTimer = 0f;
    private float patternEndTime = 0f;
    private int patternIndex = 0;

    /// <summary>
    /// Set only after the kill rewards are granted. MonsterDead returns at once when it is true, so
    /// rewards cannot be paid twice.
    /// </summary>
    private bool isAddExp = false; 

    // 몬스터 id 설정
    public void SetId(int id)
    {
        // Start looks up all monster data with m_iId, so this has to run before Start for the
        // right record to be loaded.
        m_iId = id;
    }

    public override void Start()
    {
        // Base setup runs first. The steps below use m_pPlayScene and m_pDebuffGrid through the
        // base class.
        base.Start();

        m_fPollutionTimer = 0f;

        // The prefab must have a child named "ProgressBar" with a tk2dUIProgressBar. SetHpBar,
        // ShowStartHpBar and SufferHp all use this reference.
        m_pHpProgress = transform.Find("ProgressBar").GetComponent<tk2dUIProgressBar>();

        

        m_pMonsterData = MonsterManager.GetInst().GetMonsterData(m_iId);

        // The movement settings come from a separate list, matched by the monster's m_iMoveId
        // instead of the monster id.
        MonsterManager.MonsterMoveData data = MonsterManager.GetInst().m_lMonsterMoveDataList.Find(r => r.id == m_pMonsterData.m_iMoveId);

        m_eStandByMove = (Monster.StandByMove)data.standByMove;
        m_eStandByAction = (Monster.Action)data.standByAction;
        m_isDetection = data.isDetection;
        m_fDetectionRange = data.detectionRange;
        m_fDetectionkStopRange = data.detectionStopRange;
        m_eDetectionAfterMove = (Monster.DetectionAfterMove)data.detectionAfterMove;
        m_eDetectionAfterAction = (Monster.Action)data.detectionAfterAction;
        m_eCollisionAction = (Monster.CollisionAction)data.collisionAction;

        m_isPollutionMove = data.isPollutionMove;
        // A splatter asset is loaded from Resources/Splatter only for polluting monsters.
        // Otherwise the interval and asset are cleared, and PollutionMove is never called.
        if (data.isPollutionMove == true)
        {
            m_fPollutionTime = data.splatterDistance;
            m_pSplatterData = Resources.Load("Splatter/" + data.splatterData, typeof(ScriptableObject)) as SplatterData;
        }
        else
        {
            m_fPollutionTime = 0f;
            m_pSplatterData = null;
        }

        patternType = (Monster.PatternType)m_pMonsterData.m_iPatternType;
        patternIndex = 0;
        // A monster with patterns always starts with slot 0. SetPattern then moves patternIndex on
        // to the slot for the following round.
        if(patternType != PatternType.None)
        {
            SetPattern(patternIndex);
        }

        // HP starts full. MoveSpeed is the base speed that SetMonsterState and
        // StartDetectAfterMove copy into the current speed.
        SetMaxHp(m_pMonsterData.m_iHp);
        SetHp(GetMaxHp());
        SetMoveSpeed(m_pMonsterData.m_iSpeed);



        // Entering StandBy here sets the first speed and a random direction that fits
        // m_eStandByMove.
        SetMonsterState(MonsterState.StandBy);
        SetHpBar();

        // 보스 몬스터는 보스 글씨 표시
        if(m_isBoss == true)
        {
            m_fBossTimer = 0f;
            // Only these two boss timer fields are set here. The attack time is a random float
            // between 2 and 5.
            m_fBossAttackTime = Random.Range(2f, 5f);

            // Clones the scene's text mesh prefab as a child, so the label follows the monster. It
            // is given the monster's layer so it renders with it.
            GameObject icon = UnityEngine.Object.Instantiate(m_pPlayScene.m_pTextMesh, this.transform);

            icon.name = "Boss";
            icon.layer = this.gameObject.layer;

            icon.transform.localPosition = new Vector3(0f, 0f, -1f);

            icon.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
            icon.GetComponent<TextMesh>().text = "Boss";
            icon.GetComponent<TextMesh>().color = new Color(1f, 0f, 0f);
            icon.GetComponent<TextMeshOutLine>().Init();
        }

        m_pTargetDetect = UnityEngine.Object.Instantiate(m_pPlayScene.m_pTextMesh, this.transform);

        // The marker mirrors the x of the "DebuffGird" child, so it sits on the opposite side. It
        // uses a fixed local z of -5. The prefab must contain that child.
        Vector3 detectLocalPos = this.transform.Find("DebuffGird").localPosition;
        detectLocalPos.x = -detectLocalPos.x;
        detectLocalPos.z = -5f;

        m_pTargetDetect.name = "DetectIcon";
        m_pTargetDetect.gameObject.layer = this.gameObject.layer;

        m_pTargetDetect.transform.localPosition = detectLocalPos;
        m_pTargetDetect.GetComponent<TextMesh>().text = "!";
        m_pTargetDetect.GetComponent<TextMesh>().color = new Color(1f, 0f, 0f);
        m_pTargetDetect.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
        m_pTargetDetect.GetComponent<TextMeshOutLine>().Init();
        // Hidden until MonsterStateUpdate sees the Detect state.
        m_pTargetDetect.SetActive(false);


        isAddExp = false;
    }

    // 몬스터 Hp바 설정 및 업데이트
    public void SetHpBar()
    {
        // Fill ratio from 0 to 1. For example, 30 HP of 120 gives 0.25.
        m_pHpProgress.Value = (GetHp() / GetMaxHp());
    }

    // 몬스터 최종 업데이트
    public override void UnitUpdate()
    {
        // Runs base logic first. The animation is then chosen only for Normal and Dead, so Etc
        // states such as jumping keep the animation set by the jump code.
        base.UnitUpdate();

        // 몬스터 상태에 따라 애니메이션 교체
        switch (GetUnitState())
        {
            // 일반 상태
            case UnitState.Normal:
                {
                    // Idle versus run depends only on the current speed, not on the actual
                    // rigidbody velocity.
                    if (GetNowSpeed() == 0f)
                    {
                        SetSkeletonAnimation("idle");
                    }
                    else
                    {
                        SetSkeletonAnimation("run");
                    }
                }break;
            // 죽음 상태
            case UnitState.Dead:
                {
                    SetSkeletonAnimation("dead");
                }break;
        }

        // 몬스터가 살아있는 상태이면
        if(GetUnitState() != UnitState.Dead)
        {
            // 이동중 생성되는 파편 확인
            if(m_isPollutionMove == true)
            {
                PollutionMove();
            }

            // 몬스터 상태에 따른 업데이트 함수
            MonsterStateUpdate();
        }

        // HP바 보이는 타이머
        if(m_pHpProgress.gameObject.activeSelf == true)
        {
            // The timer advances by Time.fixedDeltaTime per call. It is reset by ShowStartHpBar,
            // which is called on each hit.
            m_fHpProgressShowTimer += Time.fixedDeltaTime;

            if(m_fHpProgressShowTime < m_fHpProgressShowTimer)
            {
                m_pHpProgress.gameObject.SetActive(false);
            }
        }
    }

    // 버프 값 반영
    public override void AddBuff(BuffManager.buffData buffData, float changeValue = 0f)
    {
        // The base receives 0 instead of changeValue. The override value is used only for a newly
        // created Buff below.
        base.AddBuff(buffData, 0f);

        bool isEqualBuffExist = false;
        // 같은 종류의 버프가 있는지 확인
        if (buffData.m_isValueAccrue == false)
        {
            for(int i=0; i< m_lBuffList.Count; i++)
            {
                // The first existing buff of the same type whose consume type is not 1 is updated
                // in place, and the loop stops there.
                if(m_lBuffList[i].m_pBuffData.m_eType == buffData.m_eType
                    && m_lBuffList[i].m_pBuffData.m_iConsumeType != 1)
                {
                    isEqualBuffExist = true;

                    // 버프로 한번 받았으면 버프 재설정 안함
                    if (m_lBuffList[i].m_pBuffData.m_iConsumeAccrueType == 3)
                    {
                        break;
                    }

                    m_lBuffList[i].m_isActive = false;

                    // 지속 시간에 따른 버프가 아니면
                    if (buffData.m_iConsumeValue == 0)
                    {
                        // 즉발 혹은 계속 효과
                        m_lBuffList[i].m_iConsumeValue = 0;
                        m_lBuffList[i].m_fNowConsumeValue = 0;
                    }
                    else
                    {
                        // 지속 시간에 따른 버프일경우 처음 버프 세팅 이면..
                        if (m_lBuffList[i].m_pBuffData.m_iConsumeValue == 0)
                        {
                            // 지속 시간 세팅
                            m_lBuffList[i].m_iConsumeValue = buffData.m_iConsumeValue;

                            // 적용 시간에 따른 버프일경우.. 적용 시간은 처음 나올때는 바로 발동하도록 수정
                            m_lBuffList[i].m_fNowConsumeValue = 0;
                        }
                        else
                        {
                            // 지속 시간에 따른 버프
                            // 지속 시간 중첩 버프 인경우..
                            if (buffData.m_iConsumeAccrueType == 2
                                && buffData.m_iConsumeType == m_lBuffList[i].m_pBuffData.m_iConsumeType)
                            {
                                // 지속 시간이 합쳐진 상태이기 때문에 들어온 지속 시간만큼 // 현재 지속 시간에서 Increase
                                m_lBuffList[i].m_iConsumeValue += buffData.m_iConsumeValue;
                            }
                            else
                            {
                                // 지속 시간 재설정
                                // 재설정은 적용 시간도 초기화 시키기 때문에 바로 데미지 들어감
                                m_lBuffList[i].m_iConsumeValue = buffData.m_iConsumeValue;
                                // Any other case replaces the duration and resets the elapsed
                                // value, so a periodic effect hits at once.
                                m_lBuffList[i].m_fNowConsumeValue = 0;
                            }
                        }
                    }

                    // 버프 데이터 재설정 (after the checks above, which read the buff held before)
                    m_lBuffList[i].m_pBuffData = buffData;

                    // Value 값은 Accrue를 false 할때 들어오는 Value는 Set
                    m_lBuffList[i].m_fValue = buffData.m_fValue;

                    // 다시 초기화
                    m_lBuffList[i].m_isActive = false;
                    break;
                }
            }
        }

        // 같은 종류의 버프가 없었다면
        if(isEqualBuffExist == false)
        {
            Buff tempBuff = new Buff();
            tempBuff.m_fNowConsumeValue = 0;
            tempBuff.m_pBuffData = buffData;
            tempBuff.m_iConsumeValue = buffData.m_iConsumeValue;

            tempBuff.m_fNowConsumeValue = 0;
            tempBuff.m_fValue = buffData.m_fValue;

            if (changeValue == 0)
            {
                tempBuff.m_fValue = buffData.m_fValue;
            }
            else
            {
                tempBuff.m_fValue = changeValue;
            }

            tempBuff.m_isActive = false;
            tempBuff.m_isEnd = false;
            tempBuff.m_pBuffUiObj = null;

            tempBuff.m_pUnitBase = this;

            //버프이면 아이콘 생성
            if (buffData.m_isDebuff == true && buffData.m_iConsumeType != 1)
            {
                GameObject obj = NGUITools.AddChild(m_pDebuffGrid.gameObject, m_pPlayScene.m_pDebuffIcon);
                obj.GetComponent<DebuffIcon>().Init(buffData);
                obj.gameObject.layer = this.gameObject.layer;
                obj.GetComponent<tk2dSprite>().scale = new Vector3(0.6f, 0.6f, 1f);

                m_pDebuffGrid.GetComponent<UIGrid>().Reposition();
            }

            m_lBuffList.Add(tempBuff);
        }
    }

    // HP Bar일시적으로 보이게
    public void ShowStartHpBar()
    {
        // A dead monster's bar stays hidden, but the timer is still reset.
        if (GetUnitState() != UnitState.Dead)
        {
            m_pHpProgress.gameObject.SetActive(true);
        }

        m_fHpProgressShowTimer = 0f;
    }

    /// <summary>
    /// Leaves one splatter each time the interval has passed, for example every 0.5 seconds. The
    /// timer is reset to 0, so any overshoot is lost. The pollution damage comes from the monster
    /// data.
    /// </summary>
    private void PollutionMove()
    {
        m_fPollutionTimer += Time.fixedDeltaTime;

        if (m_fPollutionTimer >= m_fPollutionTime)
        {
            // 이펙트 오브젝트 생성
            SplatterSystem.Instance.LeaveSplatter(m_pSplatterData, this.transform.position, m_pPlayScene.GetNowStage().m_pMap, m_pMonsterData.m_iPollutionDamage);
            m_fPollutionTimer = 0f;
        }
    }


    // 몬스터 이동
    public override void Move(Vector2 dir)
    {
        // After the base move, velocity depends on the state. Only a Normal unit follows the
        // StandBy or Detect logic. Other states such as Etc during a jump, or Dead, just apply
        // SetVelocity with the current speed and direction.
        base.Move(dir);

        if (GetUnitState() == UnitState.Normal)
        {
            // 몬스터 상태에 따라 행동패턴 분리
            switch (m_eMonsterState)
            {
                // 대기상태
                case MonsterState.StandBy:
                    {
                        SetVelocity();
                    }
                    break;

                // 캐릭터를 탐지상태 -> Detect함수 호출
                case MonsterState.Detect:
                    {
                        DetectAfterMove();
                    }
                    break;
            }
        }
        else
        {
            SetVelocity();
        }

    }

    // 몬스터 상태에 따른 체크 함수 호출
    private void MonsterStateUpdate()
    {
        // The timer is clamped at the long attack delay, so it stays full until an action fires.
        m_fAttackTimer += Time.fixedDeltaTime;

        if(m_fAttackTimer >= m_pMonsterData.m_fLongAttackDelay)
        {
            m_fAttackTimer = m_pMonsterData.m_fLongAttackDelay;
        }

        switch (m_eMonsterState)
        {
            // 캐릭터를 탐지하지 못하고 대기상태
            case MonsterState.StandBy:
                {
                    m_pTargetDetect.SetActive(false);

                    // Detection을 감지하도록 설정한 몬스터일경우
                    if (m_isDetection == true)
                    {
                        //캐릭터 감지 여부 체크 -> 캐릭터가 탐지되었다면 몬스터 상태 Detect (종류에 따라 걸어가거나 가만히있거나)
                        DetectionRangeCheck();
                    }

                    // 플레이 시작했는지 체크
                    if (m_pPlayScene.IsStart() == true)
                    {
                        // 기본 대기 상태 행동 설정
                        ActionCheck(m_eStandByAction);
                    }

                }
                break;

            // 캐릭터를 탐지한 상태
            case MonsterState.Detect:
                {
                    // Detect first checks whether detection should end. Actions and patterns run
                    // only after play has started.
                    m_pTargetDetect.SetActive(true);

                    // 캐릭터 감지이후 해야할 행동 메서드 호출
                    DetectAfterMoveCheck();

                    // 플레이 시작했는지 체크
                    if (m_pPlayScene.IsStart() == true)
                    {
                        // 캐릭터 감지이후 하는 행동 체크후 설정
                        ActionCheck(m_eDetectionAfterAction);

                        // Pattern missiles advance only while in Detect. patternTimer pauses in
                        // StandBy.
                        PatternUpdate();
                    }

                }
                break;


        }
    }

    /// <summary>
    /// Only stores the knockback. SetVelocity applies it on later Move calls and decays it there.
    /// </summary>
    public void StartKnockback(Vector2 dir, float power)
    {
        m_isKnockBack = true;
        m_vKnockbackDir = dir;
        m_fKnockbackPower = power;
    }

    public bool GetIsKnockBack()
    {
        return m_isKnockBack;
    }

    public Vector2 GetKnockBackDir()
    {
        return m_vKnockbackDir;
    }

    public void SetKnockBackDir(Vector2 dir)
    {
        m_vKnockbackDir = dir;
    }

    // 몬스터 이동 선택
    public void SetVelocity()
    {
        // Normal movement: current speed, reduced by a percentage from a SpeedDown buff and never
        // below zero, times direction and the fixed time step. For example, speed 200 with a 30
        // buff value gives 140.
        if(m_isKnockBack == false)
        {
            float reduceValue = 0f;
            Buff freezeBuff = GetBuff(BuffManager.Type.SpeedDown);
            // 이미 감속 상태인경우
            if(freezeBuff != null)
            {
                reduceValue = GetNowSpeed() * (freezeBuff.m_fValue / 100f);
            }
            float value = GetNowSpeed() - reduceValue;

            //음수가 되면 안되므로 예외처리 .
            if ( value <= 0f )
            {
                value = 0f;
            }

            GetRigidbody().velocity = GetMoveDir() * value * Time.fixedDeltaTime;
        }
        else
        {
            // 넉백상황
            this.GetRigidbody().velocity = m_vKnockbackDir * m_fKnockbackPower * Time.fixedDeltaTime;
            // The power decays by 10% per call. Starting from 100, it drops to 18.5 after 16
            // calls, and the knockback ends there. Slow buffs are not applied during knockback.
            m_fKnockbackPower = m_fKnockbackPower * 0.9f;

            if(m_fKnockbackPower <= 20)
            {
                m_isKnockBack = false;
            }
        }
    }


    // 캐릭터가 탐지된후 패턴 함수 호출
    private void DetectAfterMove()
    {
        // Called from Move on each step while in Detect and Normal. Most cases just apply
        // velocity, and Trace also re-aims at the character first.
        switch(m_eDetectionAfterMove)
        {
            // 대기상태 이동방식 유지
            case DetectionAfterMove.KeepStandByMove:
                {
                    SetVelocity();
                }break;

            // 캐릭터 추적
            case DetectionAfterMove.Trace:
                {
                    // Trace aims at the character's transform, not at coll_Target, on every step.
                    SetMoveDir(((Vector2)(m_pPlayScene.m_pChar.transform.position - this.transform.position)).normalized);
                    SetVelocity();
                }break;

            // 캐릭터 돌진 : Move방향을 캐릭터 감지된 순간을 기준으로 변하지 않고 감지전 이동방향에서 Velocity만 늘림
            case DetectionAfterMove.Rush:
                {
                    SetVelocity();
                } break;

            // 멈춤
            case DetectionAfterMove.Stop:
                {
                    SetVelocity();
                }break;
            // 점프
            case DetectionAfterMove.Jump:
                {
                    SetVelocity();

                    // Jump movement is measured as distance covered. The distance since the last
                    // call is added to the total, and the jump lands once the total reaches the
                    // starting distance to the character.
                    m_fAccrueDistance += Vector2.Distance(m_fStartPos, this.transform.position);
                    m_fStartPos = this.transform.position;

                    if (m_isJumping == true && m_fTagetDistance <= m_fAccrueDistance)
                    {
                        // m_isJumping makes the landing run only once per jump.
                        m_isJumping = false;

                        SetUnitState(UnitState.Etc);
                        this.SetSkeletonAnimationLoop(false);
                        SetSkeletonAnimation("attack");
                        SetNowSpeed(0f);

                        // The landing plays "attack". After the attack length, AppearDelay
                        // restores Normal and the collider. After the attack length plus the long
                        // attack delay, StandByDelay returns to StandBy.
                        this.StartAppearDelay(this.GetNowSkeleton().Skeleton.Data.FindAnimation("attack").Duration);
                        this.StartStandbyDelay(this.GetNowSkeleton().Skeleton.Data.FindAnimation("attack").Duration + m_pMonsterData.m_fLongAttackDelay);
                    }
                }break;
            // 판내부 하단 파고들기 
            case DetectionAfterMove.Dig:
                {

                }break;
        }
    }

     // 캐릭터가 탐지된 상태 시작지점에서 호출 // 몬스터 캐릭터 감지후 행동 초기설정 담당 함수
    private void StartDetectAfterMove()
    {
        // Runs once, when DetectionRangeCheck switches to Detect, and sets the speed and direction
        // used by DetectAfterMove.
        switch(m_eDetectionAfterMove)
        {
            // 대기상태 이동방식 유지
            case DetectionAfterMove.KeepStandByMove:
                {
                    // 움직이던 속도로 설정
                    SetNowSpeed(GetMoveSpeed()); 
                } break;
            case DetectionAfterMove.Stop:
                { // 정지
                    SetNowSpeed(0f);
                }
                break;
            // 캐릭터 추적
            case DetectionAfterMove.Trace:
                {
                    // 대기모드에서 멈춰있었을 경우 대비
                    SetNowSpeed(GetMoveSpeed());
                }
                break;

            // 캐릭터 돌진
            case DetectionAfterMove.Rush:
                {
                    // 원래 속도 배로 설정
                    SetNowSpeed(GetMoveSpeed() * 2f);
                    // 방향설정
                    SetMoveDir(((Vector2)(m_pPlayScene.m_pChar.transform.position - this.transform.position)).normalized);
                }
                break;

            // 점프
            case DetectionAfterMove.Jump:
                {
                    // The jump starts with speed 0 in the Etc state. DisAppearDelay later turns
                    // off the collider and sets the speed, so the monster flies straight at the
                    // character's position from this moment.
                    m_isJumping = true;
                    SetNowSpeed(0f);

                    SetMoveDir((m_pPlayScene.m_pChar.transform.position - this.transform.position).normalized);

                    SetUnitState(UnitState.Etc);
                    this.SetSkeletonAnimationLoop(false);
                    SetSkeletonAnimation("jump");

                    m_fTagetDistance = Vector2.Distance(m_pPlayScene.m_pChar.transform.position, this.transform.position);
                    m_fAccrueDistance = 0f;
                    m_fStartPos = this.transform.position;

                    this.StartDisAppearDelay(this.GetNowSkeleton().Skeleton.Data.FindAnimation("jump").Duration);
                    
                }break;

            // 판내부 하단 파고들기 
            case DetectionAfterMove.Dig:
                {

                }break;
        }
    }
    #region [탐지 이후 이동 딜레이]
    /// <summary>
    /// Each Start*Delay stops any pending run of the same kind, so only one delay of each kind is
    /// waiting at a time.
    /// </summary>
    public void StartStandbyDelay(float delay)
    {
        if (m_cStandbyCoroutine != null)
        {
            StopCoroutine(m_cStandbyCoroutine);
            m_cStandbyCoroutine = null;
        }

        m_cStandbyCoroutine = StandByDelay(delay);
        StartCoroutine(m_cStandbyCoroutine);
    }
    IEnumerator StandByDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Returning to StandBy through SetMonsterState gives a new StandBy speed and direction.
        SetMonsterState(MonsterState.StandBy);
    }

    public void StartAppearDelay(float delay)
    {
        if (m_cAppearCoroutine != null)
        {
            StopCoroutine(m_cAppearCoroutine);
            m_cAppearCoroutine = null;
        }

        m_cAppearCoroutine = AppearDelay(delay);
        StartCoroutine(m_cAppearCoroutine);
    }
    IEnumerator AppearDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        SetUnitState(UnitState.Normal);
        this.SetSkeletonAnimationLoop(true);
        // Turns the collider back on, after DisAppearDelay turned it off for the jump.
        this.GetComponent<CapsuleCollider2D>().enabled = true;
    }

    public void StartDisAppearDelay(float delay)
    {
        if (m_cDisAppearCoroutine != null)
        {
            StopCoroutine(m_cDisAppearCoroutine);
            m_cDisAppearCoroutine = null;
        }

        m_cDisAppearCoroutine = DisAppearDelay(delay);
        StartCoroutine(m_cDisAppearCoroutine);
    }
    IEnumerator DisAppearDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        // 지형과의 충돌방지를 위해 비활성
        this.GetComponent<CapsuleCollider2D>().enabled = false;

        // 캐릭터를 향해 이동
        this.SetNowSpeed(GetMoveSpeed());
    }
    #endregion


    /// <summary>
    /// Only KeepStandByMove, Trace and Stop can leave Detect by distance. Rush leaves on collision,
    /// and Jump through StandByDelay.
    /// </summary>
    private void DetectAfterMoveCheck()
    {
        switch(m_eDetectionAfterMove)
        {
            // 대기상태 이동방식 유지
            case DetectionAfterMove.KeepStandByMove:
                {
                    DetectionStopRangeCheck();
                }
                break;

            // 캐릭터 추적
            case DetectionAfterMove.Trace:
                {
                    DetectionStopRangeCheck();
                }
                break;

            // 캐릭터 돌진
            case DetectionAfterMove.Rush:
                {
                    
                }
                break;

            // 멈춤
            case DetectionAfterMove.Stop:
                {
                    DetectionStopRangeCheck();
                }
                break;
            // 점프
            case DetectionAfterMove.Jump:
                {

                }break;
            // 판내부 하단 파고들기 
            case DetectionAfterMove.Dig:
                {

                }break;
        }
    }

    private void ActionCheck(Action action)
    {
        // Nothing fires until the attack timer has filled up to the long attack delay.
        if(m_fAttackTimer >= m_pMonsterData.m_fLongAttackDelay)
        {
            switch (action)
            {
                // 공격 X
                case Action.None:
                    {

                    }
                    break;

                // 캐릭터 방향으로 발사
                case Action.TargetFire:
                    {
                        Character character = m_pPlayScene.m_pChar;

                        // Both ends of the shot use each object's "TargetCollider" child offset,
                        // so the aim goes from the monster's hit area to the character's.
                        Vector2 targetPos = (Vector2)character.transform.position + character.transform.Find("TargetCollider").GetComponent<CapsuleCollider2D>().offset;
                        Vector2 selfPos = (Vector2)this.transform.position + this.transform.Find("TargetCollider").GetComponent<CapsuleCollider2D>().offset;

                        Vector2 temp = targetPos - selfPos;
                        MissileFire(temp.normalized);
                    }
                    break;

                // 랜덤 방향으로 발사
                case Action.RandomFire:
                    {
                        MissileFire(GetRandomMoveDir());
                    }
                    break;

                case Action.LeftFire:
                    {
                        MissileFire(Vector2.left);
                    }
                    break;

                case Action.RightFire:
                    {
                        MissileFire(Vector2.right);
                    }
                    break;

                case Action.BottomFire:
                    {
                        MissileFire(Vector2.down);
                    }
                    break;

                case Action.TopFire:
                    {
                        MissileFire(Vector2.up);
                    }
                    break;
            }

            // Action.None leaves the timer full, so a later call with a real action fires at once.
            if(action != Action.None)
            {
                m_fAttackTimer = 0f;
            }
        }
    }

    private void PatternUpdate()
    {
        if(patternType != PatternType.None)
        {
            patternTimer += Time.fixedDeltaTime;
            // When the random interval has passed, the loaded pattern is fired at the character's
            // hit area. SetPattern then picks the next slot and restarts the timer.
            if(patternTimer >= patternEndTime)
            {
                Character character = m_pPlayScene.m_pChar;
                Vector2 targetPos = (Vector2)character.transform.position + character.transform.Find("TargetCollider").GetComponent<CapsuleCollider2D>().offset;
                Vector2 selfPos = (Vector2)this.transform.position + this.transform.Find("TargetCollider").GetComponent<CapsuleCollider2D>().offset;
                Vector2 temp = targetPos - selfPos;

                MissileFirePattern(temp.normalized);
                SetPattern(patternIndex);
            }
        }
    }

    // 탄막 발사
    private void MissileFire(Vector2 targetDir)
    {
        // Ordinary actions always use the long attack missile. Patterns use currentMissileData
        // instead. Both use the long attack damage.
        MissileManager.MissileData data = MissileManager.Instance.GetMissileData(m_pMonsterData.m_iLongAttackMissileId);

        StartCoroutine(MissileManager.Instance.MissileFire(false, data, this.gameObject, m_pPlayScene.m_pChar.gameObject, targetDir, m_pMonsterData.m_iLongAttackDamage));
    }
    // 탄막 패턴 발사
    private void MissileFirePattern(Vector2 targetDir)
    {
        MissileManager.MissileData data = currentMissileData;

        StartCoroutine(MissileManager.Instance.MissileFire(false, data, this.gameObject, m_pPlayScene.m_pChar.gameObject, targetDir, m_pMonsterData.m_iLongAttackDamage));
    }

    // 몬스터 주위 벽확인
    private bool WallCheck()
    {
        // The Ray2D only provides the origin. The actual cast goes from the monster toward the
        // character's coll_Target and is exactly as long as the distance between them.
        Ray2D ray = new Ray2D(this.transform.position, Vector2.zero);

        Vector2 wallCheckTargetPos = m_pPlayScene.m_pChar.coll_Target.transform.position;
        Vector2 wallCheckSelfPos = this.transform.position;

        RaycastHit2D[] rayhit = Physics2D.RaycastAll(ray.origin, wallCheckTargetPos - wallCheckSelfPos, Vector2.Distance(wallCheckTargetPos, wallCheckSelfPos));

        bool wallCheck = true;
        for (int i = 0; i < rayhit.Length; i++)
        {
            // Any hit collider tagged "Untagged" counts as a wall and blocks detection. Other tags
            // do not block.
            if(rayhit[i].collider.CompareTag("Untagged") == true)
            {
                wallCheck = false;
                break;
            }
        }

        return wallCheck;
    }

    // 몬스터 감지 범위 체크
    private void DetectionRangeCheck()
    {
        // 몬스터 시작
        if (m_pPlayScene.IsStart() == true)
        {
            Vector2 detectionTargetPos = m_pPlayScene.m_pChar.coll_Target.transform.position;
            Vector2 detectionSelfPos = this.transform.position;

            // 몬스터와 캐릭터의 거리가 범위 밖이면 false / 
            if (Vector2.Distance(detectionTargetPos, detectionSelfPos) <= m_fDetectionRange * 0.5f && WallCheck() == true)
            {
                // 캐릭터 감지 상태로 설정
                SetMonsterState(MonsterState.Detect);
                // The state is set first, then the after-detection setup runs once.
                StartDetectAfterMove();
            }
        }
    }

    // 몬스터 이동 정지 범위
    private void DetectionStopRangeCheck()
    {
        // 몬스터와 캐릭터의 거리가 범위 밖이면 대기 상태로 복귀
        if (Vector2.Distance(m_pPlayScene.m_pChar.transform.position, this.transform.position) >= m_fDetectionkStopRange * 0.5f)
        {
            // 대기 상태로 설정
            SetMonsterState(MonsterState.StandBy);
        }
    }

    // 캐릭터 몸에 부딪히면 데미지 및 액션
    private void CharacterSufferDamage(int damage)
    {
        // With DamageReflection, the monster takes a percentage of the contact damage, truncated
        // to an int. For example, 20 damage at 50 reflects 10. The character still takes the full
        // damage.
        Buff tempBuff = m_pPlayScene.m_pChar.GetBuff(BuffManager.Type.DamageReflection);
        if (tempBuff != null)
        {
            float reflectionDamage = damage * (tempBuff.m_fValue / 100f);
            SufferHp((int)reflectionDamage, true);
        }

        // 캐릭터 데미지 처리
        m_pPlayScene.m_pChar.SufferHp(damage, true, true);

        // 액션 처리
        switch (m_eCollisionAction)
        {
            case CollisionAction.None:
                {

                }
                break;

            case CollisionAction.Suicide:
                {
                    // 몬스터 자폭
                    m_isSuicide = true;
                    SetHp(0f);
                }
                break;
        }
    }

    // 캐릭터 및 몬스터간 충돌시 액션
    private void OnCollisionEnter2D(Collision2D col)
    {
        // 부딪힌 객체가 캐릭터일 경우
        if (col.collider.CompareTag("Character") == true)
        {
            // Contact damage applies only when the character is Normal or Dig, not invincible, and
            // play has started.
            if (m_pPlayScene.m_pChar.GetUnitState() == UnitState.Normal || m_pPlayScene.m_pChar.GetUnitState() == UnitState.Dig)
            {
                // 캐릭터가 무적상태가 아니고 플레이 시작시에 충돌시 몬스터도 데미지받음
                if (m_pPlayScene.m_pChar.m_isInvincible == false && m_pPlayScene.IsStart() == true)
                {
                    CharacterSufferDamage(m_pMonsterData.m_iCollisionDamage);
                }
            }
        }

        // 부딪힌 객체가 몬스터일경우 // 지형일 경우
        else if (col.collider.CompareTag("Monster") == true)
        {
            CollisionCheck(col);
        }
        else if (col.collider.CompareTag("Untagged") == true)
        {
            CollisionCheck(col);
        }

        else if (col.collider.CompareTag("Box") == true)
        {
            CollisionCheck(col);
        }
    }

    // 캐릭터 및 몬스터 Stay 상황에서 충돌시 액션
    private void OnCollisionStay2D(Collision2D col)
    {
        // 부딪힌 객체가 캐릭터일 경우
        if (col.collider.CompareTag("Character") == true)
        {
            // Unity calls this on each physics step while the contact lasts, so contact damage
            // repeats on every step under the same conditions.
            if (m_pPlayScene.m_pChar.GetUnitState() == UnitState.Normal || m_pPlayScene.m_pChar.GetUnitState() == UnitState.Dig)
            {
                // 캐릭터가 무적상태가 아니고 플레이 시작시에 충돌시 몬스터도 데미지받음
                if (m_pPlayScene.m_pChar.m_isInvincible == false && m_pPlayScene.IsStart() == true)
                {
                    CharacterSufferDamage(m_pMonsterData.m_iCollisionDamage);
                }
            }
        }
    }

    // 벽,몬스터 충돌시 처리
    private void CollisionCheck(Collision2D col)
    {
        // In StandBy, the direction changes only if a contact point exists. The first contact
        // normal is used.
        if (m_eMonsterState == MonsterState.StandBy) // 대기모드인 몬스터의 충돌 처리
        {
            if(col.contacts.Length > 0)
            {
                switch (m_eStandByMove)
                {
                    case StandByMove.Stop:
                        {
                            // 움직이지않으므로 넘어감
                        }
                        break;

                    case StandByMove.FreeMove:
                        {
                            // Random.Range(0, 2) with ints gives 0 or 1, so a free mover either
                            // mirrors off the surface or reverses, with equal odds.
                            ReflectionMove(col.contacts[0].normal, Random.Range(0, 2));
                        }
                        break;

                    case StandByMove.StraightMove:
                        {
                            ReflectionMove(col.contacts[0].normal, 1);
                        }
                        break;

                    case StandByMove.DiagonalMove:
                        {
                            ReflectionMove(col.contacts[0].normal, 1);
                        }
                        break;
                }
            }
        }
        else if(m_eMonsterState == MonsterState.Detect)
        {
            switch (m_eDetectionAfterMove)
            {
                // 대기상태 이동방식 유지
                case DetectionAfterMove.KeepStandByMove: // 난반사
                    {
                        // KeepStandByMove in Detect turns the same random way as a FreeMove.
                        ReflectionMove(col.contacts[0].normal, Random.Range(0, 2));
                    } break;

                // 정지
                case DetectionAfterMove.Stop:
                    {
                    } break;

                // 캐릭터 추적
                case DetectionAfterMove.Trace:
                    {
                    } break;

                // 캐릭터 돌진 : Move방향을 캐릭터 감지된 순간을 기준으로 변하지 않고 감지전 이동방향에서 Velocity만 늘림
                case DetectionAfterMove.Rush:
                    {
                        // 지형과 부딪히면 이동 종료 -> 대기
                        SetMonsterState(MonsterState.StandBy);
                    } break;
                // 점프
                case DetectionAfterMove.Jump:
                    {

                    } break;

                // 판내부 하단 파고들기 
                case DetectionAfterMove.Dig:
                    {

                    }break;
            }
        } 
    }

    // 몬스터의 방향을 바꾸는 함수
    public void ReflectionMove(Vector2 normalVec, int type)
    {
        // Type 0 mirrors the direction about the normal. For example, (0.7, -0.7) hitting a floor
        // with normal (0, 1) becomes (0.7, 0.7). Type 1 reverses the direction, and any other type
        // gives zero.
        Vector2 dir = Vector2.zero;

        switch(type)
        {
            case 0:
                {
                    dir = Vector2.Reflect(GetMoveDir(), normalVec);
                }break;
            case 1:
                {
                    dir = GetMoveDir() * -1;
                }break;
        }
        
        // Temp 이동방향 설정
        SetMoveDir((dir).normalized);
        UpdateDirection();
    }

    // 랜덤한 방향을 돌려줌
    private Vector2 GetRandomMoveDir()
    {
        Vector3 dir = Vector3.up;
        
        // Random.Range with ints includes 0 to 360 here, and rotates "up" around z, so both 0 and
        // 360 give straight up.
        Quaternion rotation = Quaternion.Euler(0, 0, Random.Range(0, 361));
        Vector2 randVector2 = (rotation * dir);

        return randVector2;
    }

    // 랜덤한 방향을 돌려줌
    private Vector2 GetRandomStraightDir()
    {
        // Returns one of four axis directions with equal odds, for StraightMove.
        Vector3[] dir = new Vector3[4];
        dir[0] = Vector3.right;
        dir[1] = Vector3.left;
        dir[2] = Vector3.up;
        dir[3] = Vector3.down;

        return dir[Random.Range(0, 4)];
    }


    // 랜덤한 방향을 돌려줌
    Vector2 GetRandomDiagonalDir()
    {
        Vector3[] dir = new Vector3[4];

        // Unit vectors at 45, 135, 225 and 315 degrees, such as (0.707, 0.707), for DiagonalMove.
        dir[0] = Quaternion.Euler(0, 0, 45) * Vector3.right;
        dir[1] = Quaternion.Euler(0, 0, 135) * Vector3.right;
        dir[2] = Quaternion.Euler(0, 0, 225) * Vector3.right;
        dir[3] = Quaternion.Euler(0, 0, 315) * Vector3.right;

        return dir[Random.Range(0, 4)];
    }

    // 몬스터 상태를 설정
    public void SetMonsterState(MonsterState state)
    {
        m_eMonsterState = state;

        // Entering StandBy resets the speed and rolls a new direction that fits the move mode, but
        // Stop keeps the old direction at speed 0. Entering Detect changes nothing here, because
        // StartDetectAfterMove does that setup.
        switch(m_eMonsterState)
        {
            // 캐릭터를 탐지하지 못하고 대기상태
            case MonsterState.StandBy:
                {
                    switch (m_eStandByMove)
                    {
                        case Monster.StandByMove.Stop:
                            {
                                SetNowSpeed(0f);
                            }
                            break;

                        case Monster.StandByMove.FreeMove:
                            {
                                SetNowSpeed(GetMoveSpeed());
                                SetMoveDir(GetRandomMoveDir());
                            }
                            break;

                        case Monster.StandByMove.StraightMove:
                            {
                                SetNowSpeed(GetMoveSpeed());
                                SetMoveDir(GetRandomStraightDir());
                            }
                            break;

                        case Monster.StandByMove.DiagonalMove:
                            {
                                SetNowSpeed(GetMoveSpeed());
                                SetMoveDir(GetRandomDiagonalDir());
                            }
                            break;
                    }
                }
                break;

            case MonsterState.Detect:
                break;
        }
    }

    // 몬스터의 Hp를 설정하고 0이하로 내려갔을 시 몬스터 사망 처리
    public override void SetHp(float value)
    {
        base.SetHp(value);

        // Any value at or below zero calls MonsterDead, including repeat calls after death. The
        // isAddExp guard and the suicide flag decide what happens then.
        if(GetHp() <= 0f)
        {
            MonsterDead();
        }
    }

    // 몬스터 사망시 호출
    private void MonsterDead()
    {
        if(isAddExp == true)
        {
            return;
        }

        SoundManager.Instance.PlayShot("death");
        // All coroutines are stopped, and the handles are cleared so later Start*Delay calls do
        // not stop stale runs.
        this.StopAllCoroutines();

        if (m_cStandbyCoroutine != null)
        {
            StopCoroutine(m_cStandbyCoroutine);
            m_cStandbyCoroutine = null;
        }

        if (m_cAppearCoroutine != null)
        {
            StopCoroutine(m_cAppearCoroutine);
            m_cAppearCoroutine = null;
        }

        if (m_cDisAppearCoroutine != null)
        {
            StopCoroutine(m_cDisAppearCoroutine);
            m_cDisAppearCoroutine = null;
        }

        this.SetSkeletonAnimationLoop(false);
        // 몬스터 상태 죽음으로 설정된 상태에서
        SetUnitState(UnitState.Dead);

        // 몬스터 Collider Off
        this.GetComponent<CapsuleCollider2D>().enabled = false;
        // Also turns off the "TargetCollider" child used for aiming. Each monster prefab must have
        // this child.
        this.transform.Find("TargetCollider").GetComponent<CapsuleCollider2D>().enabled = false;

        // 이동 정지
        SetNowSpeed(0f);

        // With speed 0 and the state now Dead, Move goes straight to SetVelocity. That gives zero
        // velocity unless a knockback is still running.
        Move(GetMoveDir());

        // 몬스터 HP바 비활성
        if (m_pHpProgress.gameObject.activeSelf == true)
        {
            m_pHpProgress.gameObject.SetActive(false);
        }

        // 디버프 아이콘 비활성
        m_pDebuffGrid.gameObject.SetActive(false);

        // 버프들 Off
        for (int i = 0; i < m_lBuffList.Count; i++)
        {
            m_lBuffList[i].m_isEnd = true;
        }

        // 감지상황 UI 비활
        if(m_pTargetDetect.activeSelf == true)
        {
            m_pTargetDetect.SetActive(false);
        }

        // 아이템/경험치 드롭 등은 자폭이 아닌경우에만 한다.
        if (m_isSuicide == false && m_pPlayScene.m_pChar.GetUnitState() != UnitState.Dead)
        {
            // 경험치 추가
            m_pPlayScene.AddExpBar(m_pMonsterData.m_iExp);
            isAddExp = true;

            // 몬스터 킬 처리
            m_pPlayScene.KillMonster(m_iId);

            // 해당 몬스터 미션 처리
            MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.SpecificMonster, m_iId, 1, PlayerManager.GetInst().m_iLastQuestId);

            // 모든몬스터 미션 처리
            MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.TotalMonster, 0, 1, PlayerManager.GetInst().m_iLastQuestId);

            // 스테이지 누적 처치 수 증가
            m_pPlayScene.m_pChar.m_pCharacterOwn.IncreaseDesireCondition(CharacterManager.DesireType.eSpecificEnemyKill, m_iId);

            // Gold 드롭
            m_pPlayScene.DropGold(this.transform);

            // Ruby 드롭
            m_pPlayScene.DropRuby(this.transform);

            // 일반 아이템,장비 획득 드롭
            for (int i=0; i< m_pMonsterData.li_MonsterDrop.Count; i++)
            {
                // Each drop entry gets its count table adjusted for luck before DropItemSet rolls
                // it.
                int[,] temp;
                temp = CalcLuckStat_DropTable(m_pMonsterData.li_MonsterDrop[i].m_aMonsterItemCntRate);
                m_pPlayScene.DropItemSet(this.transform, temp, m_pMonsterData.li_MonsterDrop[i].m_aMonsterItemSetRate);
            }

            #region [보스몬스터 킬 처리]
            if (m_isBoss == true)
            {
                int count = 0;
                int bossCount = 0;

                List<int> bossindex = new List<int>();

                // Counts the active maps with a boss, and collects the ids of the ones not yet
                // cleared for the last-boss test below.
                for (int i = 0; i < MapManager.GetInst().m_lMapDataList.Count; i++)
                {
                    if (MapManager.GetInst().m_lMapDataList[i].m_iBossRate != 0 && MapManager.GetInst().m_lMapDataList[i].m_isActive == true)
                    {
                        bossCount += 1;

                        if (MapManager.GetInst().m_lMapDataList[i].m_isClear == true)
                        {
                            count += 1;
                        }
                        else
                        {
                            bossindex.Add(MapManager.GetInst().m_lMapDataList[i].m_iId);
                        }
                    }
                }

                // No boss cleared yet means this kill is the first one.
                if (count == 0)// 보스 하나도 안잡았을때 -> 보스 1개 클리어
                {
                    SocialManager.GetInst().ReportProgress("Achievement_3", 100f, null);
                }

                // For example, with 4 boss maps and 3 cleared, killing the boss of the one
                // uncleared current map reports the last-boss achievement.
                if ((bossCount - 1) == count && bossindex.Contains(MapManager.GetInst().GetNowSelectMap().m_iId)) // 다른 보스는 다 잡았고 마지막 보스를 잡았을때
                {
                    SocialManager.GetInst().ReportProgress("Achievement_4", 100f, null);
                }

                MapManager.MapData data = MapManager.GetInst().GetNowSelectMap();

                int[,] temp1;
                int[,] temp2;

                // 클리어를 했으면 2Clear Drop
                if (data.m_isClear == true)
                {
                    temp1 = (int[,])data.m_aSecondClearItemCntRate.Clone();

                    temp2 = data.m_aSecondClearItemSetRate;
                }
                else
                {
                    temp1 = (int[,])data.m_aFirstClearItemCntRate.Clone();

                    temp2 = data.m_aFirstClearItemSetRate;

                    m_pPlayScene.SetClear(true);
                }

                // 보스몹 상호작용 아이템에 대한 확률 처리
                for (int i = 0; i < temp1.GetLength(0); i++)
                {
                    if (temp1[i, 0] == 0)
                    {
                        temp1[i, 1] -= CharacterManager.GetInst().GetLuckData(m_pPlayScene.m_pChar.m_pCharacterOwn.m_pData.m_iLuck).m_iMinusItemZeroCntRate;
                        if (temp1[i, 1] <= 0)
                        {
                            temp1[i, 1] = 0;
                        }
                        break;
                    }
                }

                // 보스몹 공통 획득 아이템 설정
                m_pPlayScene.DropItemSet(
                    this.transform,
                    temp1,
                    temp2);

                // 공장 보스는 카이에 보이스로 대화해서 이기는 조건
                if (MapManager.GetInst().GetNowSelectMap().m_iId == 3)
                {
                    AnalyticsManager.GetInst().FirstBossKillFactory3();
                }

                AnalyticsManager.GetInst().RetentionBossKill(this.m_iId.ToString());

            }
            #endregion

            // 보스몬스터가 아니고 일반몬스터일 경우에만 해당 획득 아이템 처리
            else
            {
                // A normal monster uses the current stage's shared drop table instead of the boss
                // map tables.
                StageManager.StageData data = StageManager.GetInst().GetStageById(m_pPlayScene.GetNowStage().m_iId);

                int[,] temp;

                temp = CalcLuckStat_DropTable(data.m_aMonsterItemCntRate);

                // 몬스터 죽을 때 나올 아이템
                m_pPlayScene.DropItemSet(
                    this.transform,
                    temp,
                    data.m_aMonsterItemSetRate);
            }

            // Reports the achievement only when every monster in every stage of the scene is dead.
            bool isAllMapMonsterClear = true;
            foreach (KeyValuePair<int, PlayScene_Controller.Stage> kvp in m_pPlayScene.GetStageMap())
            {
                for (int i = 0; i < kvp.Value.m_pMonsters.Count; i++)
                {
                    if (kvp.Value.m_pMonsters[i].GetUnitState() != UnitState.Dead)
                    {
                        isAllMapMonsterClear = false;
                        break;
                    }
                }

                if (isAllMapMonsterClear == false)
                {
                    break;
                }
            }
            if (isAllMapMonsterClear == true)
            {
                SocialManager.GetInst().ReportProgress("Achievement_9", 100f, null);
            }
        }

        // 현재 스테이지의 몬스터가 남아있는지 체크 클리어사인 (사망처리까지 시간차가 있기 때문에)
        int monsterCount = 0;
        // This monster is already Dead by now, so it is not counted. A count of zero therefore
        // means it was the last one alive in the current stage.
        for (int i = 0; i < m_pPlayScene.GetNowStage().m_pMonsters.Count; i++)
        {
            if (m_pPlayScene.GetNowStage().m_pMonsters[i].GetUnitState() != UnitState.Dead)
            {
                monsterCount += 1;
            }
        }
        if (monsterCount == 0)// 현재 스테이지의 몬스터의 수가 0
        {
            //스테이지 클리어 판단
            m_pPlayScene.GetNowStage().m_isClear = true;

            // 장판 정화 라벨 설정
            m_pPlayScene.SetPollutionLabel();

            // 장판 풀링 해제
            ObjPoolManager.GetInst().UnLoadObj_WithOutPollution();

            // 맵의 종료 여부 판단
            if (m_pPlayScene.GetNowStage().m_pMapGenerator.m_pEndTile != null )
            {
                // 종료타일로 카메라 이동
                // 이때 게임 상태 및 조이스틱의 비활성 처리
                m_pPlayScene.m_pJoyStick.Release();
                m_pPlayScene.m_pJoyStick.gameObject.SetActive(false);
                m_pPlayScene.m_pChar.SetNowSpeed(0f);
                m_pPlayScene.m_pChar.Move(m_pPlayScene.m_pChar.GetMoveDir());

                m_pPlayScene.SetUpdate(false);
                m_pPlayScene.MoveCameraEndTile();
            }
            else
            {
                m_pPlayScene.StageClearEffect();
            }
        }

        // 몬스터 시체화 후 dead 애니메이션 진행이 끝나면 몬스터 비활성
        Sequence deadSeq = DOTween.Sequence();
        // Waits for the "dead" animation, or no time if the skeleton has none, then deactivates
        // the object and kills the sequence.
        float animDeadTime= 0f;
        if(GetNowSkeleton().Skeleton.Data.FindAnimation("dead") != null)
            animDeadTime = GetNowSkeleton().Skeleton.Data.FindAnimation("dead").Duration;

        deadSeq.AppendInterval(animDeadTime)
            .AppendCallback(() =>
            {
                this.gameObject.SetActive(false);
                deadSeq.Kill();
            });
        // 에니메이션 플레이
        deadSeq.Play();

        // 몬스터의 수가 1보다 작으면 -> 마지막 몬스터 인지 확인해서 보상박스 생성하도록 처리
        m_pPlayScene.RemainMonsterCheck();

        // 몬스터 라벨 표시
        m_pPlayScene.SetMonsterLabel();

    }

    // 몬스터의 체력을 깎는 함수: 캐릭터 탄막 혹은 반사 데미지에 의해 호출됨
    public void SufferHp(int damage, bool isReflection)
    {
        PlayScene_Controller.ShowUpMessage tempMessageData = new PlayScene_Controller.ShowUpMessage();
        // The popup shows the raw damage, for example "HP -20". Reflected damage uses a brown text
        // with a white outline, and normal hits use red text with a dark red outline.
        tempMessageData.m_str = "HP -" + damage;
        tempMessageData.m_eType = PlayScene_Controller.ShowUpMessageType.Normal;

        Color mainColor, outlineColor;
        if (isReflection == true)
        {
            mainColor = new Color(100f / 255f, 50f / 255f, 0f);
            outlineColor = new Color(255f / 255f, 255f / 255f, 255f / 255f);
        }
        else
        {
            mainColor = new Color(248f / 255f, 0f / 255f, 0f / 255f);
            outlineColor = new Color(45f / 255f, 0f / 255f, 0f / 255f);
        }

        // Placed 0.1 above the ProgressBar child, at half scale.
        m_pPlayScene.ShowUpStringEffect(this.transform, (Vector2)this.transform.Find("ProgressBar").localPosition + new Vector2(0, 0.1f), new Vector3(0.5f, 0.5f, 1f), tempMessageData, mainColor, outlineColor);

        // Applying HP can run MonsterDead. The bar is still refreshed, and ShowStartHpBar then
        // leaves it hidden for a dead monster.
        SetHp(GetHp() - damage);
        SetHpBar();
        ShowStartHpBar();
    }

    // 몬스터 해당 버프 가져오기
    public override Buff GetBuff(BuffManager.Type buffType, int conditionValue = 0, bool isLock = false)
    {
        // Returns the first buff of the type that passes ConditionCheck, with m_isLock matching
        // isLock and also false. A call with isLock true therefore returns null. When nothing
        // matches, it returns null.
        for(int i=0; i < m_lBuffList.Count; i++)
        {
            if(m_lBuffList[i].m_pBuffData.m_eType == buffType &&
                m_lBuffList[i].ConditionCheck(conditionValue) == true &&
                m_lBuffList[i].m_isLock == isLock)
            {
                // 지속이 끝난 버프가 아니면
                if (m_lBuffList[i].m_isLock == false)
                {
                    return m_lBuffList[i];
                }
            }
        }

        return null;
    }

    // 몬스터 해당 버프 가져오기 리스트 형식
    public override List<Buff> GetBuffList(BuffManager.Type buffType, int conditionValue = 0, bool isLock = false)
    {
        // Same filter as GetBuff, but it collects every match. It returns an empty list, never
        // null, when nothing matches.
        List<Buff> listBuff = new List<Buff>();

        for (int i = 0; i < m_lBuffList.Count; i++)
        {
            if (m_lBuffList[i].m_pBuffData.m_eType == buffType &&
                m_lBuffList[i].ConditionCheck(conditionValue) == true &&
                m_lBuffList[i].m_isLock == isLock)
            {
                // 지속이 끝난 버프가 아니면
                if (m_lBuffList[i].m_isLock == false)
                {
                    listBuff.Add(m_lBuffList[i]);
                }
            }
        }
        
        return listBuff;
    }

    public int GetId()
    {
        return m_iId;
    }

    public int[,] CalcLuckStat_DropTable(int[,] _origin)
    {
        // Works on a clone, so the source table is unchanged. Only the first row whose column 0 is
        // 0 loses the luck value from column 1, floored at 0. For example, 40 minus 15 gives 25,
        // and 40 minus 50 gives 0.
        int[,] temp = (int[,])_origin.Clone();

        for (int i = 0; i < temp.GetLength(0); i++)
        {
            if (temp[i, 0] == 0)
            {
                temp[i, 1] -= CharacterManager.GetInst().GetLuckData(m_pPlayScene.m_pChar.m_pCharacterOwn.m_pData.m_iLuck).m_iMinusItemZeroCntRate;
                if (temp[i, 1] <= 0)
                {
                    temp[i, 1] = 0;
                }
                break;
            }
        }

        return temp;
    }

    void SetPattern(int id)
    {
        // Loads the missile for the current slot and rolls the next firing time between its
        // minTime and maxTime. The timer is reset so the wait starts now.
        currentMissileData = MissileManager.Instance.GetMissileData(m_pMonsterData.m_aPatternId[id]);
        patternEndTime = Random.Range(currentMissileData.minTime, currentMissileData.maxTime);
        patternTimer = 0f;

        // InOrder steps through the slots and wraps, so with 3 slots the order is 0, 1, 2, 0.
        // Random picks any index from 0 to Length - 1, repeats included.
        if (patternType == PatternType.InOrder)
        {
            patternIndex += 1;
            if (m_pMonsterData.m_aPatternId.Length <= patternIndex)
            {
                patternIndex = 0;
            }
        }
        else if(patternType == PatternType.Random)
        {
            patternIndex = Random.Range(0, m_pMonsterData.m_aPatternId.Length);
        }
    }
}
