/*
 * Shows a panel describing one named citizen: its name, a background sprite for its rarity, its
 * four ability values with fill bars, and its Spine character dressed in its equipment. Awake
 * caches the child widgets once by path, so Show relies on them already being set. Show looks up
 * the citizen by id, fills the widgets, then builds a base character record and an equipment list
 * and passes both to CharacterManager to dress the skeleton. Hide only deactivates the object.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;

#region LobbyScene_CharacterExplainPanel [GameObject] LobbyScene에서 출현한 시민에 대해 설명해주는 Panel
/**
* @file LobbyScene_CharacterExplainPanel.cs
* @brief LobbyScene에서 출현한 시민에 대해 설명해주는 Panel
*/
public class LobbyScene_CharacterExplainPanel : MonoBehaviour
{
    /// <summary> 이름 </summary>
    UILabel lb_Name;
    /// <summary> 배경 </summary>
    UISprite sp_BG;
    /// <summary> 캐릭터 Spine Anim </summary>
    SkeletonAnimation rewardCharacterAnim;

    /// <summary> Con 능력치 </summary>
    UILabel lb_CON;
    /// <summary> Dex 능력치 </summary>
    UILabel lb_DEX;
    /// <summary> Str 능력치 </summary>
    UILabel lb_STR;
    /// <summary> Luck 능력치 </summary>
    UILabel lb_LUCK;
    /// <summary> Con 능력치 </summary>
    UISprite sp_CON;
    /// <summary> Dex 능력치 </summary>
    UISprite sp_DEX;
    /// <summary> Str 능력치 </summary>
    UISprite sp_STR;
    /// <summary> Luck 능력치 </summary>
    UISprite sp_LUCK;

    /// <summary> 표시 중인 시민 데이터 </summary>
    CharacterManager.CitizenNamedData characterData;

    /// <summary>
    /// awake()
    /// </summary>
    void Awake()
    {
        // Every path must exist under this object, or the GetComponent call on the null result
        // throws and the later fields stay unset.
        lb_Name = transform.Find("Character/Name").GetComponent<UILabel>();
        sp_BG = transform.Find("Character/RewardBack").GetComponent<UISprite>();
        rewardCharacterAnim = transform.Find("Character/CitizenSpine").GetComponent<SkeletonAnimation>();

        // The four stat rows share one layout: each has a Stat label and a Slider sprite.
        lb_CON = transform.Find("Character/AbilityGrid/Con/Stat").GetComponent<UILabel>();
        lb_DEX = transform.Find("Character/AbilityGrid/Dex/Stat").GetComponent<UILabel>();
        lb_STR = transform.Find("Character/AbilityGrid/Str/Stat").GetComponent<UILabel>();
        lb_LUCK = transform.Find("Character/AbilityGrid/Luck/Stat").GetComponent<UILabel>();

        sp_CON = transform.Find("Character/AbilityGrid/Con/Slider").GetComponent<UISprite>();
        sp_DEX = transform.Find("Character/AbilityGrid/Dex/Slider").GetComponent<UISprite>();
        sp_STR = transform.Find("Character/AbilityGrid/Str/Slider").GetComponent<UISprite>();
        sp_LUCK = transform.Find("Character/AbilityGrid/Luck/Slider").GetComponent<UISprite>();
    }

