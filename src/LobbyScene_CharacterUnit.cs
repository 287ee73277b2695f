using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

// A citizen in the lobby, made from LobbyScene_Controller.m_pCharacterUnitRes: in its room's work slot, or walking
// the floors (the elevator takes it from one floor to another).
public class LobbyScene_CharacterUnit : MonoBehaviour
{
	public enum CharacterMoveState
	{
		Normal,
		SlotEntry,
	}

	// Where the unit walks next.
	public class NextPos
	{
		public enum DestinationType
		{
			FreeMove,
		}

		public DestinationType m_eMoveState;
		public int m_iFloor;
		public Vector2 m_vPos;
	}

	const float MOVE_SPEED = 1f;		// walk speed, a second
	const float ELEVATOR_X = -4f;		// where a floor meets the elevator
	const float SLOT_X = -2f;			// the first work slot; the next ones follow SLOT_GAP apart
	const float SLOT_GAP = 1.5f;
	const int GATE_FLOOR = 1;			// the shelter's gate

	[HideInInspector]
	public SkeletonAnimation m_pSkeletonAnim;
	[HideInInspector]
	public TextMeshOutLine m_pTextMesh;
	[HideInInspector]
	public GameObject m_pRandomEventIcon;

	[HideInInspector]
	public CharacterManager.CharacterOwn m_pCharacterOwn;
	[HideInInspector]
	public int m_iNowFloor;
	[HideInInspector]
	public bool m_isRandomEvent;
	[HideInInspector]
	public bool m_isTouchAble = true;

	LobbyScene_Controller m_pLobbyScene;
	CharacterMoveState m_eMoveState;
	NextPos m_pNextPos;
	bool m_isElevatorCall;

	void Awake()
	{
		m_pSkeletonAnim = transform.Find("SkeletonAnim").GetComponent<SkeletonAnimation>();
		m_pTextMesh = transform.Find("TextMesh").GetComponent<TextMeshOutLine>();
		m_pRandomEventIcon = transform.Find("RandomEventIcon").gameObject;
	}

	public void Init(CharacterManager.CharacterOwn selectCharacter, LobbyScene_Controller lobbyScene)
	{
		m_pCharacterOwn = selectCharacter;
		m_pLobbyScene = lobbyScene;
		m_pTextMesh.gameObject.SetActive(false);
		m_pRandomEventIcon.SetActive(false);
		CharacterManager.GetInst().SetBaseCostume(m_pSkeletonAnim, m_pCharacterOwn.m_pData);
		CharacterManager.GetInst().SetEquipItemCostume(m_pSkeletonAnim, m_pCharacterOwn.m_pData, m_pCharacterOwn.m_lEquipItem);
	}

	// Places the unit where its character is now: in its work slot, or walking on a random open floor.
	public void SetStartState()
	{
		m_pLobbyScene.m_pLobbyElevator.LeaveElevator(this);
		RoomManager.RoomFloorData floorData = RoomManager.GetInst().GetIsCharacterFloorData(m_pCharacterOwn.m_iId);
		if (floorData != null)
		{
			int slot = 0;
			foreach (KeyValuePair<int, CharacterManager.CharacterOwn> pair in floorData.m_dWorkSlotList)
			{
				if (pair.Value != null && pair.Value.m_iId == m_pCharacterOwn.m_iId)
				{
					slot = pair.Key;
				}
			}
			m_eMoveState = CharacterMoveState.SlotEntry;
			m_pNextPos = null;
			m_iNowFloor = floorData.m_iNowFloor;
			PlaceOnFloor(SLOT_X + slot * SLOT_GAP);
		}
		else if (m_pCharacterOwn.m_iExploreWaitType != 0)
		{
			// Back from an explore, it waits at the gate until it reports (ExploreReturnMove).
			m_eMoveState = CharacterMoveState.Normal;
			m_pNextPos = null;
			m_iNowFloor = GATE_FLOOR;
			PlaceOnFloor(ELEVATOR_X + 1f);
		}
		else
		{
			m_eMoveState = CharacterMoveState.Normal;
			m_iNowFloor = RoomManager.GetInst().GetRandomFloor();
			PlaceOnFloor(Random.Range(-2.8f, 2.8f));
			SetFreeMove();
		}
	}

