/*
 * Keeps the item tables in public lists and answers lookup, level, experience, cost and stat
 * queries against them through one lazily created shared instance. Every lookup is a linear scan
 * that returns the first matching row, or null (0 for numeric queries) when nothing matches. An
 * item serial divided by 10000 is read as experience. Levels come from comparing that experience
 * with cumulative thresholds built from ItemGrade weights. The nested Item class wraps one serial
 * and sends its level, rate, stat and DPS queries back through GetInst(), so the tables must be
 * filled before items are built or queried.
 */
using UnityEngine;
using System.Collections.Generic;


public class ItemManager
{
    // Item m_iType values.
    public enum ePartType
    {
        eMaterial = 1,
        eSuit = 2,
        eMask = 3,
        eBot = 4,
        KeyCard = 5,
    }

    // Item m_iGrade values.
    public enum eGradeType
    {
        eNormal = 1,
        eRare = 2,
        eUnique = 3,
    }

    // Reward type of an item, whose icon shows its grade and level.
    public enum TYPE
    {
        UPGRADE = 7,
    }

    /// <summary>
    /// Master item rows. GetItemData and everything built on it (levels, stats, names, ability
    /// text) read this list.
    /// </summary>
    public List<ItemData> m_lItemDataList;
    public List<ItemRecipeData> m_lItemRecipeDataList;
    /// <summary>
    /// Rows keyed by type, grade and grade level. Their weights are the multipliers in the
    /// experience, material experience and gold formulas below.
    /// </summary>
    public List<ItemGrade> m_lItemGrade;
	public List<ItemGradeMaterial> m_lItemGradeMat;

    public List<ItemSuitData> m_lItemSuitDataList;
    public List<ItemSuitLevelData> m_lItemSuitLevelDataList;
    public List<ItemMaskData> m_lItemMaskDataList;
    public List<ItemMaskLevelData> m_lItemMaskLevelDataList;
    public List<ItemBotData> m_lItemBotDataList;
    public List<ItemBotLevelData> m_lItemBotLevelDataList;

    public List<ItemRecipeData> m_lNewItemRecipeDataList;

    /// <summary>
    /// Created on the first GetInst call and cleared by Destroy.
    /// </summary>
    private static ItemManager m_pInst;

    /// <summary>
    /// Every table starts empty, so rows must be added to the public lists before any lookup can
    /// succeed.
    /// </summary>
    public ItemManager()
    {
        m_lItemDataList = new List<ItemData> ();
        m_lItemRecipeDataList = new List<ItemRecipeData> ();
        m_lItemGrade = new List<ItemGrade> ();
		m_lItemGradeMat = new List<ItemGradeMaterial> ();
        
        m_lItemSuitDataList = new List<ItemSuitData> ();
        m_lItemSuitLevelDataList = new List<ItemSuitLevelData> ();
        m_lItemMaskDataList = new List<ItemMaskData> ();
        m_lItemMaskLevelDataList = new List<ItemMaskLevelData> ();
        m_lItemBotDataList = new List<ItemBotData> ();
        m_lItemBotLevelDataList = new List<ItemBotLevelData> ();

        m_lNewItemRecipeDataList = new List<ItemRecipeData> ();
    }

    /// <summary>
    /// Builds the instance on the first call and returns that same instance until Destroy clears
    /// it.
    /// </summary>
    public static ItemManager GetInst()
    {
        if( m_pInst == null )
        {
            m_pInst = new ItemManager();
        }

        return m_pInst;
    }

    /// <summary>
    /// Only drops the static reference. The next GetInst builds a fresh manager with empty lists,
    /// so tables loaded into the old one are no longer reachable.
    /// </summary>
    public void Destroy()
    {
        m_pInst = null;
    }

    /// <summary>
    /// The argument goes through PublicFunction.GetItemId before it is compared with m_iSuitItemId,
    /// so a full item serial can be passed, as Item does.
    /// </summary>
    public ItemSuitData GetSuitItemDataByItemId( long id )
    {
        id = PublicFunction.GetItemId( id );

        for( int i=0; i<m_lItemSuitDataList.Count; ++i ) 
        {
            if( m_lItemSuitDataList[i].m_iSuitItemId == id ) 
            {
                return m_lItemSuitDataList[i];
            }
        }

        return null;
    }
    
