/*
 * Lists the items and rescued characters that the lobby's selected character brought back from
 * exploring, and lets the player sell or convert chosen items to fuel in bulk before confirming
 * the return. OpenPanel stores the lobby controller, the mode and the entry route, then
 * UpdatePanel rebuilds the rows. The bundle buttons switch m_eType, and PanelStateUpdate opens the
 * matching per-row counters. UpdateBundleTotal sums the chosen counts. BundleOkBtn gathers the
 * chosen items into m_dBundleList and either sends them or asks for confirmation first.
 * ExploreReturnBtn checks inventory and waiting-list capacity before the return is sent.
 */
using UnityEngine;
using System.Collections.Generic;

public class LobbyScene_ExploreReturnPanel : MonoBehaviour 
{
    /// <summary>
    /// Records how the panel was reached. On close, ClosePanel reopens the citizen list with false
    /// for ListSelect and true for DirectSelect.
    /// </summary>
    public enum PanelState
    {
        ListSelect,
        DirectSelect,
    }
    //-------------------------------------------------------------------------------------------------------------------
    // Module Variabl
    //-------------------------------------------------------------------------------------------------------------------
    private LobbyScene_Controller m_pLobbyScene;
    public UITable m_pExploreReturnListTable;
    public GameObject m_pItemListContent;
    public GameObject m_pMutationListContent; 

    /// <summary>
    /// Holds the last total from UpdateBundleTotal: gold in Sell mode, fuel in any other mode.
    /// </summary>
    private int m_iBundleTotalValue;
    public GameObject m_pBundleBtn;
    public GameObject m_pBundleBack;

    /// <summary>
    /// Normal shows the bundle button; Sell and Fuel hide it and show the bundle bar with per-row
    /// counters.
    /// </summary>
    public enum Type
    {
        Sell,
        Fuel,
        Normal,
    }
    private Type m_eType;
    private PanelState m_ePanelState;
    /// <summary>
    /// Maps an item serial to the chosen count. BundleOkBtn rebuilds it, and BundleOk sends it
    /// again, so BundleOk relies on an earlier BundleOkBtn.
    /// </summary>
    [HideInInspector]public Dictionary<long, int> m_dBundleList;


    public PanelState GetPanelState()
    {
        return m_ePanelState;
    }

    public void OpenPanel(bool isTopUp, Type type,PanelState state)
    {
        // The controller is looked up again on every open. Every method except CloseOnlyPanel
        // reads this reference, so OpenPanel must run before any of them.
        m_pLobbyScene = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
        gameObject.SetActive(true);

        m_eType = type;
        m_ePanelState = state;
        UpdatePanel(isTopUp);
    }

