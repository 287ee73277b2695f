/*
 * Drives one row of the lobby item list, with one of several modes chosen by the State passed to
 * Init. Init fills the shared visuals through BaseSet, then either marks equip upgrades (EquipSet)
 * or resets any sell/fuel counter through CountClose. SellCountOpen or FuelCountOpen later switch
 * the row into counting mode, and the bundle buttons step m_iCount while pushing totals to the
 * owning panel. Lock state is read from and written to ItemManager on every check, so the lock
 * icon and the sell counter follow it. The row reads the scene controller found in Init, so Init
 * must run before any click or count method.
 */
using ChemiJson;
using UnityEngine;

public class LobbyScene_ItemListContent : MonoBehaviour
{
    [HideInInspector]
    public ItemManager.Item m_pItemOwn = null;
    public UIAtlas m_pInvenAtlas;
    public UIAtlas m_pItemAtlas;
    public UIAtlas m_pLobbyAtlas;

    public GameObject m_EventObject;

    /// <summary>
    /// Looked up by name in Init on each call, so a scene object called SceneController with a
    /// LobbyScene_Controller must exist before Init.
    /// </summary>
    LobbyScene_Controller m_pLobbyScene = null;
    /// <summary>
    /// Equipment slot index, used by OnClick in Equip mode to look up what the selected character
    /// already wears; defaults to 0 when Init gets no itemType.
    /// </summary>
    int m_iItemType;
    /// <summary>
    /// Number of units picked for a bundle action, kept between 0 and the owned count by the
    /// up/down stepping.
    /// </summary>
    int m_iCount;
    State m_eListState;

    Color? prevColor;
    /// <summary>
    /// Rows may be reused, so every call rebuilds visibility from scratch: the three optional
    /// widgets are hidden first and each mode turns on only what it needs.
    /// </summary>
    public void Init(ItemManager.Item itemOwn, State listState, int itemType = 0)
    {
        m_pItemOwn = itemOwn;
        m_iItemType = itemType;
        m_eListState = listState;
        m_pLobbyScene = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();

        transform.Find("DecomposeBtn").gameObject.SetActive(false);
        transform.Find("SellCount").gameObject.SetActive(false);
        transform.Find("Up").gameObject.SetActive(false);
        // The new-item badge is shown only in the modes outside Inventory, Workshop and Equip,
        // using ItemManager's new-collection flag for this serial.
        if (listState != State.Inventory && listState != State.Workshop && listState != State.Equip)
        {
            transform.Find("NewAlram").gameObject.SetActive(ItemManager.GetInst().isNewCollectItem(itemOwn.m_iSrl));
        }
        else
        {
            transform.Find("NewAlram").gameObject.SetActive(false);
        }

        // Taken once, at the first Init, before any count mode can tint the Gold label yellow.
        // SellCountOpen and FuelCountOpen restore it from here.
        if (prevColor == null)
            prevColor = transform.Find("Gold").GetComponent<UILabel>().color;

        BaseSet();
        // Equip rows skip count handling entirely; ChallengeCondtion rows keep just the BaseSet
        // visuals; every other mode goes through CountClose, which does extra work only for Return
        // and Inventory.
        if (m_eListState == State.Equip)
        {
            EquipSet();
            transform.Find("Gold").gameObject.SetActive(false);
            transform.Find("Sprite").gameObject.SetActive(false);
        }
		else if (m_eListState == State.ChallengeCondtion)
		{
		}
		else
		{
			CountClose();
		}
    }

