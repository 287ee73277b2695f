/*
 * Runs the market popup. OpenPanel filters MarketManager's sale list into the shared
 * m_lRenewMarketSaleData for the chosen tab and rebuilds every category grid from that list.
 * RefreshPanel then starts a coroutine that resizes each section's collider and springs the scroll
 * view down to the chosen section. OpenBuyFeedBackPanel stores the selected sale in
 * m_pSelectMarketSaleData, and the confirm button passes it to BuyProduct. BuyProduct starts an
 * in-app purchase or a ruby or gold web request through whichever scene controller is present.
 * ClosePanel reopens the panel recorded in m_ePanelState and destroys this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LobbyScene_MarketPanel : MonoBehaviour
{
    public UIScrollView m_pMarketScrollView;
    public UITable m_pMarketTable;
    public GameObject m_pPackageBack;
    public GameObject m_pGachaBack;
    public GameObject m_pRubyBack;
    public GameObject m_pGoldBack;
    public GameObject m_pFuelBack;
    public GameObject m_pETCBack;
    public GameObject m_pArmorKitBack;
    public GameObject m_pRobotKitBack;
    public GameObject m_pBuyFeedBackPanel;

    public UIGrid m_pPackageGrid;
    public UIGrid m_pGachaGrid;
    public UIGrid m_pRubyGrid;
    public UIGrid m_pGoldGrid;
    public UIGrid m_pFuelGrid;
    public UIGrid m_pETCGrid;
    public UIGrid m_pArmorKitGrid;
    public UIGrid m_pRobotKitGrid;
    public GameObject m_pPackageContent;
    public GameObject m_pNormalContent;

    /// <summary>
    /// Set by OpenBuyFeedBackPanel and read later by BuyFeedBackOkBtn and ProductsInfoBtn, so those
    /// buttons only work after the feedback panel has been opened at least once.
    /// </summary>
    public MarketManager.MarketSaleData m_pSelectMarketSaleData;

    /// <summary>
    /// Records which panel opened the market. ClosePanel uses it to reopen that panel, and
    /// BuyProduct sends market type 2 to the lobby request when it is WorkShop.
    /// </summary>
    private PanelState m_ePanelState;
    private PanelTap m_ePanelTap;
    public enum PanelState
    {
        None,
        CitizenList,
        CitizenInfo,
        WorkShop
    }
    /// <summary>
    /// The values from Package (1) to RobotKit (8) follow the section order in Refresh, where the
    /// value minus one counts the sections above the chosen one. SpecialShop and Default give no
    /// scroll offset.
    /// </summary>
    public enum PanelTap
    {
        SpecialShop = -1,
        Default,
        Package,
        Gacha,
        Ruby,
        Gold,
        Fuel,
        ETC,
        ArmorKit,
        RobotKit
    }

    /// <summary>
    /// Both are captured once in Awake, so every Refresh springs from the same starting layout
    /// rather than from wherever the last scroll left the view.
    /// </summary>
    private Vector3 originPos;
    private Vector3 originTablePos;

    private void Awake()
    {
        originPos = m_pMarketScrollView.transform.localPosition;
        originTablePos = m_pMarketTable.transform.localPosition;
    }

    /// <summary>
    /// Only changes where ClosePanel returns to. It does not rebuild or refresh the shown content.
    /// </summary>
    public void SetPanelState(PanelState state)
    {
        m_ePanelState = state;
    }

    public void OpenPanel(PanelTap tap, PanelState state)
    {
        m_ePanelState = state;
        m_ePanelTap = tap;

        gameObject.SetActive(true);

        // The filtered list lives on MarketManager and is cleared on every open, so items never
        // carry over from a previously opened tab.
        MarketManager.GetInst().m_lRenewMarketSaleData.Clear();
        if (m_ePanelTap == PanelTap.Default)
        {
            m_ePanelTap = PanelTap.Package; // 그외 처리에 문제가 생길 수 있으므로
            // A Default request becomes SpecialShop if any active special product exists,
            // otherwise it stays Package. For example, a list whose only special item is inactive
            // opens on Package.
            for (int i = 0, len = MarketManager.GetInst().m_lMarketSaleDataList.Count; i < len; i++)
            {
                if (CheckActiveProduct(MarketManager.GetInst().m_lMarketSaleDataList[i], PanelTap.SpecialShop))
                {
                    m_ePanelTap = PanelTap.SpecialShop;
                    break;
                }
            }
        }
        // On a non-special tab, a type-2 product that fails CheckActiveProduct is replaced by the
        // sale data looked up through its m_iProductTypeValue1. A sold-out type-2 item therefore
        // shows its follow-up product instead.
        for (int i = 0, len = MarketManager.GetInst().m_lMarketSaleDataList.Count; i < len; i++)
        {
            if (CheckActiveProduct(MarketManager.GetInst().m_lMarketSaleDataList[i], m_ePanelTap))
            {
                MarketManager.GetInst().m_lRenewMarketSaleData.Add(MarketManager.GetInst().m_lMarketSaleDataList[i]);
            }
            else if (m_ePanelTap != PanelTap.SpecialShop && MarketManager.GetInst().m_lMarketSaleDataList[i].m_iProductType == 2)
            {
                MarketManager.GetInst().m_lRenewMarketSaleData.Add(MarketManager.GetInst().GetMarketSaleData(MarketManager.GetInst().m_lMarketSaleDataList[i].m_iProductTypeValue1));
            }
        }

        if (m_ePanelTap == PanelTap.SpecialShop)
        {
            // The "none" label appears only on the special tab when the filter found nothing.
            // Every other tab hides it.
            transform.Find("Label_SpecialNone").gameObject.SetActive(MarketManager.GetInst().m_lRenewMarketSaleData.Count == 0);
        }
        else
        {
            transform.Find("Label_SpecialNone").gameObject.SetActive(false);
        }

        // Every grid is rebuilt from the same filtered list, so a normal tab shows all categories
        // stacked together, and the tab choice only decides where Refresh scrolls.
        PackageInit();

        NormalContentInit(RewardManager.Type.Gacha, m_pGachaBack, m_pGachaGrid);
        NormalContentInit(RewardManager.Type.Ruby, m_pRubyBack, m_pRubyGrid);
        NormalContentInit(RewardManager.Type.Gold, m_pGoldBack, m_pGoldGrid);
        NormalContentInit(RewardManager.Type.Fuel, m_pFuelBack, m_pFuelGrid);
        NormalContentInit(RewardManager.Type.Entity, m_pETCBack, m_pETCGrid);
        // These two sections match on m_iRewardRefId instead of reward type, through the int
        // overload.
        NormalContentInit(192, m_pArmorKitBack, m_pArmorKitGrid);
        NormalContentInit(193, m_pRobotKitBack, m_pRobotKitGrid);

        RefreshPanel();
    }

    public void RefreshPanel()
    {
        StartCoroutine(Refresh(m_ePanelTap));
    }

    /// <summary>
    /// Waits one frame before resizing the colliders, so the sizes reflect the grids that OpenPanel
    /// just rebuilt.
    /// </summary>
    private IEnumerator Refresh(PanelTap _tap)
    {
        yield return null;

        NGUITools.UpdateWidgetCollider(m_pPackageBack);
        NGUITools.UpdateWidgetCollider(m_pGachaBack);
        NGUITools.UpdateWidgetCollider(m_pRubyBack);
        NGUITools.UpdateWidgetCollider(m_pGoldBack);
        NGUITools.UpdateWidgetCollider(m_pFuelBack);
        NGUITools.UpdateWidgetCollider(m_pETCBack);
        NGUITools.UpdateWidgetCollider(m_pArmorKitBack);
        NGUITools.UpdateWidgetCollider(m_pRobotKitBack);

        float movePos = 0;
        // Only the Package to RobotKit tabs scroll. SpecialShop and Default keep movePos at 0,
        // which springs back to the original position.
        if (_tap != PanelTap.SpecialShop && _tap != PanelTap.Default)
        {
            // The order of the list entries must match the PanelTap order, because the loop below
            // indexes it with the tab value minus one. For example, Package gives 0 entries
            // summed, so no offset.
            List<float> getPos = new List<float>();

            getPos.Add(m_pPackageBack.activeSelf ? m_pPackageBack.GetComponent<BoxCollider>().size.y : 0);
            getPos.Add(m_pGachaBack.activeSelf ? m_pGachaBack.GetComponent<BoxCollider>().size.y : 0);
            getPos.Add(m_pRubyBack.activeSelf ? m_pRubyBack.GetComponent<BoxCollider>().size.y : 0);
            getPos.Add(m_pGoldBack.activeSelf ? m_pGoldBack.GetComponent<BoxCollider>().size.y : 0);
            getPos.Add(m_pFuelBack.activeSelf ? m_pFuelBack.GetComponent<BoxCollider>().size.y : 0);
            getPos.Add(m_pETCBack.activeSelf ? m_pETCBack.GetComponent<BoxCollider>().size.y : 0);
            getPos.Add(m_pArmorKitBack.activeSelf ? m_pArmorKitBack.GetComponent<BoxCollider>().size.y : 0);
            getPos.Add(m_pRobotKitBack.activeSelf ? m_pRobotKitBack.GetComponent<BoxCollider>().size.y : 0);

            // Scroll offset is the sum of the shown section heights above the chosen tab plus
            // twice the table's vertical padding per shown section; a hidden section counts 0.
            // Example: tab Ruby (3) counts Package and Gacha, so heights 200 and 150 with padding
            // 10 give 200+20+150+20 = 390.
            int moveToggle = (int)_tap - 1;
            for (int i = 0; i < moveToggle; i++)
            {
                if (getPos[i] == 0)
                    continue;
                movePos += getPos[i];
                movePos += m_pMarketTable.padding.y * 2;
            }
        }
        // The reset and reposition lay the table out again from the top before the spring runs, so
        // the offset is applied to a fresh layout.
        m_pMarketScrollView.ResetPosition();
        m_pMarketTable.Reposition();

        // Waits another frame so the reposition has taken effect before the table is pinned back
        // to its stored position and the spring starts.
        yield return null;

        m_pMarketTable.transform.localPosition = originTablePos;
        // Springs the scroll view upward by movePos from its original position at strength 10. For
        // example, a Gacha tab with a 200-high package section and padding 10 moves by 220.
        SpringPanel.Begin(m_pMarketScrollView.gameObject, new Vector3(originPos.x, originPos.y + movePos, 0), 10.0f);
    }

    /// <summary>
    /// Rebuilds the package grid from only the package-type entries in the filtered list, and hides
    /// the whole section when none match.
    /// </summary>
    void PackageInit()
    {
        // The child count is read once, and child 0 is removed each pass, because DestroyImmediate
        // detaches it at once and the next child shifts into index 0.
        for (int i = 0, iTotal = m_pPackageGrid.transform.childCount; i < iTotal; i++)
        {
            Transform delTransform = m_pPackageGrid.transform.GetChild(0);
            DestroyImmediate(delTransform.gameObject);
        }

        for (int i = 0; i < MarketManager.GetInst().m_lRenewMarketSaleData.Count; i++)
        {
            if (MarketManager.GetInst().m_lRenewMarketSaleData[i].m_iRewardType == (int)RewardManager.Type.Package)
            {
                GameObject content = NGUITools.AddChild(m_pPackageGrid.gameObject, m_pPackageContent);
                content.GetComponent<LobbyScene_MarketPackageContent>().Init(MarketManager.GetInst().m_lRenewMarketSaleData[i] , this);
            }
        }
         
        m_pPackageGrid.Reposition();
        // An empty grid hides its background, which also makes its height count as 0 in Refresh.
        m_pPackageBack.SetActive(m_pPackageGrid.transform.childCount != 0);
    }

    /// <summary>
    /// Same rebuild as PackageInit for one normal category, matched by m_iRewardType against the
    /// given type. Each content object receives this panel in Init.
    /// </summary>
    void NormalContentInit(RewardManager.Type type, GameObject goBack, UIGrid grid)
    {
        for (int i = 0, iTotal = grid.transform.childCount; i < iTotal; i++)
        {
            Transform delTransform = grid.transform.GetChild(0);
            DestroyImmediate(delTransform.gameObject);
        }

        for (int i = 0; i < MarketManager.GetInst().m_lRenewMarketSaleData.Count; i++)
        {
            if (MarketManager.GetInst().m_lRenewMarketSaleData[i].m_iRewardType == (int)type)
            {
                GameObject content = NGUITools.AddChild(grid.gameObject, m_pNormalContent);
                content.GetComponent<LobbyScene_MarketNormalContent>().Init(MarketManager.GetInst().m_lRenewMarketSaleData[i], this);
            }
        }

        grid.Reposition();
        goBack.SetActive(grid.transform.childCount != 0);
    }

    /// <summary>
    /// Matches on m_iRewardRefId equal to the given id instead of on reward type. Otherwise it
    /// follows the same clear, fill, reposition and hide steps.
    /// </summary>
    void NormalContentInit(int id, GameObject goBack, UIGrid grid)
    {
        for (int i = 0, iTotal = grid.transform.childCount; i < iTotal; i++)
        {
            Transform delTransform = grid.transform.GetChild(0);
            DestroyImmediate(delTransform.gameObject);
        }

        for (int i = 0; i < MarketManager.GetInst().m_lRenewMarketSaleData.Count; i++)
        {
            if (MarketManager.GetInst().m_lRenewMarketSaleData[i].m_iRewardRefId == id)
            {
                GameObject content = NGUITools.AddChild(grid.gameObject, m_pNormalContent);
                content.GetComponent<LobbyScene_MarketNormalContent>().Init(MarketManager.GetInst().m_lRenewMarketSaleData[i], this);
            }
        }

        grid.Reposition();
        goBack.SetActive(grid.transform.childCount != 0);
    }

    public void CloseBtn() // X 창 뒤로가기
    {
        SoundManager.Instance.PlayShot("uw_button");
        ClosePanel();
    }

    /// <summary>
    /// Looks for the lobby controller first, then the play controller. It hides the market backdrop
    /// and clears the controller's reference to this panel. In the lobby it reopens the panel
    /// matching m_ePanelState, and None reopens nothing.
    /// </summary>
    public void ClosePanel()
    {
        if (GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>() != null)
        {
            LobbyScene_Controller scene = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
            scene.m_pMarketBackPanel.transform.Find("BlackBack").gameObject.SetActive(false);
            scene.m_pMarketPanel = null;
            if (m_ePanelState == PanelState.CitizenList)
            {
                scene.OpenCitizenListPanel(scene.m_pCitizenListPanel.GetComponent<LobbyScene_CitizenListPanel>().GetPanelState(), true);
            }
            else if (m_ePanelState == PanelState.CitizenInfo)
            {
                scene.OpenCitizenInfoPanel(scene.m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>().GetPanelState());
            }
            else if (m_ePanelState == PanelState.WorkShop)
            {
                scene.m_pWorkshopPanel.GetComponent<LobbyScene_WorkshopPanel>().OpenPanel(false);
            }
        }
        else if (GameObject.Find("SceneController").GetComponent<PlayScene_Controller>() != null)
        {
            PlayScene_Controller scene = GameObject.Find("SceneController").GetComponent<PlayScene_Controller>();
            scene.m_pMarketBackPanel.transform.Find("BlackBack").gameObject.SetActive(false);
            scene.m_pMarketPanel = null;
        }
        // The object is destroyed immediately rather than hidden, so each market open is expected
        // to work on a new instance.
        DestroyImmediate(this.gameObject);
    }
    

    /// <summary>
    /// m_iBuyType 1 goes through in-app purchase. Types 2 and 3 check rubies or gold against the
    /// price and either send a MarketBuy request or show a shortage message. Any other buy type
    /// does nothing.
    /// </summary>
    public void BuyProduct(MarketManager.MarketSaleData productData)
    {
        // Only the lobby request and the in-app call take this value. The play-scene MarketBuy
        // gets just the product id.
        int marketType = 0;
        if (m_ePanelState == PanelState.WorkShop)
            marketType = 2;
        if (productData.m_iBuyType == 1)
        {
            InAppManager.Instance.BuyProductID(productData.m_strInAppName, marketType);
        }
        else if (productData.m_iBuyType == 2)
        {
            // m_strPrice must parse as an integer for ruby and gold products, because int.Parse
            // throws otherwise. Having exactly the price is enough, since the check uses >=.
            if (PlayerManager.GetInst().GetRuby() >= int.Parse(productData.m_strPrice))
            {
                if (GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>() != null)
                {
                    GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pLobbyWebRequest.MarketBuy(productData.m_iId, marketType);
                }
                else if (GameObject.Find("SceneController").GetComponent<PlayScene_Controller>() != null)
                {
                    GameObject.Find("SceneController").GetComponent<PlayScene_Controller>().m_pPlayWebRequest.MarketBuy(productData.m_iId);
                }
            }
            else
            {
                if (GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>() != null)
                {
                    GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().OpenOkPanel(LanguageManager.GetInst().GetText("LACK_RUBY"), UI_Ok.State.Normal);
                }
                else if (GameObject.Find("SceneController").GetComponent<PlayScene_Controller>() != null)
                {
                    GameObject.Find("SceneController").GetComponent<PlayScene_Controller>().OpenOkPanel(LanguageManager.GetInst().GetText("LACK_RUBY"), UI_Ok.State.Normal);
                }
            }
        }
        else if (productData.m_iBuyType == 3)
        {
            if (PlayerManager.GetInst().GetGold() >= int.Parse(productData.m_strPrice))
            {
                if (GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>() != null)
                {
                    GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pLobbyWebRequest.MarketBuy(productData.m_iId, marketType);
                }
                else if (GameObject.Find("SceneController").GetComponent<PlayScene_Controller>() != null)
                {
                    GameObject.Find("SceneController").GetComponent<PlayScene_Controller>().m_pPlayWebRequest.MarketBuy(productData.m_iId);
                }
            }
            else
            {
                if (GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>() != null)
                {
                    GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().OpenOkPanel(LanguageManager.GetInst().GetText("LACK_GOLD"), UI_Ok.State.Normal);
                }
                else if (GameObject.Find("SceneController").GetComponent<PlayScene_Controller>() != null)
                {
                    GameObject.Find("SceneController").GetComponent<PlayScene_Controller>().OpenOkPanel(LanguageManager.GetInst().GetText("LACK_GOLD"), UI_Ok.State.Normal);
                }
            }
        }
    }

    /// <summary>
    /// Opens a LiveOps popup for package or gacha selections only. Any other reward type does
    /// nothing.
    /// </summary>
    public void ProductsInfoBtn()
    {
        if(m_pSelectMarketSaleData.m_iRewardType == (int)RewardManager.Type.Package)
        {
            IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.showPopUp("package");
        }
        else if (m_pSelectMarketSaleData.m_iRewardType == (int)RewardManager.Type.Gacha)
        {
            IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.showPopUp("chance");
        }
    }

    /// <summary>
    /// Fills the confirm dialog for the chosen sale. Packages use the supplied description and a
    /// list label. Other products use a message matching the buy type and a rate label.
    /// </summary>
    public void OpenBuyFeedBackPanel(MarketManager.MarketSaleData marketSaleData, string packageDesc = "")
    {
        m_pBuyFeedBackPanel.SetActive(true);
        m_pSelectMarketSaleData = marketSaleData;
        string message = string.Empty;
        if (m_pSelectMarketSaleData.m_iRewardType == (int)RewardManager.Type.Package)
        {
            message = LanguageManager.GetInst().GetText("MARKET_PRODUCT_PACKAGE_BUY", packageDesc, LanguageManager.GetInst().GetText("MARKET_PRODUCT_" + m_pSelectMarketSaleData.m_iId), "");
            m_pBuyFeedBackPanel.transform.Find("OkCancelBack/ProductsInfoBtn/Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("MARKET_PRODUCT_LIST");
        }
        else
        {
            if (m_pSelectMarketSaleData.m_iBuyType == 1)
            {
                // For in-app products, the price string is passed through GetText as a key, unlike
                // the ruby and gold branches, which insert it as is. A buy type outside 1 to 3
                // leaves the message empty.
                message = LanguageManager.GetInst().GetText("MARKET_PRODUCT_ITEM_BUY_INAPP", LanguageManager.GetInst().GetText(m_pSelectMarketSaleData.m_strPrice), LanguageManager.GetInst().GetText("MARKET_PRODUCT_" + m_pSelectMarketSaleData.m_iId), "");
            }
            else if (m_pSelectMarketSaleData.m_iBuyType == 2)
            {
                message = LanguageManager.GetInst().GetText("MARKET_PRODUCT_ITEM_BUY_RUBY", m_pSelectMarketSaleData.m_strPrice, LanguageManager.GetInst().GetText("MARKET_PRODUCT_" + m_pSelectMarketSaleData.m_iId), "");
            }
            else if (m_pSelectMarketSaleData.m_iBuyType == 3)
            {
                message = LanguageManager.GetInst().GetText("MARKET_PRODUCT_ITEM_BUY_GOLD", m_pSelectMarketSaleData.m_strPrice, LanguageManager.GetInst().GetText("MARKET_PRODUCT_" + m_pSelectMarketSaleData.m_iId), "");
            }
            m_pBuyFeedBackPanel.transform.Find("OkCancelBack/ProductsInfoBtn/Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("MARKET_PRODUCT_RATE");
        }
        m_pBuyFeedBackPanel.transform.Find("OkCancelBack/Label").GetComponent<UILabel>().text = message;
    }

    public void BuyFeedBackOkBtn()
    {
        m_pBuyFeedBackPanel.SetActive(false);
        BuyProduct(m_pSelectMarketSaleData);
    }
    public void BuyFeedBackCancelBtn()
    {
        m_pBuyFeedBackPanel.SetActive(false);
    }

    public void OpenNormalTap()
    {
        OpenPanel(PanelTap.Package, m_ePanelState);
    }
    public void OpenSpecialTap()
    {
        OpenPanel(PanelTap.SpecialShop, m_ePanelState);
    }

    /// <summary>
    /// A product passes only if it is active and its special flag matches the tab, meaning special
    /// items appear only on SpecialShop.
    /// </summary>
    private bool CheckActiveProduct(MarketManager.MarketSaleData _data, PanelTap _tap)
    {
        if (!_data.m_isActive) return false;

        if (_tap != PanelTap.SpecialShop)
        {
            if (_data.m_isSpecial) return false;
        }
        else
        {
            if (!_data.m_isSpecial) return false;
        }
        if (_data.m_iProductType == 1)
        {
            // For type 1, a nonzero m_iProductTypeValue1 earlier than server time hides the item.
            // A nonzero m_iProductTypeValue2 is a purchase cap, so a cap of 3 with 3 bought hides
            // it, and 0 means no cap.
            if (_data.m_iProductTypeValue1 != 0 && _data.m_iProductTypeValue1 < SubUtill.GetServerTime()) return false;
            if (_data.m_iProductTypeValue2 != 0 && _data.m_iNowBuyCnt >= _data.m_iProductTypeValue2) return false;
        }
        else if (_data.m_iProductType == 2)
        {
            // Type 2 has no zero exemption. A cap of 0 always fails, and a cap of 2 fails once two
            // are bought, which triggers the replacement in OpenPanel.
            if (_data.m_iNowBuyCnt >= _data.m_iProductTypeValue2) return false;
        }

        return true;
    }
}
