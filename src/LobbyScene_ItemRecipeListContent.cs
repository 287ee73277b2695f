/*
 * Shows one crafting recipe: the product's icon, name, ability, gold cost and build time, plus one
 * slot per required material with an owned/needed count. Init works out whether every material is
 * present and whether any matched material is locked, and SelectRecipe uses those results with a
 * fresh gold check to start production or open a notice panel.
 */
using ChemiJson;
using UnityEngine;

public class LobbyScene_ItemRecipeListContent : MonoBehaviour
{
    private ItemManager.ItemRecipeData m_pItemRecipeData = null;
    public UIAtlas m_pInvenAtlas;
    public UIAtlas m_pItemAtlas;

    /// <summary>
    /// Recomputed in Init apart from the isProduct argument, which only toggles the product button.
    /// </summary>
    bool m_isProduct = false;
    /// <summary>
    /// True when any material matched in the inventory is locked; blocks SelectRecipe.
    /// </summary>
    bool isLock = false;

    /// <summary>
    /// How many material rows have enough owned units; all rows must count for production.
    /// </summary>
    int m_iCompleteConditionCnt = 0;

    /// <summary>
    /// Material rows in m_aNeedItems hold the id in column 0 and the needed amount in column 1.
    /// MaterialItems must have at least as many children as there are rows, or GetChild throws.
    /// </summary>
    public void Init(ItemManager.ItemRecipeData itemRecipe, bool isProduct)
    {
        if (isProduct == true)
        {
            transform.Find("ProductBtn").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("ProductBtn").gameObject.SetActive(false);
        }

        m_pItemRecipeData = itemRecipe;
        ItemManager.ItemData itemData = ItemManager.GetInst().GetItemData(m_pItemRecipeData.m_iProductItemId);
        UILabel itemName = transform.Find("Name").GetComponent<UILabel>();
        itemName.text = string.Format("[{0}]", PublicFunction.GetItemDesc((int)RewardManager.Type.Item, itemData.m_iId, 0));

        UISprite itemSprite = transform.Find("ItemImg").GetComponent<UISprite>();
        UISprite itemIconSprite = transform.Find("ItemImg/Img").GetComponent<UISprite>();
        PublicFunction.IconSetting((int)RewardManager.Type.Item, itemData.m_iId, 0, itemSprite, itemIconSprite);

        UILabel abilityNameLabel = transform.Find("AbilityName").GetComponent<UILabel>();
        UILabel abilityValueLabel = transform.Find("AbilityValue").GetComponent<UILabel>();
        ItemManager.GetInst().SetAbilityDesc(itemData.m_iId, abilityNameLabel, abilityValueLabel);
        transform.Find("Gold").GetComponent<UILabel>().text = m_pItemRecipeData.m_iNeedGold.ToString();

        transform.Find("RemainTime").GetComponent<UILabel>().text = SubUtill.GetStringTimeBySecond(m_pItemRecipeData.m_iNeedTime);

        // Every slot is hidden first so a reused row keeps no slots from a longer earlier recipe.
        var materialCount = transform.Find("MaterialItems").childCount;
        for (int i = 0; i < materialCount; ++i)
        {
            transform.Find("MaterialItems").GetChild(i).gameObject.SetActive(false);
        }

        m_isProduct = false;

        isLock = false;

        m_iCompleteConditionCnt = 0;
        for (int i = 0; i < m_pItemRecipeData.m_aNeedItems.GetLength(0); ++i)
        {
            transform.Find("MaterialItems").GetChild(i).gameObject.SetActive(true);
            ItemManager.ItemData takeItemData = ItemManager.GetInst().GetItemData(m_pItemRecipeData.m_aNeedItems[i, 0]);
            UISprite takeItemSprite = transform.Find("MaterialItems").GetChild(i).GetComponent<UISprite>();
            UISprite takeItemSpriteIcon = transform.Find("MaterialItems").GetChild(i).Find("Img").GetComponent<UISprite>();
            PublicFunction.IconSetting((int)RewardManager.Type.Item, takeItemData.m_iId, 0, takeItemSprite, takeItemSpriteIcon, null, m_pItemAtlas, m_pInvenAtlas);
            // Clears any lock mark on the slot; it is set again below only if a matching inventory
            // entry is found.
            PublicFunction.IconLockSetting(null, takeItemSprite.gameObject);

            int nowItemCount = 0;
            // Takes the first inventory entry whose m_iSrl equals the column-0 value; no match
            // leaves the owned count at 0.
            for (int j = 0; j < InventoryManager.GetInst().m_lItemInventory.Count; ++j)
            {
                if (InventoryManager.GetInst().m_lItemInventory[j].m_iSrl == m_pItemRecipeData.m_aNeedItems[i, 0])
                {
                    PublicFunction.IconLockSetting(InventoryManager.GetInst().m_lItemInventory[j], takeItemSprite.gameObject);
                    if (ItemManager.GetInst().IsLockItem(InventoryManager.GetInst().m_lItemInventory[j].m_iSrl) == true)
                    {
                        isLock = true;
                    }
                    nowItemCount = InventoryManager.GetInst().m_lItemInventory[j].m_iCount;
                    break;
                }
            }
            // Shown as owned/needed, e.g. 2/5 in red, or 5/5 in green once the need is met.
            transform.Find("MaterialItems").GetChild(i).Find("Count").GetComponent<UILabel>().text = nowItemCount + "/" + m_pItemRecipeData.m_aNeedItems[i, 1];

            if (nowItemCount >= m_pItemRecipeData.m_aNeedItems[i, 1])
            {
                ++m_iCompleteConditionCnt;
                transform.Find("MaterialItems").GetChild(i).Find("Count").GetComponent<UILabel>().color = new Color(0, 1, 0);
            }
            else
            {
                transform.Find("MaterialItems").GetChild(i).Find("Count").GetComponent<UILabel>().color = new Color(1, 0, 0);
            }
        }

        // Production is possible only with enough gold, every material met, and no locked
        // material.
        if (PlayerManager.GetInst().GetGold() >= m_pItemRecipeData.m_iNeedGold)
        {
            if (m_iCompleteConditionCnt == m_pItemRecipeData.m_aNeedItems.GetLength(0))
            {
                if (isLock == false)
                {
                    m_isProduct = true;
                }
            }
        }
    }

