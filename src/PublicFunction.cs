/*
 * Shared static helpers for UI and inventory code. They work out which map themes can yield an
 * item, fill NGUI icon sprites and labels for rewards and items, look up icon, reward and
 * thumbnail names, and merge or subtract item counts by serial. The icon helpers build on each
 * other: IconSetting picks the background and atlas and gets sprite names from GetIconName and
 * GetGradeBG, and GetItemDesc falls back to GetRewardName. The class has no fields, so every call
 * reads the manager singletons as they stand at that moment.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public static class PublicFunction
{
    /// <summary>
    /// Works in three passes and returns an empty list when nothing matches. First it gathers the
    /// monsters whose drop tables list the item. Then it walks the maps and keeps each map whose
    /// stages, monster sets or boss data can yield the item. Last it reduces the kept maps to their
    /// distinct theme ids.
    /// </summary>
    public static List<int> FindAppearMap(int _itemId)
    {
        List<int> _resThema = new List<int>();
        List<int> _resMap = new List<int>();

        int _mapId = 0;

        // 해당 아이템을 드롭하는 몬스터 목록
        List<int> _dropMonster = new List<int>();
        // Every monster's drop tables are scanned before any map is looked at, so the monster-set
        // and boss checks further down can test membership in this list.
        for (int i = 0; i < MonsterManager.GetInst().m_lMonsterDataList.Count; i++)
        {
            MonsterManager.MonsterData _tempMonster = MonsterManager.GetInst().m_lMonsterDataList[i];
            for (int j = 0; j < _tempMonster.li_MonsterDrop.Count; j++)
            {
                for (int l = 0; l < _tempMonster.li_MonsterDrop[j].m_aMonsterItemSetRate.GetLength(0); l++)
                {
                    // Only column 0 of each row is compared with the item id; the other columns of
                    // the table are not read here. Contains keeps each monster id in the list
                    // once, even when several drop tables name the same item.
                    if (_itemId == _tempMonster.li_MonsterDrop[j].m_aMonsterItemSetRate[l, 0] && !_dropMonster.Contains(_tempMonster.m_iId))
                    {
                        _dropMonster.Add(_tempMonster.m_iId);
                    }
                }
            }
        }

        for (int i = 0; i < MapManager.GetInst().m_lMapDataList.Count; i++)
        {
            MapManager.MapData _tempMap = MapManager.GetInst().m_lMapDataList[i];
            // The map id is taken before the skip check because the same value is used by every
            // Contains and Add below for this map.
            _mapId = _tempMap.m_iId;

            // 실습맵이면 넘어가기.
            if (_mapId == 100) continue;

            for (int j = 0; j < _tempMap.m_aStageData.Length; j++)
            {
                // 스테이지 세팅
                StageManager.StageData _tempStage = StageManager.GetInst().GetStageById(_tempMap.m_aStageData[j]);

                // 고정 스테이지에서 나오는 데이타 체크
                for (int l = 0; l < _tempStage.m_aBoxItemSetRate.GetLength(0); l++)
                {
                    // The stage's box table and its monster item table are matched on column 0,
                    // the same way as the monster drop tables above.
                    if (_itemId == _tempStage.m_aBoxItemSetRate[l, 0] && !_resMap.Contains(_mapId))
                    {
                        _resMap.Add(_mapId);
                    }
                }

                // 고정 몹에서 드롭하는지 체크
                for (int l = 0; l < _tempStage.m_aMonsterItemSetRate.GetLength(0); l++)
                {
                    if (_itemId == _tempStage.m_aMonsterItemSetRate[l, 0] && !_resMap.Contains(_mapId))
                    {
                        _resMap.Add(_mapId);
                    }
                }

                // 몬스터 셋에서 나오는 몬스터들의 드롭리스트 체크
                MonsterManager.MonsterSetData _tempMonsterSet = null;
                // A stage matches through its random monster sets when any monster in a set is one
                // of the droppers gathered in the first pass, even if the item appears in none of
                // its own tables.
                for (int l = 0; l < _tempStage.m_aMonsterSetRate.GetLength(0); l++)
                {
                    // Rows whose column 0 is -1 are skipped, so GetMonsterSetData is never called
                    // with -1.
                    if (_tempStage.m_aMonsterSetRate[l, 0] == -1)
                        continue;

                    _tempMonsterSet = MonsterManager.GetInst().GetMonsterSetData(_tempStage.m_aMonsterSetRate[l, 0]);
                    for (int m = 0; m < _tempMonsterSet.m_aSet.GetLength(0); m++)
                    {
                        // Column 0 of each set row holds the monster id that is tested against the
                        // first-pass list.
                        if (_dropMonster.Contains(_tempMonsterSet.m_aSet[m, 0]) && !_resMap.Contains(_mapId))
                        {
                            _resMap.Add(_mapId);
                        }
                    }
                }
            }

            // 보스 맵 처리
            if (_tempMap.m_iBossRate != 0)
            {
                // 보스 최초 클리어 보상 확인
                for (int j = 0; j < _tempMap.m_aFirstClearItemSetRate.GetLength(0); j++)
                {
                    // Maps with a nonzero boss rate are also matched by their first-clear and
                    // repeat-clear reward tables, again on column 0.
                    if (_itemId == _tempMap.m_aFirstClearItemSetRate[j, 0] && !_resMap.Contains(_mapId))
                    {
                        _resMap.Add(_mapId);
                    }
                }


                // 보스 재 클리어 보상 확인
                for (int j = 0; j < _tempMap.m_aSecondClearItemSetRate.GetLength(0); j++)
                {
                    if (_itemId == _tempMap.m_aSecondClearItemSetRate[j, 0] && !_resMap.Contains(_mapId))
                    {
                        _resMap.Add(_mapId);
                    }
                }

                // 보스의 드롭리스트 확인
                if (_dropMonster.Contains(_tempMap.m_iBossId) && !_resMap.Contains(_mapId))
                {
                    // The boss is matched through the first-pass drop list, the same way as
                    // monsters from the sets.
                    _resMap.Add(_mapId);
                }
            }
        }

        // 위에서 리스트업 된 맵들에 대한 공장 넘버 체크
        for (int i = 0; i < _resMap.Count; i++)
        {
            // Themes keep the order in which their maps were first found. For example, maps 2, 5
            // and 7 with themes 1, 1 and 2 give [1, 2].
            int _tempThema = MapManager.GetInst().GetMapData(_resMap[i]).m_iThemaId;
            if (!_resThema.Contains(_tempThema))
            {
                _resThema.Add(MapManager.GetInst().GetMapData(_resMap[i]).m_iThemaId);
            }
        }

        return _resThema;
    }

    /// <summary>
    /// The count label shows "x" followed by _ref, so 3 becomes "x3", and it is blanked when _ref
    /// is 0. The background starts as the generic box and is replaced by the grade background for
    /// items.
    /// </summary>
    public static void IconSetting(int _type, long _refId, int _ref, UISprite _bg, UISprite _icon, UILabel _lb_count = null, UIAtlas _itemAtlas = null, UIAtlas _invenAtlas = null, UIAtlas _lobbyAtlas = null)
    {
        if (_lb_count != null)
        {
            if (_ref == 0)
            {
                _lb_count.text = string.Empty;
            }
            else
            {
                _lb_count.text = "x" + _ref;
            }
        }

        _bg.spriteName = "lobby_content_profilebox_etc";

        // The atlas changes only when all three atlases are passed. The lobby atlas is set first
        // and may then be replaced by the item-specific choice below.
        if (_itemAtlas != null && _invenAtlas != null && _lobbyAtlas != null)
        {
            _icon.atlas = _lobbyAtlas;
        }

        switch ((RewardManager.Type)_type)
        {
            case RewardManager.Type.Item:

                ItemManager.ItemData _data = ItemManager.GetInst().GetItemData(_refId);

                _bg.spriteName = PublicFunction.GetGradeBG(_data.m_iGrade);

                if (_itemAtlas != null && _invenAtlas != null)
                {
                    // Materials and key cards are drawn from the item atlas, and every other item
                    // type from the inventory atlas.
                    if (_data.m_iType == (int)ItemManager.ePartType.eMaterial || _data.m_iType == (int)ItemManager.ePartType.KeyCard)
                    {
                        _icon.atlas = _itemAtlas;
                    }
                    else
                    {
                        _icon.atlas = _invenAtlas;
                    }
                }

                _icon.spriteName = PublicFunction.GetIconName(_type, _refId);

                break;
            default:
                _icon.spriteName = PublicFunction.GetIconName(_type, _refId);
                break;
        }

        // Runs after the sprite name is set, so the icon is resized to whichever sprite was
        // finally chosen.
        _icon.MakePixelPerfect();
    }

    /// <summary>
    /// Wraps a bare id in a new Item with count 1 so the overload below can read its table data,
    /// grade and UI level.
    /// </summary>
    public static void IconSetting_Upgrade(long _id, GameObject _parent)
    {
        ItemManager.Item _data = new ItemManager.Item(_id, 1);
        IconSetting_Upgrade(_data, _parent);
    }
    public static void IconSetting_Upgrade(ItemManager.Item _data, GameObject _parent)
    {
        // Expects children named "GradeLevel" and "Level" under _parent. Both labels are blanked
        // for null data and for any item type other than suit, mask and bot.
        UILabel _labelGadelevel = _parent.transform.Find("GradeLevel").GetComponent<UILabel>();
        UILabel _labelLevel = _parent.transform.Find("Level").GetComponent<UILabel>();

        if (_data == null)
        {
            _labelGadelevel.text = string.Empty;
            _labelLevel.text = string.Empty;
            return;
        }

        if (_data.tableData.m_iType == (int)ItemManager.ePartType.eSuit || _data.tableData.m_iType == (int)ItemManager.ePartType.eMask || _data.tableData.m_iType == (int)ItemManager.ePartType.eBot)
        {
            _labelGadelevel.text = string.Format("+{0}", _data.GetGrade());

            int _level = _data.GetUILevel();

            // A UI level of 10 shows "MAX"; any other value, such as 7, shows "LV.7".
            if (_level == 10)
            {
                _labelLevel.text = "MAX";
            }
            else
            {
                _labelLevel.text = string.Format("LV.{0}", _level);
            }
        }
        else
        {
            _labelGadelevel.text = string.Empty;
            _labelLevel.text = string.Empty;
        }
    }

    /// <summary>
    /// A parent without a "LockIcon" child is left untouched. An id of -1 always hides the icon;
    /// any other id shows it only when ItemManager reports that id as locked.
    /// </summary>
    public static void IconLockSetting(int id, GameObject _parent)
    {
        Transform lockIcon = _parent.transform.Find("LockIcon");
        if (lockIcon == null)
        {
            return;
        }

        if (id == -1)
        {
            lockIcon.gameObject.SetActive(false);
            return;
        }

        lockIcon.gameObject.SetActive(ItemManager.GetInst().IsLockItem(id));
    }

    /// <summary>
    /// Works like the id overload but reads the item's serial; null data hides the icon.
    /// </summary>
    public static void IconLockSetting(ItemManager.Item _data, GameObject _parent)
    {
        Transform lockIcon = _parent.transform.Find("LockIcon");
        if (lockIcon == null)
        {
            return;
        }

        if (_data == null)
        {
            lockIcon.gameObject.SetActive(false);
            return;
        }

        lockIcon.gameObject.SetActive(ItemManager.GetInst().IsLockItem(_data.m_iSrl));
    }

    /// <summary>
    /// Item sprite names are a prefix chosen by item type plus the table's resource name, so a mask
    /// with resource name abc becomes "inven_mask_abc". A buff id outside 1 to 4, an unmatched item
    /// type, or a type with no case returns an empty string.
    /// </summary>
    public static string GetIconName(int _type, long _refId)
    {
        switch ((RewardManager.Type)_type)
        {
            case RewardManager.Type.Gold:
                return "lobby_icon_gold";
            case RewardManager.Type.Ruby:
                return "lobby_icon_ruby";
            case RewardManager.Type.PrepareBuff:
                if (_refId == 1)
                    return "lobby_start_item_radioactivity";
                if (_refId == 2)
                    return "lobby_start_item_concentration";
                if (_refId == 3)
                    return "lobby_start_item_psychokinesis";
                if (_refId == 4)
                    return "lobby_start_item_masterkey";
                break;
            case RewardManager.Type.Package:
                return "lobby_icon_packagebox";
            case RewardManager.Type.Gacha:
                return "lobby_icon_randombox";
            case RewardManager.Type.CitizenGacha:
                return "lobby_icon_list_cha";
            case RewardManager.Type.Item:
                ItemManager.ItemData _data = ItemManager.GetInst().GetItemData(_refId);
                if (_data.m_iType == (int)ItemManager.ePartType.eMaterial) return "item_" + _data.m_strResName;
                if (_data.m_iType == (int)ItemManager.ePartType.eSuit) return "inven_" + _data.m_strResName;
                if (_data.m_iType == (int)ItemManager.ePartType.eMask) return "inven_mask_" + _data.m_strResName;
                if (_data.m_iType == (int)ItemManager.ePartType.eBot) return "inven_pet_" + _data.m_strResName;
                if (_data.m_iType == (int)ItemManager.ePartType.KeyCard) return "item_" + _data.m_strResName;
                if (_data.m_iType == 6) return "lobby_icon_randombox";
                break;
            case RewardManager.Type.MutationGacha:
                return "lobby_icon_list_mu";
            case RewardManager.Type.NamedCitizenGacha:
                return "lobby_icon_list_cha";
            case RewardManager.Type.Entity:
                // Entity rewards with reference id 3 get the shield icon; every other reference id
                // gets the skip icon.
                if (_refId == 3)
                {
                    return "lobby_icon_shield";
                }
                else
                {
                    return "lobby_icon_skip";
                }
            case RewardManager.Type.Fuel:
                return "lobby_icon_fuel";
        }

        return string.Empty;
    }

    /// <summary>
    /// A package becomes one line per component reward, with line breaks between lines and none at
    /// the end. Each component's m_strRef is parsed with int.Parse for the count, so it must hold
    /// an integer string. Any other type is described by GetRewardName directly.
    /// </summary>
    public static string GetItemDesc(int _type, long _refId, int _ref)
    {
        switch ((RewardManager.Type)_type)
        {
            case RewardManager.Type.Package:
                StringBuilder sb = new StringBuilder();
                List<RewardManager.RewardData> rewardData = RewardManager.GetInst().GetRewardPackgeComponent(_refId);
                for (int i = 0; i < rewardData.Count; i++)
                {
                    if (i != 0)
                    {
                        sb.AppendLine();
                    }
                    sb.Append(GetRewardName(rewardData[i].m_eType, rewardData[i].m_iRefId, int.Parse(rewardData[i].m_strRef)));
                }

                return sb.ToString();
            default:
                return GetRewardName((RewardManager.Type)_type, _refId, _ref);
        }
    }

    /// <summary>
    /// Starts from "NONE", which is returned unchanged for the listed types that set nothing, such
    /// as buffs, packages, characters, entities and the gacha variants other than Gacha. Types with
    /// no case at all get "???". Counted rewards append " x " and the count, so gold with 500 gives
    /// the localized gold name followed by " x 500".
    /// </summary>
    private static string GetRewardName(RewardManager.Type _type, long _refID, int _ref)
    {
        string desc = "NONE";

        switch (_type)
        {
            case RewardManager.Type.Gold:
                desc = LanguageManager.GetInst().GetText("NORMAL_GOODS") + " x " + _ref;
                break;
            case RewardManager.Type.Ruby:
                desc = LanguageManager.GetInst().GetText("SPECIAL_GOODS") + " x " + _ref;
                break;
            case RewardManager.Type.PrepareBuff:
                break;
            case RewardManager.Type.Package:
                break;
            case RewardManager.Type.Gacha:
                desc = LanguageManager.GetInst().GetText("REWARD_GACHA_NAME_" + _refID);
                break;
            case RewardManager.Type.Character:
                break;
            case RewardManager.Type.Item:
                ItemManager.ItemData _data = ItemManager.GetInst().GetItemData(_refID);
                string name = ItemManager.GetInst().GetItemName(_data.m_iId);
                // Bots get the localized "BOT" word appended after a space; other item types use
                // the item name alone.
                if (_data.m_iType == (int)ItemManager.ePartType.eBot)
                {
                    name = name + " " + LanguageManager.GetInst().GetText("BOT");
                }
                desc = name;
                break;
            case RewardManager.Type.MutationGacha:
                break;
            case RewardManager.Type.CitizenGacha:
                break;
            case RewardManager.Type.NamedCitizenGacha:
                break;
            case RewardManager.Type.Entity:
                break;
            case RewardManager.Type.Fuel:
                desc = LanguageManager.GetInst().GetText("FUEL") + " x " + _ref;
                break;
            default:
                desc = "???";
                break;
        }

        return desc;
    }

    /// <summary>
    /// Builds "thumbnail" followed by the mutant, race and sex suffixes in that order. Skin 3 with
    /// sex 2 and the default _mutant gives "thumbnail_african_w". Skin 4 always adds "_mu" and
    /// "_asian", so skin 4 with sex 1 gives "thumbnail_mu_asian". An unknown skin adds no race
    /// suffix, and any sex other than 2 adds no sex suffix.
    /// </summary>
    public static string GetCharacterSkinName(int _skin, int _sex, int _mutant = 2)
    {
        string racaName = string.Empty;

        switch (_skin)
        {
            case 1: // 백
                racaName = "_caucasian";
                break;
            case 2: // 황
                racaName = "_asian";
                break;
            case 3: // 흑
                racaName = "_african";
                break;
            case 4: // 돌연변이
                racaName = "_asian";
                break;
            default:
                break;
        }

        string sexName = string.Empty;
        if (_sex == 2)
        {
            sexName = "_w";
        }

        string mutantName = string.Empty;
        // The default _mutant of 2 adds no mutant suffix; only 1 does, unless the skin is 4.
        if (_mutant == 1 || _skin ==  4)
        {
            mutantName = "_mu";
        }

        string _garbege = string.Format("thumbnail{0}{1}{2}", mutantName, racaName, sexName);

        return _garbege;
    }

    /// <summary>
    /// Merges by serial. The first entry with the same m_iSrl has count added in place; otherwise a
    /// new Item is appended. The list keeps one entry per serial as long as it is only changed
    /// through these helpers.
    /// </summary>
    public static void AddItem(List<ItemManager.Item> list, long srl, int count)
    {
        bool _skip = false;

        for (int j = 0; j < list.Count; j++)
        {
            if (list[j].m_iSrl == srl)
            {
                _skip = true;
                list[j].m_iCount += count;
                break;
            }
        }

        if (_skip == false)
        {
            ItemManager.Item _tempItem = new ItemManager.Item(srl, count);
            list.Add(_tempItem);
        }
    }

    /// <summary>
    /// Subtracts from the first entry with a matching serial and removes it once its count reaches
    /// zero or below, so 3 minus 5 removes the entry instead of leaving -2. An absent serial leaves
    /// the list unchanged. The loop breaks right after RemoveAt, so the shifted indices are never
    /// read.
    /// </summary>
    public static void RemoveItem(List<ItemManager.Item> list, long srl, int count)
    {
        for (int j = 0; j < list.Count; j++)
        {
            if (list[j].m_iSrl == srl)
            {
                list[j].m_iCount -= count;

                if (list[j].m_iCount <= 0)
                {
                    list.RemoveAt(j);
                }

                break;
            }
        }
    }

    /// <summary>
    /// Both sprites are hidden first, so a slot with no matching item stays hidden. Entries with
    /// serial 0 are skipped. If the list holds several suits or masks, the last one's sprite name
    /// wins.
    /// </summary>
    public static void SetEquipItemSprite(List<ItemManager.Item> list, UISprite mask, UISprite suit, string sex, bool isMutation = false)
    {
        suit.gameObject.SetActive(false);
        mask.gameObject.SetActive(false);

        ItemManager.ItemData _data;
        for (int j = 0; j < list.Count; j++)
        {
            if (list[j].m_iSrl == 0)
                continue;

            _data = list[j].tableData;

            if (_data.m_iType == (int)ItemManager.ePartType.eSuit)
            {
                // 텍스쳐 설정
                suit.gameObject.SetActive(true);

                // For suits not shared between sexes, the sex string is appended directly to the
                // resource name; shared suits use the plain name.
                if (ItemManager.GetInst().GetSuitItemDataByItemId(list[j].m_iSrl).m_isSexSharing == false)
                {
                    suit.spriteName = "thumbnail_" + _data.m_strResName + sex;
                }
                else
                {
                    suit.spriteName = "thumbnail_" + _data.m_strResName;
                }
            }
            else if (_data.m_iType == (int)ItemManager.ePartType.eMask)
            {
                // 텍스쳐 설정
                mask.gameObject.SetActive(true);

                // Mutant characters use the "thumbnail_mu_mask_" prefix instead of
                // "thumbnail_mask_".
                if (isMutation == false)
                {
                    mask.spriteName = "thumbnail_mask_" + _data.m_strResName;
                }
                else
                {
                    mask.spriteName = "thumbnail_mu_mask_" + _data.m_strResName;
                }
            }
        }
    }

    /// <summary>
    /// Ids of 10000 or more are reduced modulo 10000, so 123456 gives 3456 and 10000 gives 0.
    /// Smaller ids, including negative ones, are cast to int unchanged.
    /// </summary>
    public static int GetItemId(long id)
    {
        if (id >= 10000)
        {
            id %= 10000;
        }
        return (int)id;
    }

    /// <summary>
    /// Maps the normal, rare and unique grades to small profile-box backgrounds; any other grade
    /// gives an empty string.
    /// </summary>
    public static string GetGradeBG(int _grade)
    {
        if (_grade == (int)ItemManager.eGradeType.eNormal) return "lobby_content_profilebox";
        if (_grade == (int)ItemManager.eGradeType.eRare) return "lobby_content_profilebox_rare";
        if (_grade == (int)ItemManager.eGradeType.eUnique) return "lobby_content_profilebox_uniq";

        return string.Empty;
    }

    /// <summary>
    /// Uses the same grade mapping as GetGradeBG but returns the larger box sprites.
    /// </summary>
    public static string GetGradeBG_Big(int _grade)
    {
        if (_grade == (int)ItemManager.eGradeType.eNormal) return "lobby_content_box_small";
        if (_grade == (int)ItemManager.eGradeType.eRare) return "lobby_content_box_small_rare";
        if (_grade == (int)ItemManager.eGradeType.eUnique) return "lobby_content_box_small_uniq";

        return string.Empty;
    }
}
