using System;
using UnityEngine;
using Spine.Unity;

// A citizen walking in the lobby, made from LobbyScene_Controller.m_pCharacterUnitRes.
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

	public SkeletonAnimation m_pSkeletonAnim;
	public TextMeshOutLine m_pTextMesh;
	public GameObject m_pRandomEventIcon;

	[HideInInspector]
	public CharacterManager.CharacterOwn m_pCharacterOwn;
	[HideInInspector]
	public int m_iNowFloor;
	[HideInInspector]
	public bool m_isRandomEvent;

	LobbyScene_Controller m_pLobbyScene;
	CharacterMoveState m_eMoveState;
	NextPos m_pNextPos;

	public void Init(CharacterManager.CharacterOwn selectCharacter, LobbyScene_Controller lobbyScene)
	{
		m_pCharacterOwn = selectCharacter;
		m_pLobbyScene = lobbyScene;
		CharacterManager.GetInst().SetBaseCostume(m_pSkeletonAnim, m_pCharacterOwn.m_pData);
		CharacterManager.GetInst().SetEquipItemCostume(m_pSkeletonAnim, m_pCharacterOwn.m_pData, m_pCharacterOwn.m_lEquipItem);
	}

	// Places the unit where its character is now: its room slot, or walking on a floor.
	public void SetStartState()
	{
		throw new NotImplementedException();
	}

	// Follows a change of the character's state (slot entry or exit, cure, level).
	public void UpdateState()
	{
		throw new NotImplementedException();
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

	public void StartShotAnimation(int track, string animName)
	{
		m_pSkeletonAnim.state.SetAnimation(track, animName, false);
	}
}
