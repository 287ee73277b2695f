/*
 * Shows the character that cleared an infinity shelter map: name, owner, look, equipment, skill,
 * stats, level and full HP/RP. If the manager holds no clear data, a short "none found" layout
 * appears instead. CharacterSetting fills the widgets and sets which skill and equipment rows are
 * visible, and Show then sizes the background from that visibility. The search button requests
 * another clear character from the server.
 */
using System.Collections.Generic;
using UnityEngine;

public class InfinityClearUserPanel : MonoBehaviour
{
    /// <summary>
    /// One row for each of the mask, suit and bot items built in CharacterSetting.
    /// </summary>
    private const int MAX_EQUIP = 3;

    private UISprite sp_BG;
    private UIGrid gr_Grid;
    private UILabel lb_Title;
    private GameObject searchNone;
    private GameObject charInfoObj;
    private GameObject searchButton;
    private GameObject confirmButton;

    private UILabel lb_UserName;
    private UILabel lb_Name;

    private UISprite sp_CitizenImg;
    private UISprite sp_Body;
    private UISprite sp_Hair;
    private UISprite sp_Suit;
    private UISprite sp_Mask;

    private UISprite sp_Face;
    private UISprite sp_Job;

    private UILabel lb_CON;
    private UILabel lb_DEX;
    private UILabel lb_STR;
    private UILabel lb_LUCK;
    private UISlider sp_CON;
    private UISlider sp_DEX;
    private UISlider sp_STR;
    private UISlider sp_LUCK;

    private UILabel lb_Level;
    private UISlider sp_Exp;
    private UILabel lb_RP;
    private UISlider sp_RP;
    private UILabel lb_HP;
    private UISlider sp_HP;

    private PlayScene_ItemContent[] equipItems = new PlayScene_ItemContent[MAX_EQUIP];
    private SkillInfoUI skillUI;

    private void Awake()
    {
        lb_Title = transform.Find("BackGround/Title").GetComponent<UILabel>();
        charInfoObj = transform.Find("BackGround/CharacterInfo").gameObject;
        searchButton = transform.Find("BackGround/SearchBtn").gameObject;
        confirmButton = transform.Find("BackGround/ConfirmBtn").gameObject;
        searchNone = transform.Find("BackGround/SearchNone").gameObject;

        sp_BG = transform.Find("BackGround").GetComponent<UISprite>();
        gr_Grid = charInfoObj.transform.Find("SkillnEquipGrid").GetComponent<UIGrid>();

        lb_UserName = charInfoObj.transform.Find("UserName").GetComponent<UILabel>();
        lb_Name = charInfoObj.transform.Find("Name").GetComponent<UILabel>();
        sp_CitizenImg = charInfoObj.transform.Find("CitizenImg").GetComponent<UISprite>();
        sp_Body = charInfoObj.transform.Find("CitizenImg/Body").GetComponent<UISprite>();
        sp_Hair = charInfoObj.transform.Find("CitizenImg/Hair").GetComponent<UISprite>();
        sp_Suit = charInfoObj.transform.Find("CitizenImg/Suit").GetComponent<UISprite>();
        sp_Mask = charInfoObj.transform.Find("CitizenImg/Mask").GetComponent<UISprite>();

        sp_Face = charInfoObj.transform.Find("CitizenImg/Face").GetComponent<UISprite>();
        sp_Job = charInfoObj.transform.Find("CitizenImg/Job").GetComponent<UISprite>();

        lb_CON = charInfoObj.transform.Find("AbilityGrid/Con/Stat").GetComponent<UILabel>();
        lb_DEX = charInfoObj.transform.Find("AbilityGrid/Dex/Stat").GetComponent<UILabel>();
        lb_STR = charInfoObj.transform.Find("AbilityGrid/Str/Stat").GetComponent<UILabel>();
        lb_LUCK = charInfoObj.transform.Find("AbilityGrid/Luck/Stat").GetComponent<UILabel>();
        sp_CON = charInfoObj.transform.Find("AbilityGrid/Con/Slider").GetComponent<UISlider>();
        sp_DEX = charInfoObj.transform.Find("AbilityGrid/Dex/Slider").GetComponent<UISlider>();
        sp_STR = charInfoObj.transform.Find("AbilityGrid/Str/Slider").GetComponent<UISlider>();
        sp_LUCK = charInfoObj.transform.Find("AbilityGrid/Luck/Slider").GetComponent<UISlider>();

        lb_Level = charInfoObj.transform.Find("Level").GetComponent<UILabel>();
        sp_Exp = charInfoObj.transform.Find("Exp/Slider").GetComponent<UISlider>();
        lb_RP = charInfoObj.transform.Find("Rp/Label").GetComponent<UILabel>();
        sp_RP = charInfoObj.transform.Find("Rp/Slider").GetComponent<UISlider>();
        lb_HP = charInfoObj.transform.Find("Hp/Label").GetComponent<UILabel>();
        sp_HP = charInfoObj.transform.Find("Hp/Slider").GetComponent<UISlider>();

        for (int i = 0; i < equipItems.Length; i++)
        {
            equipItems[i] = charInfoObj.transform.Find($"SkillnEquipGrid/EquipItem_{i}").GetComponent<PlayScene_ItemContent>();
        }
        skillUI = charInfoObj.transform.Find("SkillnEquipGrid/SkillBack").GetComponent<SkillInfoUI>();
    }