    public void UpdatePanel(bool isTopUp)
    {
        // Always restores the normal button bar, whatever m_eType holds; no item counters are
        // opened here.
        m_pBundleBtn.SetActive(true);
        m_pBundleBack.SetActive(false);

        // The child count is read once before the loop. DestroyImmediate removes a child at once
        // and the next one shifts to index 0, so deleting index 0 max times empties the table.
        for (int i = 0, max = m_pExploreReturnListTable.transform.childCount; i < max; i++)
        {
            Transform temp = m_pExploreReturnListTable.transform.GetChild(0);
            DestroyImmediate(temp.gameObject);
        }
        // Item rows are added before rescued-character rows. The "Empty" marker shows only when
        // both lists are empty.
        if (m_pLobbyScene.m_pSelectCharacter.m_lHaveItem.Count + m_pLobbyScene.m_pSelectCharacter.m_lRescueCharacter.Count != 0)
        {
            transform.Find("Empty").gameObject.SetActive(false);

            for (int i = 0; i < m_pLobbyScene.m_pSelectCharacter.m_lHaveItem.Count; i++)
            {
                GameObject temp = NGUITools.AddChild(m_pExploreReturnListTable.gameObject, m_pItemListContent);
                temp.GetComponent<LobbyScene_ItemListContent>().Init(m_pLobbyScene.m_pSelectCharacter.m_lHaveItem[i], LobbyScene_ItemListContent.State.Return, 0);
            }

            for (int i = 0; i < m_pLobbyScene.m_pSelectCharacter.m_lRescueCharacter.Count; i++)
            {
                GameObject temp = NGUITools.AddChild(m_pExploreReturnListTable.gameObject, m_pMutationListContent);
                temp.GetComponent<LobbyScene_MutationWaitListContent>().Init(m_pLobbyScene.m_pSelectCharacter.m_lRescueCharacter[i]);
            }

            m_pExploreReturnListTable.GetComponent<UITable>().Reposition();

            // True scrolls the list back to the top; false keeps the current scroll position.
            if (isTopUp)
            {
                m_pExploreReturnListTable.transform.parent.GetComponent<UIScrollView>().SetDragAmount(0.0f, 0.0f, false);
            }
        }
        else
        {
            transform.Find("Empty").gameObject.SetActive(true);
        }

		/// 가이드
        m_pLobbyScene.GuideFocusOff(transform.Find("ReturnBtn"));
		if (!TutorialManager.Instance.isEnable)
		{
			if(PlayerPrefs.GetInt("ExploreReturn", 0) == 0
					&& PlayerPrefs.GetInt("GuideStep", 1) == 2 )
			{
				m_pLobbyScene.GuideFocusOn(transform.Find("ReturnBtn"), true);
			}
		}

    }
    /// <summary>
    /// Applies m_eType to the UI. Normal closes the counters. Sell and Fuel relabel the OK button,
    /// swap the currency icon, open the matching counters and recompute the total.
    /// </summary>
    private void PanelStateUpdate()
    {
        switch(m_eType)
        {
            case Type.Normal:
                m_pBundleBtn.SetActive(true);
                m_pBundleBack.SetActive(false);

                // Only item rows carry LobbyScene_ItemListContent, so the null check skips the
                // rescued-character rows.
                for (int i = 0; i < m_pExploreReturnListTable.transform.childCount; i++)
                {
                    if (m_pExploreReturnListTable.transform.GetChild(i).GetComponent<LobbyScene_ItemListContent>() != null)
                        m_pExploreReturnListTable.transform.GetChild(i).GetComponent<LobbyScene_ItemListContent>().CountClose();
                }
                break;

            case Type.Sell:
                m_pBundleBtn.SetActive(false);
                m_pBundleBack.SetActive(true);
                m_pBundleBack.transform.Find("OkBtn/Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SELL");
                m_pBundleBack.transform.Find("Sprite").GetComponent<UISprite>().spriteName = "lobby_icon_gold";

                for ( int i = 0; i < m_pExploreReturnListTable.transform.childCount; i++ )
                {
                    if ( m_pExploreReturnListTable.transform.GetChild(i).GetComponent<LobbyScene_ItemListContent>() != null)
                        m_pExploreReturnListTable.transform.GetChild(i).GetComponent<LobbyScene_ItemListContent>().SellCountOpen();
                }

                UpdateBundleTotal();
                break;

            case Type.Fuel:
                m_pBundleBtn.SetActive(false);
                m_pBundleBack.SetActive(true);
                m_pBundleBack.transform.Find("OkBtn/Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("CHARGE");
                m_pBundleBack.transform.Find("Sprite").GetComponent<UISprite>().spriteName = "lobby_icon_fuel";
                for (int i = 0; i < m_pExploreReturnListTable.transform.childCount; i++)
                {
                    if (m_pExploreReturnListTable.transform.GetChild(i).GetComponent<LobbyScene_ItemListContent>() != null)
                        m_pExploreReturnListTable.transform.GetChild(i).GetComponent<LobbyScene_ItemListContent>().FuelCountOpen();
                }
                UpdateBundleTotal();
                break;
        }
    }
    /// <summary>
    /// Walks the item rows and adds the per-unit sell gold or fuel for the item's type, grade and
    /// grade level, multiplied by the chosen count. Rows with a count of 0 add nothing.
    /// </summary>
    public void UpdateBundleTotal()
    {
        m_iBundleTotalValue = 0;
        for (int i = 0; i < m_pExploreReturnListTable.transform.childCount; i++)
        {
            if (m_pExploreReturnListTable.transform.GetChild(i).GetComponent<LobbyScene_ItemListContent>() != null)
            {
                LobbyScene_ItemListContent temp = m_pExploreReturnListTable.transform.GetChild(i).GetComponent<LobbyScene_ItemListContent>();
                if ( temp.GetCount() != 0 )
                {
                    ItemManager.ItemData itemdata = temp.m_pItemOwn.tableData;
                    int value = 0;
                    if (m_eType == Type.Sell)
                        value = ItemManager.GetInst().GetItemGrade(itemdata.m_iType, itemdata.m_iGrade, itemdata.m_iGradeLevel).m_iSellGold;
                    else
                        value = ItemManager.GetInst().GetItemGrade(itemdata.m_iType, itemdata.m_iGrade, itemdata.m_iGradeLevel).m_iSellFuel;

                    // Example: in Sell mode, a row with 3 chosen units whose grade sells for 20
                    // gold adds 60 to the total.
                    m_iBundleTotalValue += value * temp.GetCount();
                }
                
            }
        }

        m_pBundleBack.transform.Find("Label").GetComponent<UILabel>().text = m_iBundleTotalValue.ToString();
    }


    /// <summary>
    /// Enters sell mode; no unlock check is applied, unlike fuel.
    /// </summary>
    public void BundleSellBtn()
    {
        m_eType = Type.Sell;
        PanelStateUpdate();
    }

    public void BundleFuelBtn()
    {
        // The unlocking map id comes from a global constant. int.Parse throws if that constant is
        // not an integer.
        int id = int.Parse(GlobalManager.GetInst().GetConstValue("INVASION_UNLOCK_MAP_ID"));
        if (!MapManager.GetInst().GetMapData(id).m_isLock)
        {
            m_eType = Type.Fuel;
            PanelStateUpdate();
        }
        else
        {
            // The warning text is filled with the map's localized name, taken from the key "MAP_"
            // plus the id.
            m_pLobbyScene.OpenOkPanel(LanguageManager.GetInst().GetText("FUEL_UNLOCK_WARNING", LanguageManager.GetInst().GetText("MAP_" + id)), UI_Ok.State.Normal);
        }     
    }
    /// <summary>
    /// Collects every item row with a nonzero count. If any chosen item is above normal grade, it
    /// opens a confirm dialog; otherwise it sends the sell or fuel request for the selected
    /// character.
    /// </summary>
    public void BundleOkBtn()
    {
        m_dBundleList = new Dictionary<long, int>();
        for (int i = 0; i < m_pExploreReturnListTable.transform.childCount; i++)
        {
            if (m_pExploreReturnListTable.transform.GetChild(i).GetComponent<LobbyScene_ItemListContent>() != null)
            {
                LobbyScene_ItemListContent temp = m_pExploreReturnListTable.transform.GetChild(i).GetComponent<LobbyScene_ItemListContent>();
                if (temp.GetCount() != 0)
                {
                    // The key is the item serial, and Dictionary.Add throws if two rows share one.
                    m_dBundleList.Add(temp.m_pItemOwn.m_iSrl, temp.GetCount());
                    
                }
            }
        }


        bool hasRareItem = false;
        // An empty selection sends nothing. Normal mode matches neither branch below and also
        // sends nothing.
        if (m_dBundleList.Count != 0)
        {
            // 고등급 아이템 판매
            foreach (KeyValuePair<long, int> entry in m_dBundleList)
            {
                // A single item graded above eNormal is enough to require confirmation, so the
                // loop stops at the first one.
                if (ItemManager.GetInst().GetItemData(entry.Key).m_iGrade > (int)ItemManager.eGradeType.eNormal)
                {
                    hasRareItem = true;
                    break;
                }
            }

            if (m_eType == Type.Sell)
            {
                if(hasRareItem)
                {
                    m_pLobbyScene.OpenOkCancelPanel(LanguageManager.GetInst().GetText("RARE_ITEM_SELL_WARNING"), UI_OkCancel.State.RareSell);
                }
                else
                {
                    m_pLobbyScene.m_pLobbyWebRequest.SellItems(m_dBundleList, m_pLobbyScene.m_pSelectCharacter.m_iId);
                }
            }
            else if (m_eType == Type.Fuel)
            {
                if(hasRareItem)
                {
                     m_pLobbyScene.OpenOkCancelPanel(LanguageManager.GetInst().GetText("RARE_ITEM_FUEL_WARNING"), UI_OkCancel.State.RareFuel);
                
                }
                else
                {
                    m_pLobbyScene.m_pLobbyWebRequest.FuelItmes(m_dBundleList, m_pLobbyScene.m_pSelectCharacter.m_iId);
                
                }
            }
        }
    }

    /// <summary>
    /// Sends the stored m_dBundleList for the current mode without the rare-grade check. It uses
    /// the list exactly as BundleOkBtn last built it.
    /// </summary>
    public void BundleOk()
    {
        if (m_eType == Type.Sell)
        {
                m_pLobbyScene.m_pLobbyWebRequest.SellItems(m_dBundleList, m_pLobbyScene.m_pSelectCharacter.m_iId);
            

        }
        else if (m_eType == Type.Fuel)
        {
                m_pLobbyScene.m_pLobbyWebRequest.FuelItmes(m_dBundleList, m_pLobbyScene.m_pSelectCharacter.m_iId);
            
        }
    }

    
    /// <summary>
    /// Sets every item row to its full owned count, skipping key cards and locked items. The colour
    /// and the bundle total are refreshed after each changed row.
    /// </summary>
    public void AllSelectBtn()
    {
        for (int i = 0; i < m_pExploreReturnListTable.transform.childCount; i++)
        {
            LobbyScene_ItemListContent temp = m_pExploreReturnListTable.transform.GetChild(i).GetComponent<LobbyScene_ItemListContent>();
            if ( temp != null )
            {
                ItemManager.Item item = temp.m_pItemOwn;
                if( item.tableData.m_iType != (int)ItemManager.ePartType.KeyCard && !ItemManager.GetInst().IsLockItem(item.m_iSrl))
                {
                    temp.SetCount(temp.m_pItemOwn.m_iCount);

                    temp.BundleItemCountUpdate();
                    temp.CountColorUpdate();
                    UpdateBundleTotal();
                }
            }
        }
    }


    public void BundleCancelBtn()
    {
        m_eType = Type.Normal;
        PanelStateUpdate();
    }

    /// <summary>
    /// Finds the controller on its own instead of using m_pLobbyScene, and only hides the panel and
    /// the dim background.
    /// </summary>
    public void CloseOnlyPanel()
    {
        LobbyScene_Controller pSceneController = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
        pSceneController.m_pBlackBG.SetActive(false);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides the panel. If explore-waiting characters remain, it reopens the citizen list in
    /// ExploreWait state at the entry route recorded by m_ePanelState.
    /// </summary>
    public void ClosePanel()
    {
        m_pLobbyScene.m_pBlackBG.SetActive(false);
        gameObject.SetActive(false);

        // 열린 패널위치로 다시 돌아가기
        if (PlayerManager.GetInst().m_lExploreWaitList.Count != 0)
        {
            if (m_ePanelState == PanelState.ListSelect)
            {
                m_pLobbyScene.OpenCitizenListPanel(LobbyScene_CitizenListPanel.PanelState.ExploreWait,false);
            }
            else if (m_ePanelState == PanelState.DirectSelect)
            {
                m_pLobbyScene.OpenCitizenListPanel(LobbyScene_CitizenListPanel.PanelState.ExploreWait,true);

            }
        }
    }



    /// <summary>
    /// Sends the return request only if the returned items fit in the inventory and the rescued
    /// characters fit the waiting limit. Each failed check shows a warning and stops.
    /// </summary>
    public void ExploreReturnBtn()
    {

        if (m_pLobbyScene.m_pSelectCharacter.m_lHaveItem.Count != 0)
        {
            int cnt = 0;
            
            for (int i = 0; i < m_pLobbyScene.m_pSelectCharacter.m_lHaveItem.Count; i++)
            {
                ItemManager.ItemData data = m_pLobbyScene.m_pSelectCharacter.m_lHaveItem[i].tableData;
                // Key cards and items not flagged m_isInven do not take inventory space, so their
                // counts are left out.
                if (data.m_iType != (int)ItemManager.ePartType.KeyCard && data.m_isInven)
                {
                    cnt += m_pLobbyScene.m_pSelectCharacter.m_lHaveItem[i].m_iCount;
                }
            }

            int count = InventoryManager.GetInst().GetInventoryData(InventoryManager.GetInst().m_iNowInventoryLevel).m_iCount;
            int currentItemCnt = InventoryManager.GetInst().GetNowItemCount();

				// Example: capacity 50, 45 items held and 8 incoming gives 53 > 50, so the warning
				// reports 3 items over.
				if(currentItemCnt + cnt > count)
				{
					m_pLobbyScene.m_pFeedBackPanel.OpenImgOkCancelPanel
						(	LanguageManager.GetInst().GetText("WARNING_OK_1_MAIN", (currentItemCnt + cnt - count).ToString()), 
							LanguageManager.GetInst().GetText("WARNING_OK_1_WARNING"), 
							"caution_3", UI_ImgOkCanel.State.LackInventory);
					return;
				}	
        }

        if (m_pLobbyScene.m_pSelectCharacter.m_lRescueCharacter.Count != 0)
        {
            int max = int.Parse(GlobalManager.GetInst().GetConstValue("MAX_OUTSIDE_CHARACTER_CNT"));
            int cnt = 0;
            for (int i = 0; i < PlayerManager.GetInst().m_lWaitCharacterList.Count; i++)
            {
                // Only waiting characters of grade 1 count toward the MAX_OUTSIDE_CHARACTER_CNT
                // limit, together with the incoming rescued characters.
                if (PlayerManager.GetInst().m_lWaitCharacterList[i].m_pData.m_iGrade == 1)
                {
                    cnt++;
                }
            }
            if (cnt + m_pLobbyScene.m_pSelectCharacter.m_lRescueCharacter.Count > max)
            {
                m_pLobbyScene.m_pFeedBackPanel.OpenImgOkCancelPanel(LanguageManager.GetInst().GetText("WAIT_MUTATION_LIST_FULL"), LanguageManager.GetInst().GetText("WAIT_MUTATION_LIST_FULL_WARNING"), "caution_6", UI_ImgOkCanel.State.LackMutationList);
                return;
            }
        }

		// During the tutorial, the return request is replaced by advancing the tutorial step.
		if(TutorialManager.Instance.isEnable)
		{
			TutorialManager.Instance.NextStep();
		}
		else
		{
			m_pLobbyScene.m_pLobbyWebRequest.ExploreReturn();
		}
    }
}
