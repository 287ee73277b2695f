/*
 * Drives one floor of the lobby building. It stores the floor's data, picks Spine animations and
 * skins for the room and its door by room type, and toggles the lock, next-open, name and icon
 * markers. Init stores the floor data, refreshes gate or train visuals, then calls SetRoom.
 * UpgradeAnim makes the same split after a level change: ordinary rooms play a one-shot level-up
 * animation and call SetRoom only when it ends. The gate path also reads shield time, the workshop
 * unlock map and gate HP from shared managers, and OnClick hands the floor to the scene
 * controller.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Spine.Unity;

public class LobbyScene_Room : MonoBehaviour
{
	public float m_fWalkGroundYPos;
	[HideInInspector]
	public RoomManager.RoomFloorData m_pFloorData;
	/// <summary>
	/// For gate rooms UpdateGateState replaces this with the active gate child's SkeletonAnimation,
	/// so later shield and skin calls act on that child.
	/// </summary>
	public SkeletonAnimation m_pElevatorDoorAnim;
	public SkeletonAnimation m_pRoomAnim;
	public GameObject m_pNextOpen;
	public GameObject m_pLock;
	public TextMesh m_pName;
	public tk2dSprite m_pIcon;

	public void Init(RoomManager.RoomFloorData floorData)
	{
		m_pFloorData = floorData;

		// Gate and train are separate checks and a room type matches at most one; SetRoom then
		// runs for every type.
		if (RoomManager.GetInst().GetRoomData(m_pFloorData.m_iShelterRoomId).m_iType == (int)RoomManager.RoomType.Gate)
		{
            UpdateGateState();
		}

        if (RoomManager.GetInst().GetRoomData(m_pFloorData.m_iShelterRoomId).m_iType == (int)RoomManager.RoomType.Train)
        {
            UpdateTrainState();
        }
        
		SetRoom();
	}

	public void UpdateTrainState()
	{
		TrainOutIdleAnim();
	}

    public void UpdateGateState()
    {
        // All three gate variants are hidden first. With zero slots none is shown again and
        // m_pElevatorDoorAnim keeps its earlier value.
        transform.Find("gate1").gameObject.SetActive(false);
        transform.Find("gate2").gameObject.SetActive(false);
        transform.Find("gate3").gameObject.SetActive(false);

        // The variant follows the slot count at the current level: one slot gives gate1, two give
        // gate2, three or more give gate3, so five slots shows gate3.
        int itemSlotLevel = RoomManager.GetInst().GetRoomLevelDataByLevel(m_pFloorData.m_iShelterRoomId, m_pFloorData.m_iLevel).m_aSlot.Length;

        if (itemSlotLevel == 1)
        {
            transform.Find("gate1").gameObject.SetActive(true);

            m_pElevatorDoorAnim = transform.Find("gate1").GetComponent<SkeletonAnimation>();
        }
        else if (itemSlotLevel == 2)
        {
            transform.Find("gate2").gameObject.SetActive(true);

            m_pElevatorDoorAnim = transform.Find("gate2").GetComponent<SkeletonAnimation>();
        }
        else if (itemSlotLevel >= 3)
        {
            transform.Find("gate3").gameObject.SetActive(true);

            m_pElevatorDoorAnim = transform.Find("gate3").GetComponent<SkeletonAnimation>();
        }

        // Tracks 0 through 3 go back to non-looping idle, which clears slot animations left from
        // an earlier call.
        for (int i = 0; i <= 3; ++i)
        {
            m_pElevatorDoorAnim.state.SetAnimation(i, "idle", false);
        }

        // Each occupied slot plays "idle_<key>_on" on the track numbered by its key. For example,
        // a character in slot 2 gives "idle_2_on" on track 2, while null slots stay idle.
        foreach (KeyValuePair<int, CharacterManager.CharacterOwn> v in m_pFloorData.m_dWorkSlotList)
        {
            if (v.Value != null)
            {
                string cmd = "idle_" + v.Key + "_on";
                m_pElevatorDoorAnim.state.SetAnimation(v.Key, cmd, false);
            }
        }

        // The shield counts as active while the protect time is still later than the server time.
        CheckActiveProtectAnim(PlayerManager.GetInst().m_iProtectTime > SubUtill.GetServerTime());

        // The constant goes through int.Parse, so a non-numeric value throws here.
        int unlockMapId = int.Parse(GlobalManager.GetInst().GetConstValue("WORKSHOP_UNLOCK_CLEAR_MAP_ID"));
        string workshopAnim = MapManager.GetInst().GetMapData(unlockMapId).m_isClear ? "on" : "off";
        transform.Find("workshop").GetComponent<SkeletonAnimation>().state.SetAnimation(0, workshopAnim, true);

        UpdateGateHpBar();
    }

    public void UpdateGateHpBar()
    {
        Transform barObj = transform.Find("HPBar");
        RoomManager.RoomLevelData roomLevelData = RoomManager.GetInst().GetRoomNowLevelData(m_pFloorData);
        // Both values are cast to float, so this is real division: 300 HP left of 400 gives 0.75.
        float per = (float)SceneTransManager.GetInst().GetGateHp() / (float)roomLevelData.m_iHp;

        // The bar shows when the gate is damaged. From any view other than the player's own, it
        // shows even at full HP.
        if (per < 1f || SceneTransManager.GetInst().GetLobbyViewPoint() != SceneTransManager.ViewPoint.ePlayerView)
        {
            barObj.gameObject.SetActive(true);
            barObj.GetChild(0).GetComponent<tk2dUIProgressBar>().Value = per;
        }
        else
        {
            barObj.gameObject.SetActive(false);
        }
    }

	public void UpgradeAnim()
	{
        // start stays true only for rooms that are neither gate nor train.
        bool start = true;
        if (RoomManager.GetInst().GetRoomData(m_pFloorData.m_iShelterRoomId).m_iType == (int)RoomManager.RoomType.Gate)
        {
            UpdateGateState();
            start = false;
        }
        else if (RoomManager.GetInst().GetRoomData(m_pFloorData.m_iShelterRoomId).m_iType == (int)RoomManager.RoomType.Train)
        {
            start = false;
        }

        if (start == true)
        {
            // The coroutine waits for the length of the lv_up clip before it loops idle and
            // applies the new level's skin, so the skin changes only after the animation.
            m_pRoomAnim.loop = false;
            m_pRoomAnim.AnimationName = "lv_up";
            
            m_pElevatorDoorAnim.AnimationName = "lv_up";

            StartCoroutine(StartLevelUpAnim(m_pRoomAnim.Skeleton.Data.FindAnimation("lv_up").Duration));
        }
        else
        {
            SetRoom();
        }
	}

	private IEnumerator StartLevelUpAnim(float delay)
	{
		yield return new WaitForSeconds(delay);

		m_pRoomAnim.loop = true;
		m_pRoomAnim.AnimationName = "idel";

		SetRoom();
	}

    public void TrainUpAnim()
    {
        // These train clips play once; TrainInIdleAnim and TrainOutIdleAnim set the looping rest
        // poses.
        m_pRoomAnim.loop = false;
        m_pRoomAnim.AnimationName = "train_up";
    }

    public void TrainOutAnim()
    {
        m_pRoomAnim.loop = false;
        m_pRoomAnim.AnimationName = "train_out";
    }

    public void TrainInAnim()
    {
        m_pRoomAnim.loop = false;
        m_pRoomAnim.AnimationName = "train_in";
    }

    private IEnumerator StartTrainIdleAnim(float delay)
    {
        yield return new WaitForSeconds(delay);

        TrainInIdleAnim();
    }

    public void TrainInIdleAnim()
    {
        m_pRoomAnim.loop = true;
        m_pRoomAnim.AnimationName = "in_idle";
    }

    public void TrainOutIdleAnim()
    {
        m_pRoomAnim.loop = true;
        m_pRoomAnim.AnimationName = "out_idle";
    }

    public void SetRoom()
    {
        // Only rooms other than gate and train take their skin from level data; the other two are
        // drawn by their own state methods.
        if(RoomManager.GetInst().GetRoomData(m_pFloorData.m_iShelterRoomId).m_iType != (int)RoomManager.RoomType.Gate
            && RoomManager.GetInst().GetRoomData(m_pFloorData.m_iShelterRoomId).m_iType != (int)RoomManager.RoomType.Train)
        {
            m_pRoomAnim.Skeleton.SetSkin(RoomManager.GetInst().GetRoomLevelDataByLevel(m_pFloorData.m_iShelterRoomId, m_pFloorData.m_iLevel).m_strSkinName);
        }

        // Name and icon are hidden first, so an unlocked floor shows neither. A locked floor shows
        // them unless its room id is 3.
        m_pName.gameObject.SetActive(false);
        m_pIcon.gameObject.SetActive(false);

        if (m_pFloorData.m_isLock && m_pFloorData.m_iShelterRoomId != 3)
        {
            m_pName.gameObject.SetActive(true);
            m_pIcon.gameObject.SetActive(true);
            m_pName.text = LanguageManager.GetInst().GetText("SHELTER_ROOM_NAME_" + m_pFloorData.m_iShelterRoomId);
            m_pIcon.SetSprite("lobby_icon_" + m_pFloorData.m_iShelterRoomId);
        }

        if (m_pFloorData.m_isLock)
        {
            // Among locked floors, only the one right above the last open floor gets the next-open
            // marker. With floor 4 last open, floor 5 shows next-open and floor 6 shows the lock.
            if (m_pFloorData.m_iNowFloor == RoomManager.GetInst().GetLastOpenFloor() + 1)
            {
                m_pNextOpen.SetActive(true);
                m_pLock.SetActive(false);
            }
            else
            {
                m_pNextOpen.SetActive(false);
                m_pLock.SetActive(true);
            }
        }
        else
        {
            m_pNextOpen.SetActive(false);
            m_pLock.SetActive(false);

            if (RoomManager.GetInst().GetRoomData(m_pFloorData.m_iShelterRoomId).m_iType == (int)RoomManager.RoomType.Event
                && transform.Find("EventObject(Clone)") == null)
            {
                GameObject obj = Resources.Load("Obj/Etc/EventObject") as GameObject;
                Instantiate(obj, gameObject.transform);
            }
        }

    }

	// The floor touched: its room panel in the state of its room type (1 to 5, in PanelState's order), or the unlock
	// panel for a locked floor.
	public void OnClick()
	{
		// The controller is looked up by object name on every click.
		LobbyScene_Controller lobbyScene = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
		if (m_pFloorData.m_isLock)
		{
			lobbyScene.OpenUnLockRoomPanel();
			return;
		}
		lobbyScene.m_pSelectRoom = this;
		lobbyScene.OpenRoomPanel((LobbyScene_RoomPanel.PanelState)(RoomManager.GetInst().GetRoomData(m_pFloorData.m_iShelterRoomId).m_iType - 1));
	}

	public void SetElevatorSkin(string name)
	{
		m_pElevatorDoorAnim.Skeleton.SetSkin(name);
	}

	public float GetWalkYPos()
	{
		return m_fWalkGroundYPos;
	}

	public void SetUnlockCondition(bool ok)
	{
		if(ok == true)
		{
			// While the condition holds, the floor pulses between its scale and 0.97 every half
			// second. The else branch restores unit scale and kills the tweens on this transform.
			transform.DOScale(0.97f, 0.5f).SetLoops(-1, LoopType.Yoyo);
		}
		else
		{
			transform.localScale = new Vector3(1f, 1f, 1f);
			transform.DOKill(false);
		}
	}

    public void CheckActiveProtectAnim(bool _isShield)
    {
        // In attacker or defender view, track 10 is set to plain idle, so the shield shows only in
        // other views.
        if (SceneTransManager.GetInst().GetLobbyViewPoint() == SceneTransManager.ViewPoint.eAttackerView ||
           SceneTransManager.GetInst().GetLobbyViewPoint() == SceneTransManager.ViewPoint.eDefenderView)
        {
            m_pElevatorDoorAnim.state.SetAnimation(10, "idle", false);
        }
        else
        {
            if (_isShield)
            {
                m_pElevatorDoorAnim.state.SetAnimation(10, "shield", true);
            }
            else
            {
                m_pElevatorDoorAnim.state.SetAnimation(10, "idle", false);
            }
        }
    }
}