	// Follows the character: in a work slot or not.
	public void UpdateState()
	{
		m_eMoveState = RoomManager.GetInst().GetIsCharacterFloorData(m_pCharacterOwn.m_iId) != null ? CharacterMoveState.SlotEntry : CharacterMoveState.Normal;
	}

	// Out of its slot: it walks off from where it stands.
	public void ExitSlot()
	{
		m_eMoveState = CharacterMoveState.Normal;
		SetFreeMove();
	}

	public CharacterMoveState GetUnitState()
	{
		return m_eMoveState;
	}

	public void SetUnitState(CharacterMoveState characterMoveState)
	{
		m_eMoveState = characterMoveState;
	}

	public void SetNextPos(NextPos next)
	{
		m_pNextPos = next;
	}

	public int GetNextFloor()
	{
		return m_pNextPos.m_iFloor;
	}

	public void StartShotAnimation(int track, string animName)
	{
		m_pSkeletonAnim.state.SetAnimation(track, animName, false);
	}

	// The elevator brought it to the floor it was going to.
	public void ElevatorArrive()
	{
		m_isElevatorCall = false;
		m_iNowFloor = m_pNextPos.m_iFloor;
		PlaceOnFloor(ELEVATOR_X);
	}

	// A walking citizen goes to its spot, by the elevator when the spot is on another floor; there it picks the next.
	void Update()
	{
		if (m_eMoveState != CharacterMoveState.Normal || m_pNextPos == null || m_isElevatorCall)
		{
			return;
		}
		float destX = m_pNextPos.m_iFloor == m_iNowFloor ? m_pNextPos.m_vPos.x : ELEVATOR_X;
		Vector3 pos = transform.localPosition;
		float step = MOVE_SPEED * Time.deltaTime;
		pos.x = Mathf.Abs(destX - pos.x) <= step ? destX : pos.x + (destX > pos.x ? step : -step);
		transform.localPosition = pos;
		if (pos.x != destX)
		{
			return;
		}
		if (m_pNextPos.m_iFloor == m_iNowFloor)
		{
			SetFreeMove();
		}
		else
		{
			m_isElevatorCall = true;
			m_pLobbyScene.m_pLobbyElevator.CallElevator(this);
		}
	}

	// Touching a citizen: its random event pays out, else its info opens.
	void OnClick()
	{
		if (!m_isTouchAble)
		{
			return;
		}
		m_pLobbyScene.m_pSelectCharacter = m_pCharacterOwn;
		if (m_isRandomEvent)
		{
			m_pLobbyScene.m_pLobbyWebRequest.RandomEvent(m_pCharacterOwn.m_iId);
		}
		else
		{
			m_pLobbyScene.OpenCitizenInfoPanel(LobbyScene_CitizenInfoPanel.PanelState.DirectSelect);
		}
	}

	void SetFreeMove()
	{
		NextPos next = new NextPos();
		next.m_eMoveState = NextPos.DestinationType.FreeMove;
		next.m_iFloor = RoomManager.GetInst().GetRandomFloor();
		next.m_vPos = new Vector2(Random.Range(-2.8f, 2.8f), m_pLobbyScene.GetRoomByNowFloor(next.m_iFloor).GetWalkYPos());
		m_pNextPos = next;
	}

	void PlaceOnFloor(float x)
	{
		m_isElevatorCall = false;
		LobbyScene_Room room = m_pLobbyScene.GetRoomByNowFloor(m_iNowFloor);
		transform.SetParent(room.transform);
		// z follows y so that lower units draw in front.
		transform.localPosition = new Vector3(x, room.GetWalkYPos(), -3 + room.GetWalkYPos());
	}

	// The screen shows the citizen by name.
	protected override string DescribeForScreen()
	{
		return m_pCharacterOwn == null ? null : m_pCharacterOwn.m_pData.m_strName;
	}
}
