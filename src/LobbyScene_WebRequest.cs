/*
 * Sends the lobby's game actions to the web server and applies the results to the lobby scene.
 * Each request method packs its arguments, and often the lobby's current selection, into a
 * string-keyed dictionary. It then passes that dictionary to WebServer.Instance.StartWebRequest
 * with an endpoint path, true, and RequestData.Type.Play. Paired ...Complete or ...Success and
 * ...Fail methods refresh goods, alarms, panels and the character units held by m_pLobbyScene.
 * Handlers that take a request dictionary read back the same keys their request method wrote. Many
 * handlers find their character by m_pSelectCharacter rather than by the request, so the selected
 * character, room and slot must not change between sending a request and handling its result.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ChemiJson;
using DG.Tweening;

/// <summary>
/// Holds no state of its own apart from the lobby reference. Every request reads live lobby or
/// manager state when it is sent, and every handler writes its result back through that same
/// reference.
/// </summary>
public class LobbyScene_WebRequest : MonoBehaviour 
{
    /// <summary>
    /// Lobby controller that handlers read and change: selected character, room and slot, the
    /// character unit list, panels, alarms and the goods display. It must be assigned before any
    /// request or handler runs, or the first access throws.
    /// </summary>
    public LobbyScene_Controller m_pLobbyScene;
    
    #region 아이템 장착
    ///-----------------------------------------------------------------------------------
    public void EquipItem(int characterSrl, int itemType, long itemId, bool isUnEquip)
    {
        // Only unequipping is reported as a ruby spend under the "ClearItem" tag; equipping sends
        // the request without an analytics event.
        if(isUnEquip == true)
        {
            AnalyticsManager.GetInst().RetentionRubySpend("ClearItem");
        }

        // Payload keys are "srl", "itemType", "itemId" and "isUnequip"; note the lowercase "u" in
        // the last key, which differs from the parameter name.
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("srl", characterSrl);
        data.Add("itemType", itemType);
        data.Add("itemId", itemId);
        data.Add("isUnequip", isUnEquip);

        // Each request in this class passes true and RequestData.Type.Play, so only the path and
        // payload differ between actions.
        WebServer.Instance.StartWebRequest("character/equipItem", data, true, WebServer.RequestData.Type.Play);
    }

    public void EquipItemComplete()
    {
        // Linear search for the unit of the selected character. Without a match, no costume is
        // refreshed, but the sound, goods update and panel close below still happen.
        for (int i = 0; i < m_pLobbyScene.m_lCharacterUnitList.Count; i++)
        {
            if (m_pLobbyScene.m_lCharacterUnitList[i].m_pCharacterOwn.m_iId == m_pLobbyScene.m_pSelectCharacter.m_iId)
            {
                CharacterManager.CharacterOwn _own = m_pLobbyScene.m_lCharacterUnitList[i].m_pCharacterOwn;

                // Redraws the unit's skeleton from the character data and its current m_lEquipItem
                // list, so the list must already hold the new equipment when this runs.
                CharacterManager.GetInst().SetEquipItemCostume(m_pLobbyScene.m_lCharacterUnitList[i].m_pSkeletonAnim, _own.m_pData, _own.m_lEquipItem);
                break;
            }
        }
        
        SoundManager.Instance.PlayShot("uw_snd_change");

        // Refreshes the currency display before closing the list panel, because equipping or
        // clearing an item can change goods.
        m_pLobbyScene.SetGoodsUI();

        m_pLobbyScene.CloseEquipItemListPanel();
    }

    public void EquipItemFail(int failType)
    {
        // The localization key is built from the server's code, so failType 3 looks up
        // "EQUIP_ITEM_ERROR_3". Each failure code needs its own text entry.
        string _text = LanguageManager.GetInst().GetText("EQUIP_ITEM_ERROR_" + failType);

        m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
    }
    ///-----------------------------------------------------------------------------------
    #endregion

    #region 아이템 분해
    ///-----------------------------------------------------------------------------------
    public void DecomposeItem(long itemId)
    {
        // Decompose sends only the item id under "id"; the server decides what the item yields.
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("id", itemId);

        WebServer.Instance.StartWebRequest("item/decompose", data, true, WebServer.RequestData.Type.Play);
    }

    /// <summary>
    /// Unlike equip, this handler does not refresh goods itself; the decompose list opened below
    /// takes over the display.
    /// </summary>
    public void DecomposeItemComplete()
    {
        SoundManager.Instance.PlayShot("etc-sound0032");

        // Shows what the decompose gave; its close refreshes the inventory behind it.
        m_pLobbyScene.OpenDecomposeItemList(true, true);
    }

    public void DecomposeItemFail(int failType)
    {
        // Key pattern is "DECOMPOSE_ITEM_ERROR_" plus the code, for example
        // "DECOMPOSE_ITEM_ERROR_2".
        string _text = LanguageManager.GetInst().GetText("DECOMPOSE_ITEM_ERROR_" + failType);

        m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
    }
    ///-----------------------------------------------------------------------------------
    #endregion

    #region 아이템 판매
    ///-----------------------------------------------------------------------------------
    public void FuelItmes(Dictionary<long,int> dItems, int characterSrl = 0)
    {
        // Converts the item-to-count map into a list of two-element lists. For example {1001: 2,
        // 1002: 1} is sent as [[1001, 2], [1002, 1]]. The order follows the dictionary's
        // enumeration, and an empty map sends an empty "items" list.
        Dictionary<string, object> data = new Dictionary<string, object>();

        List<object> sendItemList = new List<object>();
        foreach (KeyValuePair<long, int> item in dItems)
        {
            List<object> singleItemList = new List<object>();
            singleItemList.Add(item.Key);
            singleItemList.Add(item.Value);

            sendItemList.Add(singleItemList);
        }

        data.Add("items", sendItemList);

        // A characterSrl of 0 means "no character", so the key is omitted rather than sent as
        // zero. Any nonzero value, negative included, is sent.
        if(characterSrl != 0)
        {
            data.Add("characterSrl", characterSrl);
        }

        WebServer.Instance.StartWebRequest("lobby/createFuels", data, true, WebServer.RequestData.Type.Play);
    }

    public void FuelItemsComplete()
    {
        // 인벤토리 활성화상태 체크 밑에 열기
        if(m_pLobbyScene.m_pItemListPanel.activeSelf == true)
        {
            // Rebuilds the inventory in place with the panel's current state so the fueled items
            // disappear from the list. This is checked first, so the inventory wins when both
            // panels are active.
            m_pLobbyScene.OpenItemListPanel(false, LobbyScene_InventoryPanel.Type.Normal, m_pLobbyScene.m_pItemListPanel.GetComponent<LobbyScene_InventoryPanel>().m_ePanelState);    
        }
        else if(m_pLobbyScene.m_pExploreReturnPanel.activeSelf == true)
        {
            // Otherwise refreshes the explore-return list, keeping its current panel state. If
            // neither panel is active, nothing is redrawn.
            m_pLobbyScene.OpenExploreFindListPanel(false, LobbyScene_ExploreReturnPanel.Type.Normal, m_pLobbyScene.m_pExploreReturnPanel.GetComponent<LobbyScene_ExploreReturnPanel>().GetPanelState());              
        }
    }

    public void FuelItemsFail(int failType)
    {
        // Failure text is the raw endpoint path and code, for example "lobby/createFuels\n4", not
        // a localized message.
        string _text = "lobby/createFuels\n" + failType;

        m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
    }

    /// <summary>
    /// Same [itemId, count] encoding and optional characterSrl rule as FuelItmes. Results go to
    /// "item/sells", whose success is handled by the character or inventory variant below.
    /// </summary>
    public void SellItems(Dictionary<long,int> dItems, int characterSrl = 0)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        
        List<object> sendItemList = new List<object>();
        foreach (KeyValuePair<long, int> item in dItems)
        {
            List<object> singleItemList = new List<object>();
            singleItemList.Add(item.Key);
            singleItemList.Add(item.Value);

            sendItemList.Add(singleItemList);
        }

        data.Add("items", sendItemList);
        if (characterSrl != 0)
        {
            data.Add("characterSrl", characterSrl);
        }

        WebServer.Instance.StartWebRequest("item/sells", data, true, WebServer.RequestData.Type.Play);
    }

    /// <summary>
    /// Each material is sent as [id, 1]. An id listed twice produces two separate pairs rather than
    /// one pair with count 2: [5, 5] becomes [[5, 1], [5, 1]].
    /// </summary>
    public void LevelUpItem(long iTargetItemId, List<long> pMatItemList, int iEquipedCharSrl = 0)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("upgradeItem", iTargetItemId);

        List<object> materialItemList = new List<object>();
        foreach (long matItemId in pMatItemList)
        {
            List<object> singleItemList = new List<object>();
            singleItemList.Add(matItemId);
            singleItemList.Add(1);

            materialItemList.Add(singleItemList);
        }

        data.Add("materialItems", materialItemList);
        // An equipped target adds the wearer's serial; 0 leaves "characterSrl" out, as in the sell
        // requests.
        if (iEquipedCharSrl != 0)
        {
            data.Add("characterSrl", iEquipedCharSrl);
        }

        WebServer.Instance.StartWebRequest("lobby/levelupItem", data, true, WebServer.RequestData.Type.Play);
    }

    /// <summary>
    /// Grade-up sends only the target item; unlike level-up, no material list is built.
    /// </summary>
    public void GradeUpItem(long iTargetItemId, int iEquipedCharSrl = 0)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("upgradeItem", iTargetItemId);

        if (iEquipedCharSrl != 0)
        {
            data.Add("characterSrl", iEquipedCharSrl);
        }

        WebServer.Instance.StartWebRequest("lobby/upgradeItem", data, true, WebServer.RequestData.Type.Play);
    }

    public void CharacterSellsItemComplete(List<object> items)
    {        
        // Totals the sale gold as the grade's m_iSellGold times count per entry. Two entries of 50
        // gold × 3 and 20 gold × 1 give 170. This total feeds analytics and the number of flying
        // gold icons.
        int _goldGet = 0;
        for (int i = 0; i < items.Count; i++)
        {
            // Each entry must be a List<object> whose first element is a boxed long and whose
            // second is a boxed int. These unboxing casts need the exact types, which SellItems
            // writes as long keys and int values.
            List<object> _element = (List<object>)items[i];
            long itemId = (long)_element[0];
            int cnt = (int)_element[1];

            // GetItemData is called with the sold item's id, so the item's data must still be
            // retrievable at this point for its grade to be read.
            ItemManager.ItemData _itemData = ItemManager.GetInst().GetItemData(itemId);
            _goldGet += ItemManager.GetInst().GetItemGrade(_itemData.m_iType, _itemData.m_iGrade, _itemData.m_iGradeLevel).m_iSellGold * cnt;
        }
        AnalyticsManager.GetInst().RetentionGoldGet("ExploreReturnSell", _goldGet);
        
        // -------------------------------------------------
        // Effect
        m_pLobbyScene.GettingGoldEffect(
            m_pLobbyScene.m_pExploreReturnPanel.transform.Find("BundlesBack/Sprite").position,0f,360f,50f,80f,RoomManager.GetInst().GetGoldIconCnt(_goldGet));
        // -------------------------------------------------

		m_pLobbyScene.OpenExploreFindListPanel(false, LobbyScene_ExploreReturnPanel.Type.Normal, m_pLobbyScene.m_pExploreReturnPanel.GetComponent<LobbyScene_ExploreReturnPanel>().GetPanelState());

        // Shows the gold-cap warning once per device. When gold reaches the LIMITED_GOLD constant
        // and the GOLD_LIMITED pref is still 0, the pref is set to 1 so later sales skip the
        // popup. int.Parse throws if the constant is not an integer.
        if (PlayerManager.GetInst().GetGold() >= int.Parse(GlobalManager.GetInst().GetConstValue ("LIMITED_GOLD")) && PlayerPrefs.GetInt ("GOLD_LIMITED", 0) == 0) 
        {
            // The flag is written before the popup opens, so even if the player dismisses it, it
            // will not appear again until the pref is reset.
            PlayerPrefs.SetInt("GOLD_LIMITED", 1);

            m_pLobbyScene.m_pFeedBackPanel.OpenImgOkPanel (LanguageManager.GetInst().GetText("GOLD_LIMITED2"),
            LanguageManager.GetInst().GetText ("GOLD_LIMITED_WARNING", GlobalManager.GetInst ().GetConstValue ("LIMITED_GOLD")), "caution_7", UI_ImgOk.State.Normal);
        }
    }

    public void InventorySellsItemComplete(List<object> items)
    {
        // Same gold total and entry-type rules as CharacterSellsItemComplete. Only the analytics
        // tag, the panel the effect starts from and the list that is reopened differ.
        int _goldGet = 0;
        for (int i = 0; i < items.Count; i++)
        {
            List<object> _element = (List<object>)items[i];
            long itemId = (long)_element[0];
            int cnt = (int)_element[1];

            ItemManager.ItemData _itemData = ItemManager.GetInst().GetItemData(itemId);
            _goldGet += ItemManager.GetInst().GetItemGrade(_itemData.m_iType, _itemData.m_iGrade, _itemData.m_iGradeLevel).m_iSellGold * cnt;
        }
        // Tagged "InventorySell" so inventory sales are counted apart from explore-return sales.
        AnalyticsManager.GetInst().RetentionGoldGet("InventorySell", _goldGet);
        
        // -------------------------------------------------
        // Effect
        m_pLobbyScene.GettingGoldEffect(m_pLobbyScene.m_pItemListPanel.transform.Find("BundlesBack/Sprite").position,0f,360f,50f,80f,RoomManager.GetInst().GetGoldIconCnt(_goldGet));
        // -------------------------------------------------

		m_pLobbyScene.OpenItemListPanel(false, LobbyScene_InventoryPanel.Type.Normal, m_pLobbyScene.m_pItemListPanel.GetComponent<LobbyScene_InventoryPanel>().m_ePanelState);

        // Same once-only gold-cap warning; the shared GOLD_LIMITED pref means a warning shown
        // after any sale or production suppresses it here too.
        if (PlayerManager.GetInst().GetGold() >= int.Parse(GlobalManager.GetInst().GetConstValue ("LIMITED_GOLD")) && PlayerPrefs.GetInt ("GOLD_LIMITED", 0) == 0) 
        {
            PlayerPrefs.SetInt("GOLD_LIMITED", 1);

            m_pLobbyScene.m_pFeedBackPanel.OpenImgOkPanel (LanguageManager.GetInst().GetText("GOLD_LIMITED2"),
            LanguageManager.GetInst().GetText ("GOLD_LIMITED_WARNING", GlobalManager.GetInst ().GetConstValue ("LIMITED_GOLD")), "caution_7", UI_ImgOk.State.Normal);
        }
    }

    public void LevelUpItemComplete()
    {
        // The workshop panel shows its own result view; this handler only triggers it and then
        // refreshes goods.
        m_pLobbyScene.m_pWorkshopPanel.GetComponent<LobbyScene_WorkshopPanel>().ShowUpgradeResultUI();
        m_pLobbyScene.SetGoodsUI();
    }

    public void GradeUpItemComplete()
    {
        // Materials are cleared before the effect plays, so the effect runs over an emptied
        // material area.
        m_pLobbyScene.m_pWorkshopPanel.GetComponent<LobbyScene_WorkshopPanel>().RemoveAllMaterialsForGradeUp();
        m_pLobbyScene.m_pWorkshopPanel.GetComponent<LobbyScene_WorkshopPanel>().ShowGradeUpEffect();
        // Goods refresh last, after the workshop's own UI has changed.
        m_pLobbyScene.SetGoodsUI();
    }

    public void SellItemsFail(int failType)
    {
        // One failure text table, "SELL_ITEM_ERROR_" plus the code, is used for sell failures.
        string _text = LanguageManager.GetInst().GetText("SELL_ITEM_ERROR_" + failType);

        m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
    }
    ///-----------------------------------------------------------------------------------
    #endregion

    #region 장비 제작
    ///-----------------------------------------------------------------------------------
    public void ProductItemStart(int recipeId)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // The crafting character is read from the current selection at send time, not passed in.
        data.Add("characterSrl", m_pLobbyScene.m_pSelectCharacter.m_iId);
        data.Add("itemRecipeId", recipeId);

        // Sets which recipe the selected character's factory slot works on; the actual craft is a
        // separate "procFactoryCreateItem" request below.
        WebServer.Instance.StartWebRequest ("shelterFloor/procFactorySetItemRecipe", data, true, WebServer.RequestData.Type.Play);
    }

    public void ProductItemStartComplete()
    {
        // Goods refresh before the recipe list closes, since choosing a recipe can cost currency.
        m_pLobbyScene.SetGoodsUI();
        m_pLobbyScene.CloseItemRecipeListPanel();
    }

    public void ProductItemStartFail(int failType)
    {
        // Key pattern "SELECT_PRODUCT_ITEM_ERROR_" plus code.
        string _text = LanguageManager.GetInst().GetText("SELECT_PRODUCT_ITEM_ERROR_" + failType);

        m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
    }

    public void ProductItem(bool isAccel, int recipeId)
    {
        // Only an accelerated craft is reported as a ruby spend ("RecipeComplete"); a normal craft
        // is not.
        if(isAccel == true)
        {
            AnalyticsManager.GetInst().RetentionRubySpend("RecipeComplete");
        }

        // Keys are "characterSrl", "isAccel" and "itemRecipeId"; the character again comes from
        // the live selection.
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("characterSrl", m_pLobbyScene.m_pSelectCharacter.m_iId);
        data.Add("isAccel", isAccel);
        data.Add("itemRecipeId", recipeId);

        WebServer.Instance.StartWebRequest ("shelterFloor/procFactoryCreateItem", data, true, WebServer.RequestData.Type.Play);
    }

    public void ProductItemComplete(int recipeId)
    {
        // The recipe id is reported as a string for analytics before any UI work.
        AnalyticsManager.GetInst().RetentionItemProductComplete(recipeId.ToString());

        // Reports full progress (100) on the crafting achievement after every successful craft,
        // with no callback.
        SocialManager.GetInst().ReportProgress("Achievement_7", 100f, null); // 장비 제작
        m_pLobbyScene.SetGoodsUI();
        // The room panel closes before the result panel opens, so the result is shown alone.
        m_pLobbyScene.CloseRoomPanel();

        // Result panel gets the produced item id looked up from the recipe, not the recipe id
        // itself.
        int _productItemId = ItemManager.GetInst().GetItemRecipeData(recipeId).m_iProductItemId;
        m_pLobbyScene.OpenProductItemResultPanel(_productItemId);
    }

    public void ProductItemFail(int failType)
    {
        // Key pattern "PRODUCT_ITEM_ERROR_" plus code.
        string _text = LanguageManager.GetInst().GetText("PRODUCT_ITEM_ERROR_" + failType);

        m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
    }
    ///-----------------------------------------------------------------------------------
    #endregion

    #region 골드 생산
    ///-----------------------------------------------------------------------------------
    public void CreateGold()
    {
        // Sends an empty payload; the server works out production from its own state.
        Dictionary<string, object> data = new Dictionary<string, object>();
        
        WebServer.Instance.StartWebRequest("shelterFloor/procProduction", data, true, WebServer.RequestData.Type.Play);
    }

    public void CreateGoldComplete()
    {
        // The amount is read from RoomManager after the response, so it must reflect what was just
        // collected. The same number feeds analytics and the mission counter.
        var count = RoomManager.GetInst().GetTotalProductionAmount();

        // 골드 증가 analytics
        AnalyticsManager.GetInst().RetentionGoldGet("GoldProduction", count);

        // 리텐션 미션 체크
        MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.ProductionGold, 0, count, 0);

        // 생산 슬롯 상태 체크 및 알람 업데이트
        m_pLobbyScene.ShelterCreateGoldRoomCheck();

        // 로비 알람 갱신
        m_pLobbyScene.m_pLobbyAlarm.CompleteCreateCheck();

        // 생산방 타이머 갱신
        m_pLobbyScene.CreateTimeCheck();

        // 골드 한도 도달 체크
        if (PlayerManager.GetInst().GetGold() >= int.Parse(GlobalManager.GetInst().GetConstValue("LIMITED_GOLD")) && PlayerPrefs.GetInt("GOLD_LIMITED", 0) == 0)
        {
            // Same once-only gold-cap popup pattern as the sell handlers, sharing the GOLD_LIMITED
            // pref.
            PlayerPrefs.SetInt("GOLD_LIMITED", 1);

            m_pLobbyScene.m_pFeedBackPanel.OpenImgOkPanel(LanguageManager.GetInst().GetText("GOLD_LIMITED2"),
                LanguageManager.GetInst().GetText("GOLD_LIMITED_WARNING", GlobalManager.GetInst().GetConstValue("LIMITED_GOLD")), "caution_7", UI_ImgOk.State.Normal);
        }
    }

    public void CreateGoldFail(int failType)
    {
        // Key pattern "CREATE_GOLD_ERROR_" plus code.
        string _text = LanguageManager.GetInst().GetText("CREATE_GOLD_ERROR_" + failType);

        m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
    }
    ///-----------------------------------------------------------------------------------
    #endregion

    #region 치료
    /// <summary>
    /// 치료
    /// </summary>
    /// <param name="isAccel">Whether to accel.</param>
    /// <param name="isDirect">Whether to direct.</param>
    public void CureMutation(bool isAccel, bool isDirect)
    {
        // Only the accelerated cure counts as a ruby spend under "MutationCure".
        if(isAccel == true)
        {
            AnalyticsManager.GetInst().RetentionRubySpend("MutationCure");
        }

        // Payload carries the selected character plus the accel and direct flags; the complete
        // handler receives isDirect again to choose its UI path.
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("characterSrl", m_pLobbyScene.m_pSelectCharacter.m_iId);
        data.Add("isAccel", isAccel);
        data.Add("isDirect", isDirect);

        WebServer.Instance.StartWebRequest ("shelterFloor/procCure", data, true, WebServer.RequestData.Type.Play);
    }

    /// <summary>
    /// With isDirect false, the cure is shown on the list row; with true, only goods and the alarm
    /// refresh. Both paths end by updating the selected character's unit.
    /// </summary>
    public void CureMutationComplete(bool isDirect)
    {
        if(isDirect == false)
        {
            // 룸패널이 먼저켜져서 인덱스 에러가남
            var reuseGrid = m_pLobbyScene.m_pRoomPanel.GetComponent<LobbyScene_RoomPanel>().m_pMutationReuseGrid;

            // Walks only the grid's live child rows, which are reused cells, so a character
            // scrolled out of view has no row.
            for (var i = 0; i < reuseGrid.transform.childCount; i++)
            {
                var content = reuseGrid.transform.GetChild(i).GetComponent<LobbyScene_MutationListContent>();
                // Skips empty cells, cells without a character, and rows for other characters.
                if (content.GetCellData() == null || content.GetCellData().m_pCharacterOwn == null || content.GetCellData().m_pCharacterOwn.m_iId != m_pLobbyScene.m_pSelectCharacter.m_iId)
                {
                    continue;
                }

                // Spawns the cure effect under the matching row at the local position of its
                // CitizenImg child, so it sits over the portrait and moves with the row.
                GameObject cureEffect = Instantiate(ResourcesManager.GetInst().GetEffectResources("CureEffect")) as GameObject;
                cureEffect.transform.parent = reuseGrid.transform.GetChild(i);
                cureEffect.transform.localPosition = reuseGrid.transform.GetChild(i).Find("CitizenImg").localPosition;

                
                // Goods and the cure alarm refresh only inside this loop. If no visible row
                // matches the selected character, neither is refreshed on this path.
                m_pLobbyScene.SetGoodsUI();

                // mutation Alarm Update
                m_pLobbyScene.m_pLobbyAlarm.CompleteCureCheck();

                // reuse list update
                content.UpdateData(content.GetCellData());
                // The row redraws from its own cell data, then the loop stops after the first
                // match.
                break;
            }
        }
        else
        {
            // The direct path has no list row to decorate, so it only refreshes goods and the cure
            // alarm.
            m_pLobbyScene.SetGoodsUI();
            m_pLobbyScene.m_pLobbyAlarm.CompleteCureCheck();
        }

        // Updates the lobby unit of the selected character so its in-scene state matches the cure;
        // without a match, nothing changes.
        for(int i = 0; i < m_pLobbyScene.m_lCharacterUnitList.Count; i++)
        {
            if(m_pLobbyScene.m_lCharacterUnitList[i].m_pCharacterOwn.m_iId == m_pLobbyScene.m_pSelectCharacter.m_iId)
            {
                m_pLobbyScene.m_lCharacterUnitList[i].UpdateState();

                break;
            }
        }
    }

    public void CureMutationFail(int failType)
    {
        string _text = LanguageManager.GetInst().GetText("MUTATION_CURE_ERROR_" + failType);

        m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
    }
    ///-----------------------------------------------------------------------------------
    #endregion

    #region 돌연변이 교체
    //-----------------------------------------------------------------
    public void ChangeMutation(bool isDirect)
    {
        // Sends only the selected character and the direct flag; the server decides the
        // replacement.
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("characterSrl", m_pLobbyScene.m_pSelectCharacter.m_iId);
        data.Add("isDirect", isDirect);

        WebServer.Instance.StartWebRequest ("shelterFloor/procCureOkAndExit", data, true, WebServer.RequestData.Type.Play);
    }

    /// <summary>
    /// Removes the old unit from the scene, refreshes three alarms, then opens the info panel in
    /// ChangeCitizen state.
    /// </summary>
    public void ChangeMutationComplete(bool isDirect)
    {
        SoundManager.Instance.PlayShot("uw_snd_rebirth");

        for (int i = 0; i < m_pLobbyScene.m_lCharacterUnitList.Count; i++)
        {
            if (m_pLobbyScene.m_lCharacterUnitList[i].m_pCharacterOwn.m_iId == m_pLobbyScene.m_pSelectCharacter.m_iId)
            {
                // DestroyImmediate removes the object within this call instead of at the end of
                // the frame, and the list entry is removed too, so nothing later in this frame
                // finds the old unit.
                DestroyImmediate(m_pLobbyScene.m_lCharacterUnitList[i].gameObject);
                m_pLobbyScene.m_lCharacterUnitList.RemoveAt(i);

                break;
            }
        }

        // alarm
        m_pLobbyScene.m_pLobbyAlarm.CompleteCureCheck();
        // Waiting-citizen and map-unlock alarms are rechecked along with the cure alarm, since the
        // change alters the citizen roster.
        m_pLobbyScene.m_pLobbyAlarm.WaitCitizenCheck();
        m_pLobbyScene.m_pLobbyAlarm.NextMapUnlockCheck();

        // room (can be closed directly from cure panel)
        if (isDirect == false)
        {
            // Only a non-direct change came from the room panel, so only then is it closed.
            m_pLobbyScene.CloseRoomPanel();
        }

        m_pLobbyScene.OpenCitizenInfoPanel(LobbyScene_CitizenInfoPanel.PanelState.ChangeCitizen);
    }

    public void ChangeMutationFail(int failType)
    {
        // Key pattern "MUTATION_CHANGE_CITIZEN_ERROR_" plus code.
        string _text = LanguageManager.GetInst().GetText("MUTATION_CHANGE_CITIZEN_ERROR_" + failType);

        m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
    }
    //-----------------------------------------------------------------
    #endregion

    #region 어드벤처 퇴거
    //-----------------------------------------------------------------
    public void RoomSlotExit(bool isDirect, bool isAccel)
    {
        // Keys are "isDirect" and "characterSrl"; accel adds one more key.
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("isDirect", isDirect);
        data.Add("characterSrl", m_pLobbyScene.m_pSelectCharacter.m_iId);

        if(isAccel == true)
        {
            // Accelerated exit counts as a ruby spend under "CitizenHpCure".
            AnalyticsManager.GetInst().RetentionRubySpend("CitizenHpCure");

            // The key is sent with a null value; only its presence carries meaning, and it is
            // added only when isAccel is true.
            data.Add("onAccelIfEffect", null);
        }

        WebServer.Instance.StartWebRequest("shelterFloor/exit", data, true, WebServer.RequestData.Type.Play);
    }

    public void RoomSlotExitComplete(bool isDirect)
    {
        // Looks up the room type of the selected room at completion, so m_pSelectRoom must still
        // be the room the citizen left.
        var _roomData = RoomManager.GetInst().GetRoomData(m_pLobbyScene.m_pSelectRoom.m_pFloorData.m_iShelterRoomId);

        // state set
        for (int i = 0; i < m_pLobbyScene.m_lCharacterUnitList.Count; i++)
        {
            if (m_pLobbyScene.m_lCharacterUnitList[i].m_pCharacterOwn.m_iId == m_pLobbyScene.m_pSelectCharacter.m_iId)
            {
                // A pending random event on the leaving unit is cancelled and its icon hidden
                // before the unit's state updates.
                if(m_pLobbyScene.m_lCharacterUnitList[i].m_isRandomEvent == true)
                {
                    m_pLobbyScene.m_lCharacterUnitList[i].m_isRandomEvent = false;
                    m_pLobbyScene.m_lCharacterUnitList[i].m_pRandomEventIcon.SetActive(false);
                }
                m_pLobbyScene.m_lCharacterUnitList[i].UpdateState();

                break;
            }
        }

		// Types 1, 2, Gate and 5 send the citizen walking out and reopen the room panel in the
		// matching state. Type 3 deletes a mutation slot instead. Any other type gets only the
		// common refresh at the end.
		if (_roomData.m_iType == 1 || _roomData.m_iType == 2  || _roomData.m_iType == (int)RoomManager.RoomType.Gate || _roomData.m_iType == 5)
		{
			m_pLobbyScene.CitizenSlotExitMove ();

			if (_roomData.m_iType == 1)
			{
				if (isDirect == false)
				{
					// Type 1 reopens the Live panel only when the exit did not come directly from
					// elsewhere; the other types reopen theirs regardless.
					m_pLobbyScene.OpenRoomPanel (LobbyScene_RoomPanel.PanelState.Live);
				}
			}
			else if(_roomData.m_iType == 2)
			{
				m_pLobbyScene.OpenRoomPanel (LobbyScene_RoomPanel.PanelState.Create);
			}
			else if(_roomData.m_iType == (int)RoomManager.RoomType.Gate)
			{
				m_pLobbyScene.OpenRoomPanel (LobbyScene_RoomPanel.PanelState.Gate);
			}
			else if(_roomData.m_iType == 5)
			{
				m_pLobbyScene.OpenRoomPanel (LobbyScene_RoomPanel.PanelState.Product);
			}
		} 
		else if (_roomData.m_iType == 3) 
		{
			// A type-3 exit removes the slot, then rechecks the cure alarm because the slot count
			// has changed.
			m_pLobbyScene.MutationSlotDelete ();
			m_pLobbyScene.m_pLobbyAlarm.CompleteCureCheck ();

			// delete시 화면 쫒아가지 않고 살아있는 Room으로 출력
			m_pLobbyScene.OpenRoomPanel (LobbyScene_RoomPanel.PanelState.Cure);		
		}

        // The common refresh runs for every room type: goods, which citizens can be touched, and
        // production timers.
        m_pLobbyScene.SetGoodsUI();
        m_pLobbyScene.CitizenTouchAbleUpdate();
        m_pLobbyScene.CreateTimeCheck();

        // Redraws the room object by its floor id so the freed slot shows as empty.
        m_pLobbyScene.GetRoomById(m_pLobbyScene.m_pSelectRoom.m_pFloorData.m_iId).SetRoom();
    }

    public void RoomSlotExitFail(int failType)
    {
        string _text = LanguageManager.GetInst().GetText("SLOT_EXIT_ERROR_" + failType);

        m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
    }

    //-----------------------------------------------------------------
    #endregion

    #region 어드벤처 입거
    //-----------------------------------------------------------------
    public void RoomSlotEntry(bool isSelectSlot)
    {
        // Payload comes entirely from the lobby selection: room floor id, slot number and
        // character, plus whether a slot was picked explicitly.
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("id", m_pLobbyScene.m_pSelectRoom.m_pFloorData.m_iId);
        data.Add("slot", m_pLobbyScene.m_pSelectSlot.m_iSlot);
        data.Add("characterSrl", m_pLobbyScene.m_pSelectCharacter.m_iId);
        data.Add("isSelectSlot", isSelectSlot);

        WebServer.Instance.StartWebRequest ("shelterFloor/entry", data, true, WebServer.RequestData.Type.Play);
    }

    /// <summary>
    /// Branches on the selected room's type. Work rooms move the citizen in; type 3 spawns a new
    /// unit for a mutation. Every path then ends with the same refresh of touchability, timers and
    /// the room.
    /// </summary>
    public void RoomSlotEntryComplete(bool isSelectSlot)
    {
        SoundManager.Instance.PlayShot("slot");

        var _roomData = RoomManager.GetInst().GetRoomData(m_pLobbyScene.m_pSelectRoom.m_pFloorData.m_iShelterRoomId);

        // state set
        for (int i = 0; i < m_pLobbyScene.m_lCharacterUnitList.Count; i++)
        {
            if (m_pLobbyScene.m_lCharacterUnitList[i].m_pCharacterOwn.m_iId == m_pLobbyScene.m_pSelectCharacter.m_iId)
            {
                m_pLobbyScene.m_lCharacterUnitList[i].UpdateState();

                break;
            }
        }

		// Room types 1, 2, Gate and 5 share the walk-in move and close the citizen list.
		if (_roomData.m_iType == 1 || _roomData.m_iType == 2  || _roomData.m_iType == (int)RoomManager.RoomType.Gate || _roomData.m_iType == 5)
		{
			
			m_pLobbyScene.CitizenSlotEntryMove();
			m_pLobbyScene.CloseCitizenListPanel();

			// NOT Tutorial
			if (!TutorialManager.Instance.isEnable)
			{
				// Outside the tutorial, the guide advances from step 3 to 4 when the HpCure pref
				// is still 0. It marks HpCure done on the first room child of type 1 and drops its
				// focus.
				if (PlayerPrefs.GetInt ("HpCure", 0) == 0 && PlayerPrefs.GetInt ("GuideStep", 1) == 3) 
				{
					for (int k = 0; k < m_pLobbyScene.m_pRooms.transform.childCount; k++) 
					{
						LobbyScene_Room _room = m_pLobbyScene.m_pRooms.transform.GetChild (k).GetComponent<LobbyScene_Room> ();

						// Only the first type-1 room found acts; the loop breaks after it.
						if (RoomManager.GetInst ().GetRoomData (_room.m_pFloorData.m_iShelterRoomId).m_iType == 1) {
							PlayerPrefs.SetInt ("GuideStep", 4);
							PlayerPrefs.SetInt ("HpCure", 1);

							m_pLobbyScene.GuideFocusOff (_room.transform);

							// Mutation : 치료 알람 연출
							if (PlayerPrefs.GetInt ("MutationGet", 0) == 0 && PlayerPrefs.GetInt ("GuideStep", 1) == 4 && m_pLobbyScene.m_pLobbyAlarm.GetAlarm (5) != null) {
								m_pLobbyScene.GuideFocusOn (m_pLobbyScene.m_pLobbyAlarm.GetAlarm (5).transform, true);
							}

							break;
						}
					}
				}
			}
			else if (_roomData.m_iType == 1) 
			{
				// This else-if chain belongs to the tutorial check above, so these room panels
				// reopen only while the tutorial is enabled.
				m_pLobbyScene.OpenRoomPanel (LobbyScene_RoomPanel.PanelState.Live);
			} 
			else if(_roomData.m_iType == 2) 
			{
				m_pLobbyScene.OpenRoomPanel (LobbyScene_RoomPanel.PanelState.Create);
			}
			else if(_roomData.m_iType == (int)RoomManager.RoomType.Gate)
			{
				m_pLobbyScene.OpenRoomPanel (LobbyScene_RoomPanel.PanelState.Gate);
			}
			else if(_roomData.m_iType == 5)
			{
				m_pLobbyScene.OpenRoomPanel (LobbyScene_RoomPanel.PanelState.Product);
			}
		} 
		else if(_roomData.m_iType == 3) 
		{
			// A mutation entering a cure room gets a fresh unit. It is added to the list,
			// initialised with the selected character and set to its start state.
			GameObject newChar = Instantiate(m_pLobbyScene.m_pCharacterUnitRes) as GameObject;
			m_pLobbyScene.m_lCharacterUnitList.Add(newChar.GetComponent<LobbyScene_CharacterUnit>());
			newChar.GetComponent<LobbyScene_CharacterUnit>().Init(m_pLobbyScene.m_pSelectCharacter, m_pLobbyScene);
			newChar.GetComponent<LobbyScene_CharacterUnit>().SetStartState();

			// Guide step 4 moves to 5 once, when the MutationGet pref is still 0; the pref is set
			// so this happens a single time.
			if (!TutorialManager.Instance.isEnable && PlayerPrefs.GetInt ("MutationGet", 0) == 0 && PlayerPrefs.GetInt ("GuideStep", 1) == 4) {
				PlayerPrefs.SetInt ("GuideStep", 5);
				PlayerPrefs.SetInt ("MutationGet", 1);
				if (m_pLobbyScene.m_pLobbyAlarm.GetAlarm (5) != null) {
					m_pLobbyScene.GuideFocusOff (m_pLobbyScene.m_pLobbyAlarm.GetAlarm (5).transform);
				}
			}

			m_pLobbyScene.m_pLobbyAlarm.WaitMutationCheck();

			// wait mutationlist Open
            if(isSelectSlot == false)
            {
                // Counts waiting characters of grade 1. With none left, the mutation list closes;
                // otherwise it reopens in InComeWait state.
                int wait2xCnt = 0;
                for (int j = 0; j < PlayerManager.GetInst().m_lWaitCharacterList.Count; j++)
                {
                    if (PlayerManager.GetInst().m_lWaitCharacterList[j].m_pData.m_iGrade == 1)
                    {
                        wait2xCnt++;
                    }
                }

                if (wait2xCnt == 0)
                {
                    m_pLobbyScene.CloseMutationListPanel();
                }
                else
                {
                    m_pLobbyScene.OpenMutationListPanel(LobbyScene_MutationListPanel.PanelState.InComeWait, true);
                }
            }
            else
            {
				// When the slot was picked explicitly, the flow returns to the cure room panel
				// instead of the list.
				m_pLobbyScene.CloseMutationListPanel ();
				m_pLobbyScene.OpenRoomPanel(LobbyScene_RoomPanel.PanelState.Cure);
            }


			/////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

			// NOT Tutorial
			if (!TutorialManager.Instance.isEnable) {
                
                // __ First 2X MutationEntry -> After
                if (PlayerPrefs.GetInt("FirstMutationCure", 0) == 0)
                {
                    // The first mutation entry outside the tutorial plays a camera focus once; the
                    // pref stops later entries from repeating it.
                    PlayerPrefs.SetInt("FirstMutationCure", 1);

                    //panel Off
                    m_pLobbyScene.m_pBasicPanel.gameObject.SetActive(false);

                    // Whichever panel started the entry is closed so the camera shot is
                    // unobstructed.
                    if (isSelectSlot == false)
                    {
                        m_pLobbyScene.CloseMutationListPanel();
                    }
                    else
                    {
                        m_pLobbyScene.CloseRoomPanel();
                    }

                    // Scroll 잠금
                    m_pLobbyScene.SetRoomScrollLock(true);

                    // Camera 위치업데이트  2x Position으로 / 일정시간뒤 다시 뺨
                    Vector3 originCameraPos = Camera.main.transform.position;
                    // Camera position and size are saved so the sequence can return to them
                    // exactly.
                    float originCameraSize = Camera.main.orthographicSize;

                    // Keeps the camera's z and moves only x and y onto the new unit.
                    Vector3 targetPos = originCameraPos;
                    targetPos.x = newChar.transform.position.x;
                    targetPos.y = newChar.transform.position.y;

                    // Timeline: 0.5 s move and zoom to size 3 together, a 1.5 s hold, then 0.5 s
                    // back, for 2.5 s before the callback.
                    DG.Tweening.Sequence cameraSeq = DOTween.Sequence();
                    cameraSeq.Append(Camera.main.transform.DOMove(targetPos, 0.5f));

                    // One captured size variable feeds both zoom tweens. The second tween starts
                    // from wherever the first left it, 3, and returns to the saved size.
                    float size = originCameraSize;
                    cameraSeq.Join(DOTween.To(() =>
                    {
                        return size;
                    }, x =>
                    {
                        size = x;

                        Camera.main.orthographicSize = size;
                    }, 3f, 0.5f));

                    cameraSeq.AppendInterval(1.5f);

                    cameraSeq.Append(Camera.main.transform.DOMove(originCameraPos, 0.5f));
                    cameraSeq.Join(DOTween.To(() =>
                    {
                        return size;
                    }, x =>
                    {
                        size = x;

                        Camera.main.orthographicSize = size;
                    }, originCameraSize, 0.5f));

                    // Snaps position and size to the saved values in case the tweens ended short,
                    // then unlocks scrolling and shows the basic panel again.
                    cameraSeq.AppendCallback(() =>
                    {
                        // Camera 위치 동일하게 되돌림
                        Camera.main.transform.position = originCameraPos;
                        Camera.main.orthographicSize = originCameraSize;

                        // 카메라 Scroll 잠금 해제
                        m_pLobbyScene.SetRoomScrollLock(false);

                        //panel On
                        m_pLobbyScene.m_pBasicPanel.gameObject.SetActive(true);
                    	
						// The sequence kills itself from its own final callback, without
						// completing.
						cameraSeq.Kill(false);
					});

                    cameraSeq.Play();
                }
                else
                {
                    // Later mutation entries show a plain message with the character's name
                    // instead of the camera shot.
                    m_pLobbyScene.OpenOkPanel(
                        LanguageManager.GetInst().GetText("MUTATION_SLOT_ENTRY", m_pLobbyScene.m_pSelectCharacter.m_pData.m_strName),
                        UI_Ok.State.Normal,
                        false);
                }
			}
		}

        // Shared ending for every room type: touchability, production timers, and a redraw of the
        // entered room by floor id.
        m_pLobbyScene.CitizenTouchAbleUpdate();
        m_pLobbyScene.CreateTimeCheck();

        m_pLobbyScene.GetRoomById(m_pLobbyScene.m_pSelectRoom.m_pFloorData.m_iId).SetRoom();
    }

    public void RoomSlotEntryFail(int failType)
    {
        string _text = LanguageManager.GetInst().GetText("SLOT_ENTRY_ERROR_" + failType);

        m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
    }
    //-----------------------------------------------------------------
    #endregion

    #region 획득 시민 입거
    /// <summary>
    /// 획득 시민 입성
    /// </summary>
    /// <param name="srl">Srl.</param>
    public void CitizenConvertInside(int srl)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // Only the character serial is sent; the handler reads it back from the request as "srl".
        data.Add("srl", srl);

        WebServer.Instance.StartWebRequest("character/convertInside", data, true, WebServer.RequestData.Type.Play);
    }

    /// <summary>
    /// Builds a new lobby unit for the selected character, places it on floor 1 and gives it a
    /// random walk target. It then updates counts and alarms and removes the citizen from the
    /// waiting list panel.
    /// </summary>
    public void CitizenConvertInsideComplete(Dictionary<string,object> request)
    {
        // 유닛생성
        GameObject _unit = Instantiate(m_pLobbyScene.m_pCharacterUnitRes) as GameObject;
        // The unit is initialised from m_pSelectCharacter, not from request["srl"], so the
        // selection must still be the converted citizen.
        _unit.GetComponent<LobbyScene_CharacterUnit>().Init(m_pLobbyScene.m_pSelectCharacter, m_pLobbyScene);

        // 유닛의 이동을 위한 화면이동후 위치잡기
        _unit.GetComponent<LobbyScene_CharacterUnit>().m_iNowFloor = 1;
        _unit.GetComponent<LobbyScene_CharacterUnit>().SetUnitState(LobbyScene_CharacterUnit.CharacterMoveState.Normal);

        // unit 위치잡기
        float destXPos = -4;
        // The unit starts at local x −4 on floor 1's walk height. z is −3 plus that height, so a
        // walk y of 1.2 gives z −1.8.
        float destYPos = m_pLobbyScene.GetRoomByNowFloor(_unit.GetComponent<LobbyScene_CharacterUnit>().m_iNowFloor).GetWalkYPos();

        _unit.transform.SetParent(m_pLobbyScene.GetRoomByNowFloor(_unit.GetComponent<LobbyScene_CharacterUnit>().m_iNowFloor).transform);
        _unit.transform.localPosition = new Vector3(destXPos, destYPos, -3 + destYPos);

        // unit 다음위치 잡기
        LobbyScene_CharacterUnit.NextPos _next = new LobbyScene_CharacterUnit.NextPos();
        _next.m_eMoveState = LobbyScene_CharacterUnit.NextPos.DestinationType.FreeMove;
        // The first destination is a free move to a random floor, at a random x between −2.8 and
        // 2.8 on that floor's walk line.
        _next.m_iFloor = RoomManager.GetInst().GetRandomFloor();
        _next.m_vPos = new Vector2(UnityEngine.Random.Range(-2.8f, 2.8f),m_pLobbyScene.GetRoomByNowFloor(_next.m_iFloor).GetWalkYPos());

        _unit.GetComponent<LobbyScene_CharacterUnit>().SetNextPos(_next);

        // 위치별 출력여부 업데이트
        m_pLobbyScene.FloorUnlockStateCheck();

        // 획득시민리스트에 추가
        m_pLobbyScene.m_lCharacterUnitList.Add(_unit.GetComponent<LobbyScene_CharacterUnit>());
        
        // Lobby 시민수 업데이트
        m_pLobbyScene.SetCitizenCount();

        // Slot 터치여부 초기체크
        m_pLobbyScene.CitizenTouchAbleUpdate();

        // 대기 시민 알람 업데이트
        m_pLobbyScene.m_pLobbyAlarm.WaitCitizenCheck();
        
        // 대기 시민리스트에서 삭제
        int cnt = 0;
        // Counts waiting characters of grade 2. With none, the citizen list closes; otherwise the
        // converted row is removed and the count label redrawn.
        for (int i = 0; i < PlayerManager.GetInst().m_lWaitCharacterList.Count; i++)
        {
            if (PlayerManager.GetInst().m_lWaitCharacterList[i].m_pData.m_iGrade == 2)
            {
                cnt++;
            }
        }

        if (cnt != 0)
        {
            var reuseGrid = m_pLobbyScene.m_pCitizenListPanel.GetComponent<LobbyScene_CitizenListPanel>().m_pReuseGrid;
            for (int i = 0; i < reuseGrid.DataList.Count; i++)
            {
                // Each row's data is cast with "as"; a row of another type would give null and
                // throw on the id read.
                LobbyScene_CitizenListContent.CitizenListItemCellData _data = reuseGrid.DataList[i] as LobbyScene_CitizenListContent.CitizenListItemCellData;

                // ReuseList에서 삭제
                if (_data.m_pCharacterOwn.m_iId == int.Parse(request["srl"].ToString()))
                {
                    // 리스트에서 삭제
                    reuseGrid.RemoveItem(reuseGrid.GetCellData(_data.Index), true);

                    // Change Count UI Update
                    int change2xCnt = 0;
                    // Recounts grade-2 waiters after the removal, for the label.
                    for (int j = 0; j < PlayerManager.GetInst().m_lWaitCharacterList.Count; j++)
                    {
                        if (PlayerManager.GetInst().m_lWaitCharacterList[j].m_pData.m_iGrade == 2)
                        {
                            change2xCnt++;
                        }
                    }

                    // Label reads count/max, for example "21/20". It turns red only when the count
                    // exceeds the MAX_OUTSIDE_CHARACTER_CNT constant; equal to max stays
                    // near-white.
                    m_pLobbyScene.m_pCitizenListPanel.transform.Find("Count").GetComponent<UILabel>().text = change2xCnt + "/" + int.Parse(GlobalManager.GetInst().GetConstValue("MAX_OUTSIDE_CHARACTER_CNT"));
                    if (change2xCnt > int.Parse(GlobalManager.GetInst().GetConstValue("MAX_OUTSIDE_CHARACTER_CNT")))
                    {
                        m_pLobbyScene.m_pCitizenListPanel.transform.Find("Count").GetComponent<UILabel>().color = new Color(0.9f, 0.21f, 0.21f);
                    }
                    else
                    {
                        m_pLobbyScene.m_pCitizenListPanel.transform.Find("Count").GetComponent<UILabel>().color = new Color(0.94f, 0.94f, 0.94f);
                    }
                    break;
                }
            }
        }
        else
        {
            m_pLobbyScene.CloseCitizenListPanel();
        }

    }

    public void CitizenConvertInsideFail(int failType)
    {
        string _text = LanguageManager.GetInst().GetText("CONVERT_INSIDE_ERROR_" + failType);

        m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
    }
    #endregion

    #region 시민 추방
    /// <summary>
    /// Removes the character.
    /// </summary>
    /// <param name="srls">Srls.</param>
    public void RemoveCharacter(List<int> srls, int type)
    {
        // The serial list is stored as the same List<int> type the complete handlers cast "srls"
        // back to; "type" is sent alongside.
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("srls", srls);
        data.Add("type", type);

        WebServer.Instance.StartWebRequest("character/remove", data, true, WebServer.RequestData.Type.Play);
    }

    /// <summary>
    /// Handles removal from the inside-citizen list: walks the units out, updates counts and
    /// alarms, deletes their rows, then returns to the banish point panel.
    /// </summary>
    public void RemoveInsideCitizenListComplete(Dictionary<string, object> request)
    {
        // The direct cast needs request["srls"] to be a List<int>, as RemoveCharacter stored it.
        List<int> srls = (List<int>)request["srls"];

        // 추방 무브
        m_pLobbyScene.CitizenExitShelterMove(srls);

        // 시민수 업데이트
        m_pLobbyScene.SetCitizenCount();
                
        // 탐험대기시민 알람 체크
        m_pLobbyScene.m_pLobbyAlarm.ExploreWaitCharacterCheck();

        // 리스트 삭제
        var reuseGrid = m_pLobbyScene.m_pCitizenListPanel.GetComponent<LobbyScene_CitizenListPanel>().m_pReuseGrid;
        // For each serial, the first matching row is removed and the inner scan stops. The next
        // serial scans the shortened list again.
        for (int i = 0; i < srls.Count; i++)
        {
            for (int j = 0; j < reuseGrid.DataList.Count; j++)
            {
                LobbyScene_CitizenListContent.CitizenListItemCellData _data = reuseGrid.DataList[j] as LobbyScene_CitizenListContent.CitizenListItemCellData;

                if (_data.m_pCharacterOwn.m_iId == srls[i])
                {
                    reuseGrid.RemoveItem(reuseGrid.GetCellData(_data.Index), true);
                    break;
                }
            }
        }

        // 리스트 삭제 후 돌아가기
        m_pLobbyScene.CloseCitizenListPanel();
        // The list closes before the banish point panel opens in InsideCitizenList state.
        m_pLobbyScene.OpenBanishPointPanel(LobbyScene_BanishPointPanel.PanelState.InsideCitizenList);
    }

    /// <summary>
    /// Same walk-out and row removal as the list version. It then routes back according to how the
    /// info panel was opened.
    /// </summary>
    public void RemoveInsideCitizenInfoComplete(Dictionary<string, object> request)
    {
        List<int> srls = (List<int>)request["srls"];

        // 추방 무브
        m_pLobbyScene.CitizenExitShelterMove(srls);

        // 시민수 업데이트
        m_pLobbyScene.SetCitizenCount();
        
        // 리스트 삭제
        var reuseGrid = m_pLobbyScene.m_pCitizenListPanel.GetComponent<LobbyScene_CitizenListPanel>().m_pReuseGrid;
        // Guards against a list panel that has no data yet, since this flow can start from the
        // info panel alone.
        if (reuseGrid.DataList != null)
        {
            for (int i = 0; i < srls.Count; i++)
            {
                for (int j = 0; j < reuseGrid.DataList.Count; j++)
                {
                    LobbyScene_CitizenListContent.CitizenListItemCellData _data = reuseGrid.DataList[j] as LobbyScene_CitizenListContent.CitizenListItemCellData;

                    if (_data.m_pCharacterOwn.m_iId == srls[i])
                    {
                        reuseGrid.RemoveItem(reuseGrid.GetCellData(_data.Index), true);
                        break;
                    }
                }
            }
        }

        // 리스트 삭제 후 돌아가기
        if (m_pLobbyScene.m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>().GetPanelState() == LobbyScene_CitizenInfoPanel.PanelState.ListSelect)
        {
            // ListSelect returns to the banish panel's citizen list; DirectSelect returns to its
            // menu. Any other state leaves the info panel as it is.
            m_pLobbyScene.m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>().OnlyClosePanel();
            m_pLobbyScene.OpenBanishPointPanel(LobbyScene_BanishPointPanel.PanelState.InsideCitizenList);
        }
        else if (m_pLobbyScene.m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>().GetPanelState() == LobbyScene_CitizenInfoPanel.PanelState.DirectSelect)
        {
            m_pLobbyScene.m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>().OnlyClosePanel();
            m_pLobbyScene.OpenBanishPointPanel(LobbyScene_BanishPointPanel.PanelState.Menu);
        }

        // 탐험대기시민 알람 체크
        m_pLobbyScene.m_pLobbyAlarm.ExploreWaitCharacterCheck();
    }

    /// <summary>
    /// Closes the info panel and returns to the banish panel in ChangeCitizenInfo state.
    /// </summary>
    public void RemoveChangeCitizenInfoComplete()
    {
        m_pLobbyScene.CloseCitizenInfoPanel();
        m_pLobbyScene.OpenBanishPointPanel(LobbyScene_BanishPointPanel.PanelState.ChangeCitizenInfo);

        // mutation Alarm Update
        m_pLobbyScene.m_pLobbyAlarm.WaitCitizenCheck();
    }

    public void RemoveWaitCitizenListComplete(Dictionary<string, object> request)
    {
        // Counts grade-2 waiters to decide whether the list has rows worth scanning.
        int cnt = 0;
        for (int i = 0; i < PlayerManager.GetInst().m_lWaitCharacterList.Count; i++)
        {
            if (PlayerManager.GetInst().m_lWaitCharacterList[i].m_pData.m_iGrade == 2)
            {
                cnt++;
            }
        }

        // 리스트 삭제
        if (cnt != 0)
        {
            // Same per-serial first-match removal as the inside list. It is skipped when no
            // grade-2 waiter remains.
            List<int> srls = (List<int>)request["srls"];

            var reuseGrid = m_pLobbyScene.m_pCitizenListPanel.GetComponent<LobbyScene_CitizenListPanel>().m_pReuseGrid;
            for (int i = 0; i < srls.Count; i++)
            {
                for (int j = 0; j < reuseGrid.DataList.Count; j++)
                {
                    LobbyScene_CitizenListContent.CitizenListItemCellData _data = reuseGrid.DataList[j] as LobbyScene_CitizenListContent.CitizenListItemCellData;

                    if (_data.m_pCharacterOwn.m_iId == srls[i])
                    {
                        reuseGrid.RemoveItem(reuseGrid.GetCellData(_data.Index), true);
                        break;
                    }
                }
            }
        }

        // 리스트 삭제 후 돌아가기
        m_pLobbyScene.CloseCitizenListPanel();
        // The banish panel opens in waitCitizenList state after the list closes.
        m_pLobbyScene.OpenBanishPointPanel(LobbyScene_BanishPointPanel.PanelState.waitCitizenList);
        m_pLobbyScene.m_pLobbyAlarm.WaitCitizenCheck();
    }

    public void RemoveWaitMutationListComplete(Dictionary<string, object> request)
    {
        // Same flow for grade-1 waiters, whose rows live in the mutation list panel.
        int cnt = 0;
        for (int i = 0; i < PlayerManager.GetInst().m_lWaitCharacterList.Count; i++)
        {
            if (PlayerManager.GetInst().m_lWaitCharacterList[i].m_pData.m_iGrade == 1)
            {
                cnt++;
            }
        }

        // 리스트 삭제
        if (cnt != 0)
        {
            List<int> srls = (List<int>)request["srls"];

            var reuseGrid = m_pLobbyScene.m_pMutationListPanel.GetComponent<LobbyScene_MutationListPanel>().m_pReuseGrid;
            for (int i = 0; i < srls.Count; i++)
            {
                for (int j = 0; j < reuseGrid.DataList.Count; j++)
                {
                    LobbyScene_MutationListContent.MutationListItemCellData _data = reuseGrid.DataList[j] as LobbyScene_MutationListContent.MutationListItemCellData;

                    if (_data.m_pCharacterOwn.m_iId == srls[i])
                    {
                        reuseGrid.RemoveItem(reuseGrid.GetCellData(_data.Index), true);

                        // Change Count UI Update
                        int _cnt = 0;
                        // Recounts grade-1 waiters after each removed row; the label follows the
                        // count/max and red-above-max rule of the citizen list.
                        for (int k = 0; k < PlayerManager.GetInst().m_lWaitCharacterList.Count; k++)
                        {
                            if (PlayerManager.GetInst().m_lWaitCharacterList[k].m_pData.m_iGrade == 1)
                            {
                                _cnt++;
                            }
                        }

                        m_pLobbyScene.m_pMutationListPanel.transform.Find("Count").GetComponent<UILabel>().text = _cnt + "/" + int.Parse(GlobalManager.GetInst().GetConstValue("MAX_OUTSIDE_CHARACTER_CNT"));
                        if (_cnt > int.Parse(GlobalManager.GetInst().GetConstValue("MAX_OUTSIDE_CHARACTER_CNT")))
                        {
                            m_pLobbyScene.m_pMutationListPanel.transform.Find("Count").GetComponent<UILabel>().color = new Color(0.9f, 0.21f, 0.21f);
                        }
                        else
                        {
                            m_pLobbyScene.m_pMutationListPanel.transform.Find("Count").GetComponent<UILabel>().color = new Color(0.94f, 0.94f, 0.94f);
                        }

                        break;
                    }
                }
            }
        }
        else
        {
            // With no grade-1 waiter left, the mutation list closes instead of being edited.
            m_pLobbyScene.CloseMutationListPanel();
        }

        m_pLobbyScene.m_pLobbyAlarm.WaitMutationCheck();
    }

    public void RemoveRescueMutationComplete()
    {
        // Rescue removal only redraws the explore-return list, keeping its panel state.
        m_pLobbyScene.OpenExploreFindListPanel(false, LobbyScene_ExploreReturnPanel.Type.Normal, m_pLobbyScene.m_pExploreReturnPanel.GetComponent<LobbyScene_ExploreReturnPanel>().GetPanelState());
    }

    /// <summary>
    /// This failure produces no player-facing message.
    /// </summary>
    public void RemoveCharacterFail(int failType)
    {

    }
    #endregion

    #region 탐험 귀환
    public void ExploreReturn()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // The reporting character comes from the selection; the handler reads it back as "srl".
        data.Add("srl", m_pLobbyScene.m_pSelectCharacter.m_iId);
        
        WebServer.Instance.StartWebRequest("character/reportExplore", data, true, WebServer.RequestData.Type.Play);
    }

    public void ExploreReturnComplete(Dictionary<string,object> request)
    {
		// Outside the tutorial, guide step 2 moves to 3 once via the ExploreReturn pref, with its
		// focus on alarm 4 dropped. CitizenHpCheck also runs only outside the tutorial.
		if (!TutorialManager.Instance.isEnable){
			if (PlayerPrefs.GetInt ("ExploreReturn", 0) == 0 && PlayerPrefs.GetInt ("GuideStep", 1) == 2) 
			{
				PlayerPrefs.SetInt ("GuideStep", 3);
				PlayerPrefs.SetInt ("ExploreReturn", 1);

				if (m_pLobbyScene.m_pLobbyAlarm.GetAlarm(4) != null) 
				{
					m_pLobbyScene.GuideFocusOff (m_pLobbyScene.m_pLobbyAlarm.GetAlarm(4).transform);
				}
			}

			m_pLobbyScene.CitizenHpCheck ();
		}

        // 리스트 삭제
        var reuseGrid = m_pLobbyScene.m_pCitizenListPanel.GetComponent<LobbyScene_CitizenListPanel>().m_pReuseGrid;
        if (reuseGrid.DataList != null)
        {
            for (int i = 0; i < reuseGrid.DataList.Count; i++)
            {
                LobbyScene_CitizenListContent.CitizenListItemCellData _data = reuseGrid.DataList[i] as LobbyScene_CitizenListContent.CitizenListItemCellData;

                // The returning character's row is removed, matched by parsing request["srl"]; the
                // first match only.
                if (_data.m_pCharacterOwn.m_iId == int.Parse(request["srl"].ToString()))
                {
                    reuseGrid.RemoveItem(reuseGrid.GetCellData(_data.Index), true);
                    break;
                }
            }
        }

        // The return walk starts after the list edit and before the find list closes.
        m_pLobbyScene.ExploreReturnMove();

		m_pLobbyScene.CloseExploreFindListPanel();

        // mutation Alarm Update
        m_pLobbyScene.m_pLobbyAlarm.WaitMutationCheck();
        // Rechecks both the mutation-wait and explore-wait alarms, since a return changes both.
        m_pLobbyScene.m_pLobbyAlarm.ExploreWaitCharacterCheck();

        // 새로발견된 아이템 레시피를 가지고있는 방존재여부체크
        bool isNewRecipeYN = false;

        // Stops at the first unlocked floor whose room type is 5. Only then do new recipes lead to
        // the recipe panel.
        for (int i = 0; i < RoomManager.GetInst().m_lRoomFloorData.Count; i++)
        {
            RoomManager.RoomFloorData floorData = RoomManager.GetInst().m_lRoomFloorData[i];

            if (floorData.m_isLock == false)
            {
                if (RoomManager.GetInst().GetRoomData(floorData.m_iShelterRoomId).m_iType == 5)
                {
                    isNewRecipeYN = true;
                    break;
                }
            }
        }

        if(isNewRecipeYN == true)
        {
            // Opens the recipe panel only when new recipe data exists. The citizen list is set to
            // ExploreWait state and closed first.
            if(ItemManager.GetInst().m_lNewItemRecipeDataList.Count != 0)
            {
                m_pLobbyScene.m_pCitizenListPanel.GetComponent<LobbyScene_CitizenListPanel>().SetPanelState(LobbyScene_CitizenListPanel.PanelState.ExploreWait);
                m_pLobbyScene.CloseCitizenListPanel();
                m_pLobbyScene.OpenItemRecipeGetPanel();
            }
        }
    }

    public void ExploreReturnFail(int failType)
    {
        // Key pattern "EXPLORE_RETURN_ERROR_" plus code.
        string _text = LanguageManager.GetInst().GetText("EXPLORE_RETURN_ERROR_" + failType);

        m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
    }
    #endregion

	#region 방 업그레이드
	///-----------------------------------------------------------------------------------
	public void UpgradeFloor()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		// Upgrades the selected room's floor, by floor id.
		data.Add("id", m_pLobbyScene.m_pSelectRoom.m_pFloorData.m_iId);

		WebServer.Instance.StartWebRequest("shelterFloor/upgrade", data, true, WebServer.RequestData.Type.Play);
	}

    public void UpgradeFloorComplete(Dictionary<string, object> request)
    {
        SoundManager.Instance.PlayShot("uw_snd_roomup");

        m_pLobbyScene.SetGoodsUI();
        m_pLobbyScene.SetCitizenCount();

        // The room panel closes before the upgrade animation plays on the selected room.
        m_pLobbyScene.CloseRoomPanel();
        
        m_pLobbyScene.m_pSelectRoom.UpgradeAnim();

        m_pLobbyScene.m_pLobbyAlarm.NextMapUnlockCheck();

        // Analytics sends the floor id and its level read after the upgrade, so the new level is
        // reported.
        int roomFloorId = int.Parse(request["id"].ToString());
        AnalyticsManager.GetInst().RetentionUpgradeFloor(roomFloorId.ToString(), RoomManager.GetInst().GetRoomFloorData(roomFloorId).m_iLevel.ToString());

    }

	public void UpgradeFloorFail(int failType)
	{
		// Key pattern "ROOM_UPGRADE_ERROR_" plus code.
		string _text = LanguageManager.GetInst ().GetText ("ROOM_UPGRADE_ERROR_" + failType);

		m_pLobbyScene.OpenOkPanel (_text, UI_Ok.State.Normal, false);
	}
	///-----------------------------------------------------------------------------------
	#endregion

	#region 방 잠금해제
    public void UnlockFloor(int id)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // Unlock takes the floor id as a parameter rather than from the selection.
        data.Add("id", id);

        WebServer.Instance.StartWebRequest("shelterFloor/unlock", data, true, WebServer.RequestData.Type.Play);
    }

    public void UnlockFloorComplete(Dictionary<string, object> request)
    {
        SoundManager.Instance.PlayShot("uw_snd_roomup");

        // 방 레벨업에 따른 정보가 다 변하기 때문에 room 정보 하나로만으로는 되지 않아서 전체업데이트
        for (int i = 0; i < m_pLobbyScene.m_pRooms.transform.childCount; i++)
        {
            m_pLobbyScene.m_pRooms.transform.GetChild(i).GetComponent<LobbyScene_Room>().SetRoom();
        }

		// 튜토리얼 중 슬롯 포커스 처리
		if (!TutorialManager.Instance.isEnable)
		{
			// Outside the tutorial, guide step 5 drops the focus from every room and marks the
			// CreateGold pref, once.
			if (PlayerPrefs.GetInt ("CreateGold", 0) == 0 && PlayerPrefs.GetInt ("GuideStep", 1) == 5) {
				for (int j = 0; j < m_pLobbyScene.m_pRooms.transform.childCount; j++) 
				{
					m_pLobbyScene.GuideFocusOff (m_pLobbyScene.m_pRooms.transform.GetChild (j));
				}

				PlayerPrefs.SetInt ("CreateGold", 1);
			}
		}

        m_pLobbyScene.SetGoodsUI();

        // 추가된 방이 있다면 갱신한다.
        m_pLobbyScene.AddNextRoom();

        // 위치별 출력여부 업데이트
        m_pLobbyScene.FloorUnlockStateCheck();

        m_pLobbyScene.CloseUnLockRoomPanel();

        m_pLobbyScene.m_pLobbyAlarm.NextMapUnlockCheck();

        // The floor id is read back from the request to look up its shelter room type.
        int roomFloorId = int.Parse(request["id"].ToString());

        // Three shelter room ids fire one first-unlock event each; every unlock also reports
        // RetentionUnlockFloor.
        if(RoomManager.GetInst().GetRoomFloorData(roomFloorId).m_iShelterRoomId == 2)
        {
            AnalyticsManager.GetInst().FirstUnlockMine();
        }
        else if(RoomManager.GetInst().GetRoomFloorData(roomFloorId).m_iShelterRoomId == 6)
        {
            AnalyticsManager.GetInst().FirstUnlockWorkRoom();
        }
        else if(RoomManager.GetInst().GetRoomFloorData(roomFloorId).m_iShelterRoomId == 5)
        {
            AnalyticsManager.GetInst().FirstUnlockMushRoomFarm();
        }

        AnalyticsManager.GetInst().RetentionUnlockFloor(roomFloorId.ToString());
    }

    public void UnlockFloorFail(int failType)
    {
        string _text = LanguageManager.GetInst().GetText("ROOM_UNLOCK_ERROR_" + failType);

        m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
    }
    #endregion

    #region 지도 잠금해제
    public void UnlockMap(int id)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // The map id goes under "mapId", which the handler reads back.
        data.Add("mapId", id);

        WebServer.Instance.StartWebRequest("explore/unlockMap", data, true, WebServer.RequestData.Type.Play);
    }

    public void UnlockMapComplete(Dictionary<string, object> request)
    {
        int mapId = int.Parse(request["mapId"].ToString());

        m_pLobbyScene.SetGoodsUI();

        // The map select panel is reopened so it shows the newly unlocked map.
        m_pLobbyScene.OpenMapSelectPanel();

        m_pLobbyScene.m_pLobbyAlarm.NextMapUnlockCheck();

		// Unlocking map 3 shows the starter package only while sale 1's purchase count is below
		// its limit in m_iProductTypeValue2.
		if (mapId == 3) 
		{
			if(MarketManager.GetInst ().GetMarketSaleData (1).m_iProductTypeValue2 > MarketManager.GetInst ().GetMarketSaleData (1).m_iNowBuyCnt)
			{
				m_pLobbyScene.m_pFeedBackPanel.OpenStarterPackage();
			}
		}
		// 인비지번프로그램체크로 열려도있는 화면을 닫지않고 알림을처리하는 형태
		else if(mapId == int.Parse(GlobalManager.GetInst().GetConstValue("INVASION_UNLOCK_MAP_ID")))
		{	
			// The map set by the INVASION_UNLOCK_MAP_ID constant shows an UnlockOccupation message
			// over whatever panel is open.
			m_pLobbyScene.OpenOkPanel(LanguageManager.GetInst().GetText("INVASION_UNLOCK_SHOW"),
				UI_Ok.State.UnlockOccupation, false);
		}

        AnalyticsManager.GetInst().RetentionUnlockMap(mapId.ToString());
    }

    public void UnlockMapFail(int failType)
    {
        string _text = LanguageManager.GetInst().GetText("MAP_UNLOCK_ERROR_" + failType);

        m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
    }
    #endregion

    #region 탐험시작
    public void ExploreStart(int playType, bool isAD = false)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();

        // Play type 1 and 2 each report a different start event using the selected map id; other
        // types skip analytics.
        if(playType == 1)
        {
            AnalyticsManager.GetInst().RetentionExploreStart(MapManager.GetInst().GetNowSelectMap().m_iId.ToString());
        }
        else if(playType == 2)
        {
            AnalyticsManager.GetInst().RetentionChallengeStart(MapManager.GetInst().GetNowSelectMap().m_iId.ToString());
        }

        data.Add("characterSrl", m_pLobbyScene.m_pSelectCharacter.m_iId);
        data.Add("mapId", MapManager.GetInst().GetNowSelectMap().m_iId);
        // Sends the currently selected preparation buff ids as a list.
        data.Add("prepareBuffIds", BuffManager.GetInst().m_lSelectPrepareBuffIds);
        data.Add("playType", playType); // pvp 구분
        data.Add("ad", isAD);

        // The play type is stored in MapManager before the request goes out, so it is set even if
        // the request fails.
        MapManager.GetInst().selectPlayType = playType;

        WebServer.Instance.StartWebRequest("explore/start", data, true, WebServer.RequestData.Type.Play);
    }

    public void ExploreStartComplete()
    {
		//  NOT Tutorial
		if (!TutorialManager.Instance.isEnable) 
		{
			// Guide step 1 moves to 2 once via the ExploreStart pref, outside the tutorial only.
			if (PlayerPrefs.GetInt ("ExploreStart", 0) == 0 && PlayerPrefs.GetInt ("GuideStep", 1) == 1) 
			{
				PlayerPrefs.SetInt ("GuideStep", 2);
				PlayerPrefs.SetInt ("ExploreStart", 1);
			}
		}
        
		// The info panel deducts the preparation buffs used by this start.
		m_pLobbyScene.m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>().MinusPrepareBuff();
    }

    public void ExploreStartFail(int failType)
    {
        // The loading panel closes first so the error message is visible.
        m_pLobbyScene.CloseLoadingPanel();
        string _text = LanguageManager.GetInst().GetText("EXPLORE_START_ERROR_" + failType);

        m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
    }
    #endregion

    #region 보상 : Storage
    public void StorageGet()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();

        // Fetches the storage (post) list with an empty payload; the list panel opens on success.
        WebServer.Instance.StartWebRequest("post/gets", data, true, WebServer.RequestData.Type.Play);
    }

    public void StorageGetComplete()
    {
        m_pLobbyScene.OpenStorageListPanel();
    }

    /// <summary>
    /// This failure produces no player-facing message.
    /// </summary>
    public void StorageGetFail(int failType)
    {
    }

    public void StorageReward(int srl, int storageType)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("srl",srl);
        data.Add("storageType",storageType);    // 일일보상에서 들어오는 보상은 4로 셋팅, 결재건은 5로 셋팅한다.

        WebServer.Instance.StartWebRequest("post/reward", data, true, WebServer.RequestData.Type.Play);
    }

    public void StorageRewardComplete(Dictionary<string, object> request)
    {
        //시민슬롯 갱신
        m_pLobbyScene.SetGoodsUI();  

        // 돌연변이, 시민 알림 갱신
        m_pLobbyScene.m_pLobbyAlarm.WaitMutationCheck();
        m_pLobbyScene.m_pLobbyAlarm.WaitCitizenCheck();

        // 보상을 다시받지 못하게 삭제되서 리스트 중지
        m_pLobbyScene.CloseStorageListPanel();

        // Storage type picks the result view: DailyReward → StorageDaily, ItemReward →
        // StorageRePayment, anything else → StorageDefault.
        int storageType = int.Parse(request["storageType"].ToString());

        // 출력
        LobbyScene_RewardResultPanel.PanelState _panelState = LobbyScene_RewardResultPanel.PanelState.StorageDefault;

        if(storageType == (int)StorageManager.StorageType.DailyReward)
        {
            _panelState = LobbyScene_RewardResultPanel.PanelState.StorageDaily;
        }
        else if(storageType == (int)StorageManager.StorageType.ItemReward)
        {
            _panelState = LobbyScene_RewardResultPanel.PanelState.StorageRePayment;
        }

        m_pLobbyScene.OpenRewardResultPanel(_panelState,LobbyScene_RewardResultPanel.BoxType.Default);
    }

    public void StorageRewardFail(int failType)
    {
        string _text = LanguageManager.GetInst().GetText("POST_REWARD_ERROR_" + failType);

        m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
    }

    public void StorageDelete(List<int> srls)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // Deletes several storage entries at once by serial.
        data.Add("srls",srls );

        WebServer.Instance.StartWebRequest("post/removes", data, true, WebServer.RequestData.Type.Play);
    }

    public void StorageDeleteComplete()
    {
        // Closes the list after deletion rather than editing it.
        m_pLobbyScene.CloseStorageListPanel();
    }

    public void StorageDeleteFail(int failType)
    {

    }
    #endregion

    #region 보상 : 광고
    public void RewardAd(int type)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // The ad type goes to the server as "adType".
        data.Add("adType", type);

        WebServer.Instance.StartWebRequest("lobby/rewardAd",data, true, WebServer.RequestData.Type.Play);
    }

    public void RewardAdExploreEndComplete(int type)
    {
        // type : 1, 로비 출현 광고박스

        // * 광고보내기 : 광고를 시청상태로 업데이트한 후 처리 , 광고시청하기 버튼 => 광고박스가 있는경우 => 광고보내기로 교체
        // * 서버로부터 리워드 정상 수령하면 기존 로비에 있는 광고박스 파괴한 후 보상창 출력

        //boxRewardPanel Close
        m_pLobbyScene.m_pBoxRewardInfoPanel.GetComponent<LobbyScene_BoxRewardInfoPanel>().CloseOnlyPanel();

		// Type 1 removes the lobby ad box, if it still exists, and then shows the AdBox reward
		// result. Other types only close the box reward panel.
		if(type == 1)
		{
			if(m_pLobbyScene.m_pLobbyRandomAdBoxObj != null) 
			{
				DestroyImmediate (m_pLobbyScene.m_pLobbyRandomAdBoxObj);
			}

			m_pLobbyScene.OpenRewardResultPanel(LobbyScene_RewardResultPanel.PanelState.LobbyRandomAdBox,LobbyScene_RewardResultPanel.BoxType.AdBox);
		}
    }

    public void RewardAdFail(int failType)
    {

    }
    #endregion

    #region TMP, PVP 관련 
    public void PvPMatching()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // Whether this match was unlocked by an ad is read from PvPManager.
        data.Add("ad", PvPManager.GetInst().isAdPVP);

        WebServer.Instance.StartWebRequest("pvp/match", data, true, WebServer.RequestData.Type.Play);
    }



    public void PvPBattleStart()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();

        // Collects the ids of the selected characters, in list order.
        List<int> _characterSrsList = new List<int>();
        foreach(CharacterManager.CharacterOwn _own in m_pLobbyScene.m_pSelectCharacterList)
        {
            _characterSrsList.Add(_own.m_iId);
        }

        data.Add("characterSrls" , _characterSrsList);

        WebServer.Instance.StartWebRequest("pvp/battleStart", data, true, WebServer.RequestData.Type.Play);
    }

    public void PvPBattleEnd()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();

        //strings 는 현재 리플레이 기능이 없으므로 전송하지 않는다.
        Dictionary<string, object> _hps = new Dictionary<string, object>();
        foreach (CharacterManager.CharacterOwn _own in PvPManager.GetInst().m_lBattleUnitList)
        {
            Dictionary<string, object> _hpInfo = new Dictionary<string, object>();
            _hpInfo.Add("hp" , _own.m_iHp);
            _hpInfo.Add("rp" , _own.m_iRp);

            _hps.Add(_own.m_iId.ToString(), _hpInfo);
        }

		// report 값
		Dictionary<string, object> _report = new Dictionary<string, object>();
		_report.Add("randomSeed", PvPManager.GetInst().GetSeed());
		_report.Add("isWin", PvPManager.GetInst().m_isWin == false ? true : false );
		_report.Add("striker", PvPManager.GetInst().m_pMyStrikers );
		_report.Add("strikerName", PlayerManager.GetInst().GetNickName());
		_report.Add("enemy", PvPManager.GetInst().m_pEnemyData );


        // The top-level "isWin" and "gateHp" come from PvPManager and SceneTransManager at send
        // time.
        data.Add("isWin",PvPManager.GetInst().m_isWin);
        data.Add("gateHp" , SceneTransManager.GetInst().GetGateHp());
        data.Add("characterPerSrl" , _hps);
        data.Add("report", _report);

        WebServer.Instance.StartWebRequest("pvp/battleEnd", data, true, WebServer.RequestData.Type.Play);

    }
    #endregion 

    #region Mission
    /// <summary>
    /// 미션 변경 요청
    /// </summary>
    /// <param name="iCloseId"></param>
    /// <param name="iOpenId"></param>
	public void MissionChange(int iCloseId, int iOpenId, bool isFree)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("closeId", iCloseId);
        data.Add("openId", iOpenId);
		data.Add ("isFree", isFree);

        WebServer.Instance.StartWebRequest("mission/change", data, true, WebServer.RequestData.Type.Play);
    }

    /// <summary>
    /// 미션 완료 요청
    /// </summary>
    /// <param name="completeId"></param>
    /// <param name="openId"></param>
    public void MissionComplete(int completeId, int openId)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();

        // Single ids are wrapped into one-element lists to fit the plural "completeIds"/"openIds"
        // keys.
        List<int> _completeId = new List<int>();
        _completeId.Add(completeId);

        List<int> _openId = new List<int>();
        _openId.Add(openId);

        data.Add("completeIds", _completeId);
        data.Add("openIds", _openId);

        WebServer.Instance.StartWebRequest("mission/updates", data, true, WebServer.RequestData.Type.Play);
    }

    /// <summary>
    /// 미션 리롤 성공
    /// </summary>
    public void MissionChangeComplete()
    {
        // sound
        SoundManager.Instance.PlayShot("etc-sound0016");

        // Ruby 변경 시점 조정
        m_pLobbyScene.SetGoodsUI();
        // Goods refresh before the mission panel reopens.
        m_pLobbyScene.OpenMissionPanel(true);
    }

    /// <summary>
    /// 미션 완료 성공
    /// </summary>
    public void MissionCompleteComplete(Dictionary<string, object> request)
    {
        // Finds the mission row whose id equals the first completed id and starts the gold effect
        // from its Reward child, with a fixed 10 icons.
        LobbyScene_MissionPanel panel = m_pLobbyScene.m_pMissionPanel.GetComponent<LobbyScene_MissionPanel>();
        for (int i = 0; i < panel.m_pMissionGrid.transform.childCount; i++)
        {
			LobbyScene_MissionContent data = panel.m_pMissionGrid.transform.GetChild(i).GetComponent<LobbyScene_MissionContent>();
            // The cast expects the List<int> that MissionComplete stored; only element 0 is
            // compared.
            List<int> _completeIds = (List<int>)request["completeIds"];

			if (data.m_pMissionData.m_iId == _completeIds[0])
            {
				AnalyticsManager.GetInst().RetentionGoldGet("MissionComplete", data.m_pMissionData.m_iRewardRef);
				AnalyticsManager.GetInst().RetentionMissionComplete(data.m_pMissionData.m_iId.ToString());

                // Gold Effect
                m_pLobbyScene.GettingGoldEffect(data.transform.Find("Reward").transform.position, 0f, 360f, 50f, 80f, 10);
                break;
            }
        }

        // 알림 갱신
        m_pLobbyScene.m_pLobbyAlarm.CompleteMissionCheck();
        // Mission and map-unlock alarms are rechecked before the panel reopens.
        m_pLobbyScene.m_pLobbyAlarm.NextMapUnlockCheck();

        m_pLobbyScene.OpenMissionPanel(true);
    }

    /// <summary>
    /// This failure produces no player-facing message.
    /// </summary>
    public void MissionChangeFail(int failType)
    {
    }

    /// <summary>
    /// This failure produces no player-facing message.
    /// </summary>
    public void MissionCompleteFail(int failType)
    {
    }
    #endregion

    #region Inventory LevelUp
    /// <summary>
    /// 인벤 레벨업 요청
    /// </summary>
    public void InventoryLevelUp()
    {
        // Inventory expansion sends an empty payload.
        Dictionary<string, object> data = new Dictionary<string, object>();
        WebServer.Instance.StartWebRequest("lobby/upgradeInventory", data, true, WebServer.RequestData.Type.Play);
    }

    /// <summary>
    /// 인벤 레벨업 완료
    /// </summary>
    public void InventoryLevelUpComlete()
    {
        // sound
        SoundManager.Instance.PlayShot("etc-sound0037");

        // itemlist panel update
        m_pLobbyScene.m_pItemListPanel.GetComponent<LobbyScene_InventoryPanel>().UpdatePanel(false);

        // goods update
        m_pLobbyScene.SetGoodsUI();
    }

    /// <summary>
    /// 인벤 레벨업 실패
    /// </summary>
    public void InventoryLevelUpFail(int failType)
    {
        // Only failure code 1 opens a message panel; other codes do nothing.
        if(failType == 1)
        {
            m_pLobbyScene.OpenOkPanel(string.Empty, UI_Ok.State.Normal, false);
        }
    }
    #endregion

    #region 랜덤 이벤트
    /// <summary>
    /// 생산슬롯에서 입장하는 시민의 랜덤 이벤트 요청
    /// </summary>
    /// <param name="srl">Srl.</param>
    public void RandomEvent(int srl)
    {
        // The serial of the character entering the production slot goes under "characterSrl".
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("characterSrl", srl);

        WebServer.Instance.StartWebRequest("lobby/rewardRandomEvent", data, true, WebServer.RequestData.Type.Play);
    }

    /// <summary>
    /// 생산슬롯에서 입장하는 시민의 랜덤 이벤트 성공 콜백
    /// </summary>
    public void RandomEventComplete()
    {
        // gold
        m_pLobbyScene.RandomCreateGold();

        // event effect
        for (int i = 0; i < m_pLobbyScene.m_lCharacterUnitList.Count; i++)
        {
            if (m_pLobbyScene.m_lCharacterUnitList[i].m_pCharacterOwn.m_iId == m_pLobbyScene.m_pSelectCharacter.m_iId)
            {
                AnalyticsManager.GetInst().RetentionGoldGet("CitizenBonusEvent", PlayerManager.GetInst().m_iRandomEventGold);

                // no random 
                m_pLobbyScene.m_lCharacterUnitList[i].m_isRandomEvent = false;

                // icon off
                m_pLobbyScene.m_lCharacterUnitList[i].m_pRandomEventIcon.SetActive(false);

                // state check
                m_pLobbyScene.m_lCharacterUnitList[i].UpdateState();

                // 돌연변이이면 실행
                if (m_pLobbyScene.m_lCharacterUnitList[i].GetUnitState() == LobbyScene_CharacterUnit.CharacterMoveState.SlotEntry)
                {
                    m_pLobbyScene.m_lCharacterUnitList[i].StartShotAnimation(0, "jump");
                }

                // text Color
                m_pLobbyScene.m_lCharacterUnitList[i].m_pTextMesh.GetComponent<TextMesh>().text = "+" + PlayerManager.GetInst().m_iRandomEventGold + "N";
                m_pLobbyScene.m_lCharacterUnitList[i].m_pTextMesh.Init();
                m_pLobbyScene.m_lCharacterUnitList[i].m_pTextMesh.SetTextColor(new Color(1f, 0.92f, 0f));
                m_pLobbyScene.m_lCharacterUnitList[i].m_pTextMesh.SetOutLineColor(new Color(0.15f, 0.15f, 0f));

                // effect
                Transform textTrans = m_pLobbyScene.m_lCharacterUnitList[i].m_pTextMesh.transform;

                // active
                textTrans.gameObject.SetActive(true);

                // start
                textTrans.localPosition = new Vector3(0f, 1.1f, 0f);
                textTrans.localScale = new Vector3(1.2f, 1.2f, 1f);

                // sequence
                // seq
                Sequence seq = DOTween.Sequence();

                // position
                seq.Append(textTrans.DOLocalMoveY(1.5f, 1.5f));

                //alpha중요)Tween Property는 어떤 값이든 2개 이상이 들어가지 않기때문에 DOfloat를 통해서 처리 중요
                float alpha = 1;
                seq.Append(DOTween.To(() =>
                {
                    return alpha;
                }, x =>
                {
                    alpha = x;

                    m_pLobbyScene.m_lCharacterUnitList[i].m_pTextMesh.SetTextColor(new Color(1f, 0.92f, 0f, alpha));
                    m_pLobbyScene.m_lCharacterUnitList[i].m_pTextMesh.SetOutLineColor(new Color(0.15f, 0.15f, 0f, alpha));
                }, 0f, 1f).SetEase(Ease.Linear));

                // The label is hidden and the sequence kills itself in its last callback.
                seq.AppendCallback(() =>
                {
                    // active
                    textTrans.gameObject.SetActive(false);

                    // kill
                    seq.Kill(false);
                });

                // play
                seq.Play();

                break;
            }
        }

		// 골드 한도 도달 체크
		if (PlayerManager.GetInst().GetGold() >= int.Parse(GlobalManager.GetInst().GetConstValue ("LIMITED_GOLD")) && PlayerPrefs.GetInt ("GOLD_LIMITED", 0) == 0) {
			PlayerPrefs.SetInt ("GOLD_LIMITED", 1);

			m_pLobbyScene.m_pFeedBackPanel.OpenImgOkPanel (LanguageManager.GetInst().GetText("GOLD_LIMITED2"),
				LanguageManager.GetInst().GetText ("GOLD_LIMITED_WARNING", GlobalManager.GetInst ().GetConstValue ("LIMITED_GOLD")), "caution_7", UI_ImgOk.State.Normal);
		}
    }

    /// <summary>
    /// 생산슬롯에서 입장하는 시민의 랜덤 이벤트 실패 콜백
    /// </summary>
    /// <param name="failType">Fail type.</param>
    public void RandomEventFail(int failType)
    {

    }
    #endregion

	#region 회복
	/// <summary>
	/// 관문 피회복 요청
	/// </summary>
	public void RepairGateReq()
	{
		// 복구하고자하는 관문의 체력
		RoomManager.RoomLevelData downRoomLevelData = RoomManager.GetInst().GetRoomNowLevelData(m_pLobbyScene.m_pSelectRoom.m_pFloorData);

		// 복구해야할 관문의 체력량
		int needRepairHp = downRoomLevelData.m_iHp - SceneTransManager.GetInst().GetGateHp();

		// 회복해야할 총 골드
		int result = needRepairHp * int.Parse (GlobalManager.GetInst ().GetConstValue ("GATE_REPAIR_PRICE_PER_HP"));

		Dictionary<string, object> data = new Dictionary<string, object>();
		// The server charges from the gate's hp now.
		data.Add("gateHp", SceneTransManager.GetInst().GetGateHp());
		
		// Only the current gate hp is sent.
		WebServer.Instance.StartWebRequest ("shelterFloor/repairGateHp", data, true, WebServer.RequestData.Type.Play);
	}

	/// <summary>
	/// 관문 피회복의 성공 콜백
	/// </summary>
	public void RepairGateHpComplete()
	{
		//UI Update
		m_pLobbyScene.SetGoodsUI();
		// Reopens the room panel in Gate state and updates the selected room's gate view.
		m_pLobbyScene.OpenRoomPanel (LobbyScene_RoomPanel.PanelState.Gate);
		m_pLobbyScene.m_pSelectRoom.UpdateGateState ();
	}
	#endregion

    #region 마켓
    public void MarketBuy(int marketId, int marketType=0)
    {
        // Currency purchase: id and market type only, with no store receipt.
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("id", marketId);
		data.Add("marketType", marketType);

        WebServer.Instance.StartWebRequest("lobby/buyMarketSale", data, true, WebServer.RequestData.Type.Play);
    }

    /// <summary>
    /// Store purchase: adds the receipt under "inAppPaidObj" and a platform type. The value sent is
    /// 1, the same as RemainInAppProductGet sends.
    /// </summary>
    public void MarketBuy(int marketId, string verify, int marketType=0)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("id", marketId);
        data.Add("inAppPaidObj" ,verify);
		data.Add("marketType", marketType);

        int platformType = 0;
		platformType = 1;
        data.Add("platformType", platformType);


        WebServer.Instance.StartWebRequest("lobby/buyMarketSale", data, true, WebServer.RequestData.Type.Play);
    }

	public void MarketBuyComplete(Dictionary<string, object> request)
	{
		MarketManager.MarketSaleData _saleData = MarketManager.GetInst ().GetMarketSaleData (int.Parse (request ["id"].ToString ()));

        // Buy type 1 reports an in-app buy and 2 a cube buy; other types skip analytics.
        if(_saleData.m_iBuyType == 1)
        {
            AnalyticsManager.GetInst().RetentionMarketBuyInApp(_saleData.m_iId.ToString());
        }
        else if(_saleData.m_iBuyType == 2)
        {
            AnalyticsManager.GetInst().RetentionMarketBuyCube(_saleData.m_iId.ToString());
        }

		// Only the receipt overload puts "inAppPaidObj" in the request, so only store purchases
		// are confirmed with InAppManager here.
		if(request.ContainsKey("inAppPaidObj") == true)
        {
			InAppManager.Instance.ConfirmPendingPurchase(_saleData.m_strInAppName);
        }
        
        m_pLobbyScene.SetGoodsUI();

        // 돌연변이, 시민 알림 갱신
        m_pLobbyScene.m_pLobbyAlarm.WaitMutationCheck();
        m_pLobbyScene.m_pLobbyAlarm.WaitCitizenCheck();

		// Market type 1 closes the map select and starter package if open; 2 clears and closes the
		// market panel; any other type just closes the market panel.
		if (int.Parse(request ["marketType"].ToString ()) == 1) {
			// 스타터 패키지, 로비 이벤트 팝업, 로비 마켓 이벤트 팝업
			if (m_pLobbyScene.m_pMapSelectPanel.gameObject.activeSelf == true) {
				m_pLobbyScene.CloseMapSelectPanel();
			}

			if (m_pLobbyScene.m_pFeedBackPanel.isStaterPackBuying == true) {
				m_pLobbyScene.m_pFeedBackPanel.CloseStarerPackage ();
			}
		} else if(int.Parse(request ["marketType"].ToString ()) == 2) {
			// 마켓 구입인 경우 마켓 패널만 닫자
			if (m_pLobbyScene.m_pMarketPanel != null) {
				m_pLobbyScene.m_pMarketPanel.GetComponent<LobbyScene_MarketPanel> ().SetPanelState(LobbyScene_MarketPanel.PanelState.None);
				m_pLobbyScene.CloseMarketPanel ();
			}
		} else {
			// 보석 스토어 창 내려간 이후 패널 업데이트
			if (m_pLobbyScene.m_pMarketPanel != null) {
				m_pLobbyScene.CloseMarketPanel ();
			}
		}

		// 결제 Box 타입
		LobbyScene_RewardResultPanel.BoxType _boxType;

		// Reward type picks the box. Package gives Starter1 for ref id 1, else Starter2. Gacha
		// gives Normal, Rare or Uniq by grade, with grades 3 and up as Uniq. Gold and Ruby have
		// their own boxes; anything else gets Default.
		if (_saleData.m_iRewardType == (int)RewardManager.Type.Package)
        {
            if(_saleData.m_iRewardRefId == 1)
            {
			    _boxType = LobbyScene_RewardResultPanel.BoxType.Starter1;
            }
            else
            {
			    _boxType = LobbyScene_RewardResultPanel.BoxType.Starter2;
            }
		} 
		else if (_saleData.m_iRewardType == (int)RewardManager.Type.Gacha)
        {
			if (_saleData.m_iGrade == 1) 
            {
				_boxType = LobbyScene_RewardResultPanel.BoxType.Normal;
			}
            else if(_saleData.m_iGrade == 2)
            {
				_boxType = LobbyScene_RewardResultPanel.BoxType.Rare;
			}
            else
            {
				_boxType = LobbyScene_RewardResultPanel.BoxType.Uniq;
			}
		} 
		else if (_saleData.m_iRewardType == (int)RewardManager.Type.Gold) 
		{
			_boxType = LobbyScene_RewardResultPanel.BoxType.Gold;
		} 
		else if(_saleData.m_iRewardType == (int)RewardManager.Type.Ruby) 
		{
			_boxType = LobbyScene_RewardResultPanel.BoxType.Ruby;
		}
        else
        {
			_boxType = LobbyScene_RewardResultPanel.BoxType.Default;			
		}

		// Market type also picks the result panel: 1 → StaterLeadPopUp, 2 → WorkShop, else
		// LobbyMarket.
		if (int.Parse(request ["marketType"].ToString ()) == 1) {
			m_pLobbyScene.OpenRewardResultPanel (LobbyScene_RewardResultPanel.PanelState.StaterLeadPopUp, _boxType);
		} 
		else if (int.Parse(request ["marketType"].ToString ()) == 2) {
			m_pLobbyScene.OpenRewardResultPanel (LobbyScene_RewardResultPanel.PanelState.WorkShop, _boxType);
		} else {
			m_pLobbyScene.OpenRewardResultPanel (LobbyScene_RewardResultPanel.PanelState.LobbyMarket, _boxType);
		}

	}
    
    public void MarketBuyFail(int failType, Dictionary<string, object> request)
    {
		// Key pattern "MARKET_BUY_ERROR_" plus code.
		string _text = LanguageManager.GetInst().GetText("MARKET_BUY_ERROR_" + failType);

		m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);

		// 소비형 아이템사용되지 않음 및 컨펌에 실패하였을 경우 구매한 아이템을 다시 전송한다.
        if (failType == 2)
        {
			// Needs request["id"] to find the sale's in-app name for the confirm.
			MarketManager.MarketSaleData _saleData = MarketManager.GetInst().GetMarketSaleData(int.Parse(request["id"].ToString()));
			InAppManager.Instance.ConfirmPendingPurchase(_saleData.m_strInAppName);
        }
    }
    #endregion 

    #region rpCure
    public void RpCure(int id, int type)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // Serial goes under "srl" and the calling screen's type under "type"; the handler uses
        // both.
        data.Add("srl", id);
        data.Add("type", type);

        WebServer.Instance.StartWebRequest ("character/cureRp", data, true, WebServer.RequestData.Type.Play);
    }

    public void RpCureComplete(Dictionary<string,object> request)
    {
        int characterSrl = int.Parse(request["srl"].ToString());
        int type = int.Parse(request["type"].ToString());

        // Type 1 reopens the info panel in its current state; type 2 redraws the matching visible
        // row. Any other type only plays the sound and refreshes goods.
        if (type == 1)
        {
            LobbyScene_CitizenInfoPanel _citizenInfoPanel = m_pLobbyScene.m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>();
            _citizenInfoPanel.OpenPanel(_citizenInfoPanel.GetPanelState());
        }
        else if(type == 2)
        {
            var grid = m_pLobbyScene.m_pCitizenListPanel.GetComponent<LobbyScene_CitizenListPanel>().m_pReuseGrid;
            // Only live grid children are searched, so an off-screen citizen gets no redraw.
            for (int i = 0; i < grid.transform.childCount; i++)
            {
                LobbyScene_CitizenListContent content = grid.transform.GetChild(i).GetComponent<LobbyScene_CitizenListContent>();

                if (content.GetCharacterOwn().m_iId == characterSrl)
                {
                    content.UpdateData(content.GetCellData());

                    break;
                }
            }
        }

        //sound
        SoundManager.Instance.PlayShot("etc-sound0005");
        m_pLobbyScene.SetGoodsUI();
    }

    public void RpCureFail(int failType)
    {
		// Key pattern "CURE_RP_ERROR_" plus code.
		string _text = LanguageManager.GetInst().GetText("CURE_RP_ERROR_" + failType);

		m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
    }
    #endregion

    #region 계정삭제
    public void DropOut()
    {
        // Account removal sends an empty payload.
        Dictionary<string, object> data = new Dictionary<string, object>();
        WebServer.Instance.StartWebRequest("user/dropout", data, true, WebServer.RequestData.Type.Play);
    }

    public void DropOutComplete()
    {
        // no account
        if (Social.localUser.authenticated)
        {
            GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
        }

        // All three stored login keys are overwritten before returning to the login scene.
        PlayerPrefs.SetString("LoginType", string.Empty);

        PlayerPrefs.SetString("GuestLoginID", string.Empty);

		PlayerPrefs.SetString("GoogleLoginID", string.Empty);
        
        // AutoFade loads the login scene, leaving the lobby.
        AutoFade.LoadLevel ("LoginScene");
    }

    public void DropOutFail(int failType)
    {

    }
    #endregion

    #region 튜토리얼
    /// <summary>
    /// 튜토리얼 상태변경
    /// </summary>
    /// <param name="isSkip">튜토리얼 스킵 여부</param>
    /// <param name="isOnGoing">튜토리얼 중이던 여부</param>
    public void ClearTutorial(bool isSkip, bool isOnGoing)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // 1: skip 2 : complete
        data.Add("tutorialProcType", isSkip == true ? 1 : 2);

        data.Add("isOnGoing", isOnGoing);

        // Skip and completion report different first-time events before the request goes out.
        if(isSkip == true)
        {
            AnalyticsManager.GetInst().FirstTutorialSkip();
        }
        else
        {
            AnalyticsManager.GetInst().FirstTutorialComplete();
        }

        WebServer.Instance.StartWebRequest("user/updateTutorialProcType", data, true, WebServer.RequestData.Type.Play);
    }

    public void ClearTutorialComplete(bool isOnGoing)
    {
        // An ongoing tutorial is skipped locally; otherwise a TUTORIAL_FIRST_CANCEL message is
        // shown.
        if(isOnGoing == true)
        {
            TutorialManager.Instance.SkipTutorial ();
        }
        else
        {
            m_pLobbyScene.OpenOkPanel (LanguageManager.GetInst().GetText ("TUTORIAL_FIRST_CANCEL"),UI_Ok.State.Normal,false);
        }
    }

    public void ClearTutorialFail(int failType)
    {

    }
    #endregion

	#region 이름변경

	public void ChangeCharacterName(int srl, string name)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // Serial and the new name go under "srl" and "name".
        data.Add("srl", srl);
        data.Add("name", name);

        WebServer.Instance.StartWebRequest ("character/updateName", data, true, WebServer.RequestData.Type.Play);
    }

    public void ChangeCharacterNameComplete()
    {
        LobbyScene_CitizenInfoPanel _citizenInfoPanel = m_pLobbyScene.m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>();

        // The name editor closes before the info panel reopens in the same state, so it shows the
        // new name.
        _citizenInfoPanel.CloseChangeName();

        m_pLobbyScene.OpenCitizenInfoPanel(_citizenInfoPanel.GetPanelState());
    }

    public void ChangeCharacterNameFail(int failType)
    {
		// Key pattern "CHANGE_NAME_ERROR_" plus code.
		string _text = LanguageManager.GetInst().GetText("CHANGE_NAME_ERROR_" + failType);

		m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
    }
	#endregion

    #region 욕구 초기화
    public void DesireClear (int srl) 
    {
		// The ruby spend is reported before the request is sent, so it is logged even if the reset
		// fails.
		AnalyticsManager.GetInst().RetentionRubySpend("ClearDesire");

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add ("srl", srl);

        WebServer.Instance.StartWebRequest ("character/desireReset", data, true, WebServer.RequestData.Type.Play);
    }

    public void DesireClearComplete () 
    {
        // Goods, production timers and the info panel are refreshed, in that order.
        m_pLobbyScene.SetGoodsUI();
        m_pLobbyScene.CreateTimeCheck();
        m_pLobbyScene.OpenCitizenInfoPanel(m_pLobbyScene.m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>().GetPanelState());
    }

    public void DesireClearFail(int failType)
    {
		string _text = LanguageManager.GetInst().GetText("CHANGE_NAME_ERROR_" + failType);

		m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
    }
    #endregion

	#region 쳄미 연동 이벤트
	public void PromoWithChemi(string code)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		// The promo code goes under "userCode".
		data.Add ("userCode", code);

		WebServer.Instance.StartWebRequest ("event/promoUwOpenWithChemi", data, true, WebServer.RequestData.Type.Play);
	}

	public void PromoWithChemiComplete()
	{
		// The input panel closes before the success message opens.
		m_pLobbyScene.ClosePromoCodeInputPanel ();
		m_pLobbyScene.OpenOkPanel (LanguageManager.GetInst ().GetText ("CHEMI_PROMO_COMPLETE"), UI_Ok.State.Normal, false);
	}

	public void PromoWithChemiFail(int failType)
	{
		// Key pattern "PROMO_ERROR_" plus code.
		string _text = LanguageManager.GetInst().GetText("PROMO_ERROR_" + failType);

		m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
	}
	#endregion

	#region 구글 닉네임 확인
	public void GetUser(int channelType, string channelId)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();

		// The channel is sent as a two-element list [type, id].
		List<object> channelData = new List<object>();
		channelData.Add(channelType);
		channelData.Add(channelId);

		data.Add("channel", channelData);

		WebServer.Instance.StartWebRequest ("user/getNameByChannel", data, true, WebServer.RequestData.Type.Play);
	}

	public void GetUserComplete()
	{
		// The success panel shows the nickname already linked, from m_strTempNickName, with the
		// GoogleMapping action.
		m_pLobbyScene.OpenOkCancelPanel (LanguageManager.GetInst ().GetText ("MAPPING_ALLREADY", PlayerManager.GetInst().m_strTempNickName), UI_OkCancel.State.GoogleMapping, false, null);
	}

	public void GetUserFail(int failType)
	{
		// Code 1 offers to start mapping; other codes show nothing.
		if(failType == 1)
		{
			m_pLobbyScene.OpenOkCancelPanel (LanguageManager.GetInst ().GetText ("MAPPING_START"),UI_OkCancel.State.GoogleMapping,false, null);
		}
	}
	#endregion

	#region 구글 매핑
	public void UpdateChannel(int channelType, string channelId)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();

		// Same [type, id] channel encoding as GetUser.
		List<object> channelData = new List<object>();
		channelData.Add(channelType);
		channelData.Add(channelId);

		data.Add("channel", channelData);

		WebServer.Instance.StartWebRequest ("user/updateChannel", data, true, WebServer.RequestData.Type.Play);
	}

	public void UpdateChannelComplete()
	{
		// The success message opens, then the settings panel.
		m_pLobbyScene.OpenOkPanel (LanguageManager.GetInst().GetText("MAPPING_SUCCESS"),UI_Ok.State.Normal,false);
		m_pLobbyScene.OpenSettingPanel ();
	}

	/// <summary>
	/// This failure produces no player-facing message.
	/// </summary>
	public void UpdateChannelFail(int failType)
	{

	}
	#endregion

    #region 경험치 증가 관련
    /// <summary>
    /// 자동 경험치 생성 요청
    /// </summary>
    /// <param name="srl">Srl.</param>
    public void UpdateExp (int srl) 
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // The character serial goes under "characterSrl" and is read back by the handler.
        data.Add("characterSrl", srl);

        WebServer.Instance.StartWebRequest ("shelterFloor/procExpUp", data, true, WebServer.RequestData.Type.Play);
    }

    public void UpdateExpComplete (Dictionary<string,object> request) 
    {
        // request["characterSrl"] must parse as an integer.
        int _srl = int.Parse(request ["characterSrl"].ToString ());
        m_pLobbyScene.CharacterOneLevelUp (_srl);
    }

    public void UpdateExpFail(int failType)
    {
		// Key pattern "PROC_EXP_UP_ERROR_" plus code.
		string _text = LanguageManager.GetInst().GetText("PROC_EXP_UP_ERROR_" + failType);

		m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
    }
    #endregion

	#region 로비에 출현하는 광고 관련
	public void LobbyRandomAdReNew()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		// Refreshing the ad timer sends an empty payload; success creates the lobby ad box.
		WebServer.Instance.StartWebRequest ("lobby/refreshRandomAdTs", data, true, WebServer.RequestData.Type.Play);
	}

	public void LobbyRandomAdReNewComplete()
	{
		m_pLobbyScene.MakeLobbyRandomAdBox ();
	}

	public void LobbyRandomAdReNewFail(int failType)
	{
		string _text = "lobby/refreshRandomAdTs\n" + failType;

		m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
	}
	#endregion

	#region 시민 일괄 회복
	public void AllCitizenRpCure (int type) 
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		// Type 2 has the handler redraw the occupation citizen panel.
		data.Add ("type", type);

		WebServer.Instance.StartWebRequest ("character/cureAllRp", data, true, WebServer.RequestData.Type.Play);
	}

	public void AllCitizenRpCureComplete(Dictionary<string,object> request) 
	{
        // Type 2 updates the occupation panel's group info and citizen list before goods; other
        // types refresh goods only.
        if(int.Parse(request["type"].ToString()) == 2)
        {
            m_pLobbyScene.m_pOccupationCitizenListPanel.GetComponent<LobbyScene_OccuaptionCitizenPanel> ().UpdateMyGroupInfo ();
            m_pLobbyScene.m_pOccupationCitizenListPanel.GetComponent<LobbyScene_OccuaptionCitizenPanel> ().UpdateCitizenList ();
        }

		m_pLobbyScene.SetGoodsUI ();
	}

	public void AllCitizenRpCureFail(int failType)
	{
		string _text = "character/cureAllRp\n" + failType;

		m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
	}
	#endregion

	#region 점령전
	public void InvasionStart(int id) 
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		// The occupation id is read back for analytics.
		data.Add ("id", id);

		WebServer.Instance.StartWebRequest ("occupation/captureStart", data, true, WebServer.RequestData.Type.Play);
	}

	public void InvasionStartComplete(Dictionary<string,object> request) 
	{
        AnalyticsManager.GetInst().RetentionOccupationStart(request["id"].ToString());

		// Leaves the lobby for InvasionScene after reporting.
		AutoFade.LoadLevel("InvasionScene");
	}

	public void InvasionStartFail(int failType)
	{
		string _text = "occupation/captureStart\n" + failType;

		m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
	}
	#endregion

	#region 골드로 숙련도 레벨업
	/// <summary>
	/// 골드로 숙련도레벨을 올리는 요청
	/// </summary>
	/// <param name="srl">Srl.</param>
	public void GoldLevelUp(int srl, int failCount) 
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		// Sends the character and a fail count under "failCount".
		data.Add ("characterSrl", srl);
		data.Add ("failCount", failCount);

		WebServer.Instance.StartWebRequest ("character/lvUpByGold", data, true, WebServer.RequestData.Type.Play);
	}

	/// <summary>
	/// 골드로 숙련도레벨을 올리는 성공한 콜백
	/// </summary>
	public void GoldLevelUpComplete(Dictionary<string,object> request) 
	{
        // Finds the unit by the request's serial here, not by the selection.
        int _characterSrl = int.Parse(request["characterSrl"].ToString());

        for (var i = 0; i < m_pLobbyScene.m_lCharacterUnitList.Count; i++)
        {
            if (m_pLobbyScene.m_lCharacterUnitList [i].m_pCharacterOwn.m_iId == _characterSrl)
            {
                m_pLobbyScene.m_lCharacterUnitList [i].UpdateState ();

				// A fail count of 0 counts as full success and reports the level computed from the
				// unit's experience.
				if (PlayerManager.GetInst ().m_iLevelUpFailCount == 0) {
					// 대성공인경우 레벨업
					int _after = CharacterManager.GetInst().GetCitizenLevelByExp(m_pLobbyScene.m_lCharacterUnitList [i].m_pCharacterOwn.GetExp());
                    AnalyticsManager.GetInst().RetentionCitizenLevelUp("GoldLevelUp", _after);
				}
                break;
            }
        }

		// 시민 패널은 상태가 바뀔수있으니 다시 열어준다.
		m_pLobbyScene.OpenCitizenInfoPanel(m_pLobbyScene.m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>().GetPanelState());

        m_pLobbyScene.SetGoodsUI();

        // 골드 패널 숙련도 레벨업 UI update
        // 만일 완전 성공이 아니라면 강화 단계를 초기화 해준다.
        if (PlayerManager.GetInst ().m_iLevelUpFailCount == 0) {
			m_pLobbyScene.m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>().UpdateLevelUpInfoCount(true);
		} else {
			m_pLobbyScene.m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>().UpdateLevelUpInfoCount(false);
		}

    }

	public void GoldLevelUpFail(int failType)
	{
		string _text = "character/lvUpByGold\n" + failType;

		m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
	}
	#endregion

	#region PvP
	public void GetPvPRank()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();

		WebServer.Instance.StartWebRequest ("pvp/getWeeklyRank", data, true, WebServer.RequestData.Type.Play);
	}

	public void GetPvPRankComplete()
	{
        // Previous season data means a season ended, so the reward panel replaces the PvP panel.
        if (PvPManager.GetInst().m_pPrevSeasonRankData != null)
        {
            m_pLobbyScene.m_pLobbyPvP.ClosePvPPanel();
            m_pLobbyScene.m_pLobbyPvP.OpenPvPRewardPanel();
        }
        else
        {
            m_pLobbyScene.m_pLobbyPvP.OpenPvPPanel();
        }
	}

	public void GetPvPRankFail(int failType)
	{
		string _text = "pvp/getWeeklyRank\n" + failType;

		m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
	}
	#endregion

	#region Mapping : regist
	public void MappingRegist(string id, string pw)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();

		// Id and password go under "id" and "pw".
		data.Add("id", id);
		data.Add("pw", pw);

		WebServer.Instance.StartWebRequest ("user/setIdPw", data, true, WebServer.RequestData.Type.Play);
	}

	public void MappingRegistComplete()
	{
        // The regist panel closes before the success message opens.
        m_pLobbyScene.CloseMappingRegistPanel();
        m_pLobbyScene.OpenOkPanel(LanguageManager.GetInst().GetText("MAPPING_REGIST_SUCCESS"), UI_Ok.State.Normal, false);
	}

	public void MappingRegistFail(int failType)
	{
		// The failure text joins the endpoint path with a localized "USER_MAPPING_SET_ID_PW_"
		// message.
		string _text = "user/setIdPw\n" + LanguageManager.GetInst ().GetText ("USER_MAPPING_SET_ID_PW_"+failType);

		m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
	}
	#endregion

	#region Mapping : get
	public void MappingGet(string id, string pw)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();

		data.Add("id", id);
		data.Add("pw", pw);

		WebServer.Instance.StartWebRequest ("user/findAccount", data, true, WebServer.RequestData.Type.Play);
	}

	public void MappingGetComplete(JsonObjectCollection data, Dictionary<string, object> request)
	{
		// Rebuilds id and pw from the request into a JsonObjectCollection for the ok-cancel
		// panel's MappingLogin action.
		JsonObjectCollection collection = new JsonObjectCollection();

		collection.Add(new JsonStringValue("id", request["id"].ToString()));
		collection.Add(new JsonStringValue("pw", request["pw"].ToString()));

		// Reads "nickName" from the response as a JsonStringValue; a value of another type makes
		// the cast throw.
		m_pLobbyScene.OpenOkCancelPanel (LanguageManager.GetInst ().GetText ("MAPPING_GET_SUCCESS",((JsonStringValue)data ["nickName"]).GetValue().ToString()),UI_OkCancel.State.MappingLogin,false,collection);
	}

	public void MappingGetFail(int failType)
	{
		// The endpoint path plus a localized "USER_MAPPING_GET_ACCOUNT_" message.
		string _text = "user/findAccount\n" + LanguageManager.GetInst ().GetText ("USER_MAPPING_GET_ACCOUNT_"+failType);

		m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
	}
	#endregion

	#region Mapping : Login
	public void MappingLogin(string id, string pw)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();

		data.Add("id", id);
		data.Add("pw", pw);

		WebServer.Instance.StartWebRequest ("user/changeAccount", data, true, WebServer.RequestData.Type.Play);
	}

	public void MappingLoginComplete()
	{
        // Switching accounts returns to the login scene.
        AutoFade.LoadLevel ("LoginScene");
	}

	public void MappingLoginFail(int failType)
	{
		// The endpoint path plus a localized "USER_MAPPING_CHANGE_ACCOUNT_" message.
		string _text = "user/changeAccount\n" + LanguageManager.GetInst ().GetText ("USER_MAPPING_CHANGE_ACCOUNT_"+failType);

		m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
	}
	#endregion

    #region 보상 (광고_출발전 준비 버프 광고보상받기)
    /// <summary>
    /// 준비 버프광고 보상
    /// </summary>
    public void AdRewardPrepareBuff(int id)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();

        // The buff id goes under "id".
        data.Add("id", id);

        WebServer.Instance.StartWebRequest ("lobby/rewardAdPick", data, true, WebServer.RequestData.Type.Play);
    }

    public void AdRewardPrepareBuffComplete()
    {
        LobbyScene_CitizenInfoPanel _citizenInfoPanel = m_pLobbyScene.m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>();
        // Updates the count on each prepare-buff content under the explore area's Grid.
        for (int i = 0; i < _citizenInfoPanel.m_pExploreBack.transform.Find("Grid").childCount; i++)
        {
            _citizenInfoPanel.m_pExploreBack.transform.Find("Grid").GetChild(i).GetComponent<LobbyScene_PrepareBuffContent>().CountUpdate();
        }
    }

    public void AdRewardPrepareBuffFail(int failType)
    {
        // Raw path and code form, for example "lobby/rewardAdPick\n2".
        string _text = "lobby/rewardAdPick\n" + failType;
        m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
    }
    #endregion

    #region 보상 (추방포인트 상자구입)
    public void BanishPointGacha()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // Banish point box sends an empty payload.
        WebServer.Instance.StartWebRequest ("lobby/rewardBanish", data, true, WebServer.RequestData.Type.Play);
    }

    public void BanishPointGachaComplete()
    {
        AnalyticsManager.GetInst().RetentionBanishPointGacha();
        m_pLobbyScene.SetGoodsUI();

        // 돌연변이, 시민 알림 갱신
        m_pLobbyScene.m_pLobbyAlarm.WaitMutationCheck();
        m_pLobbyScene.m_pLobbyAlarm.WaitCitizenCheck();

        // The banish panel closes before the reward result opens.
        m_pLobbyScene.m_pBanishPointPanel.GetComponent<LobbyScene_BanishPointPanel>().OnlyClosePanel();
        // 보상창
        m_pLobbyScene.OpenRewardResultPanel(LobbyScene_RewardResultPanel.PanelState.BanishPointGacha, LobbyScene_RewardResultPanel.BoxType.Default);
    }

    public void BanishPointGachaFail(int failType)
    {
        string _text = "lobby/rewardBanish\n" + failType;

        m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
    }
    #endregion

    #region 자동탐색
    // 요청들
    /// <summary>
    /// 자동탐색 시작
    /// </summary>
    /// <param name="characterSrl">Character srl.</param>
    /// <param name="themaId">Thema identifier.</param>
    public void AutoExploreStart(int characterSrl, int themaId, int type)
    {
        // Analytics is reported before the request, with the thema id.
        AnalyticsManager.GetInst().RetentionAutoExploreStart(themaId.ToString());

        Dictionary<string, object> data = new Dictionary<string, object>();
        // Payload keys "characterSrl", "themaId" and "type" are all read back by the handler.
        data.Add("characterSrl", characterSrl);
        data.Add("themaId", themaId);
        data.Add("type", type);

        WebServer.Instance.StartWebRequest ("autoExplore/start", data, true, WebServer.RequestData.Type.Play);
    }

    public void AutoExploreStartComplete(Dictionary<string,object> request)
    {
        m_pLobbyScene.SetGoodsUI();

        // 캐릭터 패널 닫기
        m_pLobbyScene.m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>().OnlyClosePanel();

        // 알람체크
        m_pLobbyScene.m_pLobbyAlarm.AutoExploreCheck();

        // Type 1 opens the auto-explore panel in Explore state; anything else opens it in List
        // state.
        if(int.Parse(request["type"].ToString()) == 1)
        {
            m_pLobbyScene.OpenAutoExplorePanel(LobbyScene_AutoExploreInfoPanel.PanelState.Explore, int.Parse(request["themaId"].ToString()));
        }
        else
        {
            m_pLobbyScene.OpenAutoExplorePanel(LobbyScene_AutoExploreInfoPanel.PanelState.List, int.Parse(request["themaId"].ToString()));
        }

        // The character is found by the request serial, then its unit is taken out of the elevator
        // and the scene.
        int characterSrl = int.Parse(request["characterSrl"].ToString());
        for (var i = 0; i < m_pLobbyScene.m_lCharacterUnitList.Count; i++)
        {
            if (m_pLobbyScene.m_lCharacterUnitList[i].m_pCharacterOwn.m_iId == characterSrl)
            {
                LobbyScene_CharacterUnit unit = m_pLobbyScene.m_lCharacterUnitList[i];

				// 승강기에 탑승한 시민이 탐사를 나가게 되는 경우를 위한 예외
				if(m_pLobbyScene.m_pLobbyElevator.m_pElevatorInCitizen != null 
					&& unit.m_pCharacterOwn.m_iId == m_pLobbyScene.m_pLobbyElevator.m_pElevatorInCitizen.m_pCharacterOwn.m_iId)
				{
					// 승강기에 탑승한 시민의 탐사 출견등의 이유로 탐사대기제외를 하는 경우 이동중이던 타이머 초기화
					// 승강기의 캐릭터를 초기화한다.
					m_pLobbyScene.m_pLobbyElevator.m_pElevatorInCitizen = null;

					// 이미 이동중이던 상황이였다면 기존에 동작중이던 시간을 초기화한후 carcharacterstart를 호출하지 않도록 조절
					if(m_pLobbyScene.m_pLobbyElevator.m_isElevatorMoving == true)
					{
						m_pLobbyScene.m_pLobbyElevator.m_fElevatorTimer = 0;
						m_pLobbyScene.m_pLobbyElevator.m_isElevatorMoving = false;

						// 연속이동 체크
						m_pLobbyScene.m_pLobbyElevator.ElevatorLeaveNextMoveCheck();
					}
				}

				// 승강기 대기리스트에 있다면 리스트에서 삭제
				for(int j = 0; j < m_pLobbyScene.m_pLobbyElevator.m_lElevatorWaitCitizenList.Count; j++)
				{
					if(unit.m_pCharacterOwn.m_iId == m_pLobbyScene.m_pLobbyElevator.m_lElevatorWaitCitizenList[j].m_pCharacterOwn.m_iId)
					{
						// 리스트에서 삭제
						m_pLobbyScene.m_pLobbyElevator.m_lElevatorWaitCitizenList.RemoveAt (j);

						// 대기리스트에서 삭제 이후 다른 시민을 승강기에 태우는 기능 체크
						m_pLobbyScene.m_pLobbyElevator.ElevatorLeaveNextMoveCheck ();
						break;
					}
				}

                // Destroy runs at the end of the frame; the list entry is removed at once.
                Destroy(unit.gameObject);
                m_pLobbyScene.m_lCharacterUnitList.RemoveAt(i);
                break;
            }
        }
    }

    public void AutoExploreStartFail(int failType)
    {
        string _text = "autoExplore/start\n" + failType;

        m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
    }

    /// <summary>
    /// 자동탐색 갱신
    /// </summary>
    /// <param name="autoExplores">Auto explore list.</param>
    /// <param name="type">Type.</param>
    public void AutoExploreUpdate(List<MapManager.AutoExploreInfo> autoExplores, int type)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();

        // Each entry becomes {characterSrl, themaId}; "type" picks what the handler shows.
        List<object> autoExploreObjs = new List<object>();
        for (int i = 0; i < autoExplores.Count; i++)
        {
            Dictionary<string, object> autoExploreObj = new Dictionary<string, object>();
            autoExploreObj.Add("characterSrl", autoExplores[i].m_iCharacterSrl);
            autoExploreObj.Add("themaId", autoExplores[i].m_iThemaId);
            autoExploreObjs.Add(autoExploreObj);
        }

        data.Add("autoExploreDatas", autoExploreObjs);
        data.Add("type", type);

        WebServer.Instance.StartWebRequest("autoExplore/check", data, true, WebServer.RequestData.Type.Play);
    }

    public void AutoExploreUpdateComplete(JsonObjectCollection data, Dictionary<string,object> request)
    {
        int type = int.Parse(request["type"].ToString());
        // Types 1 and 2 use only the first entry, since each loop breaks after one pass; an empty
        // list does nothing.
        if(type == 1)
        {
            List<object> autoExploreObjs = (List<object>)request["autoExploreDatas"];
            for (int i = 0; i < autoExploreObjs.Count; i++)
            {
                Dictionary<string, object> autoExploreObj = (Dictionary<string, object>)autoExploreObjs[i];

                int themaId = int.Parse(autoExploreObj["themaId"].ToString());

                m_pLobbyScene.CloseMapSelectPanel();
                m_pLobbyScene.OpenAutoExplorePanel(LobbyScene_AutoExploreInfoPanel.PanelState.Explore, themaId);

                break;
            }
        }
        else if(type == 2)
        {
            List<object> autoExploreObjs = (List<object>)request["autoExploreDatas"];
            for (int i = 0; i < autoExploreObjs.Count; i++)
            {
                Dictionary<string, object> autoExploreObj = (Dictionary<string, object>)autoExploreObjs[i];

                int themaId = int.Parse(autoExploreObj["themaId"].ToString());

                m_pLobbyScene.CloseAutoExploreListPanel();
                m_pLobbyScene.OpenAutoExplorePanel(LobbyScene_AutoExploreInfoPanel.PanelState.List, themaId);

                break;
            }
        }
        else if(type == 3)
        {
            // Type 3 unlocks the panel's per-second update and refreshes character state.
            LobbyScene_AutoExploreInfoPanel panel = m_pLobbyScene.m_pAutoExplorePanel.GetComponent<LobbyScene_AutoExploreInfoPanel>();
            panel.SetSecondUpdateLock(false);
            panel.CharacterStateUpdate();
        }
        else if(type == 4)
        {
            //탐험하러 가기 버튼
            m_pLobbyScene.OpenMapSelectPanel();
        }
        else if(type == 5)
        {
            // Type 5 opens the auto-explore list.
            m_pLobbyScene.OpenAutoExploreListPanel();
        }
    }

    public void AutoExploreUpdateFail(int failType)
    {
        string _text = "autoExplore/check\n" + failType;

        m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
    }
    #endregion

    #region 국기
    public void SetNationCode(int nationCode)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // Nation code goes under "countryCode".
        data.Add("countryCode", nationCode);

        WebServer.Instance.StartWebRequest ("user/updateCountryCode", data, true, WebServer.RequestData.Type.Play);
    }

    public void SetNationCodeComplete()
    {
        // The flag panel applies the chosen flag only after the server confirms.
        m_pLobbyScene.m_pNationSelectPanel.GetComponent<LobbyScene_FlagSelectPanel>().NowFlagSet();
    }

    public void SetNationCodeFail(int failType)
    {
        string _text = "user/updateCountryCode\n" + failType;

        m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
    }

	#endregion

	#region 소비성 자동탐색 관련
	// 요청들
	/// <summary>
	/// 자동탐색 귀환 시작
	/// </summary>
	/// <param name="characterSrl">Character srl.</param>
	/// <param name="themaId">Thema identifier.</param>
	public void AutoExploreReturnStart(int characterSrl, int themaId)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		// The character and thema id are sent as "characterSrl" and "themaId".
		data.Add("characterSrl", characterSrl);
		data.Add("themaId", themaId);

		WebServer.Instance.StartWebRequest ("autoExplore/return", data, true, WebServer.RequestData.Type.Play);
	}

	public void AutoExploreReturnStartComplete()
	{
		// 그대로 상태창을 갱신한다.
		m_pLobbyScene.m_pAutoExplorePanel.GetComponent<LobbyScene_AutoExploreInfoPanel>().SetSecondUpdateLock(false);
		m_pLobbyScene.m_pAutoExplorePanel.GetComponent<LobbyScene_AutoExploreInfoPanel>().CharacterStateUpdate();
	}

	public void AutoExploreReturnStartFail(int failType)
	{
		string _text = "autoExplore/return\n" + failType;

		m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
	}

	/// <summary>
	/// 자동탐색 재탐색
	/// </summary>
	/// <param name="characterSrl">Character srl.</param>
	/// <param name="themaId">Thema identifier.</param>
	public void AutoExploreReExplore(int characterSrl, int themaId)
	{
		// Re-explore analytics runs before the request.
		AnalyticsManager.GetInst().RetentionAutoExploreReStart(themaId.ToString());

		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("characterSrl", characterSrl);
		data.Add("themaId", themaId);

		WebServer.Instance.StartWebRequest ("autoExplore/reExplore", data, true, WebServer.RequestData.Type.Play);
	}

	public void AutoExploreReExploreComplete()
	{
		// 그대로 상태창을 갱신한다.
		m_pLobbyScene.m_pAutoExplorePanel.GetComponent<LobbyScene_AutoExploreInfoPanel>().SetSecondUpdateLock(false);
		m_pLobbyScene.m_pAutoExplorePanel.GetComponent<LobbyScene_AutoExploreInfoPanel>().CharacterStateUpdate();
	}

	public void AutoExploreReExploreFail(int failType)
	{
		string _text = "autoExplore/reExplore\n" + failType;

		m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
	}

	/// <summary>
	/// 귀한요청에 의해서 결과를 주는 응답
	/// </summary>
	/// <param name="characterSrl">Character srl.</param>
	/// <param name="themaId">Thema identifier.</param>
	public void AutoExploreReturnEnd(int characterSrl, int themaId)
	{
		// End analytics runs before the request.
		AnalyticsManager.GetInst().RetentionAutoExploreEnd(themaId.ToString());

		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("characterSrl", characterSrl);
		data.Add("themaId", themaId);

		WebServer.Instance.StartWebRequest ("autoExplore/end", data, true, WebServer.RequestData.Type.Play);
	}

	public void AutoExploreReturnEndComplete(Dictionary<string,object> request)
	{
		// Finds the character by the request serial and spawns a new lobby unit for it. It is
		// added to the unit list and the explore-wait list.
		for (int i = 0; i < PlayerManager.GetInst().m_lCharacterList.Count; i++)
		{
			if (PlayerManager.GetInst().m_lCharacterList[i].m_iId == int.Parse(request["characterSrl"].ToString()))
			{
                // Back home, it waits at the gate to report, as an explore start leaves it.
                PlayerManager.GetInst().m_lCharacterList[i].m_iExploreWaitType = 2;
                GameObject characterUnit = Instantiate(m_pLobbyScene.m_pCharacterUnitRes) as GameObject;
                characterUnit.GetComponent<LobbyScene_CharacterUnit>().Init(PlayerManager.GetInst().m_lCharacterList[i], m_pLobbyScene);
                characterUnit.GetComponent<LobbyScene_CharacterUnit>().SetStartState();

                m_pLobbyScene.m_lCharacterUnitList.Add(characterUnit.GetComponent<LobbyScene_CharacterUnit>());
                PlayerManager.GetInst().m_lExploreWaitList.Add(PlayerManager.GetInst().m_lCharacterList[i]);

				break;
			}
		}

        // The panel and black background are hidden only if the panel is still active.
        if(m_pLobbyScene.m_pAutoExplorePanel.activeSelf == true)
        {
			m_pLobbyScene.m_pBlackBG.SetActive (false);
			m_pLobbyScene.m_pAutoExplorePanel.gameObject.SetActive (false);
        }

        // The lobby flag is set before the auto-explore and explore-wait alarms are rechecked.
        m_pLobbyScene.m_isAutoExploreReturnEndCheck = true;
        m_pLobbyScene.m_pLobbyAlarm.AutoExploreCheck();
        m_pLobbyScene.m_pLobbyAlarm.ExploreWaitCharacterCheck();
    }

	public void AutoExploreReturnEndFail(int failType)
	{
		string _text = "autoExplore/end\n" + failType;

		m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
	}

	// 즉시 귀환
	/// <summary>
	/// 귀한요청에 의해서 결과를 주는 응답
	/// </summary>
	/// <param name="characterSrl">Character srl.</param>
	/// <param name="themaId">Thema identifier.</param>
	public void AutoExploreFastReturnEnd(int characterSrl, int themaId)
	{
		// Fast return reports a ruby spend before the request.
		AnalyticsManager.GetInst().RetentionRubySpend("AutoExploreFastReturn");

		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("characterSrl", characterSrl);
		data.Add("themaId", themaId);

		WebServer.Instance.StartWebRequest ("autoExplore/fastReturn", data, true, WebServer.RequestData.Type.Play);
	}

	public void AutoExploreFastReturnEndComplete(Dictionary<string,object> request)
	{
		// Same respawn as the normal return end.
		for (int i = 0; i < PlayerManager.GetInst().m_lCharacterList.Count; i++)
		{
			if (PlayerManager.GetInst().m_lCharacterList[i].m_iId == int.Parse(request["characterSrl"].ToString()))
			{
                // Back home, it waits at the gate to report, as an explore start leaves it.
                PlayerManager.GetInst().m_lCharacterList[i].m_iExploreWaitType = 2;
                GameObject characterUnit = Instantiate(m_pLobbyScene.m_pCharacterUnitRes) as GameObject;
                characterUnit.GetComponent<LobbyScene_CharacterUnit>().Init(PlayerManager.GetInst().m_lCharacterList[i], m_pLobbyScene);
                characterUnit.GetComponent<LobbyScene_CharacterUnit>().SetStartState();

				m_pLobbyScene.m_lCharacterUnitList.Add(characterUnit.GetComponent<LobbyScene_CharacterUnit>());
				PlayerManager.GetInst().m_lExploreWaitList.Add(PlayerManager.GetInst().m_lCharacterList[i]);

				break;
			}
		}

		// 재화 갱신
		m_pLobbyScene.SetGoodsUI ();

		// Hides the panel and background without checking that they are active.
		m_pLobbyScene.m_pBlackBG.SetActive (false);
		m_pLobbyScene.m_pAutoExplorePanel.gameObject.SetActive (false);

		m_pLobbyScene.m_pLobbyAlarm.AutoExploreCheck();
		m_pLobbyScene.m_pLobbyAlarm.ExploreWaitCharacterCheck();
	}

	public void AutoExploreFastReturnEndFail(int failType)
	{
		string _text = "autoExplore/fastReturn\n" + failType;

		m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
	}

	/// <summary>
	/// 부활 요청
	/// </summary>
	/// <param name="characterSrl">Character srl.</param>
	/// <param name="themaId">Thema identifier.</param>
	public void AutoExploreRevival(int characterSrl, int themaId)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("characterSrl", characterSrl);
		data.Add("themaId", themaId);

		// Revival sends the character and thema id.
		WebServer.Instance.StartWebRequest ("autoExplore/resurrection", data, true, WebServer.RequestData.Type.Play);
	}

	public void AutoExploreRevivalComplete()
	{
		// 그대로 상태창을 갱신한다.
		m_pLobbyScene.m_pAutoExplorePanel.GetComponent<LobbyScene_AutoExploreInfoPanel>().SetSecondUpdateLock(false);
		m_pLobbyScene.m_pAutoExplorePanel.GetComponent<LobbyScene_AutoExploreInfoPanel>().CharacterStateUpdate();
	}

	public void AutoExploreRevivalFail(int failType)
	{
		string _text = "autoExplore/resurrection\n" + failType;

		m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
	}

	/// <summary>
	/// 자동탐색 포기 요청
	/// </summary>
	/// <param name="characterSrl">Character srl.</param>
	/// <param name="themaId">Thema identifier.</param>
	public void AutoExploreGiveUp(int characterSrl, int themaId)
	{
		// Give-up analytics runs before the request.
		AnalyticsManager.GetInst().RetentionAutoExploreGiveUp(themaId.ToString());

		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("characterSrl", characterSrl);
		data.Add("themaId", themaId);

		WebServer.Instance.StartWebRequest ("autoExplore/giveup", data, true, WebServer.RequestData.Type.Play);
	}

	public void AutoExploreGiveUpComplete(Dictionary<string,object> request)
	{
		// Same respawn into the lobby as the return end.
		for (int i = 0; i < PlayerManager.GetInst().m_lCharacterList.Count; i++)
		{
			if (PlayerManager.GetInst().m_lCharacterList[i].m_iId == int.Parse(request["characterSrl"].ToString()))
			{
                // Back home, it waits at the gate to report, as an explore start leaves it.
                PlayerManager.GetInst().m_lCharacterList[i].m_iExploreWaitType = 2;
                GameObject characterUnit = Instantiate(m_pLobbyScene.m_pCharacterUnitRes) as GameObject;
                characterUnit.GetComponent<LobbyScene_CharacterUnit>().Init(PlayerManager.GetInst().m_lCharacterList[i], m_pLobbyScene);
                characterUnit.GetComponent<LobbyScene_CharacterUnit>().SetStartState();

				m_pLobbyScene.m_lCharacterUnitList.Add(characterUnit.GetComponent<LobbyScene_CharacterUnit>());
				PlayerManager.GetInst().m_lExploreWaitList.Add(PlayerManager.GetInst().m_lCharacterList[i]);

				break;
			}
		}
        
		// Hides the panel and background unconditionally.
		m_pLobbyScene.m_pBlackBG.SetActive (false);
		m_pLobbyScene.m_pAutoExplorePanel.gameObject.SetActive (false);

		m_pLobbyScene.m_pLobbyAlarm.AutoExploreCheck();
		m_pLobbyScene.m_pLobbyAlarm.ExploreWaitCharacterCheck();

    }

	public void AutoExploreGiveUpFail(int failType)
	{
		string _text = "autoExplore/giveup\n" + failType;

		m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
	}

	#endregion 

	#region 챌린지 보상 관련
	/// <summary>
	/// 챌린지 보상을 받는 요청 
	/// </summary>
	/// <param name="themaId">Thema identifier.</param>
	/// <param name="rewardId">Reward identifier.</param>
	public void ChallengeRewardGet(int themaId, int rewardId)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();

		// The thema id and reward id go under "themaId" and "challengeReward".
		data.Add("themaId", themaId);
		data.Add("challengeReward", rewardId);

		WebServer.Instance.StartWebRequest ("lobby/rewardChallenge", data, true, WebServer.RequestData.Type.Play);
	}

	public void ChallengeRewardGetComplete()
	{
		// Map select closes before the reward result opens.
		m_pLobbyScene.CloseMapSelectPanel ();
		m_pLobbyScene.OpenRewardResultPanel (LobbyScene_RewardResultPanel.PanelState.ChallengeReward, LobbyScene_RewardResultPanel.BoxType.Default);
	}

	public void ChallengeRewardGetFail(int failType)
	{
		string _text = "lobby/rewardChallenge\n" + failType;

		m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
	}
	#endregion

    #region 재화환불을 대비한 결제중인 아이템 수령
    /// <summary>
    /// 재화환불을 대비한 결제중인 아이템 수령 요청
    /// 
    /// InApp으로 부터 받은 결제중 보안데이터 Array를 List로 만들어 서버에 전송하여야한다.
    /// List에 만들때 결제에대한 값인 Id 값이 fieldcode와 동일해야하며 결제중 보안데이터 값 또한 string으로 변경하여 전송해주어야한다.
    /// 그리고 platformID를 체크,같이 보낸다.(google = 1 / ios = 2)
    /// 
    /// </summary>
    public void RemainInAppProductGet()
    {
        // One entry per pending in-app product: the sale id found by store product id, the receipt
        // text, and platform type 1.
        Dictionary<string, object> data = new Dictionary<string, object>();

        List<object> _productSales = new List<object>();

        //요청하기위한 소비성 아이템들의 Id와 결제하기 위해 필요한 Verify 값
        for (int i = 0; i < InAppManager.Instance.m_lBuyProductData.Count; i++)
        {
			Dictionary<string, object> _productSale = new Dictionary<string, object> ();

			_productSale.Add("id" , MarketManager.GetInst (). GetMarketSaleData (InAppManager.Instance.m_lBuyProductData[i].m_strProductId).m_iId);
			_productSale.Add("inAppPaidObj" , InAppManager.Instance.m_lBuyProductData[i].m_strInAppPaidObj);

            int platformType = 0;

            // google = 1 / ios = 2
			platformType = 1;

			_productSale.Add("platformType" , platformType);
		
			_productSales.Add(_productSale);
        }

        data.Add("products", _productSales);

        //Request
        WebServer.Instance.StartWebRequest("lobby/rePayment", data, true, WebServer.RequestData.Type.Play);
    }

    public void RemainInAppProductGetComplete(Dictionary<string, object> request)
    {
        // Confirms each sale's in-app name with InAppManager, by the id sent back in "products".
        List<object> _productSales = (List<object>)request["products"];

        // 획득처리가 완료된 아이템의 id에 매핑됐었던 InApp에 대한 id를 이용하여 정상처리 되었다는 팝업을 출력한다.
        for (int i = 0; i < _productSales.Count; i++)
        {
            Dictionary<string, object> _element = (Dictionary<string, object>)_productSales[i];

            InAppManager.Instance.ConfirmPendingPurchase(
                MarketManager.GetInst ().GetMarketSaleData(int.Parse(_element["id"].ToString())).m_strInAppName);
        }

        // 모두 정상 수령됬다는 문구 출력
        m_pLobbyScene.OpenOkPanel (LanguageManager.GetInst ().GetText ("INAPP_FAIL_ITEM_STORAGE_GET"),
									UI_Ok.State.Normal,false);
        // Lobby 초기처리 되도록 타이머 세팅 
        m_pLobbyScene.LobbySceneStepCheck();
    }

    public void RemainInAppProductGetFail(int failType)
    {
        // 정상적이지 않은 상황에서 값이 들어왔을 경우
        string _text = "lobby/rePayment\n" + failType;
        m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
    }
    #endregion

	#region 가이드 미션 보상 등록관련
	/// <summary>
	/// 보상을 등록요청 
	/// </summary>
	public void GetGuideMissionReward(int id)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		// The guide step id goes under "tutorialDepth".
		data.Add("tutorialDepth", id);

		WebServer.Instance.StartWebRequest ("lobby/rewardTutorial", data, true, WebServer.RequestData.Type.Play);
	}

	/// <summary>
	/// 보상을 등록 성공후 보상을 우편함에 넣고 다음 미션을 받는다.
	/// </summary>
	public void GetGuideMissionRewardComplete(Dictionary<string,object> request)
	{
		m_pLobbyScene.CloseMissionPanel ();

		// Gold and ruby rewards each open a result panel; other reward types open none.
		GuideManager.GuideStepData _stepData = GuideManager.GetInst ().GetGuideStepData (int.Parse(request ["tutorialDepth"].ToString ()));

		if (_stepData.m_iRewardType == (int)RewardManager.Type.Gold) {
			m_pLobbyScene.OpenRewardResultPanel (LobbyScene_RewardResultPanel.PanelState.GuideMissionReward, LobbyScene_RewardResultPanel.BoxType.Gold);
		}

		if (_stepData.m_iRewardType == (int)RewardManager.Type.Ruby) {
			m_pLobbyScene.OpenRewardResultPanel (LobbyScene_RewardResultPanel.PanelState.GuideMissionReward, LobbyScene_RewardResultPanel.BoxType.Ruby);
		}
	}

	public void GetGuideMissionRewardFail(int failType)
	{
		string _text = "lobby/rewardTutorial\n" + failType;

		m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
	}

	#endregion

	#region 컬렉션 이벤트 보상 요청
	/// <summary>
	/// 컬렉션 이벤트 보상 요청
	/// </summary>
	public void GetCollectionReward(int _srl)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		// The event serial goes under "eventSrl".
		data.Add("eventSrl", _srl);

		WebServer.Instance.StartWebRequest ("lobby/rewardCollection", data, true, WebServer.RequestData.Type.Play);
	}

	/// <summary>
	/// 컬렉션 이벤트 보상 성공 후 보상 처리 및 출력
	/// </summary>
	public void GetCollectionRewardSuccess(Dictionary<string,object> _reqData)
	{
        // Reports both the event join and the reward claim for the same serial.
        AnalyticsManager.GetInst().RetentionCollectionEventJoin(_reqData["eventSrl"].ToString());
        AnalyticsManager.GetInst().RetentionCollectionEventGetReward(_reqData["eventSrl"].ToString());

		// Hides the event panel, refreshes goods and alarms, then shows the reward.
		m_pLobbyScene.collectionEventPanel.Hide ();

		// 재화 갱신
		m_pLobbyScene.SetGoodsUI ();

		// 돌연변이, 시민 알림 갱신
		m_pLobbyScene.m_pLobbyAlarm.WaitMutationCheck();
		m_pLobbyScene.m_pLobbyAlarm.WaitCitizenCheck();

		m_pLobbyScene.OpenRewardResultPanel (LobbyScene_RewardResultPanel.PanelState.CollectionEvent, LobbyScene_RewardResultPanel.BoxType.Default);
	}
		
	public void GetCollectionRewardFail(int failType)
	{
		string _text = "lobby/rewardCollection\n" + failType;

		m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
	}

	/// <summary>
	/// 컬렉션 이벤트 광고 시청 보상 ( 로그인, 호출방식 다름) 
	/// </summary>
	public void GetADItem(int _id)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		// The event item id goes under "eventItem".
		data.Add("eventItem", _id);

		WebServer.Instance.StartWebRequest ("lobby/rewardAdCollection", data, true, WebServer.RequestData.Type.Play);
	}

	public void GetAdItemSuccess()
	{
		// Same refresh and result as the collection reward.
		m_pLobbyScene.collectionEventPanel.Hide ();

		// 재화 갱신
		m_pLobbyScene.SetGoodsUI ();

		// 돌연변이, 시민 알림 갱신
		m_pLobbyScene.m_pLobbyAlarm.WaitMutationCheck();
		m_pLobbyScene.m_pLobbyAlarm.WaitCitizenCheck();

		m_pLobbyScene.OpenRewardResultPanel (LobbyScene_RewardResultPanel.PanelState.CollectionEvent, LobbyScene_RewardResultPanel.BoxType.Default);
	}

	public void GetADItemFail(int failType)
	{
		string _text = "lobby/rewardCollection\n" + failType;

		m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
	}

	/// <summary>
	/// 시민 획득 공유하기 보상 요청
	/// </summary>
	public void GetCharacterReward(int _characterId, int _id)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		// Sends the character id and reward id.
		data.Add("characterId", _characterId);
		data.Add("id", _id);

		WebServer.Instance.StartWebRequest ("lobby/rewardCharacter", data, true, WebServer.RequestData.Type.Play);
	}

	public void GetCharacterRewardSuccess()
	{
		// Hides the reward panel, refreshes, and shows the CollectionCharacter result.
		m_pLobbyScene.collectionRewardPanel.Hide ();

		// 재화 갱신
		m_pLobbyScene.SetGoodsUI ();

		// 돌연변이, 시민 알림 갱신
		m_pLobbyScene.m_pLobbyAlarm.WaitMutationCheck();
		m_pLobbyScene.m_pLobbyAlarm.WaitCitizenCheck();

		m_pLobbyScene.OpenRewardResultPanel (LobbyScene_RewardResultPanel.PanelState.CollectionCharacter, LobbyScene_RewardResultPanel.BoxType.Default);
	}

	public void GetCharacterRewardFail(int failType)
	{
		string _text = "lobby/rewardCharacter\n" + failType;

		m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
	}

	/// <summary>
	/// 시민 조합보상
	/// </summary>
	/// <param name="_id">Identifier.</param>
	public void GetSetCharacterReward(int _id)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		// Set reward sends only its id.
		data.Add("id", _id);

		WebServer.Instance.StartWebRequest ("lobby/rewardSetCharacter", data, true, WebServer.RequestData.Type.Play);
	}

	public void GetSetCharacterRewardSuccess()
	{
		// Same refresh and CollectionCharacter result as the single-character reward.
		m_pLobbyScene.collectionRewardPanel.Hide ();

		// 재화 갱신
		m_pLobbyScene.SetGoodsUI ();

		// 돌연변이, 시민 알림 갱신
		m_pLobbyScene.m_pLobbyAlarm.WaitMutationCheck();
		m_pLobbyScene.m_pLobbyAlarm.WaitCitizenCheck();

		m_pLobbyScene.OpenRewardResultPanel (LobbyScene_RewardResultPanel.PanelState.CollectionCharacter, LobbyScene_RewardResultPanel.BoxType.Default);
	}

	public void GetSetCharacterRewardFail(int failType)
	{
		string _text = "lobby/rewardSetCharacter\n" + failType;

		m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
	}

	#endregion

	#region 캐릭터 커스터마이징 요청
	/// <summary>
	/// 캐릭터의 커스터마이징 요청
	/// </summary>
	public void ChangeCharacterCustomize(int _characterSrl, CustomizeCharacterPanel.Type _type, int _id, int _isAD)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("characterSrl", _characterSrl);

		// Hair, Skin and Gender each send one id; other types besides Random send only the serial
		// and ad flag.
		switch (_type) 
		{
		case CustomizeCharacterPanel.Type.Hair:
			data.Add ("hairId", _id);
			break;

		case CustomizeCharacterPanel.Type.Skin:
			data.Add ("skinColorId", _id);
			break;

		case CustomizeCharacterPanel.Type.Gender:
			data.Add ("sexType", _id);
			break;

		case CustomizeCharacterPanel.Type.Random:
			// 랜덤
			int _randomHairId = UnityEngine.Random.Range(0, CharacterManager.GetInst().m_lHairDataList.Count);
			data.Add ("hairId", CharacterManager.GetInst().m_lHairDataList[_randomHairId].m_iId);
			// 랜덤
			data.Add ("skinColorId", UnityEngine.Random.Range(1, 5));
			// 랜덤
			data.Add ("sexType", UnityEngine.Random.Range(1, 3));
			break;

		default:
			break;
		}

		data.Add("ad", _isAD);

		WebServer.Instance.StartWebRequest ("character/skinChange", data, true, WebServer.RequestData.Type.Play);
	}

	public void ChangeCharacterCustomizeSuccess()
	{
		// The base costume is applied first, then equipped items on top of it, on the selected
		// character's unit.
		for (int i = 0; i < m_pLobbyScene.m_lCharacterUnitList.Count; i++)
		{
			if (m_pLobbyScene.m_lCharacterUnitList[i].m_pCharacterOwn.m_iId == m_pLobbyScene.m_pSelectCharacter.m_iId)
			{
				CharacterManager.CharacterOwn _own = m_pLobbyScene.m_lCharacterUnitList[i].m_pCharacterOwn;

				CharacterManager.GetInst().SetBaseCostume(m_pLobbyScene.m_lCharacterUnitList[i].m_pSkeletonAnim, _own.m_pData);
				CharacterManager.GetInst().SetEquipItemCostume(m_pLobbyScene.m_lCharacterUnitList[i].m_pSkeletonAnim, _own.m_pData, _own.m_lEquipItem);
				break;
			}
		}

		// The customize panel hides before goods refresh.
		m_pLobbyScene.customizeCharacterPanel.Hide ();

		// 재화 갱신
		m_pLobbyScene.SetGoodsUI ();
	}

	public void ChangeCharacterCustomizeFail(int failType)
	{
		string _text = "lobby/rewardSetCharacter\n" + failType;

		m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
	}
	#endregion

	#region 무한 대피소
	/// <summary>
	/// 대피소 랭킹 정보 획득
	/// </summary>
	public void GetInfinityShelterInfo()
	{
		// Rank info sends an empty payload; success shows the panel.
		Dictionary<string, object> data = new Dictionary<string, object>();
		WebServer.Instance.StartWebRequest ("infinityExplore/getInfinityRank", data, true, WebServer.RequestData.Type.Play);
	}

	public void GetInfinityShelterInfoSuccess()
	{
		m_pLobbyScene.infinityShelterPanel.Show ();
	}

	public void GetInfinityShelterInfoFail(int failType)
	{
		string _text = "infinityExplore/getInfinityRank\n" + failType;

		m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
	}

	public void GetInfinityShelterClearCharacterInfo(int _mapID, List<int> _shownCharacter, int _isAd = 0)
	{
		// Sends the ad flag, map id and the list of already shown characters.
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("isAD", _isAd);
		data.Add("mapId", _mapID);
		data.Add("shownCharacter", _shownCharacter);

		WebServer.Instance.StartWebRequest ("infinityExplore/getHighFloorPlayer", data, true, WebServer.RequestData.Type.Play);
	}

	public void GetInfinityShelterClearCharacterInfoSuccess(Dictionary<string,object> _reqData)
	{
		// isAD must parse as an integer; 1 plays an ad instead of showing the panel.
		int _isAd = int.Parse (_reqData ["isAD"].ToString ());

        // When the search finds no other clearer, the panel shows its none state; a first look with
        // no record shows nothing.
        if (InfinityShelterManager.Instance.clearCharacterData == null)
        {
            if (_isAd == 1)
                m_pLobbyScene.infinityClearUserPanel.Show ();
            return;
        }

		// With data present, an ad search plays the ad; otherwise the panel shows directly.
		if(_isAd  == 1)
		{
            AdManager.Instance.PlayAd(AdManager.State.InfinityShelterSearch, null);
		}
		else
		{
			m_pLobbyScene.infinityClearUserPanel.Show ();
		}
	}

	public void GetInfinityShelterClearCharacterInfoFail(int failType)
	{
		string _text = "infinityExplore/getHighFloorPlayer\n" + failType;

        // Code 2 uses the localized "none" text instead of the raw path.
        if (failType == 2)
        {
            _text = LanguageManager.GetInst().GetText("INFINITY_CLEARUSER_NONE");
        }

		m_pLobbyScene.OpenOkPanel(_text, UI_Ok.State.Normal, false);
	}
	#endregion
}