    public void Show()
    {
        gameObject.SetActive(true);

        if (InfinityShelterManager.Instance.clearCharacterData == null)
        {
            lb_Title.text = LanguageManager.GetInst().GetText("INFINITY_CLEARUSER_FAIL");

            // Fixed compact height for the "none found" layout.
            sp_BG.height = 520;
            searchNone.SetActive(true);
            confirmButton.SetActive(true);
            charInfoObj.SetActive(false);
            searchButton.SetActive(false);
        }
        else
        {
            // Only the map id modulo 1000 is shown. Example: 3012 shows "12".
            string mapName = (InfinityShelterManager.Instance.clearCharacterData.mapID % 1000).ToString();
            lb_Title.text = LanguageManager.GetInst().GetText("INFINITY_CLEARUSER", mapName);

            searchNone.SetActive(false);
            confirmButton.SetActive(false);
            charInfoObj.SetActive(true);
            searchButton.SetActive(true);

            // Must run before the height calculation below, because it decides which skill and
            // equipment rows are active.
            CharacterSetting();

            // The full height loses 175 for each hidden row. Example: no skill and only the suit
            // equipped gives 1120 - 175 - 2 × 175 = 595.
            int height = 1120;
            if (!skillUI.gameObject.activeSelf)
                height -= 175;

            for (int i = 0; i < equipItems.Length; i++)
            {
                if (!equipItems[i].gameObject.activeSelf)
                    height -= 175;
            }
            sp_BG.height = height;
        }
    }