    /// <summary>
    /// Shows the Up arrow when this item would beat what the selected character wears in the same
    /// slot, or when that slot is empty. Suits and masks compare m_iPlusRp and need a strictly
    /// higher value; other types besides bots never get the arrow.
    /// </summary>
    void EquipSet()
    {
        bool canUp = false;
        ItemManager.ItemData checkItemData = m_pItemOwn.tableData;
        if (checkItemData.m_iType == (int)ItemManager.ePartType.eSuit)
        {
            if (m_pLobbyScene.m_pSelectCharacter.GetEquipItemData((int)ItemManager.ePartType.eSuit) != null)
            {
                ItemManager.ItemData equipItemData = m_pLobbyScene.m_pSelectCharacter.GetEquipItemData((int)ItemManager.ePartType.eSuit);
                if (ItemManager.GetInst().GetSuitItemDataByItemId(checkItemData.m_iId).m_iPlusRp > ItemManager.GetInst().GetSuitItemDataByItemId(equipItemData.m_iId).m_iPlusRp)
                {
                    canUp = true;
                }
            }
            else
            {
                canUp = true;
            }
        }
        else if (checkItemData.m_iType == (int)ItemManager.ePartType.eMask)
        {
            if (m_pLobbyScene.m_pSelectCharacter.GetEquipItemData((int)ItemManager.ePartType.eMask) != null)
            {
                ItemManager.ItemData equipItemData = m_pLobbyScene.m_pSelectCharacter.GetEquipItemData((int)ItemManager.ePartType.eMask);
                if (ItemManager.GetInst().GetMaskItemDataByItemId(checkItemData.m_iId).m_iPlusRp > ItemManager.GetInst().GetMaskItemDataByItemId(equipItemData.m_iId).m_iPlusRp)
                {
                    canUp = true;
                }
            }
            else
            {
                canUp = true;
            }
        }
        else if (checkItemData.m_iType == (int)ItemManager.ePartType.eBot)
        {
            if (m_pLobbyScene.m_pSelectCharacter.GetEquipItemData((int)ItemManager.ePartType.eBot) != null)
            {
                ItemManager.Item equipItem = m_pLobbyScene.m_pSelectCharacter.GetEquipItem((int)ItemManager.ePartType.eBot);
                var checkData = ItemManager.GetInst().GetBotItemDataByItemId(checkItemData.m_iId);
                var equipBotData = ItemManager.GetInst().GetBotItemDataByItemId(equipItem.m_iId);
                int checkItemDamage = ItemManager.GetInst().GetBotDamage(m_pItemOwn.m_iSrl, checkItemData, checkData);
                int equipItemDamage = ItemManager.GetInst().GetBotDamage(equipItem.m_iSrl, equipItem.tableData, equipBotData);
                float checkItemDPS= (1 / checkData.m_fAttackDelay) * checkItemDamage;
                float equipItemDPS = (1 / equipBotData.m_fAttackDelay) * equipItemDamage;
                if (checkItemDPS > equipItemDPS)
                {
                    canUp = true;
                }
            }
            else
            {
                canUp = true;
            }
        }
        if (canUp)
        {
            transform.Find("Up").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Common setup for all modes: icon, upgrade marks, bracketed name, ability text, and the lock
    /// button state. The price widgets and LockImg are hidden here, so only the count modes bring
    /// them back.
    /// </summary>
    void BaseSet()
    {
        m_EventObject.SetActive(false);
        ItemManager.ItemData itemDataInfo = m_pItemOwn.tableData;
        UISprite itemSprite = transform.Find("ItemImg").GetComponent<UISprite>();
        UISprite itemIconSprite = transform.Find("ItemImg/Img").GetComponent<UISprite>();
        UILabel sellCountLabel = transform.Find("Count").GetComponent<UILabel>();
        PublicFunction.IconSetting((int)RewardManager.Type.Item, m_pItemOwn.m_iId, m_pItemOwn.m_iCount, itemSprite, itemIconSprite, 
            sellCountLabel, m_pItemAtlas, m_pInvenAtlas, m_pLobbyAtlas);
        PublicFunction.IconSetting_Upgrade(m_pItemOwn, gameObject);


        UILabel itemName = transform.Find("Name").GetComponent<UILabel>();
        itemName.text = string.Format("[{0}]", PublicFunction.GetItemDesc((int)RewardManager.Type.Item, m_pItemOwn.m_iId, m_pItemOwn.m_iCount));

        UILabel abilityNameLabel = transform.Find("AbilityName1").GetComponent<UILabel>();
        UILabel abilityValueLabel = transform.Find("AbilityValue1").GetComponent<UILabel>();

        ItemManager.GetInst().SetAbilityDesc(m_pItemOwn.m_iSrl, abilityNameLabel, abilityValueLabel);

        transform.Find("Gold").gameObject.SetActive(false);
        transform.Find("Sprite").gameObject.SetActive(false);
        SetLockIcon();
        transform.Find("LockImg").gameObject.SetActive(false);

        // The Pillage marker is shown only for items whose m_isPillage flag is false.
        if (itemDataInfo.m_isPillage == true)
        {
            transform.Find("Pillage").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("Pillage").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Only Equip and Workshop rows react to a tap, and in both a locked item stops with an error
    /// panel before any sound or selection change.
    /// </summary>
    void OnClick()
    {
        if (m_eListState == State.Equip)
        {
            if (ItemManager.GetInst().IsLockItem(m_pItemOwn.m_iSrl) == true)
            {
                m_pLobbyScene.OpenOkPanel(LanguageManager.GetInst().GetText("LOCK_ITEM_ERROR"), UI_Ok.State.Normal, true);
                return;
            }

            SoundManager.Instance.PlayShot("uw_button");
            // The selection is stored on the controller before any panel opens, and the same-item
            // test below compares against it.
            m_pLobbyScene.m_pSelectItem = m_pItemOwn;

            string changeItemName = ItemManager.GetInst().GetItemName(m_pItemOwn.m_iSrl);
            // Three outcomes: the same serial already worn gives a plain notice, a different worn
            // item gives a swap confirmation naming both items, and an empty slot gives an equip
            // confirmation naming the character.
            if (m_pLobbyScene.m_pSelectCharacter.isEquipItem(m_iItemType) == true)
            {
                string currentItemName = ItemManager.GetInst().GetItemName(m_pLobbyScene.m_pSelectCharacter.GetEquipItemData(m_iItemType).m_iId);
                if (m_pLobbyScene.m_pSelectItem.m_iSrl == m_pLobbyScene.m_pSelectCharacter.GetEquipItem(m_iItemType).m_iSrl)
                {
                    m_pLobbyScene.OpenOkPanel(LanguageManager.GetInst().GetText("ALLREADY_SAME_EQUIP_ITEM"), UI_Ok.State.Normal, false);
                }
                else
                {
                    m_pLobbyScene.OpenOkCancelPanel(LanguageManager.GetInst().GetText("CHANGE_ITEM", currentItemName, changeItemName), UI_OkCancel.State.EquipItem, true);
                }
            }
            else
            {
                string characterName = m_pLobbyScene.m_pSelectCharacter.m_pData.m_strName;
                m_pLobbyScene.OpenOkCancelPanel(LanguageManager.GetInst().GetText("EQUIP_ITEM", characterName, changeItemName), UI_OkCancel.State.EquipItem, true);
            }
        }
        else if (m_eListState == State.Workshop)
        {
            if (ItemManager.GetInst().IsLockItem(m_pItemOwn.m_iSrl) == true)
            {
                m_pLobbyScene.OpenOkPanel(LanguageManager.GetInst().GetText("LOCK_ITEM_ERROR"), UI_Ok.State.Normal, true);
                return;
            }

            SoundManager.Instance.PlayShot("uw_button");
            // Hands the item to the workshop panel as its target, then closes the inventory list
            // this row belongs to.
            m_pLobbyScene.m_pWorkshopPanel.GetComponent<LobbyScene_WorkshopPanel>().SetTargetEquip(m_pItemOwn,true);
            m_pLobbyScene.m_pItemListPanel.GetComponent<LobbyScene_InventoryPanel>().ClosePanel();
        }
    }

    /// <summary>
    /// Only asks for confirmation; the decompose request itself is left to the handler of the
    /// DecomposeItem OK/Cancel state, which receives the serial under "id".
    /// </summary>
    public void DecomposeItem()
    {
        if (ItemManager.GetInst().IsLockItem(m_pItemOwn.m_iSrl) == true)
        {
            m_pLobbyScene.OpenOkPanel(LanguageManager.GetInst().GetText("LOCK_ITEM_ERROR"), UI_Ok.State.Normal, true);
            return;
        }

        // Blocks only when the current item count is strictly above the capacity of the current
        // inventory level, so a full inventory with count equal to capacity still passes.
        if (InventoryManager.GetInst().GetNowItemCount() > InventoryManager.GetInst().GetInventoryData(InventoryManager.GetInst().m_iNowInventoryLevel).m_iCount)
        {
            m_pLobbyScene.OpenOkPanel(LanguageManager.GetInst().GetText("LACK_INVENTORY"), UI_Ok.State.Normal, false);
            return;
        }

        JsonObjectCollection param;
        param = new JsonObjectCollection();
        param.Add(new JsonNumericValue("id", m_pItemOwn.m_iSrl));
        m_pLobbyScene.OpenOkCancelPanel(LanguageManager.GetInst().GetText("DECOMPOSE_ITEM", ItemManager.GetInst().GetItemName(m_pItemOwn.m_iSrl)), UI_OkCancel.State.DecomposeItem, true, param);
    }

    public int GetCount()
    {
        return m_iCount;
    }

    public void SetCount(int count)
    {
        m_iCount = count;
    }

    /// <summary>
    /// Switches the row to sell mode: sellable items show their grade's sell gold with the label's
    /// original color restored, since fuel mode may have tinted it.
    /// </summary>
    public void SellCountOpen()
    {
        ItemManager.ItemData itemDataInfo = m_pItemOwn.tableData;
        if (itemDataInfo.m_isSell == true)
        {
            transform.Find("Sprite").gameObject.SetActive(true);
            transform.Find("Sprite").GetComponent<UISprite>().spriteName = "lobby_icon_gold";

            transform.Find("Gold").gameObject.SetActive(true);
            transform.Find("Gold").GetComponent<UILabel>().text = ItemManager.GetInst().GetItemGrade(itemDataInfo.m_iType, itemDataInfo.m_iGrade, itemDataInfo.m_iGradeLevel).m_iSellGold.ToString();
            transform.Find("Gold").GetComponent<UILabel>().color = prevColor.Value;
        }

        // Non-pillage items have their Pillage marker hidden while counting; CountClose shows it
        // again.
        if (itemDataInfo.m_isPillage == false)
        {
            transform.Find("Pillage").gameObject.SetActive(false);
        }

        InventoryCountOpen();
    }

    /// <summary>
    /// Same as sell mode but shows the grade's fuel value. When a fuel bonus event matches the
    /// grade, the label shows the multiplier in yellow, for example base 10 with event value 1.5
    /// gives "10 x 1.5".
    /// </summary>
    public void FuelCountOpen()
    {
        ItemManager.ItemData itemDataInfo = m_pItemOwn.tableData;
        if (itemDataInfo.m_isSell == true)
        {
            transform.Find("Sprite").gameObject.SetActive(true);
            transform.Find("Sprite").GetComponent<UISprite>().spriteName = "lobby_icon_fuel";

            transform.Find("Gold").gameObject.SetActive(true);

            int baseFuel = ItemManager.GetInst().GetItemGrade(itemDataInfo.m_iType, itemDataInfo.m_iGrade, itemDataInfo.m_iGradeLevel).m_iSellFuel;

            BonusEventManager.EventItem eventItem = null;
            // Grades other than rare and unique all use the normal fuel event; SetEventObject uses
            // the same mapping.
            switch (itemDataInfo.m_iGrade)
            {
                case (int)ItemManager.eGradeType.eRare:
                    eventItem = BonusEventManager.Instance.FindEventItem(BonusEventType.FUEL_RARE);
                    break;

                case (int)ItemManager.eGradeType.eUnique:
                    eventItem = BonusEventManager.Instance.FindEventItem(BonusEventType.FUEL_UNIQUE);
                    break;

                default:
                    eventItem = BonusEventManager.Instance.FindEventItem(BonusEventType.FUEL_NORMAL);
                    break;
            }

            if (eventItem != null)
            {
                transform.Find("Gold").GetComponent<UILabel>().text = string.Format("{0} x {1:#.##}", baseFuel, eventItem.value);
                transform.Find("Gold").GetComponent<UILabel>().color = SubUtill.GetColor(ColorPreset.Yellow);
            }
            else
            {
                transform.Find("Gold").GetComponent<UILabel>().text = baseFuel.ToString();
                transform.Find("Gold").GetComponent<UILabel>().color = prevColor.Value;
            }
        }

        if (itemDataInfo.m_isPillage == false)
        {
            transform.Find("Pillage").gameObject.SetActive(false);
        }

        // Reset here even for unsellable items, which InventoryCountOpen returns on before it
        // reaches its own reset; SellCountOpen has no such reset.
        m_iCount = 0;
        InventoryCountOpen();
    }

    /// <summary>
    /// Leaves counting mode: price widgets hidden, Pillage restored for non-pillage items, and the
    /// lock/decompose controls put back for Return and Inventory rows.
    /// </summary>
    public void CountClose()
    {
        ItemManager.ItemData itemDataInfo = m_pItemOwn.tableData;
        transform.Find("Gold").gameObject.SetActive(false);
        transform.Find("Sprite").gameObject.SetActive(false);
        if (itemDataInfo.m_isPillage == false)
        {
            transform.Find("Pillage").gameObject.SetActive(true);
        }

        if (m_eListState == State.Return)
        {
            ReturnCountClose();
        }
        else if (m_eListState == State.Inventory)
        {
            InventoryCountClose();
        }
    }

    /// <summary>
    /// Picked counts show in yellow, zero in near-white, so selected rows stand out.
    /// </summary>
    public void CountColorUpdate()
    {
        if (m_iCount != 0)
        {
            transform.Find("SellCount").Find("Count").GetComponent<UILabel>().color = new Color(1.0f, 0.92f, 0.0f);
            transform.Find("SellCount").Find("Count").GetComponent<UILabel>().effectColor = new Color(0.15f, 0.15f, 0.0f);
        }
        else
        {
            transform.Find("SellCount").Find("Count").GetComponent<UILabel>().color = new Color(0.94f, 0.94f, 0.94f);
            transform.Find("SellCount").Find("Count").GetComponent<UILabel>().effectColor = new Color(0.06f, 0.06f, 0.06f);
        }
    }

    public void BundleItemCountUpdate()
    {
        transform.Find("SellCount").Find("Count").GetComponent<UILabel>().text = m_iCount.ToString();
    }

    /// <summary>
    /// Steps up with wraparound: owning 3 gives 0, 1, 2, 3, then back to 0. The owning panel is
    /// then told to recompute its bundle total, but only in Return or Inventory mode.
    /// </summary>
    public void BundleItemCountUp()
    {
        ++m_iCount;

        if (m_pItemOwn.m_iCount < m_iCount)
        {
            m_iCount = 0;
        }

        BundleItemCountUpdate();
        CountColorUpdate();

        if (m_eListState == State.Return)
        {
            m_pLobbyScene.m_pExploreReturnPanel.GetComponent<LobbyScene_ExploreReturnPanel>().UpdateBundleTotal();
        }
        else if (m_eListState == State.Inventory)
        {
            m_pLobbyScene.m_pItemListPanel.GetComponent<LobbyScene_InventoryPanel>().UpdateBundleTotal();
        }
    }

    /// <summary>
    /// Steps down with wraparound: from 0 it jumps to the full owned count, so one tap selects
    /// everything.
    /// </summary>
    public void BundleItemCountDown()
    {
        --m_iCount;

        if (0 > m_iCount)
        {
            m_iCount = m_pItemOwn.m_iCount;
        }

        BundleItemCountUpdate();
        CountColorUpdate();

        if (m_eListState == State.Return)
        {
            m_pLobbyScene.m_pExploreReturnPanel.GetComponent<LobbyScene_ExploreReturnPanel>().UpdateBundleTotal();
        }
        else if (m_eListState == State.Inventory)
        {
            m_pLobbyScene.m_pItemListPanel.GetComponent<LobbyScene_InventoryPanel>().UpdateBundleTotal();
        }
    }

    /// <summary>
    /// Opens the counter at zero for sellable items in Return mode.
    /// </summary>
    void ReturnCountOpen()
    {
        if (m_pItemOwn.tableData.m_isSell == true)
        {
            m_iCount = 0;
            transform.Find("SellCount").gameObject.SetActive(true);
            BundleItemCountUpdate();
            CountColorUpdate();
        }
    }

    /// <summary>
    /// Hides the counter and lock image and brings the lock button back for Return rows.
    /// </summary>
    void ReturnCountClose()
    {
        ItemManager.ItemData itemDataInfo = m_pItemOwn.tableData;

        transform.Find("SellCount").gameObject.SetActive(false);
        transform.Find("LockImg").gameObject.SetActive(false);
        transform.Find("LockBtn").gameObject.SetActive(true);
    }

    /// <summary>
    /// Unsellable items are left untouched. Sellable ones hide the lock and decompose buttons and
    /// start at zero; a locked item shows the lock image instead of the counter, so it cannot be
    /// picked.
    /// </summary>
    void InventoryCountOpen()
    {
        if (m_pItemOwn.tableData.m_isSell == false)
        {
            return;
        }

        transform.Find("LockBtn").gameObject.SetActive(false);
        m_iCount = 0;

        transform.Find("DecomposeBtn").gameObject.SetActive(false);
        if (ItemManager.GetInst().IsLockItem(m_pItemOwn.m_iSrl) == true)
        {
            transform.Find("LockImg").gameObject.SetActive(true);
            transform.Find("SellCount").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("SellCount").gameObject.SetActive(true);
            transform.Find("LockImg").gameObject.SetActive(false);
        }

        BundleItemCountUpdate();
        CountColorUpdate();
    }

    /// <summary>
    /// The decompose button appears only for suit, mask and bot items, and the counter controls are
    /// swapped back for the lock button.
    /// </summary>
    void InventoryCountClose()
    {
        ItemManager.ItemData itemDataInfo = m_pItemOwn.tableData;
        if (itemDataInfo.m_iType == (int)ItemManager.ePartType.eSuit || itemDataInfo.m_iType == (int)ItemManager.ePartType.eMask || itemDataInfo.m_iType == (int)ItemManager.ePartType.eBot)
        {
            if (m_eListState != State.Workshop)
            {
                transform.Find("DecomposeBtn").gameObject.SetActive(true);
            }
            else
            {
                transform.Find("DecomposeBtn").gameObject.SetActive(false);
            }
        }
        else
        {
            transform.Find("DecomposeBtn").gameObject.SetActive(false);
        }

        transform.Find("SellCount").gameObject.SetActive(false);
        transform.Find("LockImg").gameObject.SetActive(false);
        transform.Find("LockBtn").gameObject.SetActive(true);
    }

    /// <summary>
    /// Always hides the event marker first, so passing false or finding no matching fuel event
    /// leaves it off.
    /// </summary>
    public void SetEventObject(bool _isActive, int _grade)
    {
        m_EventObject.SetActive(false);

        if (!_isActive) return;

        BonusEventManager.EventItem eventItem = null;
        switch (_grade)
        {
            case (int)ItemManager.eGradeType.eRare:
                eventItem = BonusEventManager.Instance.FindEventItem(BonusEventType.FUEL_RARE);
                m_EventObject.SetActive(eventItem != null);
                break;

            case (int)ItemManager.eGradeType.eUnique:
                eventItem = BonusEventManager.Instance.FindEventItem(BonusEventType.FUEL_UNIQUE);
                m_EventObject.SetActive(eventItem != null);
                break;

            default:
                eventItem = BonusEventManager.Instance.FindEventItem(BonusEventType.FUEL_NORMAL);
                m_EventObject.SetActive(eventItem != null);
                break;
        }
    }

    /// <summary>
    /// Flips the stored lock for this serial in ItemManager and redraws the icon; the change
    /// applies to every view that reads ItemManager.
    /// </summary>
    public void OnClick_LockBtn()
    {
        bool isLock = !ItemManager.GetInst().IsLockItem(m_pItemOwn.m_iSrl);
        ItemManager.GetInst().SetLockItem(m_pItemOwn.m_iSrl, isLock);
        SetLockIcon();

        SubUtill.ShowLog("아이템 잠금 상태 : " + isLock);
    }

    /// <summary>
    /// Both the sprite and the button's normalSprite are set so that the button's normal state
    /// keeps showing the current lock image.
    /// </summary>
    void SetLockIcon()
    {
        PublicFunction.IconLockSetting(m_pItemOwn, gameObject);

        transform.Find("LockBtn").gameObject.SetActive(true);
        if (ItemManager.GetInst().IsLockItem(m_pItemOwn.m_iSrl) == true)
        {
            transform.Find("LockBtn").GetComponent<UISprite>().spriteName = "lobby_btn_lock";
            transform.Find("LockBtn").GetComponent<UIButton>().normalSprite = "lobby_btn_lock";
        }
        else
        {
            transform.Find("LockBtn").GetComponent<UISprite>().spriteName = "lobby_btn_unlock";
            transform.Find("LockBtn").GetComponent<UIButton>().normalSprite = "lobby_btn_unlock";
        }
    }

    /// <summary>
    /// Chooses the row's behaviour; Fuel and Decompose have no branch of their own and get only the
    /// generic CountClose handling.
    /// </summary>
    public enum State
    {
        Equip,
        Return,
        Inventory,
        Fuel,
        Decompose,
        ChallengeCondtion,
        Workshop
    }
}
