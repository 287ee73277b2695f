/*
 * Drives an equipment workshop screen: the player picks one target item and up to six material
 * items, the panel previews the level-up or grade-up outcome, the upgrade is requested through the
 * lobby's web request object, and an animation and result view follow. Items picked from the
 * inventory are subtracted from it while they sit in a slot, and per-slot flags record this so
 * they can be added back when they leave without being consumed. Every state change ends in
 * UpdatePage, which rebuilds labels, icons and the confirm button from the fields. The effect
 * sequence runs WaitSmithEffect into ShowUpgradeResultUI, and CloseResultUI returns to the editing
 * view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ChemiJson;

public class LobbyScene_WorkshopPanel : MonoBehaviour
{
	/// <summary>
	/// Assigned only in OpenPanel and DirectGuideBtn, so the selection and upgrade handlers that
	/// call the scene controller rely on OpenPanel having run first.
	/// </summary>
	private LobbyScene_Controller	m_pLobbyScene;

	/// <summary>
	/// Slot count. The slot objects are named SlotBtn1 to SlotBtn6, and the click handlers derive
	/// the 0-based index from the single last character of the name.
	/// </summary>
	private const int MATERIAL_SLOT = 6;

	/// <summary>
	/// Material items by slot; null means the slot is empty. Emptied by ReleaseMaterials,
	/// ClearMaterialSlot and CloseResultUI.
	/// </summary>
	private ItemManager.Item[]	m_pMaterials = new ItemManager.Item[MATERIAL_SLOT];

	private ItemManager.Item	m_pTargetEquip;
	/// <summary>
	/// True when the target was taken out of the inventory (and subtracted from it), so ClosePanel
	/// and SetTargetEquip add it back. False makes ShowUpgradeResultUI re-read the target from the
	/// selected character instead.
	/// </summary>
	private bool	m_isInvenTEquip;

	/// <summary>
	/// Parallel to m_pMaterials: whether the item in that slot was taken out of the inventory and
	/// must be added back when the slot is released.
	/// </summary>
	private bool[]	m_isInvenMat = new bool[MATERIAL_SLOT];

	/// <summary>
	/// Set before the item list opens: true by SelectMaterialsEquip, false by SelectTargetEquip. It
	/// decides whether the next SetTargetEquip fills slot m_iMatIndex or replaces the target.
	/// </summary>
	private bool	m_isMaterialSelected;
	private int		m_iMatIndex;
	/// <summary>
	/// True shows the LvUp view, false the GradeUp view. UpdatePage recomputes it from the target's
	/// UI level whenever a target exists, and ClosePanel resets it to true.
	/// </summary>
	private bool	m_isLvUpMode = true;

	public UIAtlas	m_pItemAtlas;
	public UIAtlas	m_pLobbyAtlas;
	public UIAtlas	m_pInvenAtlas;
	public UIAtlas	m_pWorkshopAtlas;

	/// <summary>
	/// Character serial passed with the target to both web requests. SetTargetEquip only updates it
	/// when the target changes, not when a material is placed.
	/// </summary>
	public int		m_iEquipedCharSrl;

	/// <summary>
	/// Level and grade captured by the latest UpdatePage, so the result view can show before values
	/// after m_pTargetEquip has been swapped for the upgraded item. m_iNextLevel holds the
	/// predicted level after material exp.
	/// </summary>
	private int		m_iPrevLevel;
	private int		m_iNextLevel;
	private int		m_iPrevGrade;

	/// <summary>
	/// Result view root. While it is active, ClosePanel only closes this view and keeps the panel
	/// open.
	/// </summary>
	public Transform	m_pUpgradeResult;

	/// <summary>
	/// Prefab instantiated once per required material row in the GradeUp grid.
	/// </summary>
	public GameObject	m_pGradeCondiSlot;

	/// <summary>
	/// Set from outside through SetGradeUpSuccessResult before the result view is shown; it picks
	/// the success or failure title, effect and UpIcon.
	/// </summary>
	private bool		m_isGradeUpSuccess;
	/// <summary>
	/// Gold cost from the grade material table. UpdatePage stores it only when a table row exists
	/// for the target's level.
	/// </summary>
	private int			iGradeUpPrice = 0;

	/// <summary>
	/// UpdatePage resets it to true and then clears it when no table row matches the target's level
	/// or any required material is short. It gates the confirm button and the next-stat preview.
	/// </summary>
	private bool 		isGradeUpPossible = true;
	/// <summary>
	/// Price shown on the confirm button and compared with the player's gold in UpgradeBtn. It is
	/// only written when the confirm button is shown, so otherwise it keeps its last value.
	/// </summary>
	private int			m_iUpgradePrice = 0;

	/// <summary>
	/// True while WaitSmithEffect runs; OnClick_Skip does nothing unless it is set.
	/// </summary>
	public bool			isUpgradeEffecting = false;

	public Spine.Unity.SkeletonAnimation 	smithAnim;
	public GameObject						effect_Success;

	/// <summary>
	/// Looks up the scene controller on every open, then redraws everything through UpdatePage.
	/// </summary>
	public void OpenPanel (bool isFirst)
	{
		gameObject.SetActive (true);

		m_pLobbyScene = GameObject.Find ("SceneController").GetComponent< LobbyScene_Controller > ();

		if (isFirst)
		{
		}

		UpdatePage ();
	}

	/// <summary>
	/// Empties all six slots and adds an item back to the inventory only when its m_isInvenMat flag
	/// is set. The flags are left unchanged and are overwritten the next time a slot is filled.
	/// </summary>
	public void ReleaseMaterials()
	{
		// 아이템 재료 놔주기
		for (int i = 0; i < MATERIAL_SLOT; ++i)
		{
			if (m_pMaterials [i] != null && m_isInvenMat [i] == true)
			{
				InventoryManager.GetInst ().AddItems (m_pMaterials [i].m_iSrl);
			}
			m_pMaterials [i] = null;
		}
	}
	
	/// <summary>
	/// While the result view is visible, this returns to the editing view instead of hiding the
	/// panel, so the first close after an upgrade keeps the panel open.
	/// </summary>
	public void ClosePanel ()
	{
		if (m_pUpgradeResult.gameObject.activeSelf)
		{
			CloseResultUI();
		}
		else
		{
			// 재료 null로 비우기
			ReleaseMaterials();

			// 강화 모드로 변경
			m_isLvUpMode = true;

			// 강화 대상이 존재하큰 돌려주기 (인벤에 잇는거는 돌려줘야함)
			if (m_pTargetEquip != null && m_isInvenTEquip)
			{
				InventoryManager.GetInst().AddItems(m_pTargetEquip.m_iSrl);
			}

			// The reference is dropped even for an equipped target, so the next OpenPanel starts
			// with an empty target slot.
			m_pTargetEquip = null;
			gameObject.SetActive(false);
		}
	}
	
	public void HidePanel ()
	{
		gameObject.SetActive (false);
	}

	public ItemManager.Item GetTargetEquip ()
	{
		return m_pTargetEquip;
	}

	/// <summary>
	/// Places pItem according to m_isMaterialSelected. In material mode it replaces slot
	/// m_iMatIndex and returns the old occupant to the inventory if it came from there. Otherwise
	/// it replaces the target, returns the old target if it came from the inventory, and empties
	/// every material slot, since materials chosen for the old target no longer apply. In both
	/// cases an inventory item is then subtracted by one, so the inventory count reflects that the
	/// panel holds it.
	/// </summary>
	public void SetTargetEquip (ItemManager.Item pItem, bool isInven, int iEquipedCharSrl = 0)
	{
		if (m_isMaterialSelected)
		{
			// 재료 아이템 선택일때
			if (m_pMaterials[m_iMatIndex] != null && m_isInvenMat[m_iMatIndex] == true)
			{
				InventoryManager.GetInst()
					.AddItems(m_pMaterials[m_iMatIndex].m_iSrl);
			}
			
			m_pMaterials[m_iMatIndex] = pItem;
			m_isInvenMat[m_iMatIndex] = isInven;
		}
		else
		{
			if (m_pTargetEquip != null && m_isInvenTEquip)
			{
				InventoryManager.GetInst().AddItems(m_pTargetEquip.m_iSrl);
			}

			// 그리고 현재 재료있는 슬롯 다 날리기
			ReleaseMaterials();

			m_iEquipedCharSrl = iEquipedCharSrl;
			m_pTargetEquip = pItem;
			m_isInvenTEquip = isInven;
		}

		if (isInven == true)
		{
			InventoryManager.GetInst().MinusItem(pItem.m_iSrl, 1);
		}

		UpdatePage ();
	}

	/// <summary>
	/// Styles a slot from table data: the background frame is chosen by grade, and the Img atlas
	/// and sprite name by part type. Types outside the listed cases fall back to the inventory
	/// atlas and keep whatever sprite name Img already had.
	/// </summary>
	private void RefreshItemImg(Transform pSlotBtn, ItemManager.ItemData pItem)
	{
		ItemManager.ItemData pItemTable = pItem;

		string strBackSpriteName = string.Empty;
		// Rare and Unique each have their own frame; every other grade shares the plain frame.
		switch (pItemTable.m_iGrade)
		{
		case (int)ItemManager.eGradeType.eRare:
			strBackSpriteName = "lobby_content_profilebox_rare";
			break;
		case (int)ItemManager.eGradeType.eUnique:
			strBackSpriteName = "lobby_content_profilebox_uniq";
			break;
		default:
			strBackSpriteName = "lobby_content_profilebox";
			break;
		}

		pSlotBtn.GetComponent<UISprite>().spriteName = strBackSpriteName;
		// The button's normal sprite is only updated when a UIButton is present, so slots that are
		// plain sprites work too.
		if (pSlotBtn.GetComponent<UIButton>() != null)
		{
			pSlotBtn.GetComponent<UIButton>().normalSprite = strBackSpriteName;
		}
		
		// 이미지 아틀라스 설정
		if (pItemTable.m_iType == (int)ItemManager.ePartType.eMaterial || pItemTable.m_iType == (int)ItemManager.ePartType.KeyCard)
		{
			pSlotBtn.Find("Img").GetComponent<UISprite>().atlas = m_pItemAtlas;
		}
		else if (pItemTable.m_iType == 6)
		{
			// Part type value 6 is compared as a literal. It uses the lobby atlas here and a fixed
			// sprite name below.
			pSlotBtn.Find("Img").GetComponent<UISprite>().atlas = m_pLobbyAtlas;
		}
		else
		{
			pSlotBtn.Find("Img").GetComponent<UISprite>().atlas = m_pInvenAtlas;
		}
		
		// 이미지 이름 설정
		if (pItemTable.m_iType == (int)ItemManager.ePartType.eMaterial)
		{
			pSlotBtn.Find("Img").GetComponent<UISprite>().spriteName = "item_" + pItemTable.m_strResName;
		}
		else if (pItemTable.m_iType == (int)ItemManager.ePartType.eSuit)
		{
			pSlotBtn.Find("Img").GetComponent<UISprite>().spriteName = "inven_" + pItemTable.m_strResName;
		}
		else if (pItemTable.m_iType == (int)ItemManager.ePartType.eMask)
		{
			pSlotBtn.Find("Img").GetComponent<UISprite>().spriteName = "inven_mask_" + pItemTable.m_strResName;
		}
		else if (pItemTable.m_iType == (int)ItemManager.ePartType.eBot)
		{
			pSlotBtn.Find("Img").GetComponent<UISprite>().spriteName = "inven_pet_" + pItemTable.m_strResName;
		}
		else if (pItemTable.m_iType == (int)ItemManager.ePartType.KeyCard)
		{
			pSlotBtn.Find("Img").GetComponent<UISprite>().spriteName = "item_" + pItemTable.m_strResName;
		}
		else if (pItemTable.m_iType == 6)
		{
			pSlotBtn.Find("Img").GetComponent<UISprite>().spriteName = "lobby_icon_randombox";
		}

		// Called with null here. The Item overload below calls it again with the concrete item
		// right after, so item-specific icon settings are applied last.
		PublicFunction.IconSetting_Upgrade(null, pSlotBtn.gameObject);
	}

	
	private void RefreshItemImg(Transform pSlotBtn, ItemManager.Item pItem)
	{
		RefreshItemImg (pSlotBtn, pItem.tableData);

		PublicFunction.IconSetting_Upgrade(pItem, pSlotBtn.gameObject);
	}

	public void SetGradeUpSuccessResult(bool isSuccess)
	{
		m_isGradeUpSuccess = isSuccess;
	}

	/// <summary>
	/// Sums GetMaterialExp over the occupied slots; returns 0 when all slots are empty.
	/// </summary>
	private int GetTotalMaterialAddExp ()
	{
		int iTotalExp = 0;
		for (int i = 0; i < MATERIAL_SLOT; ++i)
		{
			if (m_pMaterials [i] != null)
			{
				iTotalExp += m_pMaterials [i].GetMaterialExp ();
			}
		}
		return iTotalExp;
	}

	/// <summary>
	/// Level-up price: the sum of each occupied slot's GetGoldForMaterial. Grade-up uses
	/// iGradeUpPrice instead.
	/// </summary>
	private int GetTotalGoldPrice ()
	{
		int iTotalPrice = 0;
		for (int i = 0; i < MATERIAL_SLOT; ++i)
		{
			if (m_pMaterials [i] != null)
			{
				iTotalPrice += m_pMaterials [i].GetGoldForMaterial ();
			}
		}
		return iTotalPrice;
	}

	/// <summary>
	/// Returns the progress fill toward the next level after adding iTotalAddExp, and outputs the
	/// predicted level. The prediction is clamped so it never passes the next multiple of ten.
	/// Requires m_pTargetEquip to be non-null.
	/// </summary>
	private float GetNextLvExpRateUI (out int iNextLevel, int iTotalAddExp)
	{
		int iCurrentLevel = m_pTargetEquip.GetLevel ();

		float fNextLvExpRate = m_pTargetEquip.GetNextLvUpRate (out iNextLevel, iTotalAddExp);

		// Example: at level 23 the cap is 10 - 3 = 7, so a prediction of 35 becomes 30. At level
		// 30 the cap is 10 - 0 = 10, so the limit is 40.
		int iCurrentLevelCap = 10 - (iCurrentLevel % 10);

		if (iNextLevel >= iCurrentLevel + iCurrentLevelCap)
		{
			iNextLevel = iCurrentLevel + iCurrentLevelCap;
		}

		// When the clamped level reads as UI level 10, the rate is forced to exactly 1.0; callers
		// test for == 1.0f to show MAX or to refuse more materials.
		if (ItemManager.GetInst().GetUILevel(iNextLevel) == 10)
		{
			fNextLvExpRate = 1.0f;
		}

		return fNextLvExpRate;
	}
	
	/// <summary>
	/// Rebuilds the whole panel from the fields. Material slots are drawn first. If a target
	/// exists, the mode is chosen, the GradeUp requirement grid is rebuilt, the current and
	/// predicted level, stat and progress are shown, and the confirm button and m_iUpgradePrice are
	/// set. Without a target, everything resets to placeholder sprites and zeroed labels.
	/// </summary>
	public void UpdatePage()
	{
		smithAnim.gameObject.SetActive(false);
		effect_Success.SetActive(false);

		transform.Find("TargetItem").Find("UpgradeValue").GetComponent<UILabel>().text = string.Empty;
	
		// Slots are found by the path LvUp/Grid/SlotBtnN, with N from 1 to 6. Empty slots get the
		// plus placeholder on the workshop atlas and hide their CloseBtn.
		for(int i = 0; i < MATERIAL_SLOT; ++i)
		{
			if(m_pMaterials[i] != null)
			{
				RefreshItemImg(transform.Find("LvUp/Grid/SlotBtn"+(i+1)), m_pMaterials[i]);
				transform.Find("LvUp").Find("Grid").Find("SlotBtn" + (i+1)).Find("CloseBtn").gameObject.SetActive(true);
			}
			else
			{
				PublicFunction.IconSetting_Upgrade(null, transform.Find("LvUp/Grid/SlotBtn"+(i+1)).gameObject);
				transform.Find("LvUp").Find("Grid").Find("SlotBtn" + (i+1)).GetComponent<UISprite>().spriteName= "lobby_content_profilebox_etc";
				transform.Find("LvUp").Find("Grid").Find("SlotBtn" + (i+1)).GetComponent<UIButton>().normalSprite= "lobby_content_profilebox_etc";

				transform.Find("LvUp").Find("Grid").Find("SlotBtn" + (i+1)).Find("Img").GetComponent<UISprite>().atlas = m_pWorkshopAtlas;
				transform.Find("LvUp").Find("Grid").Find("SlotBtn" + (i+1)).Find("Img").GetComponent<UISprite>().spriteName = "workshop_profilebox_plus";
				
				transform.Find("LvUp").Find("Grid").Find("SlotBtn" + (i+1)).Find("CloseBtn").gameObject.SetActive(false);
			}
		}

		// 모드 보이기
		transform.Find("LvUp").gameObject.SetActive(m_isLvUpMode);
		transform.Find("GradeUp").gameObject.SetActive(!m_isLvUpMode);

		// The State child shows only while no target is chosen.
		transform.Find("TargetItem").Find("State").gameObject.SetActive(m_pTargetEquip == null);
		transform.Find("TargetItem").Find("Title").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("EQUIP_UPGRADE");
		transform.Find("TargetItem").Find("Title").GetComponent<UILabel>().color = SubUtill.GetColor(ColorPreset.White);
		transform.Find("TargetItem/SlotBtn/Back").gameObject.SetActive(m_pTargetEquip != null);
		
		if (m_pTargetEquip != null)
		{
			// A target whose UI level reads 10 switches the panel to grade-up; any other value
			// switches it back to level-up, so the mode always follows the current target.
			if (ItemManager.GetInst().GetUILevel(m_pTargetEquip.GetLevel ()) == 10)
			{
				m_isLvUpMode = false;
			}
			else
			{
				m_isLvUpMode = true;
			}

			RefreshItemImg(transform.Find("TargetItem").Find("SlotBtn"), m_pTargetEquip);

			// The views are toggled a second time because the mode may have changed since the
			// first toggle above.
			transform.Find("LvUp").gameObject.SetActive(m_isLvUpMode);
			transform.Find("GradeUp").gameObject.SetActive(!m_isLvUpMode);

			if (m_isLvUpMode)
			{
				transform.Find("TargetItem").Find("Title").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("EQUIP_UPGRADE");
				transform.Find("TargetItem").Find("Title").GetComponent<UILabel>().color = SubUtill.GetColor(ColorPreset.White);
			}
			else
			{
				transform.Find("TargetItem").Find("Title").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("EQUIP_GRADE_UPGRADE");
				transform.Find("TargetItem").Find("Title").GetComponent<UILabel>().color = SubUtill.GetColor(ColorPreset.Green);
			}

			if (!m_isLvUpMode)
			{
				// Reset to true before the checks below, which can only clear it.
				isGradeUpPossible = true;
				int iMaterialId = m_pTargetEquip.tableData.m_iGradesMaterialId;

				// 전에 슬롯 제거
				int iChildCount = transform.Find("GradeUp").Find("Grid").childCount;
				for(int i = 0; i < iChildCount; i++)
				{
					// DestroyImmediate removes the child at once, so index 0 is the next remaining
					// child on each pass. The count is read once before the loop for the same
					// reason.
					DestroyImmediate(transform.Find("GradeUp").Find("Grid").GetChild(0).gameObject);
				}

				// Requirements are looked up by the item's grade material id and its current
				// level; null means there is no row for this level.
				ItemManager.ItemGradeMaterial pGradeUpMaterial = ItemManager.GetInst().GetItemGradeMaterial(iMaterialId, m_pTargetEquip.GetLevel());

				// Without a row, grade-up is marked impossible, but a requirement list is still
				// shown, taken from the nearest lower level that has a row.
				if (pGradeUpMaterial == null)
				{
					transform.Find("GradeUp").Find("percent").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("GRADE_UP_IMPOSSIBLE");
					isGradeUpPossible = false;
					int iTmpLevel = 1;
					int iCount = 0;
					// Walks down one level per probe. It stops when a row is found, after probing
					// a level of 0 or below (logging an error), or after 101 probes.
					while(pGradeUpMaterial == null)
					{
						pGradeUpMaterial = ItemManager.GetInst().GetItemGradeMaterial(iMaterialId, m_pTargetEquip.GetLevel() - iTmpLevel);
						if (m_pTargetEquip.GetLevel() - iTmpLevel <= 0)
						{
							Debug.LogError("Don't have Table Data. plz Check!");
							break;
						}
						++iTmpLevel;
						++iCount;
						if (iCount > 100)
						{
							break;
						}
					}

					// Each row of m_aNeedKitCount is [material item id, needed count], and one
					// condition slot is created per row. Only this fallback path passes the extra
					// true argument to Init.
					int iRowCount = pGradeUpMaterial.m_aNeedKitCount.GetLength(0);
					for(int i = 0; i < iRowCount; i++)
					{
						int iMaterialItemId = pGradeUpMaterial.m_aNeedKitCount[i, 0];
						int iNeedCount =  pGradeUpMaterial.m_aNeedKitCount[i, 1];
						
						// 아이템 아이콘 생성
						GameObject pItem = Instantiate(m_pGradeCondiSlot, transform.Find("GradeUp").Find("Grid")) as GameObject;
						RefreshItemImg(pItem.transform, ItemManager.GetInst().GetItemData(iMaterialItemId));
						int iHaveCount = InventoryManager.GetInst().GetItemHaveCount(iMaterialItemId);
						pItem.GetComponent<LobbyScene_GradeUpCondiSlotContent>().Init(iMaterialItemId, iHaveCount, iNeedCount, true);
					}
					// Reposition lays out the newly created condition slots in the grid.
					transform.Find("GradeUp").Find("Grid").GetComponent<UIGrid>().Reposition();
				}
				else
				{
					// Remembered for the confirm button label and for the gold check in
					// UpgradeBtn.
					iGradeUpPrice = pGradeUpMaterial.m_iNeedGold;
					int iGradePercent = pGradeUpMaterial.m_iUpgradePer;
					
					int iRowCount = pGradeUpMaterial.m_aNeedKitCount.GetLength(0);
					for(int i = 0; i < iRowCount; i++)
					{
						int iMaterialItemId = pGradeUpMaterial.m_aNeedKitCount[i, 0];
						int iNeedCount =  pGradeUpMaterial.m_aNeedKitCount[i, 1];
						
						// 아이템 아이콘 생성
						GameObject pItem = Instantiate(m_pGradeCondiSlot, transform.Find("GradeUp").Find("Grid")) as GameObject;
						RefreshItemImg(pItem.transform, ItemManager.GetInst().GetItemData(iMaterialItemId));
						int iHaveCount = InventoryManager.GetInst().GetItemHaveCount(iMaterialItemId);
						pItem.GetComponent<LobbyScene_GradeUpCondiSlotContent>().Init(iMaterialItemId, iHaveCount, iNeedCount);
						// A single row short of its needed count is enough to make grade-up
						// impossible.
						if (iHaveCount < iNeedCount)
						{
							isGradeUpPossible = false;
						}
					}
					
					transform.Find("GradeUp").Find("Grid").GetComponent<UIGrid>().Reposition();
					// Wraps the percentage in an NGUI color tag before inserting it into the
					// localized text.
					string strFormat = string.Format("[FFAA00]{0}[-]", iGradePercent);
					transform.Find("GradeUp").Find("percent").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("UPGRADE_SUCCESS_PER", strFormat);
				}
			}
			
			// Captured here for ShowUpgradeResultUI, which runs after m_pTargetEquip may have been
			// replaced by the upgraded item.
			m_iPrevLevel = m_pTargetEquip.GetLevel ();
			m_iPrevGrade = m_pTargetEquip.GetGrade();
			transform.Find("TargetItem").Find("Level").GetComponent<UILabel>().text = "Lv." + ItemManager.GetInst().GetUILevel(m_pTargetEquip.GetLevel());
			int iNextLevel;
			// Current progress, computed with no added exp; it is overwritten below when a level
			// change is previewed.
			transform.Find("TargetItem").Find("ProgressBar").GetComponent<UISprite>().fillAmount = GetNextLvExpRateUI (out iNextLevel, 0);
			transform.Find("TargetItem").Find("itemName").gameObject.SetActive(true);
			transform.Find("TargetItem").Find("itemLevel").gameObject.SetActive(true);
			transform.Find("TargetItem").Find("itemSkill").gameObject.SetActive(true);
			transform.Find("TargetItem").Find("itemName").GetComponent<UILabel>().text = "[ " + ItemManager.GetInst().GetItemName(m_pTargetEquip.tableData.m_iId) + " ]";
			if (m_isLvUpMode)
			{
				transform.Find("TargetItem").Find("itemLevel").GetComponent<UILabel>().text = "Level";
				transform.Find("TargetItem").Find("itemLevel").Find("value").GetComponent<UILabel>().text = ItemManager.GetInst().GetUILevel(m_pTargetEquip.GetLevel()).ToString();
			}
			else
			{
				transform.Find("TargetItem").Find("itemLevel").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("GRADE");
				transform.Find("TargetItem").Find("itemLevel").Find("value").GetComponent<UILabel>().text = string.Format("+{0}", m_pTargetEquip.GetGrade());
			}
			
			
			string strSkillType = string.Empty;
			int iNowSkill = 0;
			int iNextSkill = 0;
			
			int iCurrentLevel = m_pTargetEquip.GetLevel ();
			
			int iTotalMaterialCount = GetTotalMaterialAddExp ();
			
			// In grade-up mode with all requirements met, the next stat is read one level higher,
			// at iNextLevel + 1.
			int addGradeValue = 0;
			
			if (!m_isLvUpMode && isGradeUpPossible)
			{
				addGradeValue = 1;
			}
			
			// Predicted level after all material exp, kept in m_iNextLevel for the result view.
			float fNextLvExpRate = GetNextLvExpRateUI (out iNextLevel, iTotalMaterialCount);

			m_iNextLevel = iNextLevel;
			
			// Stat preview: suit and mask show Rp and bot shows Dmg. Each value is the item's base
			// value plus its grade's level-table bonus at the current and at the predicted level.
			// Other types leave the label empty with 0.
			if (m_pTargetEquip.tableData.m_iType == (int)ItemManager.ePartType.eSuit)
			{
				ItemManager.ItemSuitData pItemTable = ItemManager.GetInst().GetSuitItemDataByItemId(m_pTargetEquip.tableData.m_iId);
				strSkillType = "Rp";
				iNowSkill = pItemTable.m_iPlusRp + ItemManager.GetInst().GetSuitLevelData(m_pTargetEquip.tableData.m_iGrade, iCurrentLevel).m_iPlusRp;
				iNextSkill = pItemTable.m_iPlusRp + ItemManager.GetInst().GetSuitLevelData(m_pTargetEquip.tableData.m_iGrade, iNextLevel+ addGradeValue).m_iPlusRp;
			}
			else if (m_pTargetEquip.tableData.m_iType == (int)ItemManager.ePartType.eMask)
			{
				ItemManager.ItemMaskData pItemTable = ItemManager.GetInst().GetMaskItemDataByItemId(m_pTargetEquip.tableData.m_iId);
				strSkillType = "Rp";
				iNowSkill = pItemTable.m_iPlusRp + ItemManager.GetInst().GetMaskLevelData(m_pTargetEquip.tableData.m_iGrade, iCurrentLevel).m_iPlusRp;
				iNextSkill = pItemTable.m_iPlusRp + ItemManager.GetInst().GetMaskLevelData(m_pTargetEquip.tableData.m_iGrade, iNextLevel +addGradeValue).m_iPlusRp;
			}
			else if (m_pTargetEquip.tableData.m_iType == (int)ItemManager.ePartType.eBot)
			{
				ItemManager.ItemBotData pItemTable = ItemManager.GetInst().GetBotItemDataByItemId(m_pTargetEquip.tableData.m_iId);
				strSkillType = "Dmg";
				iNowSkill = pItemTable.m_iAttackDamage + ItemManager.GetInst().GetBotLevelData(m_pTargetEquip.tableData.m_iGrade, iCurrentLevel).m_iPlusDmg;
				iNextSkill = pItemTable.m_iAttackDamage + ItemManager.GetInst().GetBotLevelData(m_pTargetEquip.tableData.m_iGrade, iNextLevel + addGradeValue).m_iPlusDmg;
			}
			transform.Find("TargetItem").Find("itemSkill").GetComponent<UILabel>().text = strSkillType;
			transform.Find("TargetItem").Find("itemSkill").Find("value").GetComponent<UILabel>().text = iNowSkill.ToString();
			
			// && binds tighter than ||, so the button shows in level-up mode when the materials
			// add exp, or in grade-up mode when all requirements are met. For example, level-up
			// with materials totalling 0 exp keeps the button hidden.
			if (iTotalMaterialCount > 0 && m_isLvUpMode || !m_isLvUpMode && isGradeUpPossible)
			{
				int iTotalPrice = m_isLvUpMode ? GetTotalGoldPrice() : iGradeUpPrice;
				m_iUpgradePrice = iTotalPrice;
				transform.Find("ButtonConfirm").gameObject.SetActive(true);
				transform.Find("ButtonConfirm").Find("Label").GetComponent<UILabel>().text = iTotalPrice.ToString();
			}
			else
			{
				transform.Find("ButtonConfirm").gameObject.SetActive(false);

				transform.Find("TargetItem").Find("NextIcon1").gameObject.SetActive(false);
				transform.Find("TargetItem").Find("NextIcon2").gameObject.SetActive(false);
				transform.Find("TargetItem").Find("UpIcon").gameObject.SetActive(false);
				transform.Find("TargetItem").Find("itemNextLevel").gameObject.SetActive(false);
				transform.Find("TargetItem").Find("itemNextSkill").gameObject.SetActive(false);
			}
			
			
			// The next-level preview is hidden when the material exp leaves the level unchanged in
			// level-up mode, or when grade-up is impossible. Otherwise the Level label turns red
			// and shows the predicted level.
			if (iCurrentLevel == iNextLevel && m_isLvUpMode || !m_isLvUpMode && !isGradeUpPossible)
			{
				transform.Find("TargetItem").Find("Level").GetComponent<UILabel>().color = Color.white;
				
				transform.Find("TargetItem").Find("NextIcon1").gameObject.SetActive(false);
				transform.Find("TargetItem").Find("NextIcon2").gameObject.SetActive(false);
				transform.Find("TargetItem").Find("UpIcon").gameObject.SetActive(false);
				transform.Find("TargetItem").Find("itemNextLevel").gameObject.SetActive(false);
				transform.Find("TargetItem").Find("itemNextSkill").gameObject.SetActive(false);
			}
			else
			{
				transform.Find("TargetItem").Find("Level").GetComponent<UILabel>().color = Color.red;
				transform.Find("TargetItem").Find("Level").GetComponent<UILabel>().text = "Lv."+ItemManager.GetInst().GetUILevel(iNextLevel);
				transform.Find("TargetItem").Find("ProgressBar").GetComponent<UISprite>().fillAmount = 0;

				transform.Find("TargetItem").Find("NextIcon1").gameObject.SetActive(true);
				transform.Find("TargetItem").Find("NextIcon2").gameObject.SetActive(true);
				transform.Find("TargetItem").Find("UpIcon").gameObject.SetActive(true);
				transform.Find("TargetItem").Find("itemNextLevel").gameObject.SetActive(true);
				transform.Find("TargetItem").Find("itemNextSkill").gameObject.SetActive(true);
				if (m_isLvUpMode)
				{
					transform.Find("TargetItem").Find("itemNextLevel").GetComponent<UILabel>().text = ItemManager.GetInst().GetUILevel(iNextLevel).ToString();
				}
				else
				{
					// The grade-up preview shows the current grade plus one.
					transform.Find("TargetItem").Find("itemNextLevel").GetComponent<UILabel>().text = "+"+(m_pTargetEquip.GetGrade() + 1);
				}
				transform.Find("TargetItem").Find("itemNextSkill").GetComponent<UILabel>().text = iNextSkill.ToString();
			}
			
			// Exactly 1.0 comes from GetNextLvExpRateUI forcing it at UI level 10, and shows as a
			// full green bar labelled MAX. Otherwise the red expectation bar shows the rate, with
			// the percentage truncated: 0.456 becomes 45%.
			if (fNextLvExpRate == 1.0f)
			{
				transform.Find("TargetItem").Find("ProgressBar").GetComponent<UISprite>().fillAmount = 0;
				transform.Find("TargetItem").Find("ProgressBar").Find("Expect").GetComponent<UISprite>().fillAmount = 1;
				transform.Find("TargetItem").Find("ProgressBar").Find("Expect").GetComponent<UISprite>().spriteName = "workshop_gage_bar_green";
				transform.Find("TargetItem").Find("ProgressBar").Find("Percent").GetComponent<UILabel>().text = "MAX";
			}
			else
			{
				transform.Find("TargetItem").Find("ProgressBar").Find("Expect").GetComponent<UISprite>().fillAmount = fNextLvExpRate;
				transform.Find("TargetItem").Find("ProgressBar").Find("Expect").GetComponent<UISprite>().spriteName = "workshop_gage_bar_red";
				transform.Find("TargetItem").Find("ProgressBar").Find("Percent").GetComponent<UILabel>().text = (int)(fNextLvExpRate * 100) + "%";
			}
			
			transform.Find("TargetItem").Find("UpgradeValue").GetComponent<UILabel>().text = string.Empty;
			
		}
		else
		{
			// No target: the slot, labels, progress bar and preview are reset to placeholders, and
			// the confirm button is hidden.
			transform. Find("TargetItem").Find("SlotBtn").GetComponent<UISprite>().spriteName = "lobby_content_profilebox_etc";
			transform.Find("TargetItem").Find("SlotBtn").GetComponent<UIButton>().normalSprite = transform.Find("TargetItem").Find("SlotBtn").GetComponent<UISprite>().spriteName;

			transform.Find("TargetItem").Find("SlotBtn").Find("Img").GetComponent<UISprite>().atlas = m_pWorkshopAtlas;
			transform.Find("TargetItem").Find("SlotBtn").Find("Img").GetComponent<UISprite>().spriteName = "workshop_profilebox_plus_line";

			PublicFunction.IconSetting_Upgrade(null, transform.Find("TargetItem").Find("SlotBtn").gameObject);
			
			transform.Find("TargetItem").Find("Level").GetComponent<UILabel>().color = Color.white;
			transform.Find("TargetItem").Find("Level").GetComponent<UILabel>().text = "Lv.0";
			transform.Find("TargetItem").Find("ProgressBar").GetComponent<UISprite>().fillAmount = 0;
			
			transform.Find("TargetItem").Find("ProgressBar").Find("Expect").GetComponent<UISprite>().fillAmount = 0;
			transform.Find("TargetItem").Find("ProgressBar").Find("Percent").GetComponent<UILabel>().text = "0%";
			
			transform.Find("TargetItem").Find("NextIcon1").gameObject.SetActive(false);
			transform.Find("TargetItem").Find("NextIcon2").gameObject.SetActive(false);
			transform.Find("TargetItem").Find("UpIcon").gameObject.SetActive(false);
			
			transform.Find("TargetItem").Find("itemName").gameObject.SetActive(false);
			transform.Find("TargetItem").Find("itemLevel").gameObject.SetActive(false);
			transform.Find("TargetItem").Find("itemSkill").gameObject.SetActive(false);
			transform.Find("TargetItem").Find("itemNextLevel").gameObject.SetActive(false);
			transform.Find("TargetItem").Find("itemNextSkill").gameObject.SetActive(false);
			
			transform.Find("ButtonConfirm").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Compares references, so a different object with the same serial is still accepted. Returns
	/// false for the current target or any slot's item. A null argument returns false when there is
	/// no target or any slot is empty.
	/// </summary>
	public bool IsPossibleTarget(ItemManager.Item pItemObj)
	{
		if (m_pTargetEquip == pItemObj)
		{
			return false;
		}
		
		for (int i = 0; i < MATERIAL_SLOT; ++i)
		{
			if (m_pMaterials [i] == pItemObj)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// The slot index is the object's last name character minus one; for example, SlotBtn4 gives
	/// index 3. The item goes back to the inventory only if it came from there.
	/// </summary>
	public void ClearMaterialSlot(GameObject pObj)
	{
		int iMatIndex = int.Parse (pObj.name.Substring (pObj.name.Length - 1)) - 1;
		
		if (m_pMaterials [iMatIndex] != null && m_isInvenMat[iMatIndex] == true)
			InventoryManager.GetInst ().AddItems (m_pMaterials [iMatIndex].m_iSrl);
		
		m_pMaterials[iMatIndex] = null;

		UpdatePage ();
	}

	public bool isMaterialSelected()
	{
		return m_isMaterialSelected;
	}

	/// <summary>
	/// Clearing m_isMaterialSelected before opening the list makes the next SetTargetEquip replace
	/// the target.
	/// </summary>
	public void SelectTargetEquip ()
	{
		HidePanel ();
		
		m_isMaterialSelected = false;
		m_pLobbyScene.OpenItemListPanel (true, LobbyScene_InventoryPanel.Type.Workshop, LobbyScene_InventoryPanel.PanelState.Workshop);
	}

	/// <summary>
	/// Refuses when there is no target. If the current materials already bring the rate to 1.0 and
	/// the clicked slot is empty, more material is refused. Clicking an occupied slot empties it
	/// instead of opening the list.
	/// </summary>
	public void SelectMaterialsEquip (GameObject pSelObj)
	{
		if (m_pTargetEquip == null)
		{
			m_pLobbyScene.OpenOkPanel(LanguageManager.GetInst().GetText("ERROR_REINFORCE_ITEM_NONE"), UI_Ok.State.Normal, false);
			return;
		}

		int iMatIndex = int.Parse (pSelObj.name.Substring (pSelObj.name.Length - 1)) - 1;

		int iTotalAddExp = GetTotalMaterialAddExp ();

		int iNextLevel;
		float fNextLvExpRate = GetNextLvExpRateUI (out iNextLevel, iTotalAddExp);


		if (fNextLvExpRate == 1.0f && m_pMaterials[iMatIndex] == null)
		{
			m_pLobbyScene.OpenOkPanel(LanguageManager.GetInst().GetText("ALREADY_FULL_LV"), UI_Ok.State.Normal, false);
			return;
		}

		if (m_pMaterials[iMatIndex] != null)
		{
			// 재료 지우기
			ClearMaterialSlot(pSelObj);
			return;
		}

		// Remembered so SetTargetEquip knows which slot to fill.
		m_iMatIndex = iMatIndex;

		HidePanel ();

		m_isMaterialSelected = true;
		m_pLobbyScene.OpenItemListPanel (true, LobbyScene_InventoryPanel.Type.Workshop, LobbyScene_InventoryPanel.PanelState.Workshop);
	}

	/// <summary>
	/// Checks gold against m_iUpgradePrice first; if it is short, it offers the market and passes
	/// the state and tab in a JSON collection. Level-up sends the target serial with the serials of
	/// all occupied slots. Grade-up first refuses when any required material id is locked, then
	/// sends only the target.
	/// </summary>
	public void UpgradeBtn()
	{
		// 보유중인 골드가 필요 골드보다 적으면 돈없으니 상점으로 보내버림
		if (PlayerManager.GetInst().GetGold() < m_iUpgradePrice)
		{
			ChemiJson.JsonObjectCollection collection = new ChemiJson.JsonObjectCollection();
			collection.Add(new ChemiJson.JsonStringValue("State", "WorkShop"));
			collection.Add(new ChemiJson.JsonStringValue("TapType", "Gold"));
			
			m_pLobbyScene.OpenOkCancelPanel(LanguageManager.GetInst().GetText("LACK_GOLD_GO_MARKET"), UI_OkCancel.State.GoMarket, true, collection);
			return;
		}
		
		// 강화모드일경우
		if (m_isLvUpMode == true)
		{
			List<long> iMaterials = new List<long>();
			
			for (int i = 0; i < MATERIAL_SLOT; ++i)
			{
				if (m_pMaterials[i] != null)
				{
					iMaterials.Add(m_pMaterials[i].m_iSrl);
				}
			}
			
			m_pLobbyScene.m_pLobbyWebRequest.LevelUpItem(m_pTargetEquip.m_iSrl, iMaterials, m_iEquipedCharSrl);
		}
		else
		{
			int matId = m_pTargetEquip.tableData.m_iGradesMaterialId;
			// Same table lookup as UpdatePage, by grade material id and current level.
			ItemManager.ItemGradeMaterial pGradeUpMaterial = ItemManager.GetInst().GetItemGradeMaterial(matId, m_pTargetEquip.GetLevel());
			

			bool isHasLock = false;
			
			int rowCount = pGradeUpMaterial.m_aNeedKitCount.GetLength(0);
			for(int i = 0; i < rowCount; i++)
			{
				int iMaterialItemId = pGradeUpMaterial.m_aNeedKitCount[i, 0];
				if (ItemManager.GetInst().IsLockItem(iMaterialItemId) == true)
				{
					isHasLock = true;
					break;
				}
			}

			if (isHasLock == true)
			{
				// 1개라도 찾으면 못함
				m_pLobbyScene.OpenOkCancelPanel(LanguageManager.GetInst().GetText("LOCK_ITEM_ERROR"), UI_OkCancel.State.WorkShopGoInven, false);
				
				return;
			}
			
			// 진화모드일경우

			m_pLobbyScene.m_pLobbyWebRequest.GradeUpItem(m_pTargetEquip.m_iSrl, m_iEquipedCharSrl);

		}
	}

	/// <summary>
	/// Subtracts each required row's needed count from the inventory. The row is chosen from
	/// m_pTargetEquip's level at the moment of the call.
	/// </summary>
	public void RemoveAllMaterialsForGradeUp()
	{
		// 등급 강화시에는 재료 강제 제거
		int matId = m_pTargetEquip.tableData.m_iGradesMaterialId;
		ItemManager.ItemGradeMaterial pGradeUpMaterial = ItemManager.GetInst().GetItemGradeMaterial(matId, m_pTargetEquip.GetLevel());
		
		int rowCount = pGradeUpMaterial.m_aNeedKitCount.GetLength(0);
		
		for(int i = 0; i < rowCount; i++)
		{
			int iMaterialItemId = pGradeUpMaterial.m_aNeedKitCount[i, 0];
			int iNeedCount =  pGradeUpMaterial.m_aNeedKitCount[i, 1];
			
			InventoryManager.GetInst().MinusItem(iMaterialItemId, iNeedCount);
		}
	}

	/// <summary>
	/// Restores the editing view and empties all slots without adding their items back to the
	/// inventory, unlike ReleaseMaterials. UpdatePage then chooses the mode and toggles LvUp and
	/// GradeUp again.
	/// </summary>
	public void CloseResultUI()
	{
		transform.Find("TargetItem").gameObject.SetActive(true);
		transform.Find("LvUp").gameObject.SetActive(true);
		transform.Find("GradeUp").gameObject.SetActive(false);
		transform.Find("ButtonConfirm").gameObject.SetActive(true);
		transform.Find("CloseBtn").gameObject.SetActive(true);
		m_pUpgradeResult.gameObject.SetActive(false);

		for(int i =0; i<MATERIAL_SLOT; ++i)
		{
			m_pMaterials[i] = null;
		}

		UpdatePage();
	}

	/// <summary>
	/// Starts the animation sequence, which OnClick_Skip can cut short.
	/// </summary>
	public void ShowGradeUpEffect()
	{
		StartCoroutine(WaitSmithEffect());
	}

	/// <summary>
	/// Hides the editing views and shows the smith animation with the target's icon. It waits 2.7
	/// s, hides the icon, waits 0.3 s more, and then shows the result, 3.0 s in total.
	/// </summary>
	private IEnumerator WaitSmithEffect()
	{
		isUpgradeEffecting = true;

		transform.Find("TargetItem").gameObject.SetActive(false);
		transform.Find("LvUp").gameObject.SetActive(false);
		transform.Find("GradeUp").gameObject.SetActive(false);
		transform.Find("ButtonConfirm").gameObject.SetActive(false);
		transform.Find("CloseBtn").gameObject.SetActive(false);

		smithAnim.gameObject.SetActive(true);
		
		smithAnim.transform.Find("SlotBtn").gameObject.SetActive(true);

		RefreshItemImg(smithAnim.transform.Find("SlotBtn"), m_pTargetEquip);

		smithAnim.AnimationState.SetAnimation(0, "temper", false);

		yield return new WaitForSeconds(2.7f);
		smithAnim.transform.Find("SlotBtn").gameObject.SetActive(false);
		yield return new WaitForSeconds(0.3f);
		isUpgradeEffecting = false;
		smithAnim.gameObject.SetActive(false);
		ShowUpgradeResultUI();
	}

	/// <summary>
	/// Refreshes the target reference, then fills the result view with before values from
	/// m_iPrevLevel and m_iPrevGrade. An upgraded inventory target is fetched again by
	/// m_iLastUpgradedItemId and subtracted by one, as in SetTargetEquip, so the panel keeps
	/// holding it; a failed grade-up keeps the old reference. An equipped target is read again from
	/// the selected character by part type.
	/// </summary>
	public void ShowUpgradeResultUI()
	{
		if (m_isInvenTEquip)
		{	// true. 인벤
			if (m_isLvUpMode == true || (m_isLvUpMode == false && m_isGradeUpSuccess == true))
			{
				m_pTargetEquip = InventoryManager.GetInst().GetItem(InventoryManager.GetInst().m_iLastUpgradedItemId);
				InventoryManager.GetInst().MinusItem(m_pTargetEquip.m_iSrl, 1);
			}
		}
		else
		{	// false. 장착
			m_pTargetEquip = m_pLobbyScene.m_pSelectCharacter.GetEquipItem (m_pTargetEquip.tableData.m_iType);
		}

		transform.Find("TargetItem").gameObject.SetActive(false);
		transform.Find("LvUp").gameObject.SetActive(false);
		transform.Find("GradeUp").gameObject.SetActive(false);
		transform.Find("ButtonConfirm").gameObject.SetActive(false);
		transform.Find("CloseBtn").gameObject.SetActive(false);
		m_pUpgradeResult.gameObject.SetActive(true);

		RefreshItemImg(m_pUpgradeResult.Find("TargetItem").Find("SlotBtn"), m_pTargetEquip);

		Transform pBase = this.m_pUpgradeResult.transform.Find("TargetItem/SlotBtn");

		// 프레임 이펙트 파괴
		CFX_AutoDestructShuriken[] pFrameEffects = pBase.GetComponentsInChildren<CFX_AutoDestructShuriken>();
		// Frame effects already under the slot are destroyed before the new effect is added to the
		// same parent.
		foreach(CFX_AutoDestructShuriken pEff in pFrameEffects)
		{
			pEff.DestroyEffect();
		}

		// Level-up and grade-up success share one effect resource, and failure uses another.
		// effect_Success is shown only on grade-up success.
		if (m_isLvUpMode)
		{


			GameObject pEffect = Instantiate(ResourcesManager.GetInst().GetEffectResources("CureEffect"), pBase) as GameObject;
			pEffect.transform.localPosition = Vector3.zero;
			pEffect.transform.localScale = Vector3.one;
		}
		else
		{
			if (m_isGradeUpSuccess)
			{
				m_pUpgradeResult.Find("TargetItem").Find("MainTitle").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("GRADE_UP_SUCCESS");


				GameObject pEffect = Instantiate(ResourcesManager.GetInst().GetEffectResources("CureEffect"), pBase) as GameObject;
				pEffect.transform.localPosition = Vector3.zero;
				pEffect.transform.localScale = Vector3.one;
			}
			else
			{
				m_pUpgradeResult.Find("TargetItem").Find("MainTitle").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("GRADE_UP_FAIL");


				GameObject pEffect = Instantiate(ResourcesManager.GetInst().GetEffectResources("FailEffect"), pBase) as GameObject;
				
				pEffect.transform.localPosition = Vector3.zero;
				pEffect.transform.localScale = Vector3.one;
			}
			effect_Success.SetActive(m_isGradeUpSuccess);
		}

		m_pUpgradeResult.Find("TargetItem").Find("Level").GetComponent<UILabel>().text = "Lv."+ItemManager.GetInst().GetUILevel(m_iPrevLevel);
		int iNextLevel;
		m_pUpgradeResult.Find("TargetItem").Find("ProgressBar").GetComponent<UISprite>().fillAmount = GetNextLvExpRateUI (out iNextLevel, 0);
		m_pUpgradeResult.Find("TargetItem").Find("itemName").gameObject.SetActive(true);
		m_pUpgradeResult.Find("TargetItem").Find("itemLevel").gameObject.SetActive(true);
		m_pUpgradeResult.Find("TargetItem").Find("itemSkill").gameObject.SetActive(true);
		m_pUpgradeResult.Find("TargetItem").Find("itemName").GetComponent<UILabel>().text = "[ " + ItemManager.GetInst().GetItemName(m_pTargetEquip.tableData.m_iId) + " ]";
		if (m_isLvUpMode)
		{
			m_pUpgradeResult.Find("TargetItem").Find("itemLevel").GetComponent<UILabel>().text = "Level";
			m_pUpgradeResult.Find("TargetItem").Find("itemLevel").Find("value").GetComponent<UILabel>().text = ItemManager.GetInst().GetUILevel(m_iPrevLevel).ToString();
		}
		else
		{
			m_pUpgradeResult.Find("TargetItem").Find("itemLevel").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("GRADE");
			m_pUpgradeResult.Find("TargetItem").Find("itemLevel").Find("value").GetComponent<UILabel>().text = string.Format("+{0}", m_iPrevGrade);
		}

		string strSkillType = string.Empty;
		int iNowSkill = 0;
		int iNextSkill = 0;

		int addGradeValue = 0;

		// Only a successful grade-up previews stats one level higher.
		if (!m_isLvUpMode && m_isGradeUpSuccess)
		{
			addGradeValue = 1;
		}

		int iCurrentLevel = m_iPrevLevel;
		int iNextLevelReal = m_iNextLevel + addGradeValue;
		float fNextLvExpRate = GetNextLvExpRateUI (out iNextLevelReal, 0);

		if (m_pTargetEquip.tableData.m_iType == (int)ItemManager.ePartType.eSuit)
		{
			ItemManager.ItemSuitData pItemTable = ItemManager.GetInst().GetSuitItemDataByItemId(m_pTargetEquip.tableData.m_iId);
			strSkillType = "Rp";
			iNowSkill = pItemTable.m_iPlusRp + ItemManager.GetInst().GetSuitLevelData(m_pTargetEquip.tableData.m_iGrade, iCurrentLevel).m_iPlusRp;
			iNextSkill = pItemTable.m_iPlusRp + ItemManager.GetInst().GetSuitLevelData(m_pTargetEquip.tableData.m_iGrade, iNextLevelReal).m_iPlusRp;
		}
		else if (m_pTargetEquip.tableData.m_iType == (int)ItemManager.ePartType.eMask)
		{
			ItemManager.ItemMaskData pItemTable = ItemManager.GetInst().GetMaskItemDataByItemId(m_pTargetEquip.tableData.m_iId);
			strSkillType = "Rp";
			iNowSkill = pItemTable.m_iPlusRp + ItemManager.GetInst().GetMaskLevelData(m_pTargetEquip.tableData.m_iGrade, iCurrentLevel).m_iPlusRp;
			iNextSkill = pItemTable.m_iPlusRp + ItemManager.GetInst().GetMaskLevelData(m_pTargetEquip.tableData.m_iGrade, iNextLevelReal).m_iPlusRp;
		}
		else if (m_pTargetEquip.tableData.m_iType == (int)ItemManager.ePartType.eBot)
		{
			ItemManager.ItemBotData pItemTable = ItemManager.GetInst().GetBotItemDataByItemId(m_pTargetEquip.tableData.m_iId);
			strSkillType = "Dmg";
			iNowSkill = pItemTable.m_iAttackDamage + ItemManager.GetInst().GetBotLevelData(m_pTargetEquip.tableData.m_iGrade, iCurrentLevel).m_iPlusDmg;
			iNextSkill = pItemTable.m_iAttackDamage + ItemManager.GetInst().GetBotLevelData(m_pTargetEquip.tableData.m_iGrade, iNextLevelReal).m_iPlusDmg;
		}
		m_pUpgradeResult.Find("TargetItem").Find("itemSkill").GetComponent<UILabel>().text = strSkillType;
		m_pUpgradeResult.Find("TargetItem").Find("itemSkill").Find("value").GetComponent<UILabel>().text = iNowSkill.ToString();

		// Equal levels mean exp was gained without a level change in level-up mode. Otherwise the
		// new level and stat are shown, and in grade-up mode the UpIcon appears only on success.
		if (iCurrentLevel == iNextLevelReal)
		{
			if (m_isLvUpMode)
			{
				m_pUpgradeResult.Find("TargetItem/MainTitle").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("LV_EXP_SUCCESS");
			}
			m_pUpgradeResult.Find("TargetItem").Find("Level").GetComponent<UILabel>().color = Color.white;

			m_pUpgradeResult.Find("TargetItem").Find("NextIcon1").gameObject.SetActive(false);
			m_pUpgradeResult.Find("TargetItem").Find("NextIcon2").gameObject.SetActive(false);
			m_pUpgradeResult.Find("TargetItem").Find("UpIcon").gameObject.SetActive(false);
			m_pUpgradeResult.Find("TargetItem").Find("itemNextLevel").gameObject.SetActive(false);
			m_pUpgradeResult.Find("TargetItem").Find("itemNextSkill").gameObject.SetActive(false);

		}
		else
		{
			if (m_isLvUpMode)
			{
				m_pUpgradeResult.Find("TargetItem/MainTitle").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("LV_UP_SUCCESS");
			}

			m_pUpgradeResult.Find("TargetItem").Find("Level").GetComponent<UILabel>().color = Color.red;
			m_pUpgradeResult.Find("TargetItem").Find("Level").GetComponent<UILabel>().text = "Lv." + ItemManager.GetInst().GetUILevel(iNextLevelReal);

			m_pUpgradeResult.Find("TargetItem").Find("NextIcon1").gameObject.SetActive(true);
			m_pUpgradeResult.Find("TargetItem").Find("NextIcon2").gameObject.SetActive(true);
			if (m_isLvUpMode)
			{
				m_pUpgradeResult.Find("TargetItem").Find("UpIcon").gameObject.SetActive(true);
			}
			else
			{
				m_pUpgradeResult.Find("TargetItem").Find("UpIcon").gameObject.SetActive(m_isGradeUpSuccess);
			}
			m_pUpgradeResult.Find("TargetItem").Find("itemNextLevel").gameObject.SetActive(true);
			m_pUpgradeResult.Find("TargetItem").Find("itemNextSkill").gameObject.SetActive(true);
			if (m_isLvUpMode)
			{
				m_pUpgradeResult.Find("TargetItem").Find("itemNextLevel").GetComponent<UILabel>().text = ItemManager.GetInst().GetUILevel(iNextLevelReal).ToString();
			}
			else
			{
				// Shows the grade read from the refreshed item rather than m_iPrevGrade + 1.
				m_pUpgradeResult.Find("TargetItem").Find("itemNextLevel").GetComponent<UILabel>().text = "+" + m_pTargetEquip.GetGrade();
			}
			m_pUpgradeResult.Find("TargetItem").Find("itemNextSkill").GetComponent<UILabel>().text = iNextSkill.ToString();
		}
		
		// Same MAX rule as in UpdatePage, but otherwise the expectation bar is emptied, since no
		// materials are pending.
		if (fNextLvExpRate == 1.0f)
		{
			m_pUpgradeResult.Find("TargetItem").Find("ProgressBar").GetComponent<UISprite>().fillAmount = 0;
			m_pUpgradeResult.Find("TargetItem").Find("ProgressBar").Find("Expect").GetComponent<UISprite>().fillAmount = 1;
			m_pUpgradeResult.Find("TargetItem").Find("ProgressBar").Find("Expect").GetComponent<UISprite>().spriteName = "workshop_gage_bar_green";
			m_pUpgradeResult.Find("TargetItem").Find("ProgressBar").Find("Percent").GetComponent<UILabel>().text = "MAX";
		}
		else
		{
			m_pUpgradeResult.Find("TargetItem").Find("ProgressBar").Find("Expect").GetComponent<UISprite>().fillAmount = 0;
			m_pUpgradeResult.Find("TargetItem").Find("ProgressBar").Find("Percent").GetComponent<UILabel>().text = (int)(fNextLvExpRate * 100) + "%";
		}
		
	}

	// 튜토리얼
	public void DirectGuideBtn()
	{
		// Finds the controller itself when OpenPanel has not set it. It then closes the panel,
		// returning any held items, and opens the guide panel with GuideManager's data for id 13.
		if (m_pLobbyScene == null)
		{
			m_pLobbyScene = GameObject.Find ("SceneController").GetComponent< LobbyScene_Controller > ();
		}
		
		ClosePanel ();
		
		m_pLobbyScene.OpenGuidePanel (GuideManager.GetInst ().GetGuideData (13), LobbyScene_GuidePanel.PanelState.WorkShop);
	}


	/// <summary>
	/// Acts only during the animation. StopAllCoroutines ends WaitSmithEffect, along with any other
	/// coroutine on this component, and the result view is shown at once.
	/// </summary>
	public void OnClick_Skip()
	{
		if (isUpgradeEffecting)
		{
			StopAllCoroutines();
			isUpgradeEffecting = false;
			smithAnim.gameObject.SetActive(false);
			ShowUpgradeResultUI ();
		}
	}
}