    /// <summary>
    /// 캐릭터 세팅 함수
    /// </summary>
    private void CharacterSetting()
    {
        InfinityShelterManager.ClearCharacterData clearCharacter = InfinityShelterManager.Instance.clearCharacterData;

        CharacterManager.CitizenNamedData citizenNamedData = null;

        // Id 0 means no named citizen, so only the plain name appears and the skill row is hidden.
        if (clearCharacter.citizenNamedId == 0)
        {
            lb_Name.text = clearCharacter.characterName;
            skillUI.gameObject.SetActive(false);
        }
        else
        {
            citizenNamedData = CharacterManager.GetInst().GetCitizenNamedData(clearCharacter.citizenNamedId);
            lb_Name.text = string.Format("{0} ({1})", clearCharacter.characterName, citizenNamedData.m_strName);
            skillUI.gameObject.SetActive(true);
            skillUI.Init(citizenNamedData.m_aBuffIds);
        }
        lb_UserName.text = $"{LanguageManager.GetInst().GetText("USER_NAME")} : {clearCharacter.userName}";


        // Rare type 2 and 3 get their own frame; any other value uses the default frame.
        switch (clearCharacter.rareType)
        {
            case 2:
                sp_CitizenImg.spriteName = "lobby_content_profilebox_rare";
                break;
            case 3:
                sp_CitizenImg.spriteName = "lobby_content_profilebox_uniq";
                break;
            default:
                sp_CitizenImg.spriteName = "lobby_content_profilebox";
                break;
        }

        //표정은 행복 표정으로 고정 
        sp_Face.spriteName = "thumbnail_" + CharacterManager.GetInst().GetFaceData(clearCharacter.faceId).m_strCitizenResName + "_happy";
        string suitType = string.Empty;
        // Sex type 2 adds the "_w" suffix used when choosing the suit sprite.
        if (clearCharacter.sexType == 2)
            suitType = "_w";

        sp_Body.spriteName = PublicFunction.GetCharacterSkinName(clearCharacter.skinColorId, clearCharacter.sexType, 2);

        sp_Hair.gameObject.SetActive(false);
        // Hair id 0 leaves the hair sprite hidden.
        if (clearCharacter.hairId != 0)
        {
            sp_Hair.gameObject.SetActive(true);
            sp_Hair.spriteName = "thumbnail_hair_" + CharacterManager.GetInst().GetHairData(clearCharacter.hairId).m_strCitizenResName;
        }

        // Suit and mask are reset to hidden so a previous character's sprites do not stay visible.
        // The item list passed below is in mask, suit, bot order.
        sp_Suit.gameObject.SetActive(false);
        sp_Mask.gameObject.SetActive(false);

        List<ItemManager.Item> li_Items = new List<ItemManager.Item>();

        li_Items.Add(new ItemManager.Item(clearCharacter.itemMaskId, 1));
        li_Items.Add(new ItemManager.Item(clearCharacter.itemSuitId, 1));
        li_Items.Add(new ItemManager.Item(clearCharacter.itemBotId, 1));
        PublicFunction.SetEquipItemSprite(li_Items, sp_Mask, sp_Suit, suitType, false);

        // Item i maps to equipment row i. An m_iSrl of 0 counts as an empty slot and hides that
        // row.
        for (int i = 0; i < li_Items.Count; i++)
        {
            if (li_Items[i].m_iSrl == 0)
            {
                equipItems[i].gameObject.SetActive(false);
            }
            else
            {
                equipItems[i].gameObject.SetActive(true);
                equipItems[i].InitReward((int)RewardManager.Type.Item, li_Items[i].m_iSrl, 0);
            }
        }

        sp_Job.spriteName = string.Format("lobby_icon_{0}", clearCharacter.jobId);

        // Sizes each sprite to its new image after the sprite names change.
        sp_Body.MakePixelPerfect();
        sp_Hair.MakePixelPerfect();
        sp_Suit.MakePixelPerfect();
        sp_Mask.MakePixelPerfect();

        // Only the mask and suit add to stats; the bot item contributes nothing here.
        ItemManager.ItemStat itemStat = new ItemManager.ItemStat();
        //장비로 인한 스텟 추가
        if (clearCharacter.itemMaskId != 0)
        {
            itemStat += ItemManager.GetInst().GetMaskStat(clearCharacter.itemMaskId);
        }
        if (clearCharacter.itemSuitId != 0)
        {
            itemStat += ItemManager.GetInst().GetSuitStat(clearCharacter.itemSuitId);
        }

        lb_CON.text = $"{clearCharacter.con + itemStat.con} / {GlobalManager.GetInst().GetConstValue("ABILITY_CON_MAX")}";
        lb_DEX.text = $"{clearCharacter.dex + itemStat.dex} / {GlobalManager.GetInst().GetConstValue("ABILITY_DEX_MAX")}";
        lb_STR.text = $"{clearCharacter.str + itemStat.str} / {GlobalManager.GetInst().GetConstValue("ABILITY_STR_MAX")}";
        lb_LUCK.text = $"{clearCharacter.luck + itemStat.luck} / {GlobalManager.GetInst().GetConstValue("ABILITY_LUCK_MAX")}";

        float con = clearCharacter.con + itemStat.con;
        float dex = clearCharacter.dex + itemStat.dex;
        float str = clearCharacter.str + itemStat.str;
        float luck = clearCharacter.luck + itemStat.luck;

        // Each slider is total stat over its maximum. Example: con 30 with a maximum of 100 gives
        // 0.3.
        sp_CON.value = con / GlobalManager.GetInst().GetConstValue_Float("ABILITY_CON_MAX");
        sp_DEX.value = dex / GlobalManager.GetInst().GetConstValue_Float("ABILITY_DEX_MAX");
        sp_STR.value = str / GlobalManager.GetInst().GetConstValue_Float("ABILITY_STR_MAX");
        sp_LUCK.value = luck / GlobalManager.GetInst().GetConstValue_Float("ABILITY_LUCK_MAX");

        int level = CharacterManager.GetInst().GetCitizenLevelByExp(clearCharacter.exp);
        CharacterManager.CitizenLevelData levelData = CharacterManager.GetInst().GetCitizenLevelData(level);

        // The previous level's next-exp threshold, or 0 when no previous level data exists.
        int preExp = CharacterManager.GetInst().GetCitizenLevelData(level - 1) == null ? 0 : CharacterManager.GetInst().GetCitizenLevelData(level - 1).m_iNextExp;

        // Progress within the current level. Example: preExp 100, next 250 and exp 160 give (160 -
        // 100) / (250 - 100) = 0.4.
        sp_Exp.value = ((float)clearCharacter.exp - preExp) / (levelData.m_iNextExp - preExp);

        if (CharacterManager.GetInst().IsMaxLevel(clearCharacter.exp))
        {
            lb_Level.text = "MAX";
        }
        else
        {
            lb_Level.text = "Lv." + level;
        }

        // Max RP adds the item RP bonus. Max HP uses con including the equipment bonus to look up
        // its con-based extra.
        int maxRp = GlobalManager.GetInst().GetConstValue_Int("DEFAULT_MAX_RP") + levelData.m_iPlusRp + itemStat.rp;
        int maxHp = GlobalManager.GetInst().GetConstValue_Int("DEFAULT_MAX_HP") + levelData.m_iPlusHp + CharacterManager.GetInst().GetConData((int)con).m_iPlusHp;

        // The character is shown fresh, so both bars are full.
        lb_HP.text = $"{maxHp} / {maxHp}";
        lb_RP.text = $"{maxRp} / {maxRp}";
        sp_HP.value = 1f;
        sp_RP.value = 1f;

        // Re-lays out the grid after rows were shown or hidden above.
        gr_Grid.Reposition();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnClick_Close()
    {
        Hide();
    }

    public void OnClick_SearchUser()
    {
        LobbyScene_Controller lobbyScene = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
        // Requires clearCharacterData to be set, which holds only when the search button is
        // visible.
        lobbyScene.m_pLobbyWebRequest.GetInfinityShelterClearCharacterInfo(InfinityShelterManager.Instance.clearCharacterData.mapID, InfinityShelterManager.Instance.shownCharacterList, 1);
    }
}