    /// <summary>
    /// The material results come from Init and are not recomputed here, but gold is read again.
    /// Missing materials lead to no action; short gold opens a market prompt with State and TapType
    /// parameters.
    /// </summary>
    public void SelectRecipe()
    {
        LobbyScene_Controller lobbyScene = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();

        if (isLock == true)
        {
            // A locked material takes priority over every other check.
            lobbyScene.OpenOkCancelPanel(LanguageManager.GetInst().GetText("LOCK_ITEM_ERROR"), UI_OkCancel.State.RecipeGoInven, false);
            return;
        }

        if (m_iCompleteConditionCnt == m_pItemRecipeData.m_aNeedItems.GetLength(0))
        {
            if (PlayerManager.GetInst().GetGold() >= m_pItemRecipeData.m_iNeedGold)
            {
                lobbyScene.m_pLobbyWebRequest.ProductItemStart(m_pItemRecipeData.m_iId);
            }
            else
            {
                var param = new JsonObjectCollection();
                param.Add(new JsonStringValue("State", "ProductItem"));
                param.Add(new JsonStringValue("TapType", "Gold"));
                lobbyScene.OpenOkCancelPanel(LanguageManager.GetInst().GetText("LACK_GOLD_GO_MARKET"), UI_OkCancel.State.GoMarket, true, param);
            }
        }

    }

    /// <summary>
    /// Opens the crafting explanation panel for this row's recipe.
    /// </summary>
    public void OnClick_SpotBtn()
    {
        LobbyScene_Controller lobbyScene = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();

        lobbyScene.itemExplainPanel.OpenCreftItemExplain(m_pItemRecipeData);
    }
}
