/*
 * Base component for a Spine-animated 2D unit. It holds movement, facing, state, HP and a buff
 * list, and its virtual hooks do nothing or return null here. Start finds the DebuffGird and
 * SkeletonAnim children and the Rigidbody2D, then applies a random facing. Each UnitUpdate turns
 * the stored move direction into an angle and flips the skeleton when the facing changes, except
 * while stunned. UpdateBuff ticks buffs by frame time and removes finished ones with their icons.
 * m_lBuffList is never created in this class, so it must be set before UpdateBuff runs.
 */
using ChemiJson;
using UnityEngine;
using Spine.Unity;
using System.Collections.Generic;

public class UnitBase : MonoBehaviour
{
	public enum UnitState
	{
		Normal,
		Stun,
		Dig,
		Dead,
		Etc,
	}

	public enum Direction
	{
		Left,
		Right,
	}

	[HideInInspector]
	public PlayScene_Controller m_pPlayScene;

	[SerializeField]
	private float m_fMoveSpeed;

	[SerializeField]
	private float m_fNowSpeed;

	[HideInInspector]
	public float m_fPlusZPos;

	private float m_fUnitAngle;

	private Vector2 m_vMoveDir;

	private Vector3 m_vUnitPos;

	private SkeletonAnimation m_pSkeletonAnim;

	private Direction m_eNowDirection;

	private Rigidbody2D m_pUnitRigidbody;

	private UnitState m_eUnitState;

	private float m_fMaxHp;

	private float m_fHp;

	public UIGrid m_pDebuffGrid;

	public GameObject m_pShieldObj;

	public List<Buff> m_lBuffList;

	[HideInInspector]
	public int m_iNowShowUpMessageIndex;

	public virtual void Start()
	{
		m_pDebuffGrid = this.transform.Find( "DebuffGird" ).GetComponent<UIGrid>();

		m_pSkeletonAnim = this.transform.Find( "SkeletonAnim" ).GetComponent<SkeletonAnimation>();
		m_pSkeletonAnim.AnimationState.Event += AnimationEventHandler;

		m_pUnitRigidbody = this.GetComponent<Rigidbody2D>();

		m_fPlusZPos = 0f;

		m_vUnitPos = Vector3.zero;

		m_eUnitState = UnitState.Normal;

		// The integer Random.Range excludes its max, so 0 or 1 gives an even Left/Right chance.
		// ChanageSkeleton is called directly because Dir2Change only flips on a change.
		m_eNowDirection = (Random.Range( 0, 2 ) == 1) ? Direction.Left : Direction.Right;
		ChanageSkeleton();
	}

	public virtual Buff GetBuff( BuffManager.Type buffType, int conditionValue = 0, bool isLock = false )
	{
		return null;
	}

	public virtual List<Buff> GetBuffList( BuffManager.Type buffType, int conditionValue = 0, bool isLock = false )
	{
		return null;
	}

	public virtual void AddBuff( BuffManager.buffData buffData, float changeValue = 0f )
	{
	}

	public void UpdateBuff()
	{
		for( int i = 0; i < m_lBuffList.Count; i++ )
		{
			m_lBuffList[i].UpdateBuff( Time.deltaTime );

			if( m_lBuffList[i].m_isEnd )
			{
				// Removes only the first debuff icon whose data id matches, then repositions the
				// grid so the remaining icons close the gap.
				if( m_lBuffList[i].m_pBuffData.m_isDebuff )
				{
					for( int j = 0; j < m_pDebuffGrid.transform.childCount; j++ )
					{
						if( m_pDebuffGrid.GetChild( j ).GetComponent<DebuffIcon>().m_pBuffData.m_iId == m_lBuffList[i].m_pBuffData.m_iId )
						{
							DestroyImmediate( m_pDebuffGrid.GetChild( j ).gameObject );
							break;
						}
					}

					m_pDebuffGrid.GetComponent<UIGrid>().Reposition();
				}

				if( m_lBuffList[i].m_pBuffUiObj != null )
				{
					// The buff's UI object is destroyed at end of frame. The field is cleared so
					// it cannot be scheduled twice.
					StartCoroutine( DestroyObj( m_lBuffList[i].m_pBuffUiObj ) );
					m_lBuffList[i].m_pBuffUiObj = null;
				}

				// Stepping i back keeps the element that shifted into slot i from being skipped.
				m_lBuffList.RemoveAt( i );
				i--;
			}
		}
	}

	public System.Collections.IEnumerator DestroyObj( GameObject go )
	{
		yield return new WaitForEndOfFrame();

		DestroyImmediate( go );
		// m_pPlayScene must have been set through SetPlayScene before any buff with a UI object
		// ends.
		m_pPlayScene.m_pBuffGrid.Reposition();
	}