    // 컴포넌트 보여주기
    public void Show(int _id)
    {
        // Activation comes first because Awake of an object that starts inactive runs only on
        // activation, so the cached widgets exist before use.
        gameObject.SetActive(true);

        characterData = CharacterManager.GetInst().GetCitizenNamedData(_id);
        lb_Name.text = characterData.m_strName;

        // Rare type 2 picks the rare background and 3 the unique one; any other value, such as 1
        // or 4, keeps this default.
        sp_BG.spriteName = "shop_gacha_bg_nomal";
        if (characterData.m_iRareType == 2)
            sp_BG.spriteName = "shop_gacha_bg_rare";
        else if (characterData.m_iRareType == 3)
            sp_BG.spriteName = "shop_gacha_bg_uniq";


        // The maximum comes from a global constant as a string, so a Con of 30 with a maximum of
        // "100" reads "30 / 100".
        lb_CON.text = string.Format("{0} / {1}", characterData.m_iCon, GlobalManager.GetInst().GetConstValue("ABILITY_CON_MAX"));
        lb_DEX.text = string.Format("{0} / {1}", characterData.m_iDex, GlobalManager.GetInst().GetConstValue("ABILITY_DEX_MAX"));
        lb_STR.text = string.Format("{0} / {1}", characterData.m_iStr, GlobalManager.GetInst().GetConstValue("ABILITY_STR_MAX"));
        lb_LUCK.text = string.Format("{0} / {1}", characterData.m_iLuck, GlobalManager.GetInst().GetConstValue("ABILITY_LUCK_MAX"));

        // The same constant is parsed to a float to give the bar's fraction, so 30 over "100"
        // fills 0.3 of the bar.
        sp_CON.fillAmount = ((float)characterData.m_iCon) / float.Parse(GlobalManager.GetInst().GetConstValue("ABILITY_CON_MAX"));
        sp_DEX.fillAmount = ((float)characterData.m_iDex) / float.Parse(GlobalManager.GetInst().GetConstValue("ABILITY_DEX_MAX"));
        sp_STR.fillAmount = ((float)characterData.m_iStr) / float.Parse(GlobalManager.GetInst().GetConstValue("ABILITY_STR_MAX"));
        sp_LUCK.fillAmount = ((float)characterData.m_iLuck) / float.Parse(GlobalManager.GetInst().GetConstValue("ABILITY_LUCK_MAX"));


        // The costume calls take a base record, so the named data's looks and stats are copied
        // into a new one.
        CharacterManager.CharacterBaseData tempCharacterData = new CharacterManager.CharacterBaseData();
        tempCharacterData.m_strName = characterData.m_strName;
        tempCharacterData.m_iRareType = characterData.m_iRareType;
        tempCharacterData.m_iSexType = characterData.m_iSexType;
        tempCharacterData.m_iSkinColorId = characterData.m_iSkinColorId;
        tempCharacterData.m_iHairId = characterData.m_iHairId;
        tempCharacterData.m_iFaceId = characterData.m_iFaceId;
        tempCharacterData.m_iJobId = characterData.m_iJobId;
        // Grade and starting pollution level are set to fixed values here, not copied from the
        // citizen.
        tempCharacterData.m_iGrade = 2;
        tempCharacterData.m_iCon = characterData.m_iCon;
        tempCharacterData.m_iDex = characterData.m_iDex;
        tempCharacterData.m_iStr = characterData.m_iStr;
        tempCharacterData.m_iLuck = characterData.m_iLuck;
        tempCharacterData.m_iStartPollutionLevel = 0;

        // An item id of 0 marks an empty slot and is skipped, so the list holds zero to three
        // items in mask, suit, bot order.
        List<ItemManager.Item> _citizenEquipItemList = new List<ItemManager.Item>();
        if (characterData.m_iMaskItemId != 0)
            _citizenEquipItemList.Add(new ItemManager.Item(characterData.m_iMaskItemId, 1));
        if (characterData.m_iSuitItemId != 0)
            _citizenEquipItemList.Add(new ItemManager.Item(characterData.m_iSuitItemId, 1));
        if (characterData.m_iBotItemId != 0)
            _citizenEquipItemList.Add(new ItemManager.Item(characterData.m_iBotItemId, 1));


        // All three calls dress the same skeleton, in base, face, then equipment order, with the
        // face set to the "happy" expression.
        CharacterManager.GetInst().SetBaseCostume(rewardCharacterAnim, tempCharacterData);
        CharacterManager.GetInst().SetFaceCostume(rewardCharacterAnim, tempCharacterData, "happy");
        CharacterManager.GetInst().SetEquipItemCostume(rewardCharacterAnim, tempCharacterData, _citizenEquipItemList);
    }

    // 컴포넌트 숨기기
    public void Hide()
    {
        // Only deactivates the object; the cached data stays set until the next Show replaces it.
        gameObject.SetActive(false);
    }
}
#endregion // LobbyScene_CharacterExplainPanel [GameObject] LobbyScene에서 출현한 시민에 대해 설명해주는 Panel
