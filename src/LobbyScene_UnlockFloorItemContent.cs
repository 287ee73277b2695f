/*
 * Shows one item required to unlock a floor: its icon, a frame by grade, owned versus required
 * count, and optionally where it can be obtained. Init must run first. It stores the item data
 * that OnClick_AD uses and records in isHaveItem whether the requirement is met, which callers
 * read through IsHaveItem. SetEventContentSrl supplies the event serial sent with ad requests; it
 * stays 0 unless set.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class LobbyScene_UnlockFloorItemContent : MonoBehaviour {
    public UIAtlas m_pItemAtlas;
    public UIAtlas m_pInvenAtlas;

    /// <summary>
    /// These references are optional: Init checks each one for null, except sc_View.
    /// </summary>
    [SerializeField]
    private GameObject go_EventLimited;
    [SerializeField]
    private UILabel lb_Desc;
    [SerializeField]
    private UIScrollView sc_View;
    [SerializeField]
    private UISprite sp_AD;

    private ItemManager.ItemData itemData;

    /// <summary>
    /// True when the owned count reaches the required count; recomputed on every Init.
    /// </summary>
    private bool   isHaveItem = false;
    private int    srl = 0;

    public bool IsHaveItem()
    {
        return isHaveItem;
    }
    

    /// <summary>
    /// A null _mapID hides the description. An empty list produces a single line, either the
    /// daily-mission text or the cannot-obtain text. Otherwise the description lists one localized
    /// map name per line.
    /// </summary>
    public void Init(int _id, int _count, List<int> _mapID = null)
    {
        itemData = ItemManager.GetInst().GetItemData(_id);

        if (lb_Desc != null)
        {
            if(_mapID == null)
            {
                lb_Desc.gameObject.SetActive(false);
            }
            else
            {
                lb_Desc.gameObject.SetActive(true);
                StringBuilder sb = new StringBuilder();

                if (_mapID.Count == 0)
                {
                    if(itemData.m_isDaily)
                    {
                        // NGUI colour markup: a hex colour prefix, the text, then [-] to close the
                        // colour.
                        sb.Append(string.Format("{0}{1}[-]", SubUtill.GetHexColor(ColorPreset.Green), LanguageManager.GetInst().GetText("DAILY_MISSION_ITEM")));
                    }
                    else
                    {
                        sb.Append(string.Format("{0}{1}[-]", SubUtill.GetHexColor(ColorPreset.Red), LanguageManager.GetInst().GetText("EXPLORE_GET_IMPOSSIBLE")));
                    }
                }
                else
                {
                    for (int i = 0; i < _mapID.Count; i++)
                    {
                        // A newline goes before every name except the first, so there is no
                        // trailing blank line. For example, [4,7] gives the MAP_THEMA_NAME_4 text,
                        // a newline, then the MAP_THEMA_NAME_7 text.
                        if (i != 0)
                            sb.AppendLine();

                        sb.Append(LanguageManager.GetInst().GetText("MAP_THEMA_NAME_" + _mapID[i]));
                    }
                }

                if(itemData.m_isAD)
                {
                    // The AD-only note always starts on a new line, including after the coloured
                    // daily or impossible line.
                    sb.AppendLine();
                    sb.Append("[00FF00FF]");
                    sb.Append(LanguageManager.GetInst().GetText("AD_ONLY_ITEM"));
                    sb.Append("[-]");
                }

                lb_Desc.text = sb.ToString();

                // Returns the scroll view to its start for the new text. sc_View has no null
                // check, so it must be assigned whenever lb_Desc is.
                sc_View.ResetPosition();
            }
        }


        int myHaveItemCount = 0;
        // The owned count comes from the first inventory entry whose m_iSrl equals the item id, or
        // is 0 if there is none.
        for (int i = 0; i < InventoryManager.GetInst().m_lItemInventory.Count; i++)
        {
            if (InventoryManager.GetInst().m_lItemInventory[i].m_iSrl == _id)
            {
                myHaveItemCount = InventoryManager.GetInst().m_lItemInventory[i].m_iCount;
                break;
            }
        }

        string countText = myHaveItemCount + "/" + _count;

        // Owning 2 of a required 3 shows "2/3" in red and leaves isHaveItem false; 3/3 shows
        // green. A requirement of 0 is always met.
        isHaveItem = myHaveItemCount >= _count ? true : false;

        if (myHaveItemCount >= _count)
            transform.Find("Count").GetComponent<UILabel>().color = new Color(0, 1, 0);
        else
            transform.Find("Count").GetComponent<UILabel>().color = new Color(1, 0, 0);

        transform.Find("Count").GetComponent<UILabel>().text = countText;

        // Default frame, overridden for rare and unique grades.
        GetComponent<UISprite>().spriteName = "lobby_content_profilebox";

        if (itemData.m_iGrade == (int)ItemManager.eGradeType.eRare)
        {
            GetComponent<UISprite>().spriteName = "lobby_content_profilebox_rare";
        }
        else if (itemData.m_iGrade == (int)ItemManager.eGradeType.eUnique)
        {
            GetComponent<UISprite>().spriteName = "lobby_content_profilebox_uniq";
        }


        // Materials come from the item atlas and all other types from the inventory atlas. The
        // sprite name prefix depends on the part type; any other type keeps its previous sprite
        // name.
        if (itemData.m_iType == (int)ItemManager.ePartType.eMaterial)
            transform.Find("Sprite").GetComponent<UISprite>().atlas = m_pItemAtlas;
        else
            transform.Find("Sprite").GetComponent<UISprite>().atlas = m_pInvenAtlas;

        if (itemData.m_iType == (int)ItemManager.ePartType.eMaterial)
            transform.Find("Sprite").GetComponent<UISprite>().spriteName = "item_" + itemData.m_strResName;
        else if (itemData.m_iType == (int)ItemManager.ePartType.eSuit)
            transform.Find("Sprite").GetComponent<UISprite>().spriteName = "inven_" + itemData.m_strResName;
        else if (itemData.m_iType == (int)ItemManager.ePartType.eMask)
            transform.Find("Sprite").GetComponent<UISprite>().spriteName = "inven_mask_" + itemData.m_strResName;
        else if (itemData.m_iType == (int)ItemManager.ePartType.eBot)
            transform.Find("Sprite").GetComponent<UISprite>().spriteName = "inven_pet_" + itemData.m_strResName;

        if(go_EventLimited != null)
        {
            go_EventLimited.SetActive(itemData.m_isEvent);
        }

        if(sp_AD != null)
        {
            // When an item is both daily and AD, the daily check button wins, matching the order
            // used in OnClick_AD.
            if(itemData.m_isDaily)
            {
                sp_AD.gameObject.SetActive(true);
                sp_AD.spriteName = "lobby_item_checkbtn";
            }
            else if (itemData.m_isAD)
            {
                sp_AD.gameObject.SetActive(true);
                sp_AD.spriteName = "lobby_start_item_adbtn";
            }
            else
            {
                sp_AD.gameObject.SetActive(false);
            }
        }

    }

    public void SetEventContentSrl(int _srl)
    {
        srl = _srl;
    }

    /// <summary>
    /// Daily items hide the collection event panel and open the mission panel. AD items play an ad
    /// carrying the item id and the event serial. Items that are neither do nothing.
    /// </summary>
    public void OnClick_AD()
    {
        if(itemData.m_isDaily)
        {
            LobbyScene_Controller lobbyController = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();

            lobbyController.collectionEventPanel.Hide();
            lobbyController.OpenMissionPanel(true);
        }
        else if (itemData.m_isAD)
        {
            ChemiJson.JsonObjectCollection refData = new ChemiJson.JsonObjectCollection();
            refData.Add(new ChemiJson.JsonNumericValue("id", itemData.m_iId));
            refData.Add(new ChemiJson.JsonNumericValue("eventSrl", srl));
            AdManager.Instance.PlayAd(AdManager.State.EventItem, refData);
        }
    }


   
}