	public virtual void UnitUpdate()
	{
		if( m_eUnitState != UnitState.Stun )
			UpdateDirection();
	}

	public void SetPlayScene( PlayScene_Controller scene )
	{
		m_pPlayScene = scene;
	}

	public void UpdateDirection()
	{
		if( GetMoveDir() == Vector2.zero )
			return;

		// Uses the dot product as a cosine, so it expects a unit-length direction. Acos gives 0 to
		// 180 degrees, and a negative cross z (pointing below the x-axis) maps to 360 minus that.
		// Example: (0,-1) gives 90, cross z -1, final 270.
		float angle = Vector3.Dot( Vector2.right, GetMoveDir() );

		Vector3 cross = Vector3.Cross( Vector2.right, GetMoveDir() );
		float _angle = Mathf.Acos( angle ) * Mathf.Rad2Deg;

		if( 0.0f > cross.z )
		{
			_angle = 360.0f - _angle;
		}

		m_fUnitAngle = _angle;

		Dir2Change( m_fUnitAngle );
	}

	public float GetNowAngle()
	{
		return m_fUnitAngle;
	}

	private void Dir2Change( float angle )
	{
		Direction dir;

		// Example: 180 faces Left; 270 and 45 face Right.
		if( (angle >= 90.0f && angle < 270.0f) )
			dir = Direction.Left;
		else
			dir = Direction.Right;

		if( m_eNowDirection != dir )
		{
			m_eNowDirection = dir;
			ChanageSkeleton();
		}
	}

	private void ChanageSkeleton()
	{
		switch( m_eNowDirection )
		{
		case Direction.Left:
			// Left leaves the skeleton unflipped and Right flips it.
			m_pSkeletonAnim.Skeleton.FlipX = false;
			break;
		case Direction.Right:
			m_pSkeletonAnim.Skeleton.FlipX = true;
			break;
		}
	}

	public SkeletonAnimation GetNowSkeleton()
	{
		return m_pSkeletonAnim;
	}

	public void SetSkeletonAnimation( string name )
	{
		m_pSkeletonAnim.AnimationName = name;
	}

	public void SetSkeletonAnimationLoop( bool loop )
	{
		m_pSkeletonAnim.loop = loop;
	}

	public void SetSkeletonColor( float r, float g, float b )
	{
		m_pSkeletonAnim.Skeleton.R = r;
		m_pSkeletonAnim.Skeleton.G = g;
		m_pSkeletonAnim.Skeleton.B = b;
	}

	public void SetSkeletonAlpha( float value )
	{
		m_pSkeletonAnim.Skeleton.A = value;
	}

	private void AnimationEventHandler( Spine.TrackEntry trackEntry, Spine.Event e )
	{
		UnitEventHandler( trackEntry, e );
	}

	private void UnitEventHandler( Spine.TrackEntry t, Spine.Event e )
	{
	}

	public virtual void Move( Vector2 dir )
	{
	}

	public void SetZPos()
	{
		m_vUnitPos.x = transform.position.x;
		m_vUnitPos.y = transform.position.y;
		// Depth follows height: y = 5 with offset 0 gives z = 0.5, so units higher up get a larger
		// z.
		m_vUnitPos.z = transform.position.y * 0.1f + m_fPlusZPos;

		transform.position = m_vUnitPos;
	}

	public Vector2 GetMoveDir()
	{
		return m_vMoveDir;
	}

	public void SetMoveDir( Vector2 vec )
	{
		m_vMoveDir = vec;
	}

	public virtual void SetNowSpeed( float speed )
	{
		m_fNowSpeed = speed;
	}

	public virtual float GetNowSpeed()
	{
		return m_fNowSpeed;
	}

	public void SetMoveSpeed( int speed )
	{
		m_fMoveSpeed = speed;
	}

	public float GetMoveSpeed()
	{
		return m_fMoveSpeed;
	}

	public Rigidbody2D GetRigidbody()
	{
		return m_pUnitRigidbody;
	}

	public virtual void SetUnitState( UnitState state )
	{
		m_eUnitState = state;
	}

	public UnitState GetUnitState()
	{
		return m_eUnitState;
	}

	public void SetMaxHp( float hp )
	{
		m_fMaxHp = hp;
	}

	public float GetMaxHp()
	{
		return m_fMaxHp;
	}

	public float GetHp()
	{
		return m_fHp;
	}

	public virtual void SetHp( float value )
	{
		// Negative values are stored as 0, for example -5 becomes 0.
		if( value < 0f )
			m_fHp = 0f;
		else
			m_fHp = value;
	}

	public Direction GetNowDirection()
	{
		return m_eNowDirection;
	}
}
