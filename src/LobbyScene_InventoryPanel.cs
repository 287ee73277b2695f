/*
 * Drives a lobby inventory window: it rebuilds a scrollable list of owned items filtered by a
 * category toggle, sorts it by a saved key and direction, and lets the player pick quantities to
 * sell for gold or recycle into fuel. OpenPanel loads the sort settings and caches the scene
 * controller. UpdatePanel then clears and refills the UITable rows and ends in PanelStateUpdate,
 * which applies the current mode (m_eType) to every row. The bundle buttons change m_eType and
 * reapply it without rebuilding rows, UpdateBundleTotal sums the selected counts, and BundleOkBtn
 * collects them into m_dBundleList for a web request. ClosePanel uses m_ePanelState to reopen the
 * panel the inventory came from.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LobbyScene_InventoryPanel : MonoBehaviour
{
    /// <summary>
    /// Mode the panel runs in. Normal is plain browsing. Sell and Fuel are the bundle modes entered
    /// from Normal by BundleSellBtn and BundleFuelBtn and left by BundleCancelBtn. Workshop lists
    /// equipment for the workshop and hides the upgrade and bundle controls.
    /// </summary>
    public enum Type
    {
        Sell,
        Fuel,
        Normal,
        Workshop,
    }

    /// <summary>
    /// Where the inventory was opened from. ClosePanel reads it to reopen that panel; Normal has no
    /// branch there and only closes the window.
    /// </summary>
    public enum PanelState
    {
        Normal,

        ExploreRetrun,
        EquipItem,
        ProductItem,
        OccupationCitizenList,
        OccupationList,
        AutoExpore,
        Workshop,

        Recipe
    }

    /// <summary>
    /// Looked up by name in OpenPanel, so every method that uses it needs OpenPanel to have run
    /// first.
    /// </summary>
    LobbyScene_Controller   m_pLobbyScene;

    /// <summary>
    /// Toggle whose LobbyScene_ItemListShow decides the category in UpdatePanel. It is set by
    /// SelectToggle or the first OpenPanel, and UpdatePanel uses it without a null check.
    /// </summary>
    UIToggle                m_pCurrentToggle;

    public UITable              m_pItemListTable;
    public GameObject           m_pItemListContent;

    public GameObject           m_pBundleBtn;
    public GameObject           m_pBundleBack;

    public GameObject           m_pShowEquipedItem;

    // Bundle => 선택된 항목 Value.
    int                         m_iBundleTotalValue;

    // Inventory패널이 어떤 종류로 사용되는가.
    Type                        m_eType;

    /// <summary>
    /// Within this class it is set only by OpenPanel and read only by ClosePanel, unlike m_eType,
    /// which the bundle buttons change while the panel is open.
    /// </summary>
    public PanelState           m_ePanelState;

    /// <summary>
    /// The attribute applies to m_dBundleList below despite the comment in between. The dictionary
    /// maps item serial to selected count; BundleOkBtn replaces it on each press, and BundleOk
    /// sends it as it stands.
    /// </summary>
    [HideInInspector]
    // Inventroy의 items의 카운트를 저장.
    public Dictionary<long, int> m_dBundleList;
    
    // 정렬해서 보여주기 기능
    public enum SortType
    {
        Name,
        Level,
        Grade,
        RP,
        DPS,
    }
    
    /// <summary>
    /// True means highest first for every sort key (see ListSort). OpenPanel overwrites both
    /// defaults from PlayerPrefs.
    /// </summary>
    bool    isUpSort = true;
    SortType m_eSortType = SortType.Grade;
    /// <summary>
    /// Dropdown of sort keys, toggled by OnClick_SortTypeButton and hidden again by OpenPanel.
    /// </summary>
    public GameObject           m_pSortTypeList;

    // 패널 정보를 업데이트.
    public void OpenPanel(bool isFirst, Type type, PanelState state)
    {
        // Stored as the enum's integer value, so the order of SortType members fixes the meaning
        // of saved settings. A missing key falls back to Grade, and a missing direction key falls
        // back to 1, which means highest first.
        m_eSortType = (SortType)PlayerPrefs.GetInt("InventorySortType", (int)SortType.Grade);
        isUpSort = (PlayerPrefs.GetInt("InventorySortUp", 1) == 1) ? true : false;

        // GameObject.Find returns null when no active object has that name, which would make
        // GetComponent throw here.
        m_pLobbyScene = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
        
        gameObject.SetActive(true);
        // The equipped-item button stays hidden until PanelStateUpdate turns it on in Workshop
        // mode.
        m_pShowEquipedItem.SetActive(false);

        m_eType = type;
        m_ePanelState = state;
        
        m_pSortTypeList.SetActive(false);
        UpdateSortType();
        UpdateSortRank();
        
        // On a first open the list is built through the All toggle. If that toggle is already on,
        // it becomes current and the list is built directly. Otherwise only its value is switched,
        // and the list gets built by SelectToggle if the toggle's change event is routed there.
        if (isFirst)
        {
            // 최초할때 Toggle='All'로 시작.
            if (transform.Find("ShowGrid").Find("TotalBtn").GetComponent<UIToggle>().value == true)
            {
                m_pCurrentToggle = transform.Find("ShowGrid").Find("TotalBtn").GetComponent<UIToggle>();
                UpdatePanel(true);
            }
            else
            {
                transform.Find("ShowGrid").Find("TotalBtn").GetComponent<UIToggle>().value = true;
            }
        }
        else
        {
            // Later opens keep the previously chosen category, and because isTopUp is false the
            // scroll position stays too.
            UpdatePanel(false);
        }
    }

    public void UpdatePanel(bool isTopUp)
    {
        // Each rebuild starts from the Normal layout; PanelStateUpdate at the end switches to
        // whatever m_eType requires.
        m_pBundleBtn.SetActive(true);
        m_pBundleBack.SetActive(false);

        // Workshop hides the whole capacity-upgrade button. Other modes show either the upgrade
        // offer or the max marker.
        if (m_eType == Type.Workshop)
        {
            transform.Find("UpgradeBtn").gameObject.SetActive(false);
        }
        else if (InventoryManager.GetInst().m_iNowInventoryLevel < InventoryManager.GetInst().GetMaxLevel())
        {
            // Below max level, NowCount and NextCount show the capacity of the current and next
            // level, and Ruby shows the current level's m_iUpgrade, which is the same cost
            // UpgradeInventory checks. For example, at a level with capacity 40 whose next level
            // holds 50, the labels read 40 and 50.
            transform.Find("UpgradeBtn").Find("Upgrade").gameObject.SetActive(true);
            transform.Find("UpgradeBtn").Find("Max").gameObject.SetActive(false);
            
            transform.Find("UpgradeBtn").Find("Upgrade").Find("NowCount").GetComponent<UILabel>().text = InventoryManager.GetInst().GetInventoryData(InventoryManager.GetInst().m_iNowInventoryLevel).m_iCount.ToString();
            transform.Find("UpgradeBtn").Find("Upgrade").Find("NextCount").GetComponent<UILabel>().text = InventoryManager.GetInst().GetInventoryData(InventoryManager.GetInst().m_iNowInventoryLevel + 1).m_iCount.ToString();
            transform.Find("UpgradeBtn").Find("Upgrade").Find("Ruby").GetComponent<UILabel>().text = InventoryManager.GetInst().GetInventoryData(InventoryManager.GetInst().m_iNowInventoryLevel).m_iUpgrade.ToString();
        }
        else
        {
            transform.Find("UpgradeBtn").Find("Upgrade").gameObject.SetActive(false);
            transform.Find("UpgradeBtn").Find("Max").gameObject.SetActive(true);
        }

        // Shows item count over capacity, e.g. 45/40. It turns red only when the count exceeds
        // capacity, so 40/40 stays light grey.
        transform.Find("Count").GetComponent<UILabel>().text = InventoryManager.GetInst().GetNowItemCount() + "/" + InventoryManager.GetInst().GetInventoryData(InventoryManager.GetInst().m_iNowInventoryLevel).m_iCount;

        if (InventoryManager.GetInst().GetNowItemCount() > InventoryManager.GetInst().GetInventoryData(InventoryManager.GetInst().m_iNowInventoryLevel).m_iCount)
        {
            transform.Find("Count").GetComponent<UILabel>().color = new Color(0.90f, 0.21f, 0.21f);
        }
        else
        {
            transform.Find("Count").GetComponent<UILabel>().color = new Color(0.94f, 0.94f, 0.94f);
        }

        // 목록을 모두 지운다.
        for (int i = 0, iMax = m_pItemListTable.transform.childCount; i < iMax; ++i)
        {
            // Always takes child 0, with the count captured before the loop. DestroyImmediate
            // removes the child at once, so indexing by i would skip every other row.
            Transform tf = m_pItemListTable.transform.GetChild(0);
            DestroyImmediate(tf.gameObject);
        }

        List<ItemManager.Item> lItemList = new List<ItemManager.Item>();

        // Category from the current toggle; Workshop mode may override it below.
        LobbyScene_ItemListShow.ShowType eShowType = m_pCurrentToggle.GetComponent<LobbyScene_ItemListShow>().m_eShowType;

        // Toggle 목록 보여주기.
        for (int i = 0; i < transform.Find("ShowGrid").childCount; ++i)
        {
            // Every category toggle is re-enabled first, since an earlier Workshop refresh may
            // have hidden and disabled them.
            transform.Find("ShowGrid").GetChild(i).gameObject.SetActive(true);
            transform.Find("ShowGrid").GetChild(i).GetComponent<UIToggle>().enabled = true;
        }

        // Before a material is picked, Workshop shows every category except materials. After a
        // material is picked, every toggle is hidden and disabled, and only the button for the
        // target equipment's part type is shown again, still disabled, with the list forced to
        // that part.
        if (m_eType == Type.Workshop)
        {
            // 재료를 고르기 전에는 토글을 보여줄 필요가 없다.
            if (!m_pLobbyScene.m_pWorkshopPanel.GetComponent<LobbyScene_WorkshopPanel>().isMaterialSelected())
            {
                transform.Find("ShowGrid").Find("MaterialBtn").gameObject.SetActive(false);
            }
            else
            {
                for (int i = 0; i < transform.Find("ShowGrid").childCount; ++i)
                {
                    transform.Find("ShowGrid").GetChild(i).gameObject.SetActive(false);
                    transform.Find("ShowGrid").GetChild(i).GetComponent<UIToggle>().enabled = false;
                }

                string strObjName = string.Empty;

                switch (m_pLobbyScene.m_pWorkshopPanel.GetComponent<LobbyScene_WorkshopPanel>().GetTargetEquip().tableData.m_iType)
                {
                    case (int)ItemManager.ePartType.eSuit:
                        strObjName = "SuitBtn";
                        eShowType = LobbyScene_ItemListShow.ShowType.Suit;
                        break;
                    case (int)ItemManager.ePartType.eMask:
                        strObjName = "MaskBtn";
                        eShowType = LobbyScene_ItemListShow.ShowType.Mask;
                        break;
                    case (int)ItemManager.ePartType.eBot:
                        strObjName = "BotBtn";
                        eShowType = LobbyScene_ItemListShow.ShowType.Bot;
                        break;
                }

                transform.Find("ShowGrid").Find(strObjName).gameObject.SetActive(true);
            }
        }

        // All lists every non-daily item; other categories go through SetFilterItem.
        if (eShowType == LobbyScene_ItemListShow.ShowType.All)
        {
            for (int i = 0; i < InventoryManager.GetInst().m_lItemInventory.Count; ++i)
            {
                ItemManager.ItemData tableData = InventoryManager.GetInst().m_lItemInventory[i].tableData;

                // 데일리 퀘스트 모드 용 아이템은 표시하지 않습니다.
                if (tableData.m_isDaily)
                {
                    continue;
                }

                // 제조창 & (비늘&잉크 제외)
                if ((tableData.m_iType != (int)ItemManager.ePartType.eMaterial && m_eType == Type.Workshop) || m_eType != Type.Workshop)
                {
                    lItemList.Add(InventoryManager.GetInst().m_lItemInventory[i]);
                }
            }
        }
        else
        {
            // 전체보기 아니면 필터.
            SetFilterItem(lItemList, eShowType);
        }

        // The empty-inventory hint shows when the filtered list has no items.
        transform.Find("HaveItemDesc").gameObject.SetActive(lItemList.Count == 0);

        // ListSort may replace the list object, which is why it takes ref.
        ListSort(ref lItemList);

        for (int i = 0; i < lItemList.Count; ++i)
        {
            // Each row is cloned from the m_pItemListContent prefab with a selected count of 0.
            // Workshop rows get the Workshop state, and all other modes get the Inventory state.
            GameObject obj = NGUITools.AddChild(m_pItemListTable.gameObject, m_pItemListContent);

            if (m_eType == Type.Workshop)
            {
                obj.GetComponent<LobbyScene_ItemListContent>().Init(lItemList[i], LobbyScene_ItemListContent.State.Workshop, 0);
            }
            else
            {
                obj.GetComponent<LobbyScene_ItemListContent>().Init(lItemList[i], LobbyScene_ItemListContent.State.Inventory, 0);
            }
        }

        m_pItemListTable.GetComponent<UITable>().Reposition();

        if (isTopUp)
        {
            // isTopUp scrolls back to the top; toggle, sort and direction changes pass true.
            m_pItemListTable.transform.parent.GetComponent<UIScrollView>().SetDragAmount(0.0f, 0.0f, false);
        }

        // Applied last so the new rows get the counters and totals of the current mode.
        PanelStateUpdate();
    }

    // Toggle에 따라 달리 shown.
    void SetFilterItem(List<ItemManager.Item> list, LobbyScene_ItemListShow.ShowType type)
    {
        // Maps the category to a part type. iType starts at 0, so a show type not listed below
        // matches items whose m_iType is 0.
        int iType = 0;

        switch (type)
        {
            case LobbyScene_ItemListShow.ShowType.Material:
                iType = (int)ItemManager.ePartType.eMaterial;
                break;
            case LobbyScene_ItemListShow.ShowType.Mask:
                iType = (int)ItemManager.ePartType.eMask;
                break;
            case LobbyScene_ItemListShow.ShowType.Suit:
                iType = (int)ItemManager.ePartType.eSuit;
                break;
            case LobbyScene_ItemListShow.ShowType.Bot:
                iType = (int)ItemManager.ePartType.eBot;
                break;
        }

        // Appends to the caller's list rather than replacing it. Daily-quest items are skipped as
        // on the All path, but there is no Workshop material exclusion here.
        for (int i = 0; i < InventoryManager.GetInst().m_lItemInventory.Count; ++i)
        {
            ItemManager.ItemData tableData = InventoryManager.GetInst().m_lItemInventory[i].tableData;
           
            // 데일리 퀘스트 모드 용 아이템은 표시하지 않습니다.
            if (tableData.m_isDaily)
            {
                continue;
            }

            if (tableData.m_iType == iType)
            {
                list.Add(InventoryManager.GetInst().m_lItemInventory[i]);
            }
        }
    }

    public void SelectToggle()
    {
        // UIToggle.current is the toggle whose event is firing. Only a toggle turning on rebuilds
        // the list, so a toggle being switched off does not trigger a second rebuild.
        UIToggle toggle = UIToggle.current;

        if (toggle.value == true)
        {
            m_pCurrentToggle = toggle;
            UpdatePanel(true);
        }
    }

    public void UpgradeInventory()
    {
        // Nothing happens at max level. Otherwise the cost is the current level's m_iUpgrade: with
        // enough ruby a confirmation dialog in the InventoryUp state opens, or else a lack-of-ruby
        // notice. This method itself changes neither ruby nor level.
        if (InventoryManager.GetInst().m_iNowInventoryLevel < InventoryManager.GetInst().GetMaxLevel())
        {
            int iUpgrade = InventoryManager.GetInst().GetInventoryData(InventoryManager.GetInst().m_iNowInventoryLevel).m_iUpgrade;

            if (PlayerManager.GetInst().GetRuby() >= iUpgrade)
            {
                m_pLobbyScene.OpenOkCancelPanel(LanguageManager.GetInst().GetText("INVENTORY_UP", iUpgrade.ToString()), UI_OkCancel.State.InventoryUp, true);
            }
            else
            {
                m_pLobbyScene.OpenOkPanel(LanguageManager.GetInst().GetText("LACK_RUBY"), UI_Ok.State.Normal, false);
            }
        }
    }

    public void UpdateBundleTotal()
    {
        // Recomputed from scratch over every row on each call, so repeated calls give the same
        // result.
        m_iBundleTotalValue = 0;

        int iValue = 0;

        for (int i = 0;  i < m_pItemListTable.transform.childCount; ++i)
        {
            LobbyScene_ItemListContent objItem = m_pItemListTable.transform.GetChild(i).GetComponent<LobbyScene_ItemListContent>();
            ItemManager.ItemData tableData = objItem.m_pItemOwn.tableData;

            // Every row is told whether Fuel mode is on, along with its grade, before the count
            // check, so rows with no selection are refreshed too.
            objItem.SetEventObject(m_eType == Type.Fuel, tableData.m_iGrade);

            // Only rows with a selected count contribute, and Normal mode adds nothing, which
            // leaves a total of 0.
            if (objItem.GetCount() != 0)
            {
                if (m_eType != Type.Normal)
                {
                    if (m_eType == Type.Sell)
                    {
                        // Sell uses the gold price stored for the item's type, grade and grade
                        // level. Fuel uses the fuel value for the same key and then passes it
                        // through the grade-based bonus event calculation.
                        iValue = ItemManager.GetInst().GetItemGrade(tableData.m_iType, tableData.m_iGrade, tableData.m_iGradeLevel).m_iSellGold;
                    }
                    else if (m_eType == Type.Fuel)
                    {
                        iValue = ItemManager.GetInst().GetItemGrade(tableData.m_iType, tableData.m_iGrade, tableData.m_iGradeLevel).m_iSellFuel;
                        iValue = BonusEventManager.Instance.CalcEventApplyValue_Grade(tableData.m_iGrade, iValue);
                    }

                    // UITable의 아이템 개수 합산.
                    m_iBundleTotalValue += (iValue * objItem.GetCount());
                }
            }
        }
        
        // Example: 3 of an item worth 50 gold and 2 of one worth 120 give 150 + 240 = 390 on the
        // label.
        m_pBundleBack.transform.Find("Label").GetComponent<UILabel>().text = m_iBundleTotalValue.ToString();
    }

    void PanelStateUpdate()
    {
        // Applies m_eType to the rows already in the table without rebuilding them, which is why
        // the bundle buttons only change m_eType and call this.
        switch (m_eType)
        {
            case Type.Normal:
                // Normal shows the bundle entry button and closes each row's counter.
                m_pBundleBtn.SetActive(true);
                m_pBundleBack.SetActive(false);

                for (int i = 0; i < m_pItemListTable.transform.childCount; ++i)
                {
                    m_pItemListTable.transform.GetChild(i).GetComponent<LobbyScene_ItemListContent>().CountClose();
                }

                // Normal still runs UpdateBundleTotal, so rows get their event-object refresh and
                // the label drops to 0.
                UpdateBundleTotal();
                break;
            case Type.Sell:
                // Sell and Fuel swap the entry button for the bundle bar, relabel its OK button
                // and icon, and open each row's sell or fuel counter.
                m_pBundleBtn.SetActive(false);
                m_pBundleBack.SetActive(true);
                m_pBundleBack.transform.Find("OkBtn/Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SELL");
                m_pBundleBack.transform.Find("Sprite").GetComponent<UISprite>().spriteName = "lobby_icon_gold";

                for (int i = 0; i < m_pItemListTable.transform.childCount; ++i)
                {
                    m_pItemListTable.transform.GetChild(i).GetComponent<LobbyScene_ItemListContent>().SellCountOpen();
                }

                UpdateBundleTotal();
                break;
            case Type.Fuel:
                m_pBundleBtn.SetActive(false);
                m_pBundleBack.SetActive(true);
                m_pBundleBack.transform.Find("OkBtn/Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("CHARGE");
                m_pBundleBack.transform.Find("Sprite").GetComponent<UISprite>().spriteName = "lobby_icon_fuel";

                for (int i = 0; i < m_pItemListTable.transform.childCount; ++i)
                {
                    m_pItemListTable.transform.GetChild(i).GetComponent<LobbyScene_ItemListContent>().FuelCountOpen();
                }

                UpdateBundleTotal();
                break;
            case Type.Workshop:
                // Workshop hides both bundle controls and shows the equipped-item button only
                // until a material is selected; no total is computed in this mode.
                m_pBundleBtn.SetActive(false);
                m_pBundleBack.SetActive(false);
                m_pShowEquipedItem.SetActive(!m_pLobbyScene.m_pWorkshopPanel.GetComponent<LobbyScene_WorkshopPanel>().isMaterialSelected());

                for (int i = 0; i < m_pItemListTable.transform.childCount; ++i)
                {
                    m_pItemListTable.transform.GetChild(i).GetComponent<LobbyScene_ItemListContent>().CountClose();
                }
                break;
        }
    }

    public void ShowEquipedItemBtn()
    {
        // Uses CloseOnlyPanel rather than ClosePanel, so the source panel in m_ePanelState is not
        // reopened before the citizen list opens in Workshop state.
        CloseOnlyPanel();
        m_pLobbyScene.OpenCitizenListPanel(LobbyScene_CitizenListPanel.PanelState.Workshop, true);
    }

    public void BundleSellBtn()
    {
        m_eType = Type.Sell;
        PanelStateUpdate();
    }

    public void BundleFuelBtn()
    {
        // Fuel recycling is gated on the map named by the INVASION_UNLOCK_MAP_ID constant, and
        // int.Parse throws if that value is not an integer. While the map is locked, a warning
        // naming it (text key MAP_ plus the id) is shown and the mode stays unchanged.
        int _iUnLockMapId = int.Parse(GlobalManager.GetInst().GetConstValue("INVASION_UNLOCK_MAP_ID"));

        if ( MapManager.GetInst().GetMapData( _iUnLockMapId ).m_isLock == false )
        {
            m_eType = Type.Fuel;
            PanelStateUpdate();
        }
        else
        {
            //연료 재활용이 불가능합니다. 이전 Map해금후 이용가능합니다.
            m_pLobbyScene.OpenOkPanel(LanguageManager.GetInst().GetText("FUEL_UNLOCK_WARNING",
                LanguageManager.GetInst().GetText("MAP_" + _iUnLockMapId)), UI_Ok.State.Normal, false);
        }
    }

    public void BundleOkBtn()
    {
        // A new dictionary on every press, so counts from an earlier attempt never carry over.
        m_dBundleList = new Dictionary<long, int>();

        // 선택된 아이템의 데이터.
        for (int i = 0; i < m_pItemListTable.transform.childCount; ++i)
        {
            LobbyScene_ItemListContent pItemListContent = m_pItemListTable.transform.GetChild(i).GetComponent<LobbyScene_ItemListContent>();

            if (pItemListContent.GetCount() != 0)
            {
                // Keyed by item serial; Dictionary.Add throws if two rows share a serial.
                m_dBundleList.Add(pItemListContent.m_pItemOwn.m_iSrl, pItemListContent.GetCount());
            }
        }

        // With nothing selected, the press does nothing.
        if (m_dBundleList.Count != 0)
        {
            // 희귀 이상 등급 아이템이 들어있는가?
            bool isRare = false;

            foreach (KeyValuePair<long, int> pKeyValue in m_dBundleList)
            {
                // One item graded above eNormal is enough to ask for confirmation instead of
                // sending at once.
                if (ItemManager.GetInst().GetItemData(pKeyValue.Key).m_iGrade > (int)ItemManager.eGradeType.eNormal)
                {
                    isRare = true;
                    break;
                }
            }

            // Sell and Fuel differ only in warning text, dialog state and request; bundles without
            // a rare item are sent immediately.
            if (m_eType == Type.Sell)
            {
                if (isRare)
                {
                    m_pLobbyScene.OpenOkCancelPanel(LanguageManager.GetInst().GetText("RARE_ITEM_SELL_WARNING"),
                        UI_OkCancel.State.RareSell, true);
                }
                else
                {
                    m_pLobbyScene.m_pLobbyWebRequest.SellItems(m_dBundleList);
                }
            }
            else if (m_eType == Type.Fuel)
            {
                if (isRare)
                {
                    m_pLobbyScene.OpenOkCancelPanel(LanguageManager.GetInst().GetText("RARE_ITEM_FUEL_WARNING"),
                        UI_OkCancel.State.RareFuel, true);
                }
                else
                {
                    m_pLobbyScene.m_pLobbyWebRequest.FuelItmes(m_dBundleList);
                }
            }
        }
    }

    public void BundleOk()
    {
        // Sends the list left by the last BundleOkBtn without the rarity check, and depends on
        // m_eType still being Sell or Fuel; in any other mode it does nothing.
        if (m_eType == Type.Sell)
        {
            m_pLobbyScene.m_pLobbyWebRequest.SellItems(m_dBundleList);
        }
        else if (m_eType == Type.Fuel)
        {
            m_pLobbyScene.m_pLobbyWebRequest.FuelItmes(m_dBundleList);
        }
    }

    public void AllSelectBtn()
    {
        for (int i = 0; i < m_pItemListTable.transform.childCount; ++i)
        {
            LobbyScene_ItemListContent objItem = m_pItemListTable.transform.GetChild(i).GetComponent<LobbyScene_ItemListContent>();
            ItemManager.Item pItemOwn = objItem.m_pItemOwn;
            
            // 전체 선택 눌렀을 때, 일괄 선택 제외 타입은 선택 안되게
            if(pItemOwn.tableData.m_iType == (int)ItemManager.ePartType.KeyCard)
                continue;
            
            // 전체 선택 눌렀을 때, 잠금 아이템이 체크되지 않도록 한다.
            bool    bLock = ItemManager.GetInst().IsLockItem(pItemOwn.m_iSrl);
            if (bLock == true )
                continue;


            // Selects the whole owned stack of each remaining row. Key cards and locked items are
            // skipped and keep whatever count they already had.
            objItem.SetCount(objItem.m_pItemOwn.m_iCount);

            objItem.BundleItemCountUpdate();
            objItem.CountColorUpdate();
            // The total is recomputed inside the loop once per selected row; the final label
            // matches what a single call after the loop would give.
            UpdateBundleTotal();
        }
    }

    public void BundleCancelBtn()
    {
        // Back to Normal: PanelStateUpdate closes every row's counter and the total label returns
        // to 0.
        m_eType = Type.Normal;
        PanelStateUpdate();
    }

    public void CloseOnlyPanel()
    {
        // Only hides this panel and the shared black background; ClosePanel does the same and then
        // reopens the source panel.
        m_pLobbyScene.m_pBlackBG.SetActive(false);
        gameObject.SetActive(false);
    }

    public void ClosePanel()
    {
        m_pLobbyScene.m_pBlackBG.SetActive(false);
        gameObject.SetActive(false);
        
        // Each branch reopens the panel named by m_ePanelState and, where that panel has a
        // GetPanelState, passes the state it reports back into the open call.
        if (m_ePanelState == PanelState.OccupationCitizenList)
        {
            m_pLobbyScene.OpenOccuatpionCitizenListPanel(m_pLobbyScene.m_pOccupationCitizenListPanel.GetComponent<LobbyScene_OccuaptionCitizenPanel>().GetPanelState());
        }
        else if (m_ePanelState == PanelState.OccupationList)
        {
            m_pLobbyScene.OpenOccupationPanel();
        }
        else if (m_ePanelState == PanelState.ExploreRetrun)
        {
            m_pLobbyScene.OpenExploreFindListPanel(true, LobbyScene_ExploreReturnPanel.Type.Normal, m_pLobbyScene.m_pExploreReturnPanel.GetComponent<LobbyScene_ExploreReturnPanel>().GetPanelState());
        }
        else if (m_ePanelState == PanelState.EquipItem)
        {
            m_pLobbyScene.OpenEquipItemListPanel(m_pLobbyScene.m_pEquipItemListPanel.GetComponent<LobbyScene_EquipItemPanel>().GetPanelState());
        }
        else if (m_ePanelState == PanelState.ProductItem)
        {
            m_pLobbyScene.OpenRoomPanel(m_pLobbyScene.m_pRoomPanel.GetComponent<LobbyScene_RoomPanel>().GetPanelState());
        }
        else if (m_ePanelState == PanelState.AutoExpore)
        {
            m_pLobbyScene.OpenCitizenInfoPanel(LobbyScene_CitizenInfoPanel.PanelState.AutoExpore);
        }
        else if (m_ePanelState == PanelState.Workshop)
        {
            m_pLobbyScene.m_pWorkshopPanel.GetComponent<LobbyScene_WorkshopPanel>().OpenPanel(false);
        }
        else if(m_ePanelState == PanelState.Recipe)
        {
            m_pLobbyScene.OpenItemRecipeList(true);
        }
    }

    void UpdateSortRank()
    {
        if (isUpSort == true)
        {
            // The up direction shows the up sprite and label; per ListSort, up means highest
            // first.
            transform.Find("SortRankBtn").GetComponent<UIButton>().normalSprite = "invasion_button_up";
            transform.Find("SortRankBtn/Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("INVASION_CITIZEN_SORT_RANK_UP");
        }
        else
        {
            transform.Find("SortRankBtn").GetComponent<UIButton>().normalSprite = "invasion_button_down";
            transform.Find("SortRankBtn/Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("INVASION_CITIZEN_SORT_RANK_DOWN");
        }
    }

    public void OnClick_SortRankButton()
    {
        // Flips the direction, saves it as 1 or 0 under the key OpenPanel reads, and rebuilds the
        // list from the top.
        isUpSort = !isUpSort;

        PlayerPrefs.SetInt("InventorySortUp", (isUpSort ? 1 : 0));
        UpdateSortRank();
        UpdatePanel(true);
    }
    
    public void OnClick_SortTypeButton()
    {
        // Only shows or hides the dropdown; the sort key itself changes only in SetSortType.
        m_pSortTypeList.SetActive(!m_pSortTypeList.activeSelf);
    }
    
    public void SetSortType(SortType sortType)
    {
        // Saves the enum as an int under the key OpenPanel reads, relabels the button and rebuilds
        // the list from the top.
        m_eSortType = sortType;

        PlayerPrefs.SetInt("InventorySortType", (int)m_eSortType);
        UpdateSortType();
        UpdatePanel(true);
    }

    public void UpdateSortType()
    {
        // Name, Level and Grade use localized text; RP and DPS are shown as literal strings.
        string strSortText = string.Empty;

        switch (m_eSortType)
        {
            case SortType.Name:
                strSortText = LanguageManager.GetInst().GetText("NAME");
                break;

            case SortType.Level:
                strSortText = LanguageManager.GetInst().GetText("LEVEL");
                break;

            case SortType.Grade:
                strSortText = LanguageManager.GetInst().GetText("ITEM_RARENESS");
                break;
                
            case SortType.RP:
                strSortText = "RP";
                break;
                
            case SortType.DPS:
                strSortText = "DPS";
                break;
        }

        transform.Find("SortListBtn/Label").GetComponent<UILabel>().text = strSortText;
    }
    
    void ListSort(ref List<ItemManager.Item> list)
    {
        // sort is -1 for highest first and 1 for lowest first; only the Name branch reads it.
        int sort = 1;

        if (isUpSort == true)
            sort = -1;

        switch (m_eSortType)
        {
            case SortType.Name:
                // Name sorts in place with List.Sort, which is unstable, so equal names may change
                // order between refreshes. string.CompareTo uses the current culture, and the up
                // direction gives reverse name order.
                list.Sort((itemA, itemB) =>
                {
                    string nameA = ItemManager.GetInst().GetItemName(itemA.tableData.m_iId);
                    string nameB = ItemManager.GetInst().GetItemName(itemB.tableData.m_iId);

                    if (sort == 1)
                        return nameA.CompareTo(nameB);
                    else
                        return nameB.CompareTo(nameA);
                });
                    break;

            case SortType.Level:
                // The other keys build a new list with LINQ and assign it through ref. OrderBy is
                // stable, so full ties keep inventory order. Level ties break on part type.
                if (isUpSort == true)
                {
                    IOrderedEnumerable<ItemManager.Item> orderList = list.OrderByDescending(i => i.GetLevel()).ThenByDescending(i => i.tableData.m_iType);
                    list = orderList.ToList();
                }
                else
                {
                    IOrderedEnumerable<ItemManager.Item> orderList = list.OrderBy(i => i.GetLevel()).ThenBy(i => i.tableData.m_iType);
                    list = orderList.ToList();
                }
                break;

            case SortType.Grade:
                if (isUpSort == true)
                {
                    // Grade ties break on part type, then on grade level. For example, with up
                    // sorting, two grade-3 items of the same type show grade level 2 before grade
                    // level 1.
                    var orderList = list.OrderByDescending(i => i.tableData.m_iGrade).ThenByDescending(i => i.tableData.m_iType).ThenByDescending(i => i.tableData.m_iGradeLevel);
                    list = orderList.ToList();
                }
                else
                {
                    var orderList = list.OrderBy(i => i.tableData.m_iGrade).ThenBy(i => i.tableData.m_iType).ThenBy(i => i.tableData.m_iGradeLevel);
                    list = orderList.ToList();
                }
                break;
                
            case SortType.RP:
                if (isUpSort == true)
                {
                    // RP ties, like DPS ties below, break on part type and then on grade.
                    var orderList = list.OrderByDescending(i => i.GetRP()).ThenByDescending(i => i.tableData.m_iType).ThenByDescending(i => i.tableData.m_iGrade);
                    list = orderList.ToList();
                }
                else
                {
                    var orderList = list.OrderBy(i => i.GetRP()).ThenBy(i => i.tableData.m_iType).ThenBy(i => i.tableData.m_iGrade);
                    list = orderList.ToList();
                }
                    break;
                    
            case SortType.DPS:
                if (isUpSort == true)
                {
                    var orderList = list.OrderByDescending(i => i.GetDPS()).ThenByDescending(i => i.tableData.m_iType).ThenByDescending(i => i.tableData.m_iGrade);
                    list = orderList.ToList();
                }
                else
                {
                    var orderList = list.OrderBy(i => i.GetDPS()).ThenBy(i => i.tableData.m_iType).ThenBy(i => i.tableData.m_iGrade);
                    list = orderList.ToList();
                }
                    break;
        }
    }
}