    /// <summary>
    /// Same scan as GetSuitItemDataByItemId, matched against m_iMaskItemId.
    /// </summary>
    public ItemMaskData GetMaskItemDataByItemId( long id )
    {
        id = PublicFunction.GetItemId( id );

        for( int i=0; i<m_lItemMaskDataList.Count; ++i ) 
        {
            if( m_lItemMaskDataList[i].m_iMaskItemId == id ) 
            {
                return m_lItemMaskDataList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Same scan as GetSuitItemDataByItemId, matched against m_iBotItemId.
    /// </summary>
    public ItemBotData GetBotItemDataByItemId( long id )
    {
        id = PublicFunction.GetItemId( id );

        for( int i=0; i<m_lItemBotDataList.Count; ++i ) 
        {
            if( m_lItemBotDataList[i].m_iBotItemId == id ) 
            {
                return m_lItemBotDataList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Unlike the other lookups, this one logs a warning before returning null when no row matches.
    /// </summary>
    public ItemData GetItemData(long id)
    {
        id = PublicFunction.GetItemId( id );

        for (int i = 0; i < m_lItemDataList.Count; ++i)
        {
            if (m_lItemDataList[i].m_iId == id)
            {
                return m_lItemDataList[i];
            }
        }

        Debug.LogWarning( "존재하지 않는 아이템" );
        return null;
    }

    /// <summary>
    /// The raw id is compared without PublicFunction.GetItemId, so the recipe id must be passed
    /// exactly as stored.
    /// </summary>
    public ItemRecipeData GetItemRecipeData(int id)
    {
        for (int i = 0; i < m_lItemRecipeDataList.Count; ++i)
        {
            if (m_lItemRecipeDataList[i].m_iId == id)
            {
                return m_lItemRecipeDataList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Level bonus rows are keyed by the pair of grade and level. A pair with no row yields null,
    /// and the stat and damage methods dereference the result directly.
    /// </summary>
    public ItemBotLevelData GetBotLevelData(int iGrade, int iLevel)
    {
        for (int i = 0; i < m_lItemBotLevelDataList.Count; ++i)
        {
            if (m_lItemBotLevelDataList[i].m_iGrade == iGrade
                && m_lItemBotLevelDataList[i].m_iLevel == iLevel )
            {
                return m_lItemBotLevelDataList[i];
            }
        }

        return null;
    }

    public ItemMaskLevelData GetMaskLevelData(int iGrade, int iLevel)
    {
        for (int i = 0; i < m_lItemMaskLevelDataList.Count; ++i)
        {
            if (m_lItemMaskLevelDataList[i].m_iGrade == iGrade
                && m_lItemMaskLevelDataList[i].m_iLevel == iLevel)
            {
                return m_lItemMaskLevelDataList[i];
            }
        }
        
        return null;
    }
    
    public ItemSuitLevelData GetSuitLevelData(int iGrade, int iLevel)
    {
        for (int i = 0; i < m_lItemSuitLevelDataList.Count; ++i)
        {
            if (m_lItemSuitLevelDataList[i].m_iGrade == iGrade
                && m_lItemSuitLevelDataList[i].m_iLevel == iLevel)
            {
                return m_lItemSuitLevelDataList[i];
            }
        }
        
        return null;
    }
    
    /// <summary>
    /// Uses the same three-part key that the experience and gold formulas match on.
    /// </summary>
    public ItemGrade GetItemGrade(int type, int grade, int gradeLevel)
    {
        for (int i = 0; i < m_lItemGrade.Count; ++i )
        {
            if( m_lItemGrade[i].m_iType == type 
               && m_lItemGrade[i].m_iGrade == grade 
               && m_lItemGrade[i].m_iGradeLevel == gradeLevel )
            {
                return m_lItemGrade[i];
            }
        }

        return null;
    }

    /// <summary>
    /// A row matches only when both the material id and the level match.
    /// </summary>
    public ItemGradeMaterial GetItemGradeMaterial(int iId, int iLevel )
    {
        for( int i=0; i<m_lItemGradeMat.Count; ++i )
        {
            if( m_lItemGradeMat[i].m_iId == iId && m_lItemGradeMat[i].m_iITemLevel ==iLevel )
            {
                return m_lItemGradeMat[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Each array element is parsed as an integer recipe id, and the first recipe with that id is
    /// unlocked. Ids with no recipe are ignored, unlisted recipes keep their current m_isLock, and
    /// a non-numeric element makes int.Parse throw.
    /// </summary>
    public void ParseRecipeData(ChemiJson.JsonArrayCollection datas)
    {
        for (int i = 0; i < datas.Count; ++i)
        {
            for (int j = 0; j < m_lItemRecipeDataList.Count; ++j)
            {
                if (int.Parse(datas[i].GetValue().ToString()) == m_lItemRecipeDataList[j].m_iId)
                {
                    m_lItemRecipeDataList[j].m_isLock = false;
                    break;
                }
            }
        }
    }

    public int GetExpWeight(int type, int iGrade, int iGradeLevel)
    {
        for (int i = 0; i < m_lItemGrade.Count; ++i)
        {
            ItemGrade grade = m_lItemGrade[i];
            if (grade.m_iType == type && grade.m_iGrade == iGrade && grade.m_iGradeLevel == iGradeLevel )
            {
                return grade.m_iExpWeight;
            }
        }

        return 0;
    }

    /// <summary>
    /// Cumulative experience needed to pass level L is (grade*L + gradeLevel*L + L*(L+1)/2) *
    /// m_iExpWeight. For example, grade 2, grade level 1, L 3 and weight 10 give (6 + 3 + 6) * 10 =
    /// 150. All arithmetic is integer, and a missing row gives 0.
    /// </summary>
    public int GetNextExp(int type, int iGrade, int iGradeLevel, int iLevel)    // 다음 레벨까지의 Exp
    {
        for (int i = 0; i < m_lItemGrade.Count; ++i)
        {
            ItemGrade grade = m_lItemGrade[i];
            if (grade.m_iType == type && grade.m_iGrade == iGrade && grade.m_iGradeLevel == iGradeLevel )
            {
                return ( iGrade * iLevel +iGradeLevel * iLevel  + iLevel * (iLevel + 1) / 2 ) * grade.m_iExpWeight;
            }
        }
        
        return 0;
    }
    
    /// <summary>
    /// Uses the same base as GetNextExp scaled by m_iMaterialExpWeight. With the previous example
    /// and a material weight of 4, the result is 15 * 4 = 60.
    /// </summary>
    public int GetMaterialExp(int type, int iGrade, int iGradeLevel, int iLevel)
    {
        for (int i = 0; i < m_lItemGrade.Count; ++i)
        {
            ItemGrade grade = m_lItemGrade[i];
            if (grade.m_iType == type && grade.m_iGrade == iGrade && grade.m_iGradeLevel == iGradeLevel)
            {
                return (iGrade * iLevel + iGradeLevel * iLevel + iLevel * (iLevel + 1) / 2) * grade.m_iMaterialExpWeight;
            }
        }

        return 0;
    }
    
    /// <summary>
    /// Uses the same base again, scaled by m_iGoldWeight.
    /// </summary>
    public int GetGoldPriceForUpgrade(int type, int iGrade, int iGradeLevel, int iLevel )
    {
        for (int i = 0; i < m_lItemGrade.Count; ++i)
        {
            ItemGrade grade = m_lItemGrade[i];
            if (grade.m_iType == type && grade.m_iGrade == iGrade && grade.m_iGradeLevel == iGradeLevel)
            {
                return (iGrade * iLevel + iGradeLevel * iLevel + iLevel * (iLevel + 1) / 2) * grade.m_iGoldWeight;
            }
        }

        return 0;
    }

    /// <summary>
    /// True only for a known item that is shown in the collection but not yet collected. Unknown
    /// ids give false.
    /// </summary>
    public bool isNewCollectItem( long _id )
    {
        _id = PublicFunction.GetItemId( _id );
        ItemData data = GetItemData( _id );
        
        if( data == null )
            return false;

        if( !data.m_isCollect && data.m_isCollectionShow )
            return true;

        return false;
    }

    /// <summary>
    /// rp is the mask's own m_iPlusRp plus the level bonus for its grade and current level. The
    /// four attributes come from the mask row alone and do not grow with level. Passing itemData
    /// skips one lookup, but _id is still used for the level. The item, mask and level rows must
    /// all exist, since none of them is null-checked.
    /// </summary>
    public ItemStat GetMaskStat( long _id, ItemData itemData = null )
    {
        ItemStat stat = new ItemStat();

        if( itemData == null )
            itemData = GetItemData( _id );

        int iLevel = GetLevel( _id );
        ItemMaskData maskItemData = GetMaskItemDataByItemId( itemData.m_iId );

        stat.rp += (maskItemData.m_iPlusRp + GetMaskLevelData( itemData.m_iGrade, iLevel ).m_iPlusRp );
        stat.str += maskItemData.m_iStr;
        stat.dex += maskItemData.m_iDex;
        stat.con += maskItemData.m_iCon;
        stat.luck += maskItemData.m_iLuck;

        return stat;
    }

    /// <summary>
    /// Mirrors GetMaskStat against the suit tables.
    /// </summary>
    public ItemStat GetSuitStat( long _id, ItemData itemData = null )
    {
        ItemStat stat = new ItemStat();

        if( itemData == null )
            itemData = GetItemData( _id );

        int iLevel = GetLevel( _id );
        ItemSuitData suitItemData = GetSuitItemDataByItemId( itemData.m_iId );

        stat.rp += (suitItemData.m_iPlusRp + GetSuitLevelData( itemData.m_iGrade, iLevel ).m_iPlusRp );
        stat.str += suitItemData.m_iStr;
        stat.dex += suitItemData.m_iDex;
        stat.con += suitItemData.m_iCon;
        stat.luck += suitItemData.m_iLuck;

        return stat;
    }

    /// <summary>
    /// Base attack damage plus the bonus from the bot level row for the item's grade and level. The
    /// optional arguments let Item.GetDPS reuse rows it has already fetched.
    /// </summary>
    public int GetBotDamage( long _id, ItemData itemData = null, ItemBotData botData = null )
    {
        if( itemData == null )
            itemData = GetItemData( _id );

        if( botData == null )
            botData = GetBotItemDataByItemId( itemData.m_iId );

        int iLevel = GetLevel( _id );
        int dmg = botData.m_iAttackDamage + GetBotLevelData( itemData.m_iGrade, iLevel ).m_iPlusDmg;

        return dmg;
    }

    /// <summary>
    /// Builds label-to-value pairs for display and skips zero values. It returns null only for an
    /// unknown item, and an empty dictionary for part types other than suit, mask and bot. Suit and
    /// mask labels are fixed English keys, while bot labels are localized text.
    /// </summary>
    public Dictionary<string, string> GetAbilityDesc( long _id )
    {
        ItemData itemData = GetItemData( _id );

        if( itemData == null )
            return null;

        Dictionary<string, string> dic = new Dictionary<string, string>();

        if( itemData.m_iType == (int)ePartType.eSuit )
        {
            ItemStat itemStat = GetSuitStat( _id, itemData );

            if( itemStat.str != 0 )
            {
                dic.Add( "Str", itemStat.str.ToString() );
            }

            if( itemStat.con != 0 )
            {
                dic.Add( "Con", itemStat.con.ToString() );
            }

            if( itemStat.dex != 0 )
            {
                dic.Add( "Dex", itemStat.dex.ToString() );
            }

            if( itemStat.luck != 0 )
            {
                dic.Add( "Luck", itemStat.luck.ToString() );
            }

            if( itemStat.rp != 0 )
            {
                dic.Add( "Rp", itemStat.rp.ToString() );
            }
        }
        else if( itemData.m_iType == (int)ePartType.eMask )
        {
            ItemStat itemStat = GetMaskStat( _id, itemData );

            if( itemStat.str != 0 )
            {
                dic.Add( "Str", itemStat.str.ToString() );
            }
            
            if( itemStat.con != 0 )
            {
                dic.Add( "Con", itemStat.con.ToString() );
            }
            
            if( itemStat.dex != 0 )
            {
                dic.Add( "Dex", itemStat.dex.ToString() );
            }
            
            if( itemStat.luck != 0 )
            {
                dic.Add( "Luck", itemStat.luck.ToString() );
            }
            
            if( itemStat.rp != 0 )
            {
                dic.Add( "Rp", itemStat.rp.ToString() );
            }
        }
        else if( itemData.m_iType == (int)ePartType.eBot )
        {
            // The bot row is fetched here because its delay, range and missile id are shown along
            // with the damage.
            ItemBotData bootData = GetBotItemDataByItemId( _id );

            int dmg = GetBotDamage( _id, itemData, bootData );

            if( dmg != 0 )
            {
                dic.Add( LanguageManager.GetInst().GetText( "ATTACK_DAMAGE" ), dmg.ToString() );
            }

            if( bootData.m_fAttackDelay != 0f )
            {
                dic.Add( LanguageManager.GetInst().GetText( "ATTACK_DELAY" ), bootData.m_fAttackDelay.ToString() );
            }

            if( bootData.m_fDetectRagne != 0f )
            {
                dic.Add( LanguageManager.GetInst().GetText( "DETECT_RANGE" ), bootData.m_fDetectRagne.ToString() );
            }

            // The missile line is added only when the effect description is non-empty.
            string missileDesc = MissileManager.Instance.GetMissileEffectDesc( bootData.m_iMissileId );

            if( missileDesc != string.Empty )
            {
                dic.Add( LanguageManager.GetInst().GetText( "MISSILE_FEATURE_FEATURE" ), missileDesc );
            }
        }


        return dic;
    }

    /// <summary>
    /// Writes keys and values into two labels line by line so that rows line up, with each value
    /// prefixed by ": ". For example, {Str:5, Rp:12} gives name "Str\nRp" and value ": 5\n: 12". An
    /// unknown item clears both labels.
    /// </summary>
    public void SetAbilityDesc( long _id, UILabel _Name, UILabel _Value )
    {
        Dictionary<string, string> dic = GetAbilityDesc( _id );

        if( dic == null )
        {
            _Name.text = string.Empty;
            _Value.text = string.Empty;

            return;
        }

        System.Text.StringBuilder nameBuilder = new System.Text.StringBuilder();
        System.Text.StringBuilder valueBuilder = new System.Text.StringBuilder();

        int i = 0;

        foreach( KeyValuePair<string, string> pair in dic )
        {
            // A line break goes before every entry except the first, so neither label ends with an
            // empty line.
            if( i != 0 )
            {
                nameBuilder.AppendLine();
                valueBuilder.AppendLine();
            }
            
            nameBuilder.Append( pair.Key );
            valueBuilder.Append( ": " );
            valueBuilder.Append( pair.Value );

            i++;
        }

        _Name.text = nameBuilder.ToString();
        _Value.text = valueBuilder.ToString();
    }

    /// <summary>
    /// The localization key is "ITEM_" followed by the normalized id. GetText returns the key
    /// itself when it has no entry for it.
    /// </summary>
    public string GetItemName( long _id )
    {
        _id = PublicFunction.GetItemId( _id );
         
        return LanguageManager.GetInst().GetText( "ITEM_" + _id );
    }

    /// <summary>
    /// Maps an absolute level to a 1-10 value within its tier. ITEM_LEVEL_MAX maps to 10, multiples
    /// of 10 map to 10, and other levels map to their remainder, so 23 gives 3 and 20 gives 10. The
    /// constant is parsed with int.Parse on every call.
    /// </summary>
    public int GetUILevel( int iLevel )
    {
        int level = iLevel;
        
        if( level == int.Parse( GlobalManager.GetInst().GetConstValue( "ITEM_LEVEL_MAX" ) ) )
        {
            level = 10;
        }
        else if( level % 10 == 0 )
        {
            level = 10;
        }
        else if( level % 10 != 0 )
        {
            level = level % 10;
        }

        return level;
    }

    /// <summary>
    /// Takes experience as id / 10000 and returns the first level whose cumulative threshold
    /// exceeds it. With grade 1, grade level 0 and weight 10, the thresholds are 20, 50 and so on,
    /// so experience 30 gives level 2 and experience 0 gives 1. Experience past every threshold, or
    /// non-negative experience with no grade row (all thresholds 0), gives ITEM_LEVEL_MAX. The item
    /// must exist, because tableData is dereferenced.
    /// </summary>
    public int GetLevel( long id )
    {
        long itemExp = id / 10000;
        ItemData tableData = GetItemData( id );
        for(int i=1; i<= int.Parse( GlobalManager.GetInst().GetConstValue( "ITEM_LEVEL_MAX" ) ); ++i)
        {
            int needExp = GetInst().GetNextExp(tableData.m_iType, tableData.m_iGrade, tableData.m_iGradeLevel, i);
            if (itemExp < needExp)
            {
                return i;
            }
        }

        return int.Parse( GlobalManager.GetInst().GetConstValue( "ITEM_LEVEL_MAX" ) );
    }

    /// <summary>
    /// The lock flag is stored per user and item in PlayerPrefs as 1 or 0, under a key combining
    /// PlayerManager's UserSrl and the id.
    /// </summary>
    public void SetLockItem(long id, bool isLock)
    {
        int value = isLock ? 1 : 0;
        PlayerPrefs.SetInt(string.Format("{0}_LockItemID_{1}", PlayerManager.GetInst().UserSrl, id), value);
    }

    /// <summary>
    /// A missing key reads as 0, which means unlocked. This key format must stay identical to the
    /// one in SetLockItem.
    /// </summary>
    public bool IsLockItem(long id)
    {
        int value = PlayerPrefs.GetInt(string.Format("{0}_LockItemID_{1}", PlayerManager.GetInst().UserSrl, id), 0);
        return value == 1 ? true : false;
    }

    public class ItemData
    {
        public int m_iId;
        public int m_iType;
        public int m_iGrade;
        public int m_iGradeLevel;
        public int m_iUseGrade;
        public string m_strResName;
        public int[,] m_aDecomposeCountRate;
        public int[,] m_aDecomposeItemRate;
        public bool m_isSell;
        public bool m_isCollect;
        public bool m_isCollectionShow;
        public bool m_isPillage;
        public bool m_isEvent;
        public bool m_isAD;
        public bool m_isDaily;
        public bool m_isInven;
		public int m_iGradesMaterialId;
    }

    /// <summary>
    /// m_iExpWeight, m_iMaterialExpWeight and m_iGoldWeight are the multipliers used by GetNextExp,
    /// GetMaterialExp and GetGoldPriceForUpgrade.
    /// </summary>
    public class ItemGrade
    {
        public int m_iId;
        public int m_iType;
        public int m_iGrade;
        public int m_iGradeLevel;
        public int m_iSellGold;
        public int m_iClearRuby;
        public int m_iSellFuel;
        public int m_iExpWeight;
        public int m_iMaterialExpWeight;
        public int m_iGoldWeight;
    }

	public class ItemGradeMaterial
	{
		public int m_iId;
		public int m_iITemLevel;
		public int[,] m_aNeedKitCount;
		public int m_iNeedGold;
		public int m_iUpgradePer;
	}

    public class ItemRecipeData
    {
        public int m_iId;
        public int m_iRecipeIemId;
        public int m_iProductItemId;
        public int[,] m_aNeedItems;
        public int m_iNeedTime;
        public int m_iNeedGold;
        /// <summary>
        /// Cleared by ParseRecipeData for ids the array lists.
        /// </summary>
        public bool m_isLock;
    }

    public class ItemSuitData
    {
        public int m_iId;
        public int m_iSuitItemId;

        public bool m_isSexSharing;
        public int m_iCon;
        public int m_iDex;
        public int m_iLuck;
        public int m_iStr;
        public int m_iPlusSpeed;
        public int m_iPlusRp;
    }
    
    public class ItemSuitLevelData
    {
        public int m_iGrade;
        public int m_iLevel;
        public int m_iPlusRp;
    }

    public class ItemMaskData
    {
        public int m_iId;
        public int m_iMaskItemId;
        public int m_iCon;
        public int m_iDex;
        public int m_iLuck;
        public int m_iStr;
        public int m_iPlusSpeed;
        public int m_iPlusRp;
    }

    public class ItemMaskLevelData
    {
        public int m_iGrade;
        public int m_iLevel;
        public int m_iPlusRp;
    }
    
    public class ItemBotData
    {
        public int m_iId;
        public int m_iBotItemId;

        public float m_fDetectRagne;
        public int m_iAttackDamage;
        public float m_fAttackDelay;
        public int m_iMissileId;
    }
    
    public class ItemBotLevelData
    {
        public int m_iGrade;
        public int m_iLevel;
        public int m_iPlusDmg;
    }

    /// <summary>
    /// One owned item: its serial, its count, and experience derived from the serial.
    /// </summary>
    public class Item
    {
        public long m_iSrl;
        public int m_iId;
        public long m_iExp;
        public int m_iCount;

        public ItemData tableData;

        /// <summary>
        /// A serial of 0 returns before any assignment, leaving zero fields and a null tableData.
        /// Level, stat and rate methods dereference tableData, so they cannot be used on such an
        /// item.
        /// </summary>
        public Item(long srl, int count)
        {
            if( srl == 0 )
                return;

            m_iSrl = srl;
            m_iCount = count;

            m_iExp = srl / 10000;
            m_iId = PublicFunction.GetItemId( srl );
            tableData = ItemManager.GetInst().GetItemData(m_iSrl);
        }

        /// <summary>
        /// Tier index from integer division of (level - 1) by 10: levels 1-10 give 0 and levels
        /// 11-20 give 1.
        /// </summary>
        public int GetGrade()
        {
            return ( GetLevel() - 1 ) / 10;
        }

        /// <summary>
        /// Same threshold search as ItemManager.GetLevel, but on the stored m_iExp, so it sees the
        /// temporary change made by the GetNextLvUpRate overload.
        /// </summary>
        public int GetLevel()
        {
            for (int i = 1; i <= int.Parse( GlobalManager.GetInst().GetConstValue( "ITEM_LEVEL_MAX" ) ); ++i)
            {
                int needExp = GetInst().GetNextExp(tableData.m_iType, tableData.m_iGrade, tableData.m_iGradeLevel, i);
                if (m_iExp < needExp)
                {
                    return i;
                }
            }

            return int.Parse( GlobalManager.GetInst().GetConstValue( "ITEM_LEVEL_MAX" ) );
        }


        public int GetUILevel()
        {
            return ItemManager.GetInst().GetUILevel( GetLevel() );
        }

        /// <summary>
        /// Progress through the current level is (exp - previous threshold) / (current threshold -
        /// previous threshold), clamped to 0..1, with 0 as the previous threshold at level 1. For
        /// example, with thresholds 20 and 50, experience 30 is level 2 and gives (30 - 20) / 30 ≈
        /// 0.33.
        /// </summary>
        public float GetNextLvUpRate()
        {
            int level = GetLevel ();
            int prevLevelExp = level > 1 ? GetInst().GetNextExp(tableData.m_iType, tableData.m_iGrade, tableData.m_iGradeLevel, level-1) : 0;
            int curLevelExp = GetInst().GetNextExp( tableData.m_iType, tableData.m_iGrade, tableData.m_iGradeLevel, level );
            int diff = curLevelExp - prevLevelExp;
            int itemDiff = (int)m_iExp - prevLevelExp;

            return Mathf.Max(0, Mathf.Min(1, ((float)itemDiff / (float)diff)) );
        }

        /// <summary>
        /// Previews an experience gain by adding it, reading the rate and resulting level, then
        /// subtracting it again, so the item is unchanged afterward.
        /// </summary>
        public float GetNextLvUpRate( out int iLevel, int iAddExp )
        {
            m_iExp += iAddExp;
            float rate = GetNextLvUpRate ();
            iLevel = GetLevel ();
            m_iExp -= iAddExp;
            return rate;
        }



        public int GetMaterialExp()
        {
            return GetInst().GetMaterialExp(tableData.m_iType, tableData.m_iGrade, tableData.m_iGradeLevel, GetLevel());
        }

        public int GetGoldForMaterial()
        {
            return GetInst().GetGoldPriceForUpgrade(tableData.m_iType, tableData.m_iGrade, tableData.m_iGradeLevel, GetLevel());
        }

        /// <summary>
        /// Only suits and masks carry rp. Every other type returns 0.
        /// </summary>
        public int GetRP()
        {
            if( tableData.m_iType == (int)ePartType.eSuit )
            {
                ItemStat suitStat = GetInst().GetSuitStat( m_iSrl, tableData );
                return suitStat.rp;
            }
            else if( tableData.m_iType == (int)ePartType.eMask )
            {
                ItemStat maskStat = GetInst().GetMaskStat( m_iSrl, tableData );
                return maskStat.rp;
            }

            return 0;
        }

        /// <summary>
        /// Damage per second is damage divided by attack delay, so damage 30 with delay 0.5 gives
        /// 60. Non-bot items return 0.
        /// </summary>
        public float GetDPS()
        {
            if( tableData.m_iType == (int)ePartType.eBot )
            {
                ItemBotData botData = GetInst().GetBotItemDataByItemId( m_iId );
                int dmg = GetInst().GetBotDamage( m_iSrl, tableData, botData );
                float dps = (1 / botData.m_fAttackDelay) * dmg;

                return dps;
            }

            return 0f;
        }
    }

    public class ItemStat
    {
        public int rp;

        public int str;
        public int dex;
        public int con;
        public int luck;

        /// <summary>
        /// Returns a new ItemStat holding field-wise sums and leaves both operands unchanged.
        /// </summary>
        public static ItemStat operator+(ItemStat src, ItemStat desc)
        {
            return new ItemStat { 
                rp = src.rp + desc.rp, 
                str = src.str + desc.str, dex = src.dex + desc.dex, 
                con = src.con + desc.con, luck = src.luck + desc.luck
            };
        }
    }
}
