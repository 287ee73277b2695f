/*
 * Holds the game's character tables and the logic built on them. The public table lists hold
 * generation, ability, level, happiness, desire, cure, hair and face rows, and must be filled
 * before use. Linear-search getters read those tables, and their rows feed derived values such as
 * max HP and RP, happiness, AP and DP. CharacterOwn is one owned character, and its stat getters
 * add suit and mask bonuses to the base values kept in CharacterBaseData. The Parse methods take a
 * server JSON reply with the request that produced it, and move characters between PlayerManager's
 * character, wait and explore-wait lists, the rescue lists and RoomManager's work slots. The
 * costume methods turn sex, skin, grade, hair, face and equipment into Spine skins and attachments
 * on a SkeletonAnimation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using ChemiJson;
using MiniJSON;
using Spine.Unity;
using Spine;
using Object = System.Object;

/// <summary>
/// One shared instance is reached through GetInst. Table data lives in public lists on that
/// instance. Per-character state lives in CharacterOwn objects held in PlayerManager's lists and
/// RoomManager's work slots.
/// </summary>
public class CharacterManager
{
    //================================================================================== 
    #region "GenData"

    public class CharacterGenData
    {
        /// <summary>
        /// One default generation row. CreateCharacterBase picks it by m_iId and draws one entry at
        /// random from each array below, so every array must hold at least one value.
        /// </summary>
        public int m_iId;
        public int[] m_aSexType;
        public int[] m_aSkinColor;
        public int[] m_aJobId;
    }

    /// <summary>
    /// Searched front to back by id; when ids repeat, the first matching row wins.
    /// </summary>
    public List<CharacterGenData> m_lDefaultGenDataList = new List<CharacterGenData>();
    /// <summary>
    /// 시민 캐릭터의 필요한 값을 만들어준다.
    /// </summary>
    /// <returns>The character base data.</returns>
    /// <param name="id">Identifier.</param>
    public CharacterBaseData CreateCharacterBase(int id)
    {
        // Stays null when no default generation row has this id, and that null is what the caller
        // receives. Only the first matching row is used, because the loop breaks after filling it.
        CharacterBaseData baseData = null;

        for (int i = 0; i < m_lDefaultGenDataList.Count; ++i)
        {
            if (m_lDefaultGenDataList[i].m_iId == id)
            {
                baseData = new CharacterBaseData();

                // Draws a fresh random first and last name; it does not check whether another
                // character already has it.
                baseData.m_strName = GetRandomName();
                // Unity's int Random.Range excludes its upper bound, so Range(0, Length) always
                // yields a valid index: a three-entry array gives 0, 1 or 2.
                baseData.m_iSexType = m_lDefaultGenDataList[i].m_aSexType[UnityEngine.Random.Range(0, m_lDefaultGenDataList[i].m_aSexType.Length)];
                baseData.m_iSkinColorId = m_lDefaultGenDataList[i].m_aSkinColor[UnityEngine.Random.Range(0, m_lDefaultGenDataList[i].m_aSkinColor.Length)];

                // Draws hair rows uniformly and keeps the first one whose sex type equals the
                // character's, or is 3, which this check accepts for either sex. The loop has no
                // other exit, so the hair table must hold at least one such row for every sex type
                // the generation rows can produce.
                while (true) {
                    int hairId = m_lHairDataList [UnityEngine.Random.Range (0, m_lHairDataList.Count)].m_iId;
                    // GetHairData looks up the id just drawn, so it returns the first row that has
                    // that id.
                    if (GetHairData (hairId).m_iSexType == baseData.m_iSexType || GetHairData (hairId).m_iSexType == 3) {
                        baseData.m_iHairId = hairId;
                        break;
                    }
                }

                // Same draw-until-accepted scheme as the hair loop, applied to the face table; it
                // needs at least one face row usable by this sex type.
                while (true) {
                    int faceId = m_lFaceDataList [UnityEngine.Random.Range (0, m_lFaceDataList.Count)].m_iId;
                    if (GetFaceData (faceId).m_iSexType == baseData.m_iSexType || GetFaceData (faceId).m_iSexType == 3) {
                        baseData.m_iFaceId = faceId;
                        break;
                    }
                }

                // The job comes from the same generation row as sex and skin, drawn on its own.
                baseData.m_iJobId = m_lDefaultGenDataList[i].m_aJobId[UnityEngine.Random.Range(0, m_lDefaultGenDataList[i].m_aJobId.Length)];
                // Grade, the four stats and the start pollution level are all set to zero here.
                // CreateCitizenGen is the method in this class that later sets grade 2 and rolls
                // stats, but it works on a CharacterOwn.
                baseData.m_iGrade = 0;
                baseData.m_iCon = 0;
                baseData.m_iDex = 0;
                baseData.m_iStr = 0;
                baseData.m_iLuck = 0;
                baseData.m_iStartPollutionLevel = 0;

                // Stops after the first matching row, so a repeated id never overwrites the data
                // just built.
                break;
            }
        }
        return baseData;
    }

    public TempCharacterOwn CreateTempCharacterOwn(int id)
    {
        // Wraps a freshly generated base with an empty equipment list. m_pData is null when
        // CreateCharacterBase finds no row for id.
        TempCharacterOwn characterOwn = new TempCharacterOwn();
        characterOwn.m_pData = CreateCharacterBase(id);
        characterOwn.m_lEquipItem = new List<ItemManager.Item>();
        return characterOwn;
    }
    #endregion

    //==================================================================================
    #region "MutationGenData"

    // Mutation 생성에 필요한 데이터
    public class MutationGenData
    {
        /// <summary>
        /// Fields of a mutation generation row, found by m_iId through GetMutationGenData.
        /// </summary>
        public int m_iId;
        public int[,] m_aStartPollutionLevel;
        public int[] m_aMaskId;
        public int[] m_aSuitId;
    }

    /// <summary>
    /// Searched front to back by GetMutationGenData; the first row with a given id wins.
    /// </summary>
    public List<MutationGenData> m_lMutationGenDataList = new List<MutationGenData>();
    #endregion

    //==================================================================================
    #region "GenDataList"

    // CitizenGenData 생성에 필요한 데이터
    public class CitizenGenData
    {
        /// <summary>
        /// Read by CreateCitizenGen. In each potential-range array the first entry is the low bound
        /// and the last entry the high bound. The item id arrays are pools to draw one equipment id
        /// from, where a drawn 0 equips nothing.
        /// </summary>
        public int m_iId;
        public int m_iRareType;
        public int[] m_aConPotentialRange;
        public int[] m_aDexPotentialRange;
        public int[] m_aStrPotentialRange;
        public int[] m_aLuckPotentialRange;
        public int[] m_aMaskId;
        public int[] m_aSuitId;
        public int[] m_aBotId;
    }

    /// <summary>
    /// Searched by GetCitizenGenData. CreateCitizenGen reads the result directly, so each id it is
    /// given needs a row here.
    /// </summary>
    public List<CitizenGenData> m_lCitizenGenDataList = new List<CitizenGenData>();
    #endregion

    //==================================================================================
    #region "NameData"
    // CitizenNamedData 
    public class CitizenNamedData
    {
        public int m_iId;                // CitizenNamedData의 pk
        public string m_strName;         // 캐릭터 이름
        public int m_iSexType;           // 캐릭터 성별
        public int m_iSkinColorId;       // 캐릭터 피부색
        public int m_iJobId;             // 캐릭터 직업
        public int m_iRareType;          // 캐릭터 희귀도
        public int m_iFaceId;            // 캐릭터 얼굴
        public int m_iHairId;            // 캐릭터 머리
        public int m_iCon;               // 캐릭터 힘
        public int m_iDex;               // 캐릭터 민첩
        public int m_iStr;               // 캐릭터 힘
        public int m_iLuck;              // 캐릭터 행운
        public int m_iSuitItemId;        // 옷 아이템 아이디
        public int m_iMaskItemId;        // 마스크 아이템 아이디
        public int m_iBotItemId;         // 무기 아이템 아이디
        /// <summary>
        /// Buff ids listed on a named citizen row.
        /// </summary>
        public int[] m_aBuffIds;
        /// <summary>
        /// Collection flags for the named row. CreateCharacterOwn sets m_isCollect to true whenever
        /// it loads a character carrying this row's id.
        /// </summary>
        public bool m_isShowCollect;
        public bool m_isCollect;
    }

    /// <summary>
    /// Looked up by GetCitizenNamedData. CreateCharacterOwn writes to the found row, so every named
    /// id a loaded character can carry needs a row.
    /// </summary>
    public List<CitizenNamedData> m_lCitizenNamedDataList = new List<CitizenNamedData>();
    #endregion

    //==================================================================================
    #region "CitizenRareType"
    //CitizenRareTypeData(희귀도에 의해 내보내는 포인트)
    public class CitizenRareTypeData
    {
        public int m_iRareType;   // 희귀도 타입
        public int m_iBanishPoint; // 추방 포인트
    }

    /// <summary>
    /// GetCharacterBanishPoint reads m_iBanishPoint from the lookup result with no null check, so
    /// every rare type in use needs a row.
    /// </summary>
    public List<CitizenRareTypeData> m_lCitizenRareTypeDataList = new List<CitizenRareTypeData>();

    /// <summary>
    /// Returns the first row with this rare type, or null when none matches.
    /// </summary>
    public CitizenRareTypeData GetCitizenRareTypeData(int rareType)
    {
        for (int i = 0; i < m_lCitizenRareTypeDataList.Count; ++i)
        {
            if (m_lCitizenRareTypeDataList[i].m_iRareType == rareType)
            {
                return m_lCitizenRareTypeDataList[i];
            }
        }
        return null;
    }
    #endregion

    //==================================================================================
    #region "Ability Data"
    // Citizen에서 쓰는  CON능력치
    public class AbilityConData
    {
        public int m_iValue;         // 능력치
        public int m_iPlusHp;     // 증가되는 hp
        public int m_iPlusCreateGold; // 행복도에 의한 증가 골드
        public int m_iBanishPoint; // 추방 포인트
    }

    /// <summary>
    /// Rows are matched on exact CON values, not ranges; see GetConData.
    /// </summary>
    public List<AbilityConData> m_lAbilityConDataList = new List<AbilityConData>();


    /// <summary>
    /// Exact match: a CON of 7 finds only a row whose m_iValue is 7. GetMaxHp and
    /// GetCharacterBanishPoint read fields of the result with no null check, so every CON value
    /// they can pass needs a row.
    /// </summary>
    public AbilityConData GetConData(int con)
    {
        for (int i = 0; i < m_lAbilityConDataList.Count; ++i)
        {
            if (m_lAbilityConDataList[i].m_iValue == con)
            {
                return m_lAbilityConDataList[i];
            }
        }
        return null;
    }
    // Citizen에서 쓰는  DEX능력치
    public class AbilityDexData
    {
        /// <summary>
        /// DEX row. GetAvoid reads m_iAvoidRate and GetCharacterBanishPoint reads the banish point;
        /// both find the row through GetDexData.
        /// </summary>
        public int m_iValue;           // 능력치
        public int m_iAvoidRate;       // 회피율
        public int m_iPlusCreateGold;  // 행복도에 의한 증가 골드
        public int m_iInvasionAvoidRate;// 프로시저에서만 사용되는 회피율
        public int m_iBanishPoint; // 추방 포인트
    }

    /// <summary>
    /// Matched on the exact DEX value by GetDexData.
    /// </summary>
    public List<AbilityDexData> m_lAbilityDexDataList = new List<AbilityDexData>();

    // Citizen에서 쓰는  STR능력치
    public class AbilityStrData
    {
        /// <summary>
        /// STR row. GetItemMaxCount and GetAutoItemMaxCount read the two capacity bonuses from it.
        /// </summary>
        public int m_iValue;              // 능력치
        public int m_iPlusGetItemMaxCnt;  // item 획들용량
        public int m_iAutoPlusGetItemMaxCnt;  // auto item 획들용량
        public int m_iPlusCreateGold;     // 행복도에 의한 증가 골드
        public int m_iBanishPoint; // 추방 포인트
    }

    /// <summary>
    /// Matched on the exact STR value by GetStrData.
    /// </summary>
    public List<AbilityStrData> m_lAbilityStrDataList = new List<AbilityStrData>();

    /// <summary>
    /// Exact-value lookup like GetConData. The item capacity getters pass the STR total with
    /// equipment from GetStr, so those totals need rows as well as the base values.
    /// </summary>
    public AbilityStrData GetStrData(int str)
    {
        for (int i = 0; i < m_lAbilityStrDataList.Count; ++i)
        {
            if (m_lAbilityStrDataList[i].m_iValue == str)
            {
                return m_lAbilityStrDataList[i];
            }
        }
        return null;
    }
    // Citizen에서 쓰는  LUCK능력치
    public class AbilityLuckData
    {
        /// <summary>
        /// LUCK row. In this class only the banish point is read, by GetCharacterBanishPoint.
        /// </summary>
        public int m_iValue;                     // 능력치
        public int m_iPlusCreateGold;            // 행복도에 의한 증가 골드
        public int m_iRandomEventRate;           // 랜덤이벤트 발생 확률
        public int m_iMinusItemZeroCntRate;      // 아이템 획들 확률
        public int m_iInvasionCriticalRate;      // 침략시 치명타 확률
        public int m_iBanishPoint; // 추방 포인트
    }

    /// <summary>
    /// Matched on the exact LUCK value by GetLuckData.
    /// </summary>
    public List<AbilityLuckData> m_lAbilityLuckDataList = new List<AbilityLuckData>();

    /// <summary>
    /// Returns the first row whose m_iValue equals luck, or null.
    /// </summary>
    public AbilityLuckData GetLuckData(int luck)
    {
        for (int i = 0; i < m_lAbilityLuckDataList.Count; ++i)
        {
            if (m_lAbilityLuckDataList[i].m_iValue == luck)
            {
                return m_lAbilityLuckDataList[i];
            }
        }
        return null;
    }
    #endregion

    //==================================================================================
    #region "CharacterResourceData"

    // 헤어스타일리소스에 필요한 값
    public class HairData
    {
        /// <summary>
        /// CreateCharacterBase accepts a row whose m_iSexType is 3 for any character.
        /// SetBaseCostume appends m_strMutationResName to the hair path for grade 1 and
        /// m_strCitizenResName for grade 2.
        /// </summary>
        public int m_iId;
        public int m_iSexType;
        public string m_strCitizenResName;
        public string m_strMutationResName;
        public int sortIndex;
    }

    /// <summary>
    /// CreateCharacterBase draws random entries from this list, so it must not be empty when
    /// characters are generated.
    /// </summary>
    public List<HairData> m_lHairDataList = new List<HairData>();

    // 얼굴 리소스에 필요한 값
    public class FaceData
    {
        /// <summary>
        /// Same sex-type rule as HairData. SetFaceCostume builds the face path from the mutation
        /// name for grade 1 and the citizen name for grade 2.
        /// </summary>
        public int m_iId;
        public int m_iSexType;
        public string m_strCitizenResName;
        public string m_strMutationResName;
    }

    /// <summary>
    /// Drawn from at random by CreateCharacterBase and searched by id in GetFaceData.
    /// </summary>
    public List<FaceData> m_lFaceDataList = new List<FaceData>();

    // 직업 값
    public class JobData
    {
        /// <summary>
        /// Pairs a job id with its name.
        /// </summary>
        public int m_iId;
        public string m_strName;
    }
    #endregion

    // 능력치로 올라간 레벨 정보(레벨업 & 레벨다운) 
    public class CitizenLevelData
    {
        public int m_iLevel;   // 현재 레벨
        public int m_iNextExp; // 다음레벨 경험치
        public int m_iPlusHp;  // 추가체력
        public int m_iPlusRp;  // 추가 스테미너
        public int m_iPlusCreateGold; // 행복도에 의한 증가 골드
        public int m_iLevelUpGold; // 레벨업할떄 소모되는 재화
        public int m_iRpCureGold; // 스테미너 회복할때 소모되는 재화
    }

    /// <summary>
    /// Read as an ordered progression. GetCitizenLevelByExp, IsMaxLevel and IsLastLevel take the
    /// first row whose m_iNextExp exceeds the exp, so rows must be sorted by rising m_iNextExp.
    /// </summary>
    public List<CitizenLevelData> m_lCitizenLevelDataList = new List<CitizenLevelData>();
    #region "CitizenCure"
    public class MutationCureData
    {
        /// <summary>
        /// GetIsCure looks up the row whose m_iCureCnt is the character's cure count plus one.
        /// </summary>
        public int m_iCureCnt;  // 순서
        public int m_iCureTime; // 치료시간 
    }

    /// <summary>
    /// Searched by exact m_iCureCnt in GetMutationCureData.
    /// </summary>
    public List<MutationCureData> m_lMutationCureDataList = new List<MutationCureData>();
    #endregion
    //==================================================================================
    public enum DesireType
    {
       eLevelUp = 1,          // 레벨업
       eExploreTime = 2,      // 탐사한 만큼의
       eSpecificEnemyKill = 3, // 특정몬스터 제거
       eRescueMutant = 4,     // 변종구조
    }
    //==================================================================================
    #region "Desire"
    public class HappinessDesire
    {
        /// <summary>
        /// m_iDesireRefId names the target an event must match, and 0 accepts any target.
        /// m_iDesireRef is the count to reach. m_iPlusHappiness is added in GetNowHappiness while
        /// the desire is active.
        /// </summary>
        public int m_iId;
        public DesireType m_eDesireType;
        public int m_iDesireRefId;
        public int m_iDesireRef;
        public int m_iPlusHappiness;
        public int m_iAccelRuby;
    }

    /// <summary>
    /// Threshold rows read back to front by GetPlusHappinessByHp, so they must be sorted by rising
    /// m_iHp.
    /// </summary>
    public List<CitizenHpPlusHappiness> m_lCitizenHpPlusHappiness = new List<CitizenHpPlusHappiness>();
    /// <summary>
    /// Threshold rows read back to front by GetCreateGoldByHappinessRate, so they must be sorted by
    /// rising m_iHappinessRate.
    /// </summary>
    public List<HappinessCreate> m_lHappinessCreate = new List<HappinessCreate>();
    /// <summary>
    /// Searched by m_iId in GetDesire. The first matching row is returned.
    /// </summary>
    public List<HappinessDesire> m_lHappinessDesire = new List<HappinessDesire>();
    #endregion
    //==================================================================================
    #region "MutationCharacterGeneration"
    public class MutationGachaData
    {
        /// <summary>
        /// Id plus a display name for a mutation gacha entry.
        /// </summary>
        public int m_iId;
        public string m_strShowName;
    }

    public List<MutationGachaData> m_lMutationGachaDataList = new List<MutationGachaData>();

    /// <summary>
    /// 변종을 생성하기 위한 데이터 사이에 mutation gacha data를 가져온다.
    /// </summary>
    /// <returns>The mutation gacha data.</returns>
    /// <param name="id">Identifier.</param>
    public MutationGachaData GetMutationGachaData(int id)
    {
        // Returns the first row with this id, or null.
        for (int i = 0; i < m_lMutationGachaDataList.Count; ++i)
        {
            if (m_lMutationGachaDataList[i].m_iId == id)
            {
                return m_lMutationGachaDataList[i];
            }
        }
        return null;
    }

    // ex)MutationPollutionLevelData
    public class MutationPollutionLevelData
    {
        /// <summary>
        /// Pairs a pollution level with a list of citizen generation ids.
        /// </summary>
        public int m_iLevel;
        public int[] m_aCitizenGenIds;
    }

    public List<MutationPollutionLevelData> m_lMutationPollutionLevelDataList = new List<MutationPollutionLevelData>();

    /// <summary>
    /// Gets the pollution level data.
    /// </summary>
    /// <returns>The pollution level data.</returns>
    /// <param name="level">Level.</param>
    public MutationPollutionLevelData GetPollutionLevelData(int level)
    {
        // Matches m_iLevel exactly and returns the first match, or null.
        for (int i = 0; i < m_lMutationPollutionLevelDataList.Count; ++i)
        {
            if (m_lMutationPollutionLevelDataList[i].m_iLevel == level)
            {
                return m_lMutationPollutionLevelDataList[i];
            }
        }
        return null;
    }
    #endregion

    //==================================================================================
    #region "CitizenCharacterGeneration"
    public class CitizenGachaData
    {
        /// <summary>
        /// Two-dimensional id tables that belong to a citizen gacha entry.
        /// </summary>
        public int m_iId;
        public int[,] m_aDefaultGenIds;
        public int[,] m_aCitizenGenIds;
    }

    public List<CitizenGachaData> m_lCitizenGachaDataList = new List<CitizenGachaData>();

    /// <summary>
    /// Gets the citizen gacha data.
    /// </summary>
    /// <returns>The citizen gacha data.</returns>
    /// <param name="id">Identifier.</param>
    public CitizenGachaData GetCitizenGachaData(int id)
    {
        // Returns the first row with this id, or null.
        for (int i = 0; i < m_lCitizenGachaDataList.Count; ++i)
        {
            if (m_lCitizenGachaDataList[i].m_iId == id)
            {
                return m_lCitizenGachaDataList[i];
            }
        }
        return null;
    }
    #endregion
    //==================================================================================
    #region CitizenNamedGacha
    public class CitizenNamedGachaData
    {
        /// <summary>
        /// Id plus a display name for a named-citizen gacha entry.
        /// </summary>
        public int m_iId;
        public string m_strShowName;
    }

    public List<CitizenNamedGachaData> m_lCitizenNamedGachaDataList = new List<CitizenNamedGachaData>();

    /// <summary>
    /// Gets the citizen named gacha data.
    /// </summary>
    /// <returns>The citizen named gacha data.</returns>
    /// <param name="id">Identifier.</param>
    public CitizenNamedGachaData GetCitizenNamedGachaData(int id)
    {
        // Returns the first row with this id, or null.
        for (int i = 0; i < m_lCitizenNamedGachaDataList.Count; ++i)
        {
            if (m_lCitizenNamedGachaDataList[i].m_iId == id)
            {
                return m_lCitizenNamedGachaDataList[i];
            }
        }
        return null;
    }
    #endregion

    ////==================================================================================
    #region "Progress in room (prviate/public)"
    /// <summary>
    /// 시민 상태 순위를 가져옴. 쉘터방에 있으면 200.
    /// </summary>
    /// <returns>The now character state rank.</returns>
    /// <param name="characterOwn">Character own.</param>
    public int GetNowCharacterStateRank(CharacterManager.CharacterOwn characterOwn)
    {
        // Rank 0 covers a character who is in no room and not waiting to explore. It also covers a
        // room type not listed below.
        int rank = 0;

        // A null floor result sends the character down the no-room branch. There, only a nonzero
        // explore wait type (1 or 2) raises the rank to 100.
        if (RoomManager.GetInst().GetIsCharacterFloorData(characterOwn.m_iId) == null)
        {
            if (characterOwn.m_iExploreWaitType != 0)
            {
                rank = 100;
            }
        }
        else
        {
            // The floor's m_iShelterRoomId selects the room data, and its m_iType decides the
            // rank. The floor is looked up a second time here rather than kept from the check
            // above.
            RoomManager.RoomsData room = RoomManager.GetInst().GetRoomData(RoomManager.GetInst().GetIsCharacterFloorData(characterOwn.m_iId).m_iShelterRoomId);
            if (room.m_iType == 1)
            {
                rank = 200;
            }
            else if (room.m_iType == 2)
            {
                // Type 2 rooms add their m_iTypeKind, so each kind gets its own rank: kind 3 gives
                // 303.
                rank = 300 + room.m_iTypeKind;
            }
            else if (room.m_iType == (int)RoomManager.RoomType.Gate)
            {
                rank = 400;
            }
            else if (room.m_iType == 5)
            {
                rank = 500;
            }
        }

        return rank;
    }

    /// <summary>
    /// 선탠 시민 상태 값을 가져옴
    /// </summary>
    /// <returns>The now character state.</returns>
    /// <param name="characterOwn">Character own.</param>
    public string GetNowCharacterState(CharacterManager.CharacterOwn characterOwn)
    {
        // The text keys follow the same branches as GetNowCharacterStateRank. The no-room,
        // not-waiting case is further split by whether MapManager reports the character as auto
        // exploring.
        if (RoomManager.GetInst().GetIsCharacterFloorData(characterOwn.m_iId) == null)
        {
            if (characterOwn.m_iExploreWaitType == 0)
            {
                if (MapManager.GetInst().IsAutoExploreCharacter(characterOwn.m_iId))
                {
                    return LanguageManager.GetInst().GetText("AUTO_EXPLORE_ING");
                }
                else
                {
                    return LanguageManager.GetInst().GetText("CHARACTER_STATE_NORMAL");
                }
            }
            else
            {
                return LanguageManager.GetInst().GetText("CHARACTER_STATE_EXPLORE_WAIT");
            }
        }

        RoomManager.RoomsData room = RoomManager.GetInst().GetRoomData(RoomManager.GetInst().GetIsCharacterFloorData(characterOwn.m_iId).m_iShelterRoomId);
        if (room.m_iType == 1)
        {
            return LanguageManager.GetInst().GetText("CHARACTER_STATE_HP_CURE");
        }
        else if (room.m_iType == 2)
        {
            // The key is built from the room kind: a type 2 room of kind 4 looks up
            // CHARACTER_STATE_WORK_4, so every kind in use needs its own text entry.
            return LanguageManager.GetInst().GetText("CHARACTER_STATE_WORK_" + room.m_iTypeKind);
        }
        else if (room.m_iType == (int)RoomManager.RoomType.Gate)
        {
            return LanguageManager.GetInst().GetText("CHARACTER_STATE_GATE");
        }
        else if (room.m_iType == 5)
        {
            return LanguageManager.GetInst().GetText("CHARACTER_STATE_PRODUCT_ITEM");
        }

        // Reached for room types not listed above, which show the same normal-state text as an
        // idle character.
        return LanguageManager.GetInst().GetText("CHARACTER_STATE_NORMAL");
    }
    #endregion

    //==================================================================================
    #region "CitizenNamedData"

    /// <summary>
    /// 데이터를 가져옴
    /// </summary>
    /// <returns>The citizen named data.</returns>
    /// <param name="id">Identifier.</param>
    public CitizenNamedData GetCitizenNamedData(int id)
    {
        // Returns the first named row with this id, or null; CreateCharacterOwn writes to the
        // result directly.
        for (int i = 0; i < m_lCitizenNamedDataList.Count; ++i)
        {
            if (m_lCitizenNamedDataList[i].m_iId == id)
            {
                return m_lCitizenNamedDataList[i];
            }
        }
        return null;
    }
    #endregion

    //==================================================================================
    #region "MutationCure"
    /// <summary>
    /// 치료에 필요한 정보 가져옴
    /// </summary>
    /// <returns>The mutation cure data.</returns>
    /// <param name="count">Count.</param>
    public MutationCureData GetMutationCureData(int count)
    {
        // Matches the cure step number exactly. GetIsCure asks for the step after the current cure
        // count.
        for (int i = 0; i < m_lMutationCureDataList.Count; ++i)
        {
            if (m_lMutationCureDataList[i].m_iCureCnt == count)
            {
                return m_lMutationCureDataList[i];
            }
        }
        return null;
    }
    #endregion

    //==================================================================================
    #region "CitizenDesire"

    public HappinessDesire GetDesire(int iId)
    {
        // Returns the first desire with this id, or null. GetNowHappiness, IncreaseDesireCondition
        // and the desire text getters use the result without a null check.
        foreach (HappinessDesire desire in m_lHappinessDesire)
            if (desire.m_iId == iId)
                return desire;
        return null;
    }
    #endregion

    //==================================================================================
    #region "Character Data By Ability"
    
    public AbilityDexData GetDexData(int dex)
    {
        // Exact-value lookup on DEX, like GetConData. GetAvoid passes the DEX total with
        // equipment, and GetCharacterBanishPoint passes the base DEX.
        for (int i = 0; i < m_lAbilityDexDataList.Count; ++i)
        {
            if (m_lAbilityDexDataList[i].m_iValue == dex)
            {
                return m_lAbilityDexDataList[i];
            }
        }
        return null;
    }
    #endregion

    /// <summary>
    /// 체력에 의해서 더 쏟아지는 행복도(citizenHpPlusHappinessData)
    /// </summary>
    /// <returns>The plus happiness by hp.</returns>
    /// <param name="characterOwn">Character own.</param>
    public int GetPlusHappinessByHp(CharacterManager.CharacterOwn characterOwn)
    {
        // The float cast before dividing keeps the fraction: 45 of 60 HP gives 75, where integer
        // division would give 0 before the multiply. GetNowHp is capped at the max, so the
        // percentage does not exceed 100.
        float hpPercent = (float)GetNowHp(characterOwn) / GetMaxHp(characterOwn) * 100;

        // Walks from the last row back and returns the first threshold at or under the percentage.
        // With thresholds 0, 50 and 80 and a value of 75, it returns the bonus of the 50 row. That
        // is the highest threshold reached only when the rows rise in m_iHp.
        for (int i = m_lCitizenHpPlusHappiness.Count - 1; i >= 0; --i)
        {
            if (m_lCitizenHpPlusHappiness[i].m_iHp <= hpPercent)
            {
                return m_lCitizenHpPlusHappiness[i].m_iHappinessBonus;
            }
        }

        // Reached when every threshold is above the percentage, or when the table is empty.
        return 0;
    }

    public class CitizenHpPlusHappiness
    {
        /// <summary>
        /// HP percentage threshold, from 0 to 100, at which m_iHappinessBonus starts to apply.
        /// </summary>
        public int m_iHp;
        public int m_iHappinessBonus;
    }

    // 행복도에 의한 골드가 올라가는 비율
    public class HappinessCreate
    {
        /// <summary>
        /// Happiness rate threshold and the gold it grants, read by GetCreateGoldByHappinessRate.
        /// </summary>
        public int m_iHappinessRate;
        public int m_iGold;
    }


    public int GetCreateGoldByHappinessRate(int rate)
    {
        // Same back-to-front threshold walk as GetPlusHappinessByHp: with rates 0, 40 and 80 and a
        // rate of 55, the 40 row's gold is returned. A rate below every threshold returns 0.
        for (int i = m_lHappinessCreate.Count - 1; i >= 0; --i)
        {
            if (m_lHappinessCreate[i].m_iHappinessRate <= rate)
            {
                return m_lHappinessCreate[i].m_iGold;
            }
        }

        return 0;
    }


    // 시민 레벨에 의해 정해지는 시민 LEVEL 가져옴
    public int GetCitizenLevelByExp(int exp)
    {
        // Treats each row's m_iNextExp as the exp at which that level ends, so the first row whose
        // m_iNextExp exceeds exp is the current level. With rows (1, 100), (2, 250) and (3, 500),
        // exp 120 gives level 2 and exp 99 gives level 1.
        CitizenLevelData pCitizenLevelData = null;

        for (int i = 0; i < m_lCitizenLevelDataList.Count; ++i)
        {
            if (m_lCitizenLevelDataList[i].m_iNextExp > exp)
            {
                pCitizenLevelData = m_lCitizenLevelDataList[i];
                break;
            }
        }

        if (pCitizenLevelData != null)
        {
            return pCitizenLevelData.m_iLevel;
        }

        // Exp at or past every threshold falls back to the last row's level, so exp 600 in that
        // table gives 3. The table must not be empty, because the index here would then be -1 and
        // List throws.
        return m_lCitizenLevelDataList[m_lCitizenLevelDataList.Count - 1].m_iLevel;
    }

    // 시민 레벨에 의한 정보를 가져옴
    public CitizenLevelData GetCitizenLevelData(int level)
    {
        // Matches the level number exactly and returns null when it is absent. GetMaxHp, GetMaxRp
        // and GetNowExp dereference the result directly.
        for (int i = 0; i < m_lCitizenLevelDataList.Count; ++i)
        {
            if (m_lCitizenLevelDataList[i].m_iLevel == level)
            {
                return m_lCitizenLevelDataList[i];
            }
        }
        return null;
    }

    // 최대 레벨수 체크
    public bool IsMaxLevel(int exp)
    {
        // Starts true and turns false as soon as any row's m_iNextExp is above exp. It is
        // therefore true only once exp reaches the final threshold, and also true on an empty
        // table.
        bool bIsMaxLevel = true;

        for (int i = 0; i < m_lCitizenLevelDataList.Count; ++i)
        {
            if (m_lCitizenLevelDataList[i].m_iNextExp > exp)
            {
                bIsMaxLevel = false;
                break;
            }
        }

        return bIsMaxLevel;
    }



    public bool IsLastLevel(int exp)
    {
        // Unlike IsMaxLevel, this is also true while the character is still inside the last level.
        // With the table above, exp 300 finds the level 3 row, which is last, so it returns true
        // while IsMaxLevel(300) is false.
        CitizenLevelData pCitizenLevelData = null;

        for (int i = 0; i < m_lCitizenLevelDataList.Count; ++i)
        {
            if (m_lCitizenLevelDataList[i].m_iNextExp > exp)
            {
                pCitizenLevelData = m_lCitizenLevelDataList[i];
                break;
            }
        }

        if (pCitizenLevelData == null)
        {
            return true;
        }

        if (pCitizenLevelData.m_iLevel == m_lCitizenLevelDataList[m_lCitizenLevelDataList.Count - 1].m_iLevel)
        {
            return true;
        }

        return false;
    }


    public int m_iRandomEventGold;


    //==================================================================================

    // Singleton
    private static CharacterManager m_pInst;

    /// <summary>
    /// Creates the instance on the first call, and every later call returns that same object, so
    /// all callers share one set of tables.
    /// </summary>
    public static CharacterManager GetInst()
    {
        if (m_pInst == null)
        {
            m_pInst = new CharacterManager();
        }

        return m_pInst;
    }

    public void Destroy()
    {
        // Drops the shared reference, so the next GetInst builds a new instance whose tables are
        // empty until filled again. References already held elsewhere still point at the old
        // object.
        m_pInst = null;
    }

    //==================================================================================
    #region "HairData/FaceData"

    public HairData GetHairData(int id)
    {
        // Returns the first hair row with this id, or null. SetBaseCostume reads resource names
        // from the result with no null check, so every nonzero hair id on a character needs a row.
        for (int i = 0; i < m_lHairDataList.Count; ++i)
        {
            if (m_lHairDataList[i].m_iId == id)
            {
                return m_lHairDataList[i];
            }
        }
        return null;
    }

    public FaceData GetFaceData(int id)
    {
        // Returns the first face row with this id, or null. SetFaceCostume reads from the result
        // directly, so each face id on a character needs a row.
        for (int i = 0; i < m_lFaceDataList.Count; ++i)
        {
            if (m_lFaceDataList[i].m_iId == id)
            {
                return m_lFaceDataList[i];
            }
        }
        return null;
    }
    #endregion
    //==================================================Getter/Setter===================
    #region "CharacterName AND Etc"

    public List<string> m_lFirstNameList = new List<string>();
    /// <summary>
    /// Paired at random with an entry of m_lFirstNameList in GetRandomName; both lists must be
    /// non-empty.
    /// </summary>
    public List<string> m_lLastNameList = new List<string>();

    /// <summary>
    /// Returns the first default generation row with this id, or null.
    /// </summary>
    public CharacterGenData GetDefaultGenData(int id)
    {
        for (int i = 0; i < m_lDefaultGenDataList.Count; ++i)
        {
            if (m_lDefaultGenDataList[i].m_iId == id)
            {
                return m_lDefaultGenDataList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first mutation generation row with this id, or null.
    /// </summary>
    public MutationGenData GetMutationGenData(int id)
    {
        for (int i = 0; i < m_lMutationGenDataList.Count; ++i)
        {
            if (m_lMutationGenDataList[i].m_iId == id)
            {
                return m_lMutationGenDataList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first citizen generation row with this id, or null. CreateCitizenGen reads the
    /// result without a null check.
    /// </summary>
    public CitizenGenData GetCitizenGenData(int id)
    {
        for (int i = 0; i < m_lCitizenGenDataList.Count; ++i)
        {
            if (m_lCitizenGenDataList[i].m_iId == id)
            {
                return m_lCitizenGenDataList[i];
            }
        }
        return null;
    }

    private string GetRandomName()
    {
        // Picks the first and last names separately, using Unity's exclusive upper bound, so each
        // list must be non-empty. Any carriage return in an entry is removed before the two are
        // joined with a single space.
        string firstName = m_lFirstNameList[UnityEngine.Random.Range(0, m_lFirstNameList.Count)].Replace("\r", string.Empty);
        string lastName = m_lLastNameList[UnityEngine.Random.Range(0, m_lLastNameList.Count)].Replace("\r", string.Empty);
        return firstName + " " + lastName;
    }


    #endregion
    //==================================================================================
    #region "Change MutationCharacter to CitizenCharacter"
    public void ChangeMutationToCitizen(CharacterManager.CharacterOwn characterOwn)
    {

    }

    public void CreateCitizenGen(CharacterManager.CharacterOwn characterOwn, int id)
    {
        // The citizen generation row for id must exist, since its fields are read straight away.
        // The character's m_pData must also already be set.
        CitizenGenData genData = GetCitizenGenData(id);
        // Grade 2 is the value the costume methods render with citizen resource names, and the
        // value ParseAllCureRpData restores RP for.
        characterOwn.m_pData.m_iGrade = 2;
        characterOwn.m_pData.m_iRareType = genData.m_iRareType;
        // Unity's int Range excludes the max, so a range array of {3, 6} rolls CON as 3, 4 or 5.
        // Only the first and last entries matter. A one-entry array {5} makes both bounds 5, and
        // Range then returns 5.
        characterOwn.m_pData.m_iCon = UnityEngine.Random.Range(genData.m_aConPotentialRange[0], genData.m_aConPotentialRange[genData.m_aConPotentialRange.Length - 1]);
        characterOwn.m_pData.m_iDex = UnityEngine.Random.Range(genData.m_aDexPotentialRange[0], genData.m_aDexPotentialRange[genData.m_aDexPotentialRange.Length - 1]);
        characterOwn.m_pData.m_iStr = UnityEngine.Random.Range(genData.m_aStrPotentialRange[0], genData.m_aStrPotentialRange[genData.m_aStrPotentialRange.Length - 1]);
        characterOwn.m_pData.m_iLuck = UnityEngine.Random.Range(genData.m_aLuckPotentialRange[0], genData.m_aLuckPotentialRange[genData.m_aLuckPotentialRange.Length - 1]);

        // Replaces any earlier equipment list rather than adding to it, so the character ends up
        // wearing only what is drawn below.
        characterOwn.m_lEquipItem = new List<ItemManager.Item>();

        // An empty id array leaves the id at 0, and a drawn 0 also means no mask. Each of the
        // three slots adds at most one item, with count 1.
        int maskItemId = 0;
        if (genData.m_aMaskId.Length != 0)
        {
            maskItemId = genData.m_aMaskId[UnityEngine.Random.Range(0, genData.m_aMaskId.Length)];
        }
        if (maskItemId != 0)
        {
            ItemManager.Item item = new ItemManager.Item(maskItemId, 1);
            characterOwn.m_lEquipItem.Add(item);
        }

        // Same draw for the suit: empty pool or drawn 0 means no suit.
        int suitItemId = 0;
        if (genData.m_aSuitId.Length != 0)
        {
            suitItemId = genData.m_aSuitId[UnityEngine.Random.Range(0, genData.m_aSuitId.Length)];
        }
        if (suitItemId != 0)
        {
            ItemManager.Item item = new ItemManager.Item(suitItemId, 1);
            characterOwn.m_lEquipItem.Add(item);
        }

        // Same draw for the bot: empty pool or drawn 0 means no bot.
        int botItemId = 0;
        if (genData.m_aBotId.Length != 0)
        {
            botItemId = genData.m_aBotId[UnityEngine.Random.Range(0, genData.m_aBotId.Length)];
        }
        if (botItemId != 0)
        {
            ItemManager.Item item = new ItemManager.Item(botItemId, 1);
            characterOwn.m_lEquipItem.Add(item);
        }
        // Have and rescue lists start empty, as CreateCharacterOwn also sets them.
        characterOwn.m_lHaveItem = new List<ItemManager.Item>();
        characterOwn.m_lRescueCharacter = new List<CharacterManager.CharacterOwn>();
    }
    #endregion

    //==================================================================================
    #region "Equip Item"
    public void RemoveEquipItemByType(CharacterManager.CharacterOwn characterOwn, int iItemType, bool isGoInventory)
    {
        // Removes only the first equipped item of this type. When isGoInventory is set, its srl
        // and count go back to InventoryManager first. Nothing happens when no item of the type is
        // worn.
        for (int i = 0; i < characterOwn.m_lEquipItem.Count; ++i)
        {
            if (characterOwn.m_lEquipItem[i].tableData.m_iType == iItemType)
            {
                if (isGoInventory)
                {
                    InventoryManager.GetInst().AddItems(characterOwn.m_lEquipItem[i].m_iSrl, characterOwn.m_lEquipItem[i].m_iCount);
                }
                characterOwn.m_lEquipItem.RemoveAt(i);
                // Leaving right after RemoveAt keeps the loop from running on with shifted
                // indexes.
                break;
            }
        }
    }

    public void EquipItem(CharacterManager.CharacterOwn characterOwn, long srl, bool isGoInventory)
    {
        // A new Item with count 1 is built from srl, so that its table data supplies the type to
        // clear.
        ItemManager.Item item = new ItemManager.Item(srl, 1);
        // Removing first keeps at most one item per type on the character. ExportDictionary relies
        // on that, since it adds one key per type.
        RemoveEquipItemByType(characterOwn, item.tableData.m_iType, isGoInventory);
        characterOwn.m_lEquipItem.Add(item);
        // One unit of srl leaves the inventory, after any replaced item was returned to it.
        InventoryManager.GetInst().MinusItem(srl, 1);
    }
    #endregion

    //==================================================================================
    #region "Costume"
    public void SetBaseCostume(SkeletonAnimation skeletonAnim, CharacterManager.CharacterBaseData characterData)
    {
        // Sex type 1 selects the man skins; every other value selects the woman skins.
        string sex = string.Empty;
        if (characterData.m_iSexType == 1)
        {
            sex = "man";
        }
        else
        {
            sex = "woman";
        }

        // Skin ids 1 to 4 choose the skin family, and grade 1 adds the mu_ prefix: skin 2, grade
        // 1, sex 1 sets mu_asian_man. Any other skin id leaves the current skin in place.
        if (characterData.m_iSkinColorId == 1)
        {
            if (characterData.m_iGrade == 1)
            {
                skeletonAnim.Skeleton.SetSkin("mu_caucasian_" + sex);
            }
            else
            {
                skeletonAnim.Skeleton.SetSkin("caucasian_" + sex);
            }
        }
        else if (characterData.m_iSkinColorId == 2)
        {
            if (characterData.m_iGrade == 1)
            {
                skeletonAnim.Skeleton.SetSkin("mu_asian_" + sex);
            }
            else
            {
                skeletonAnim.Skeleton.SetSkin("asian_" + sex);
            }
        }
        else if (characterData.m_iSkinColorId == 3)
        {
            if (characterData.m_iGrade == 1)
            {
                skeletonAnim.Skeleton.SetSkin("mu_african_" + sex);
            }
            else
            {
                skeletonAnim.Skeleton.SetSkin("african_" + sex);
            }
        }
        else if (characterData.m_iSkinColorId == 4)
        {
            if (characterData.m_iGrade == 1)
            {
                skeletonAnim.Skeleton.SetSkin("mu_mutant_" + sex);
            }
            else
            {
                skeletonAnim.Skeleton.SetSkin("mutant_" + sex);
            }
        }

        // Hair id 0 empties the hair slot. Otherwise grade 1 uses the hair row's mutation name and
        // grade 2 its citizen name, while other grades leave the hair slot unchanged.
        if (characterData.m_iHairId != 0)
        {
            if (characterData.m_iGrade == 1)
            {
                skeletonAnim.Skeleton.SetAttachment("hair", "hair/mu_hair_" + GetHairData(characterData.m_iHairId).m_strMutationResName);
            }
            else if (characterData.m_iGrade == 2)
            {
                skeletonAnim.Skeleton.SetAttachment("hair", "hair/hair_" + GetHairData(characterData.m_iHairId).m_strCitizenResName);
            }
        }
        else
        {
            skeletonAnim.Skeleton.SetAttachment("hair", null);
        }

        // The mask and clothing slots are emptied so the base look shows no equipment.
        // SetEquipItemCostume fills them again, so it must run after this call for worn items to
        // appear. The backpack slot is not among those cleared.
        skeletonAnim.Skeleton.SetAttachment("mask", null);
        skeletonAnim.Skeleton.SetAttachment("top_body", null);
        skeletonAnim.Skeleton.SetAttachment("top_arm_l", null);
        skeletonAnim.Skeleton.SetAttachment("top_arm_r", null);
        skeletonAnim.Skeleton.SetAttachment("top_shoulder_l", null);
        skeletonAnim.Skeleton.SetAttachment("top_shoulder_r", null);
        skeletonAnim.Skeleton.SetAttachment("pants_knee_l", null);
        skeletonAnim.Skeleton.SetAttachment("pants_knee_r", null);
        skeletonAnim.Skeleton.SetAttachment("pants_leg_l", null);
        skeletonAnim.Skeleton.SetAttachment("pants_leg_r", null);
        skeletonAnim.Skeleton.SetAttachment("gloves_l", null);
        skeletonAnim.Skeleton.SetAttachment("gloves_r", null);
        skeletonAnim.Skeleton.SetAttachment("shoes_l", null);
        skeletonAnim.Skeleton.SetAttachment("shoes_r", null);
    }

    public void SetFaceCostume(SkeletonAnimation skeletonAnim, CharacterManager.CharacterBaseData characterBaseData, string face)
    {
        // face is appended as a suffix to the face row's resource name: grade 2 with resource name
        // n and face x gives face/n_x. Grades other than 1 and 2 leave the face slot unchanged.
        if (characterBaseData.m_iGrade == 1)
        {
            skeletonAnim.Skeleton.SetAttachment("face", "face/mu_" + GetFaceData(characterBaseData.m_iFaceId).m_strMutationResName + "_" + face);
        }
        else if (characterBaseData.m_iGrade == 2)
        {
            skeletonAnim.Skeleton.SetAttachment("face", "face/" + GetFaceData(characterBaseData.m_iFaceId).m_strCitizenResName + "_" + face);
        }
    }

    public void SetEquipItemCostume(SkeletonAnimation skeletonAnim, CharacterManager.CharacterBaseData characterBaseData, List<ItemManager.Item> items)
    {
        // Every clothing and mask slot is cleared first, so items no longer in the list stop
        // showing. The backpack slot is not cleared here.
        skeletonAnim.Skeleton.SetAttachment("top_body", null);
        skeletonAnim.Skeleton.SetAttachment("top_arm_l", null);
        skeletonAnim.Skeleton.SetAttachment("top_arm_r", null);
        skeletonAnim.Skeleton.SetAttachment("top_shoulder_l", null);
        skeletonAnim.Skeleton.SetAttachment("top_shoulder_r", null);
        skeletonAnim.Skeleton.SetAttachment("pants_knee_l", null);
        skeletonAnim.Skeleton.SetAttachment("pants_knee_r", null);
        skeletonAnim.Skeleton.SetAttachment("pants_leg_l", null);
        skeletonAnim.Skeleton.SetAttachment("pants_leg_r", null);
        skeletonAnim.Skeleton.SetAttachment("gloves_l", null);
        skeletonAnim.Skeleton.SetAttachment("gloves_r", null);
        skeletonAnim.Skeleton.SetAttachment("shoes_l", null);
        skeletonAnim.Skeleton.SetAttachment("shoes_r", null);
        skeletonAnim.Skeleton.SetAttachment("mask", null);

        // Items are applied in list order, so a later item of the same type overwrites the slots
        // set by an earlier one. Bot items and any other type draw nothing.
        for (int i = 0; i < items.Count; ++i)
        {
            ItemManager.ItemData itemData = items[i].tableData;

            if (itemData.m_iType == (int)ItemManager.ePartType.eSuit)
            {
                string resName = itemData.m_strResName;
                string bodyResName = string.Empty;

                // A sex-sharing suit uses its resource name as is for the body. Otherwise m_ or w_
                // is prefixed by sex, so resource r on a sex type 1 character gives
                // clothes/top_r/top_body_m_r.
                if (ItemManager.GetInst().GetSuitItemDataByItemId(itemData.m_iId).m_isSexSharing)
                {
                    bodyResName = resName;
                }
                else if (characterBaseData.m_iSexType == 1)
                {
                    bodyResName = "m_" + resName;
                }
                else
                {
                    bodyResName = "w_" + resName;
                }

                // Only the body attachment carries the sex prefix; arms and shoulders use the
                // plain resource name.
                skeletonAnim.Skeleton.SetAttachment("top_body", "clothes/top_" + resName + "/top_body_" + bodyResName);
                skeletonAnim.Skeleton.SetAttachment("top_arm_l", "clothes/top_" + resName + "/top_arm_l_" + resName);
                skeletonAnim.Skeleton.SetAttachment("top_arm_r", "clothes/top_" + resName + "/top_arm_r_" + resName);
                skeletonAnim.Skeleton.SetAttachment("top_shoulder_l", "clothes/top_" + resName + "/top_shoulder_l_" + resName);
                skeletonAnim.Skeleton.SetAttachment("top_shoulder_r", "clothes/top_" + resName + "/top_shoulder_r_" + resName);
                // Left and right knees get the same attachment name, and so do left and right
                // legs.
                skeletonAnim.Skeleton.SetAttachment("pants_knee_l", "clothes/pants_" + resName + "/pants_knee_" + resName);
                skeletonAnim.Skeleton.SetAttachment("pants_knee_r", "clothes/pants_" + resName + "/pants_knee_" + resName);
                skeletonAnim.Skeleton.SetAttachment("pants_leg_l", "clothes/pants_" + resName + "/pants_leg_" + resName);
                skeletonAnim.Skeleton.SetAttachment("pants_leg_r", "clothes/pants_" + resName + "/pants_leg_" + resName);

                // Backpack, gloves and shoes come from the suit only for grade 2. For other grades
                // the gloves and shoes stay cleared and the backpack keeps whatever it had.
                if (characterBaseData.m_iGrade == 2)
                {
                    skeletonAnim.Skeleton.SetAttachment("backpack", "backpack/backpack_" + resName);
                    skeletonAnim.Skeleton.SetAttachment("gloves_l", "gloves/gloves_" + resName + "/gloves_l_" + resName);
                    skeletonAnim.Skeleton.SetAttachment("gloves_r", "gloves/gloves_" + resName + "/gloves_r_" + resName);
                    skeletonAnim.Skeleton.SetAttachment("shoes_l", "shoes/shoes_" + resName);
                    skeletonAnim.Skeleton.SetAttachment("shoes_r", "shoes/shoes_" + resName);
                }
            }
            else if (itemData.m_iType == (int)ItemManager.ePartType.eMask)
            {
                // Grade 1 uses the mu_ mask resource and every other grade the plain one.
                if (characterBaseData.m_iGrade == 1)
                {
                    skeletonAnim.Skeleton.SetAttachment("mask", "mask/mu_mask_" + itemData.m_strResName);
                }
                else
                {
                    skeletonAnim.Skeleton.SetAttachment("mask", "mask/mask_" + itemData.m_strResName);
                }
            }
        }
    }
    #endregion

    //==================================================================================
    #region "Character Max Values"
    /// <summary>
    /// Max HP is DEFAULT_MAX_HP plus the level's HP bonus and the HP bonus of the CON with equipment.
    /// </summary>
    public int GetMaxHp(CharacterManager.CharacterOwn character)
    {
        // Each table lookup needs a row: the level from GetCitizenLevelByExp, and the exact CON
        // value with equipment from GetCon.
        return GlobalManager.GetInst().GetConstValue_Int("DEFAULT_MAX_HP") + GetCitizenLevelData(GetCitizenLevelByExp(character.GetExp())).m_iPlusHp + GetConData(character.GetCon()).m_iPlusHp;
    }

    public int GetMaxRp(CharacterManager.CharacterOwn character)
    {
        // Each worn suit or mask adds the RP bonus from its item row and from its level row. The
        // level row is found by the item's grade and current level. Bots add no RP.
        int plusRp = 0;

        for (int i = 0; i < character.m_lEquipItem.Count; ++i)
        {
            long iSrl = character.m_lEquipItem[i].m_iSrl;
            if (character.m_lEquipItem[i].tableData.m_iType == (int)ItemManager.ePartType.eSuit)
            {
                plusRp += ItemManager.GetInst().GetSuitItemDataByItemId(iSrl).m_iPlusRp;
                plusRp += ItemManager.GetInst().GetSuitLevelData(character.m_lEquipItem[i].tableData.m_iGrade, character.m_lEquipItem[i].GetLevel()).m_iPlusRp;
            }
            else if (character.m_lEquipItem[i].tableData.m_iType == (int)ItemManager.ePartType.eMask)
            {
                plusRp += ItemManager.GetInst().GetMaskItemDataByItemId(iSrl).m_iPlusRp;
                plusRp += ItemManager.GetInst().GetMaskLevelData(character.m_lEquipItem[i].tableData.m_iGrade, character.m_lEquipItem[i].GetLevel()).m_iPlusRp;
            }
        }

        // The total is DEFAULT_MAX_RP plus the level bonus plus the equipment sum: with 50, 10 and
        // 15 it is 75. int.Parse throws if the constant is not an integer string.
        return int.Parse(GlobalManager.GetInst().GetConstValue("DEFAULT_MAX_RP")) + GetCitizenLevelData(GetCitizenLevelByExp(character.GetExp())).m_iPlusRp + plusRp;
    }

    public int GetMaxSpeed(CharacterManager.CharacterOwn character)
    {
        // Returns only the DEFAULT_SPEED constant; the character argument is not read.
        return int.Parse(GlobalManager.GetInst().GetConstValue("DEFAULT_SPEED"));
    }

    public int GetItemMaxCount(CharacterManager.CharacterOwn character)
    {
        // Adds the STR row's capacity bonus to DEFAULT_MAX_ITEM. GetStr includes equipment, and
        // the sum must match an STR row exactly.
        return int.Parse(GlobalManager.GetInst().GetConstValue("DEFAULT_MAX_ITEM")) + GetStrData(character.GetStr()).m_iPlusGetItemMaxCnt;
    }

    public int GetAutoItemMaxCount(CharacterManager.CharacterOwn character)
    {
        // Same as GetItemMaxCount, but with the auto-explore constant and the auto capacity bonus
        // of the STR row.
        return int.Parse(GlobalManager.GetInst().GetConstValue("AUTO_DEFAULT_MAX_ITEM")) + GetStrData(character.GetStr()).m_iAutoPlusGetItemMaxCnt;
    }

    public int GetAvoid(CharacterManager.CharacterOwn character)
    {
        // Avoid rate for the DEX total with equipment. That total needs an exact DEX row.
        return GetDexData(character.GetDex()).m_iAvoidRate;
    }
    #endregion

    //==================================================================================
    #region "CharacterOwn"

    // 캐릭터 기본 타입
    public class CharacterBaseData
    {
        public string m_strName; // 이름
        public int m_iRareType; // 희귀도
        /// <summary>
        /// The costume methods read 1 as man and any other value as woman.
        /// </summary>
        public int m_iSexType;
        public int m_iSkinColorId;
        /// <summary>
        /// 0 means no hair in SetBaseCostume. Any other value must be a hair row id.
        /// </summary>
        public int m_iHairId;
        public int m_iFaceId;
        /// <summary>
        /// Drawn from the generation row. GetNowHappiness compares it with the room's related job.
        /// </summary>
        public int m_iJobId;
        public int m_iGrade;// 차후 등급도 수정될 여지가 있기에 가지는 값
        public int m_iCon; // CON 능력치
        public int m_iDex; // DEX 능력치
        public int m_iStr; // STR 능력치
        public int m_iLuck;// Luck 능력치
        public int m_iStartPollutionLevel; // 변종의 치료 시작량
    }

    public class TempCharacterOwn
    {
        public CharacterManager.CharacterBaseData m_pData;
        public List<ItemManager.Item> m_lEquipItem; // 착용중인 아이템 ( 무기, 마스크, 갑옷 )
    }

    // 캐릭터 (시민, 돌연변이)
    public class CharacterOwn
    {
        public int m_iId; // srl
        public CharacterManager.CharacterBaseData m_pData; // 캐릭터에 따른 데이터
        /// <summary>
        /// CreateCharacterOwn sets 1 or 0 here, and ParseExploreStart sets 2 or 0. Removals from
        /// the explore wait list reset every later entry to 2.
        /// </summary>
        public int m_iExploreWaitType; // 탐사 대기중인 시민인지 확인
        /// <summary>
        /// Battle flag, index and timer kept on the character; nothing in this class reads them.
        /// </summary>
        public bool m_isBattleEnb;
        public int m_iBattleIndex;
        // 착용중인 아이템
        public List<ItemManager.Item> m_lEquipItem;
        // 아이템
        public List<ItemManager.Item> m_lHaveItem;
        // 인섭옴
        public List<CharacterManager.CharacterOwn> m_lRescueCharacter;

        // 경험치
        private int m_iExp;
        /// <summary>
        /// Pending exp that GetNowExp adds on top of the stored exp. Server replies that set exp
        /// reset it to 0.
        /// </summary>
        public int m_iPlusExp;

        // 체력
        public int m_iHp;
        /// <summary>
        /// Pending HP that GetNowHp adds on top of m_iHp. ParseExploreStart resets it when the
        /// server sends a new hp.
        /// </summary>
        public int m_iPlusHp;
        // 아이템 제조에 갖고갈 레시피 정보
        public int m_iProductItemRecipeId;
        // 스테미너(시민전용)
        public int m_iRp;
        // 이름바꾼 시민
        public int m_iNamedId;
        // 치료 횟수
        public int m_iCureCount;
        // 슬롯 등록 여부
        public bool m_isSlotStart;
        // 슬롯 사용 시간
        public int m_iSlotStartTime;

        /// <summary>
        /// Gets the exp.
        /// </summary>
        /// <returns>The exp.</returns>
        public int GetExp()
        {
            // Exp is private and goes through these accessors. In this class, only code that
            // parses a server reply calls SetExp.
            return this.m_iExp;
        }

        public void SetExp(int exp)
        {
            this.m_iExp = exp;
        }

        // 행복도
        public int m_iDesireId;
        /// <summary>
        /// Progress toward the active desire. IncreaseDesireCondition raises it, and it is reset to
        /// 0 when the desire completes or is reset.
        /// </summary>
        public int m_iDesireCnt;
        // 최근 탐험
        public int m_iLastQuestId;

        /// <summary>
        /// Buff ids for this character; not filled by the parsers in this class.
        /// </summary>
        public List<int> m_lBuffIds;

        public float m_fBattleTimer;

        public bool isEquipItem(int iItemType)
        {
            // True when any worn item has this type; the first match ends the search.
            for (int i = 0; i < m_lEquipItem.Count; ++i)
            {
                if (m_lEquipItem[i].tableData.m_iType == iItemType)
                {
                    return true;
                }
            }

            return false;
        }

        public ItemManager.ItemData GetEquipItemData(int itemType)
        {
            // Returns the table data of the first worn item of this type, or null. GetCharacterAp
            // uses that null to tell whether a bot is worn.
            for (int i = 0; i < m_lEquipItem.Count; ++i)
            {
                if (m_lEquipItem[i].tableData.m_iType == itemType)
                {
                    return m_lEquipItem[i].tableData;
                }
            }

            return null;
        }

        public ItemManager.Item GetEquipItem(int itemType)
        {
            // Returns the first worn item of this type, or null; the Item itself rather than its
            // table data.
            for (int i = 0; i < m_lEquipItem.Count; ++i)
            {
                if (m_lEquipItem[i].tableData.m_iType == itemType)
                {
                    return m_lEquipItem[i];
                }
            }

            return null;
        }

        public int GetAttackDmg()
        {
            // Starts from the STR total with equipment.
            int dmg = GetStr();

            // Iterates a copy of the srls and finds each item's index by srl to read its type.
            // Only bot items add damage, as damage divided by attack delay and truncated: 30
            // damage at a 1.5 delay adds 20.
            foreach (var iSrl in m_lEquipItem.ConvertAll(item => item.m_iSrl))
            {
                ItemManager.ItemBotData BotItemData = ItemManager.GetInst().GetBotItemDataByItemId(iSrl);
                if (m_lEquipItem[m_lEquipItem.FindIndex(item => item.m_iSrl == iSrl)].tableData.m_iType == (int)ItemManager.ePartType.eBot)
                {
                    dmg += (int)(ItemManager.GetInst().GetBotDamage(iSrl, null, BotItemData) / BotItemData.m_fAttackDelay);
                }
            }

            // Then adds 2 percent per level above 1, truncated: 30 at level 6 becomes 30 + 3 = 33.
            // Level 1 adds nothing.
            dmg += (int)(dmg * ((CharacterManager.GetInst().GetCitizenLevelByExp(this.m_iExp) - 1) * 0.02f));

            return dmg;
        }

        public void AddHaveItem(int srl, int count)
        {
            // Merges count into the have list through PublicFunction.AddItem.
            PublicFunction.AddItem(m_lHaveItem, srl, count);
        }

        public Dictionary<string, System.Object> ExportDictionary()
        {
            // Builds the field map for this character. The owner, shelter, inside and explore keys
            // are fixed, so the export always describes a character inside the shelter with no
            // room slot.
            Dictionary<string, System.Object> dictionary = new Dictionary<string, System.Object>();

            dictionary.Add("srl", m_iId);
            dictionary.Add("ownerSrl", 0);
            dictionary.Add("name", this.m_pData.m_strName);
            dictionary.Add("rareType", this.m_pData.m_iRareType);
            dictionary.Add("sexType", this.m_pData.m_iSexType);
            dictionary.Add("skinColorId", this.m_pData.m_iSkinColorId);
            dictionary.Add("hairId", this.m_pData.m_iHairId);
            dictionary.Add("jobId", this.m_pData.m_iJobId);
            dictionary.Add("grade", this.m_pData.m_iGrade);
            dictionary.Add("faceId", this.m_pData.m_iFaceId);
            dictionary.Add("str", this.m_pData.m_iStr);
            dictionary.Add("dex", this.m_pData.m_iDex);
            dictionary.Add("luck", this.m_pData.m_iLuck);
            dictionary.Add("con", this.m_pData.m_iCon);
            dictionary.Add("pollutionLevel", this.m_pData.m_iStartPollutionLevel);
            dictionary.Add("cureCnt", this.m_iCureCount);
            dictionary.Add("exp", this.m_iExp);
            dictionary.Add("hp", this.m_iHp);
            dictionary.Add("rp", this.m_iRp);
            // One key per worn type. Dictionary.Add throws on a repeated key, so two worn items of
            // one type make this throw; EquipItem keeps one per type. A type with nothing worn
            // gets no key.
            for (int i = 0; i < this.m_lEquipItem.Count; ++i)
            {
                if (this.m_lEquipItem[i].tableData.m_iType == (int)ItemManager.ePartType.eSuit)
                {
                    dictionary.Add("itemSuitId", this.m_lEquipItem[i].m_iSrl);
                }
                if (this.m_lEquipItem[i].tableData.m_iType == (int)ItemManager.ePartType.eMask)
                {
                    dictionary.Add("itemMaskId", this.m_lEquipItem[i].m_iSrl);
                }
                if (this.m_lEquipItem[i].tableData.m_iType == (int)ItemManager.ePartType.eBot)
                {
                    dictionary.Add("itemBotId", this.m_lEquipItem[i].m_iSrl);
                }
            }
            dictionary.Add("shelterFloorId", 0);
            dictionary.Add("shelterRoomSlot", 0);
            dictionary.Add("shelterRoomTaskStartTs", 0);
            dictionary.Add("itemRecipeId", this.m_iProductItemRecipeId);
            dictionary.Add("isInside", true);
            dictionary.Add("isExplore", false);
            dictionary.Add("desireId", this.m_iDesireId);
            dictionary.Add("desireCnt", this.m_iDesireCnt);
            dictionary.Add("lastExploreMapId", this.m_iLastQuestId);
            dictionary.Add("citizenNamedId", this.m_iNamedId);

            return dictionary;
        }

        public void IncreaseDesireCondition(DesireType eDesireType, int iDesireRefId)
        {
            // A desire id of 0 means no active desire, so nothing is counted.
            if (m_iDesireId == 0) return;

            HappinessDesire desire = CharacterManager.GetInst().GetDesire(m_iDesireId);
            // Counts only when the event type matches and either the ref ids match or the desire's
            // ref id is 0, which accepts any target.
            if (desire.m_eDesireType == eDesireType
                && (desire.m_iDesireRefId == iDesireRefId || desire.m_iDesireRefId == 0))
            {
                m_iDesireCnt++;
                // Reaching m_iDesireRef sends the final count and clears the desire locally in the
                // same step.
                if (m_iDesireCnt >= desire.m_iDesireRef)
                {
                    WebRequestIncreaseDesire(m_iDesireCnt);
                    m_iDesireId = 0;
                    m_iDesireCnt = 0;
                }
                else if (desire.m_eDesireType != DesireType.eExploreTime || (desire.m_eDesireType == DesireType.eExploreTime && m_iDesireCnt % 10 == 0))
                {
                    // Below the target, explore-time desires send only on multiples of 10, while
                    // other types send every step. With a target of 30, explore time sends at 10
                    // and 20, then 30 on completion.
                    WebRequestIncreaseDesire(m_iDesireCnt);
                }

            }
        }

        private void WebRequestIncreaseDesire(int iDesireCnt)
        {
            // Sends a map from this character's srl, as a string key, to the new count. Nothing
            // here reads a reply.
            Dictionary<string, System.Object> request = new Dictionary<string, System.Object>();

            Dictionary<string, System.Object> desireCntPerSrl = new Dictionary<string, System.Object>();
            desireCntPerSrl.Add(m_iId.ToString(), iDesireCnt);

            request.Add("desireCntPerSrl", desireCntPerSrl);

            WebServer.Instance.StartWebRequest("character/desireIncrs", request, false, WebServer.RequestData.Type.Play );
        }



        public int GetCon()
        {
            // Base CON plus the m_iCon of each worn suit and mask, read from their item rows; bots
            // add nothing. A +2 suit and a +1 mask on base 5 give 8.
            int addCon = 0;

            foreach (var iSrl in m_lEquipItem.ConvertAll(item => item.m_iSrl))
            {
                if (m_lEquipItem[m_lEquipItem.FindIndex(item => item.m_iSrl == iSrl)].tableData.m_iType == (int)ItemManager.ePartType.eSuit)
                {
                    addCon += ItemManager.GetInst().GetSuitItemDataByItemId(iSrl).m_iCon;
                }
                else if (m_lEquipItem[m_lEquipItem.FindIndex(item => item.m_iSrl == iSrl)].tableData.m_iType == (int)ItemManager.ePartType.eMask)
                {
                    addCon += ItemManager.GetInst().GetMaskItemDataByItemId(iSrl).m_iCon;
                }
            }

            return this.m_pData.m_iCon + addCon;
        }

        public int GetDex()
        {
            // Same pattern as GetCon, for DEX.
            int addDex = 0;
            foreach (var iSrl in m_lEquipItem.ConvertAll(item => item.m_iSrl))
            {
                if (m_lEquipItem[m_lEquipItem.FindIndex(item => item.m_iSrl == iSrl)].tableData.m_iType == (int)ItemManager.ePartType.eSuit)
                {
                    addDex += ItemManager.GetInst().GetSuitItemDataByItemId(iSrl).m_iDex;
                }
                else if (m_lEquipItem[m_lEquipItem.FindIndex(item => item.m_iSrl == iSrl)].tableData.m_iType == (int)ItemManager.ePartType.eMask)
                {
                    addDex += ItemManager.GetInst().GetMaskItemDataByItemId(iSrl).m_iDex;
                }
            }

            return this.m_pData.m_iDex + addDex;
        }

        public int GetStr()
        {
            // Same pattern as GetCon, for STR. GetAttackDmg and GetCharacterAp build on this
            // total.
            int addStr = 0;
            foreach (var iSrl in m_lEquipItem.ConvertAll(item => item.m_iSrl))
            {
                if (m_lEquipItem[m_lEquipItem.FindIndex(item => item.m_iSrl == iSrl)].tableData.m_iType == (int)ItemManager.ePartType.eSuit)
                {
                    addStr += ItemManager.GetInst().GetSuitItemDataByItemId(iSrl).m_iStr;
                }
                else if (m_lEquipItem[m_lEquipItem.FindIndex(item => item.m_iSrl == iSrl)].tableData.m_iType == (int)ItemManager.ePartType.eMask)
                {
                    addStr += ItemManager.GetInst().GetMaskItemDataByItemId(iSrl).m_iStr;
                }
            }

            return this.m_pData.m_iStr + addStr;
        }

        public int GetLuck()
        {
            // Same pattern as GetCon, for LUCK.
            int addLuck = 0;
            foreach (var iSrl in m_lEquipItem.ConvertAll(item => item.m_iSrl))
            {
                if (m_lEquipItem[m_lEquipItem.FindIndex(item => item.m_iSrl == iSrl)].tableData.m_iType == (int)ItemManager.ePartType.eSuit)
                {
                    addLuck += ItemManager.GetInst().GetSuitItemDataByItemId(iSrl).m_iLuck;
                }
                else if (m_lEquipItem[m_lEquipItem.FindIndex(item => item.m_iSrl == iSrl)].tableData.m_iType == (int)ItemManager.ePartType.eMask)
                {
                    addLuck += ItemManager.GetInst().GetMaskItemDataByItemId(iSrl).m_iLuck;
                }
            }

            return this.m_pData.m_iLuck + addLuck;
        }
    }

    public int GetNowCharacterCount(int grade)
    {
        // Counts only PlayerManager's character list; wait and rescue lists are not included.
        int count = 0;
        for (int i = 0; i < PlayerManager.GetInst().m_lCharacterList.Count; ++i)
        {
            if (PlayerManager.GetInst().m_lCharacterList[i].m_pData.m_iGrade == grade)
            {
                count++;
            }
        }
        return count;
    }


    #endregion
    //==================================================================================
    #region "CitizenExplore"
    // 치료가 완료시 true
    public bool GetIsCure(CharacterManager.CharacterOwn character)
    {

        // Compares the time passed since the slot started with the next step's cure time. With
        // cure count 2, the step 3 row is read; a cure time of 3600, a start of 1000 and a server
        // time of 4700 give 3700, so it returns true. The step row must exist.
        if (SubUtill.GetServerTime() - character.m_iSlotStartTime >= GetMutationCureData(character.m_iCureCount + 1).m_iCureTime)
        {
            return true;

        }
        return false;
    }

    int GetNowHappiness(CharacterOwn characterOwn)
    {
        // Happiness is the BASIC_HAPPINESS constant plus bonuses from room, HP and desire, clamped
        // to 0 through MAX_HAPPINESS.
        int plusHappiness = 0;

        if (RoomManager.GetInst().GetIsCharacterFloorData(characterOwn.m_iId) != null)
        {
            int roomId = RoomManager.GetInst().GetIsCharacterFloorData(characterOwn.m_iId).m_iShelterRoomId;

            // The room's happiness bonus applies only when the room's related job equals the
            // character's job.
            if (RoomManager.GetInst().GetRoomData(roomId).m_iRelationJobId == characterOwn.m_pData.m_iJobId)
            {
                plusHappiness += RoomManager.GetInst().GetRoomData(roomId).m_iPlusHappiness;
            }

            RoomManager.RoomFloorData floorData = RoomManager.GetInst().GetIsCharacterFloorData(characterOwn.m_iId);
            // The bonus for the room's current level applies to anyone placed there, whatever the
            // job.
            plusHappiness += RoomManager.GetInst().GetRoomNowLevelData(floorData).m_iPlusHappiness;
        }

        // Can be negative when the HP table gives a negative bonus at low HP.
        plusHappiness += GetPlusHappinessByHp(characterOwn);

        // A desire id of 0 adds nothing. Any other id must exist in the desire table.
        if (characterOwn.m_iDesireId != 0)
            plusHappiness += GetDesire(characterOwn.m_iDesireId).m_iPlusHappiness;

        // Clamp: with base 50, a total bonus of -60 gives 0, and with max 100 a bonus of +70 gives
        // 100.
        if (int.Parse(GlobalManager.GetInst().GetConstValue("BASIC_HAPPINESS")) + plusHappiness < 0)
        {
            return 0;
        }
        else if (int.Parse(GlobalManager.GetInst().GetConstValue("BASIC_HAPPINESS")) + plusHappiness > int.Parse(GlobalManager.GetInst().GetConstValue("MAX_HAPPINESS")))
        {
            return int.Parse(GlobalManager.GetInst().GetConstValue("MAX_HAPPINESS"));
        }
        else
        {
            return int.Parse(GlobalManager.GetInst().GetConstValue("BASIC_HAPPINESS")) + plusHappiness;
        }

    }

    public int GetNowHappinessRate(CharacterOwn characterOwn)
    {
        // Grade 1 characters always report a rate of 0.
        if (characterOwn.m_pData.m_iGrade == 1)
        {
            return 0;
        }
        else
        {
            float rate;
            rate = (float)GetNowHappiness(characterOwn) / (float.Parse(GlobalManager.GetInst().GetConstValue("MAX_HAPPINESS")));
            // Rounds to a whole percentage: 37 of a 120 max is 30.83 percent, which gives 31.
            return Mathf.RoundToInt(rate * 100);
        }
    }

    /// <summary>
    /// 현재 치료가 완료된 상태인지 확인
    /// </summary>
    /// <returns><c>true</c>, if is cure complete was gotten, <c>false</c> otherwise.</returns>
    /// <param name="character">Character.</param>
    public bool GetIsCureComplete(CharacterManager.CharacterOwn character)
    {
        // Cured once the number of cures equals the starting pollution level: level 3 is complete
        // after the third cure.
        if (character.m_iCureCount == character.m_pData.m_iStartPollutionLevel)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows stored hp plus pending m_iPlusHp, capped at the max HP.
    /// </summary>
    public int GetNowHp(CharacterOwn characterOwn)
    {
        // Caps the pending sum at the max: hp 90 plus 20 pending with a max of 100 shows 100.
        if (characterOwn.m_iHp + characterOwn.m_iPlusHp > GetMaxHp(characterOwn))
        {
            return GetMaxHp(characterOwn);
        }
        return characterOwn.m_iHp + characterOwn.m_iPlusHp;
    }

    public int GetNowExp(CharacterOwn characterOwn)
    {
        // Caps stored plus pending exp at the current level's m_iNextExp. With level 2 ending at
        // 250, exp 200 plus 80 pending shows 250.
        if (characterOwn.GetExp() + characterOwn.m_iPlusExp > GetCitizenLevelData(GetCitizenLevelByExp(characterOwn.GetExp())).m_iNextExp)
        {
            return GetCitizenLevelData(GetCitizenLevelByExp(characterOwn.GetExp())).m_iNextExp;
        }
        return characterOwn.GetExp() + characterOwn.m_iPlusExp;
    }

    // 현재 몇보정도 가능한지 리턴
    public int GetNowRp(CharacterOwn characterOwn)
    {
        // Returns the stored RP without adding any pending value.
        return characterOwn.m_iRp;

    }
    #endregion

    //==================================================================================
    #region "CitizenDesire"
    /// <summary>
    /// 욕망 타이늘 리턴
    /// </summary>
    /// <returns>The desire title text.</returns>
    /// <param name="iDesireId">I desire identifier.</param>
    public string GetDesireTitleText(int iDesireId)
    {
        // GetDesire returns null for an unknown id and the switch reads it directly, so the id
        // must exist. A type outside the four cases returns an empty string.
        HappinessDesire desire = GetDesire(iDesireId);
        switch (desire.m_eDesireType)
        {
            case DesireType.eLevelUp:
                return LanguageManager.GetInst().GetText("DESIRE_LEVEL_UP");
            case DesireType.eExploreTime:
                return LanguageManager.GetInst().GetText("DESIRE_EXPLORE");
            case DesireType.eSpecificEnemyKill:
                return LanguageManager.GetInst().GetText("DESIRE_KILL_MONSTER");
            case DesireType.eRescueMutant:
                return LanguageManager.GetInst().GetText("DESIRE_RESCUE_MUTATION");
        }
        return string.Empty;
    }
    /// <summary>
    /// 욕망 내용 리턴
    /// </summary>
    /// <returns>The desire body text.</returns>
    /// <param name="iDesireId">I desire identifier.</param>
    public string GetDesireBodyText(int iDesireId)
    {
        // Same lookup rule as the title text; the count target is passed as the text argument for
        // the three counted types.
        HappinessDesire desire = GetDesire(iDesireId);
        switch (desire.m_eDesireType)
        {
            case DesireType.eLevelUp:
                return LanguageManager.GetInst().GetText("CITIZEN_LEVEL_UP");
            case DesireType.eExploreTime:
                return LanguageManager.GetInst().GetText("EXPLORE_TIME_PROGRESS", desire.m_iDesireRef.ToString());
            case DesireType.eSpecificEnemyKill:
                return LanguageManager.GetInst().GetText("MONSTER_KILL", desire.m_iDesireRef.ToString());
            case DesireType.eRescueMutant:
                return LanguageManager.GetInst().GetText("RESCUE_MUTATION", desire.m_iDesireRef.ToString());
        }
        return string.Empty;
    }
    #endregion

    //==================================================================================

    public CharacterOwn CreateCharacterOwn(JsonObjectCollection character)
    {
        // Builds a CharacterOwn from one server character object. Every field below except the
        // three item keys is read as GetValue().ToString() and parsed, so each key must be present
        // with a parseable value.
        CharacterOwn characterOwn = new CharacterOwn();

        characterOwn.m_pData = new CharacterBaseData();
        characterOwn.m_pData.m_strName = character["name"].GetValue().ToString();
        characterOwn.m_pData.m_iRareType = int.Parse(character["rareType"].GetValue().ToString());
        characterOwn.m_pData.m_iSexType = int.Parse(character["sexType"].GetValue().ToString());
        characterOwn.m_pData.m_iSkinColorId = int.Parse(character["skinColorId"].GetValue().ToString());
        characterOwn.m_pData.m_iHairId = int.Parse(character["hairId"].GetValue().ToString());
        characterOwn.m_pData.m_iFaceId = int.Parse(character["faceId"].GetValue().ToString());
        characterOwn.m_pData.m_iJobId = int.Parse(character["jobId"].GetValue().ToString());
        characterOwn.m_pData.m_iGrade = int.Parse(character["grade"].GetValue().ToString());
        characterOwn.m_pData.m_iCon = int.Parse(character["con"].GetValue().ToString());
        characterOwn.m_pData.m_iDex = int.Parse(character["dex"].GetValue().ToString());
        characterOwn.m_pData.m_iStr = int.Parse(character["str"].GetValue().ToString());
        characterOwn.m_pData.m_iLuck = int.Parse(character["luck"].GetValue().ToString());
        characterOwn.m_pData.m_iStartPollutionLevel = int.Parse(character["pollutionLevel"].GetValue().ToString());
        characterOwn.m_iId = int.Parse(character["srl"].GetValue().ToString());
        characterOwn.m_iCureCount = int.Parse(character["cureCnt"].GetValue().ToString());

        // Player로 들어왔을때(User.State == INSIDE) hp/rp는 그대로 들어오지만
        // exp/pollutionLevel/shelterFloorId/shelterRoomSlot/SlotStartTime은 NULL이다.
        // 따로처리가 필요하지 않다.

        characterOwn.m_iHp = int.Parse(character["hp"].GetValue().ToString());
        characterOwn.m_iRp = int.Parse(character["rp"].GetValue().ToString());
        characterOwn.m_isSlotStart = false;
        characterOwn.m_iSlotStartTime = int.Parse(character["shelterRoomTaskStartTs"].GetValue().ToString());
        // isExplore true gives wait type 1 here, whereas ParseExploreStart sets 2 for the same
        // flag.
        characterOwn.m_iExploreWaitType = bool.Parse(character["isExplore"].GetValue().ToString()) ? 1 : 0; // 이러면 변종은 1이다 재설정진행
        characterOwn.m_iProductItemRecipeId = int.Parse(character["itemRecipeId"].GetValue().ToString());
        characterOwn.m_iLastQuestId = int.Parse(character["lastExploreMapId"].GetValue().ToString());
        // The equipment list starts empty and is filled from the item keys below.
        characterOwn.m_lEquipItem = new List<ItemManager.Item>();
        characterOwn.m_iDesireId = int.Parse(character["desireId"].GetValue().ToString());
        characterOwn.m_iDesireCnt = int.Parse(character["desireCnt"].GetValue().ToString());
        characterOwn.m_iNamedId = int.Parse(character["citizenNamedId"].GetValue().ToString());
        characterOwn.SetExp(int.Parse(character["exp"].GetValue().ToString()));
        // A nonzero named id marks that named row as collected. The row must exist, since the
        // lookup result is written without a null check.
        if (characterOwn.m_iNamedId != 0)
        {
            GetCitizenNamedData(characterOwn.m_iNamedId).m_isCollect = true;
        }

        // The item keys are optional: a missing key leaves the id at 0, and 0 adds no item.
        long suitItemId = 0;
        if (character["itemSuitId"] != null)
        {
            suitItemId = long.Parse(character["itemSuitId"].GetValue().ToString());
        }
        long maskItemId = 0;
        if (character["itemMaskId"] != null)
        {
            maskItemId = long.Parse(character["itemMaskId"].GetValue().ToString());
        }
        long botItemId = 0;
        if (character["itemBotId"] != null)
        {
            botItemId = long.Parse(character["itemBotId"].GetValue().ToString());
        }

        // Items are added in suit, mask, bot order, each with count 1.
        if (suitItemId != 0)
        {
            ItemManager.Item item;
            item = new ItemManager.Item(suitItemId, 1);
            characterOwn.m_lEquipItem.Add(item);
        }

        if (maskItemId != 0)
        {
            ItemManager.Item item;
            item = new ItemManager.Item(maskItemId, 1);
            characterOwn.m_lEquipItem.Add(item);
        }

        if (botItemId != 0)
        {
            ItemManager.Item item;
            item = new ItemManager.Item(botItemId, 1);
            characterOwn.m_lEquipItem.Add(item);
        }

        // Have and rescue lists start empty; ParseCharacterData fills rescue lists in its second
        // pass.
        characterOwn.m_lHaveItem = new List<ItemManager.Item>();
        characterOwn.m_lRescueCharacter = new List<CharacterManager.CharacterOwn>();


        return characterOwn;
    }

    public void UpdateCharacterOwn(CharacterOwn character, JsonObjectCollection data)
    {
        // Overwrites rare type, grade and the four stats from the reply. Name, sex, skin, hair,
        // face, job, exp and srl are left unchanged.
        character.m_pData.m_iRareType = int.Parse(data["rareType"].GetValue().ToString());
        character.m_pData.m_iGrade = int.Parse(data["grade"].GetValue().ToString());
        character.m_pData.m_iCon = int.Parse(data["con"].GetValue().ToString());
        character.m_pData.m_iDex = int.Parse(data["dex"].GetValue().ToString());
        character.m_pData.m_iStr = int.Parse(data["str"].GetValue().ToString());
        character.m_pData.m_iLuck = int.Parse(data["luck"].GetValue().ToString());
        character.m_iHp = int.Parse(data["hp"].GetValue().ToString());
        character.m_iRp = int.Parse(data["rp"].GetValue().ToString());
        // Slot and explore-wait state are reset, regardless of what they held before.
        character.m_isSlotStart = false;
        character.m_iSlotStartTime = 0;
        character.m_iExploreWaitType = 0;

        // Equipment is rebuilt from the reply rather than merged with what was worn.
        character.m_lEquipItem.Clear();

        // Unlike CreateCharacterOwn, all three item keys must be present here and are parsed as
        // int, where 0 means empty.
        int suitItemId = int.Parse(data["itemSuitId"].GetValue().ToString());
        int maskItemId = int.Parse(data["itemMaskId"].GetValue().ToString());
        int botItemId = int.Parse(data["itemBotId"].GetValue().ToString());

        if (suitItemId != 0)
        {
            ItemManager.Item item;
            item = new ItemManager.Item(suitItemId, 1);
            character.m_lEquipItem.Add(item);
        }

        if (maskItemId != 0)
        {
            ItemManager.Item item;
            item = new ItemManager.Item(maskItemId, 1);
            character.m_lEquipItem.Add(item);
        }

        if (botItemId != 0)
        {
            ItemManager.Item item;
            item = new ItemManager.Item(botItemId, 1);
            character.m_lEquipItem.Add(item);
        }

        // Carried items and rescued characters are dropped from the character's lists.
        character.m_lHaveItem.Clear();
        character.m_lRescueCharacter.Clear();
    }

    public void ParseCitizenChanageData(JsonObjectCollection data, Dictionary<string, Object> request)
    {

        // Takes the character out of whichever work slot holds it first; the search stops at the
        // first floor where it is found.
        bool isExistInside = false;
        for (int i = 0; i < RoomManager.GetInst().m_lRoomFloorData.Count; ++i)
        {
            RoomManager.RoomFloorData floorData = RoomManager.GetInst().m_lRoomFloorData[i];

            foreach (KeyValuePair<int, CharacterManager.CharacterOwn> pair in floorData.m_dWorkSlotList)
            {
                if (pair.Value.m_iId == int.Parse(request["characterSrl"].ToString()))
                {
                    // Leaving the foreach right after Remove matters, since a Dictionary changed
                    // during enumeration makes the enumerator throw on its next step.
                    floorData.m_dWorkSlotList.Remove(pair.Key);
                    isExistInside = true;
                    break;
                }
            }

            if (isExistInside)
                break;

        }

        for (int i = 0; i < PlayerManager.GetInst().m_lCharacterList.Count; ++i)
        {
            if (PlayerManager.GetInst().m_lCharacterList[i].m_iId == int.Parse(request["characterSrl"].ToString()))
            {
                // The updated character moves from the character list to the wait list. It is
                // added before RemoveAt, and the loop breaks because index i is no longer valid
                // after removal.
                UpdateCharacterOwn(PlayerManager.GetInst().m_lCharacterList[i], (JsonObjectCollection)data["character"]);
                AnalyticsManager.GetInst().RetentionCitizenGet("MutationChange", PlayerManager.GetInst().m_lCharacterList[i].m_pData.m_iRareType);
                PlayerManager.GetInst().m_lWaitCharacterList.Add(PlayerManager.GetInst().m_lCharacterList[i]);
                PlayerManager.GetInst().m_lCharacterList.RemoveAt(i);
                break;
            }
        }

        // The cure list is optional in the reply; when present, PlayerManager's cure list is set
        // from it.
        JsonObjectCollection cureData = (JsonObjectCollection)data["cureMutation"];

        if (cureData != null)
        {
            SubUtill.ShowLog("CureData -> " + cureData.ToString());

            PlayerManager.GetInst().SetCureList(cureData);
        }
        // Counts one CureMutant mission step per call, whether or not the character was found.
        MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.CureMutant, 0, 1, 0);
    }

    public void ParseCharacterData(JsonArrayCollection datas, List<CharacterManager.CharacterOwn> pCList, List<CharacterManager.CharacterOwn> pEList, List<CharacterManager.CharacterOwn> pWList, List<RoomManager.RoomFloorData> pRoomFloorData)
    {
        // The first pass builds every inside character, gives it a work slot, and sorts it into
        // the explore-wait list when its wait type is nonzero. Entries that are not inside and
        // have no owner go to the wait list.
        for (int i = 0; i < datas.Count; ++i)
        {
            JsonObjectCollection character = (JsonObjectCollection)datas[i];

            if (bool.Parse(character["isInside"].GetValue().ToString()))
            {
                CharacterManager.CharacterOwn characterOwn = CreateCharacterOwn(character);

                // 일단 들어온값이 null일경우 건물에 대한 값이 없다.
                int shelterFloorId = int.Parse(character["shelterFloorId"].GetValue().ToString());
                // A floor id or slot of 0 means the character has no work slot.
                int shelterSlot = int.Parse(character["shelterRoomSlot"].GetValue().ToString());

                if (shelterFloorId != 0 && shelterSlot != 0)
                {
                    // In type 5 rooms the slot counts as started only when a recipe id is set; in
                    // every other room type a placed character's slot is started.
                    if (RoomManager.GetInst().GetRoomData(RoomManager.GetInst().GetRoomFloorData(pRoomFloorData, shelterFloorId).m_iShelterRoomId).m_iType == 5)
                    {
                        if (characterOwn.m_iProductItemRecipeId != 0)
                        {
                            characterOwn.m_isSlotStart = true;
                        }
                        else
                        {
                            characterOwn.m_isSlotStart = false;
                        }
                    }
                    else
                    {
                        characterOwn.m_isSlotStart = true;
                    }

                    // Dictionary.Add throws on a repeated key, so two characters in one floor slot
                    // make this throw.
                    RoomManager.GetInst().GetRoomFloorData(pRoomFloorData, shelterFloorId).m_dWorkSlotList.Add(shelterSlot, characterOwn);
                }
                // Explore-wait characters stay in the character list as well; pEList holds the
                // same objects.
                if (characterOwn.m_iExploreWaitType != 0)
                {
                    pEList.Add(characterOwn);
                }

                pCList.Add(characterOwn);
            }
            else if (int.Parse(character["ownerSrl"].GetValue().ToString()) == 0)
            {
                // Not inside and with no owner: the character goes to the wait list as a new
                // object.
                pWList.Add(CreateCharacterOwn(character));
            }
        }

        // The second pass runs after every inside character is built, so a rescued entry may
        // appear before its owner in the array. An entry whose owner srl matches no inside
        // character is not kept.
        for (int i = 0; i < datas.Count; ++i)
        {
            JsonObjectCollection character = (JsonObjectCollection)datas[i];
            int iOwnerSrl = int.Parse(character["ownerSrl"].GetValue().ToString());

            if (iOwnerSrl != 0)
            {
                for (int j = 0; j < pCList.Count; ++j)
                {
                    if (pCList[j].m_iId == iOwnerSrl)
                    {
                        pCList[j].m_lRescueCharacter.Add(CreateCharacterOwn(character));
                        break;
                    }
                }
            }
        }
    }

    public void ParseExploreStart(JsonObjectCollection data, Dictionary<string, Object> request)
    {
        // Each field of the reply's character object is optional and applied only when present.
        JsonObjectCollection character = (JsonObjectCollection)data["character"];

        for (int i = 0; i < PlayerManager.GetInst().m_lCharacterList.Count; ++i)
        {
            if (PlayerManager.GetInst().m_lCharacterList[i].m_iId == int.Parse(request["characterSrl"].ToString()))
            {
                // A new hp replaces the stored value and drops pending HP.
                if (character["hp"] != null)
                {
                    PlayerManager.GetInst().m_lCharacterList[i].m_iHp = int.Parse(character["hp"].GetValue().ToString());
                    PlayerManager.GetInst().m_lCharacterList[i].m_iPlusHp = 0;
                }

                if (character["exp"] != null)
                {
                    // The level is compared before and after the new exp so that a level-up is
                    // reported to analytics; going from level 2 to level 4 reports 4.
                    int beforLevel = GetCitizenLevelByExp(PlayerManager.GetInst().m_lCharacterList[i].GetExp());
                    PlayerManager.GetInst().m_lCharacterList[i].SetExp(int.Parse(character["exp"].GetValue().ToString()));
                    PlayerManager.GetInst().m_lCharacterList[i].m_iPlusExp = 0;
                    int afterLevel = GetCitizenLevelByExp(PlayerManager.GetInst().m_lCharacterList[i].GetExp());
                    if (beforLevel < afterLevel)
                        AnalyticsManager.GetInst().RetentionCitizenLevelUp("ShelterEntry", afterLevel);
                }

                if (character["isExplore"] != null)
                {
                    // true gives wait type 2 and appends the character to the explore-wait list.
                    // false gives 0 but does not take it off that list.
                    PlayerManager.GetInst().m_lCharacterList[i].m_iExploreWaitType = bool.Parse(character["isExplore"].GetValue().ToString()) ? 2 : 0;

                    if (PlayerManager.GetInst().m_lCharacterList[i].m_iExploreWaitType == 2)
                    {
                        PlayerManager.GetInst().m_lExploreWaitList.Add(PlayerManager.GetInst().m_lCharacterList[i]);
                    }
                }

                if (character["lastExploreMapId"] != null)
                {
                    PlayerManager.GetInst().m_lCharacterList[i].m_iLastQuestId = int.Parse(character["lastExploreMapId"].GetValue().ToString());
                }
                // The character leaves its room, and becomes the selected character for the run.
                RoomManager.GetInst().RemoveCitizenFromRoom(PlayerManager.GetInst().m_lCharacterList[i]);

                PlayerManager.GetInst().m_pSelectCharacter = PlayerManager.GetInst().m_lCharacterList[i];

                // The last quest id is taken from the map selected when the reply is handled.
                PlayerManager.GetInst().m_iLastQuestId = MapManager.GetInst().GetNowSelectMap().m_iId;

                break;
            }

        }

        // playType 2 marks a challenge run; any other value clears the flag.
        if (int.Parse(request["playType"].ToString()) == 2)
        {
            PlayerManager.GetInst().m_isChallengeExplore = true;
        }
        else
        {
            PlayerManager.GetInst().m_isChallengeExplore = false;
        }
    }

    /// <summary>
    /// 클리어 보상 후  maps 쿼리
    /// Player의 몬스터를 주우면 character에 나타나는 onPickupCharacters 부분 파싱.
    /// </summary>
    /// <returns>The explore exit data.</returns>
    /// <param name="data">Data.</param>
    /// <param name="request">Request.</param>
    public void ParseExploreExit(JsonObjectCollection data, Dictionary<string, Object> request)
    {

        // Both clear flags are reset so a run without clear rewards leaves them false.
        PlayerManager.GetInst().m_isAllClear = false;
        PlayerManager.GetInst().m_isClear = false;

        if (data["challenge"] != null)
        {
            JsonObjectCollection challenge = (JsonObjectCollection)data["challenge"];
            // Challenge time and stars are stored on the map currently selected.
            MapManager.GetInst().GetNowSelectMap().m_iNowChallengeRecord = int.Parse(challenge["time"].GetValue().ToString());
            MapManager.GetInst().GetNowSelectMap().m_iNowStar = int.Parse(challenge["star"].GetValue().ToString());
        }

        if (data["clearRewards"] != null)
        {
            RewardManager.GetInst().ParseRewardData((JsonArrayCollection)data["clearRewards"]);
            // The current map is marked cleared before the boss count below, so its own clear is
            // included in that count.
            MapManager.GetInst().GetNowSelectMap().m_isClear = true;

            MapManager.GetInst().ThemaClearCheck();


            PlayerManager.GetInst().m_isClear = true;

            int bossClearCount = 0;
            int bossMapCount = 0;
            // Counts active boss maps, meaning those with a nonzero boss rate, and how many of
            // them are cleared.
            for (int i = 0; i < MapManager.GetInst().m_lMapDataList.Count; ++i)
            {
                if (MapManager.GetInst().m_lMapDataList[i].m_iBossRate != 0)
                {
                    // 보스맵
                    if (MapManager.GetInst().m_lMapDataList[i].m_isActive)
                    {
                        // 오픈된 보스맵
                        bossMapCount++;
                        if (MapManager.GetInst().m_lMapDataList[i].m_isClear)
                        {
                            // 클리어된 보스맵
                            bossClearCount++;
                        }
                    }
                }
            }

            // Only a boss map's clear can be the last one; an Infinity Shelter floor's first clear
            // gives its package too, and after the last boss it does not end the game again.
            if (bossClearCount == bossMapCount && MapManager.GetInst().GetNowSelectMap().m_iBossRate != 0)
            {
                // 모든 보스맵 클리어
                PlayerManager.GetInst().m_isAllClear = true;
            }
        }
        // -1 marks a reply with no clear reward package.
        if (data["clearRewardsPackageId"] != null)
        {
            RewardManager.GetInst().rewardPackageId = int.Parse(data["clearRewardsPackageId"].GetValue().ToString());
        }
        else
        {
            RewardManager.GetInst().rewardPackageId = -1;
        }
        for (int i = 0; i < PlayerManager.GetInst().m_lCharacterList.Count; ++i)
        {
            if (PlayerManager.GetInst().m_lCharacterList[i].m_iId == int.Parse(request["characterSrl"].ToString()))
            {
                JsonObjectCollection character = (JsonObjectCollection)data["character"];
                // The reply sets hp and rp directly; pending HP is not reset here.
                PlayerManager.GetInst().m_lCharacterList[i].m_iHp = int.Parse(character["hp"].GetValue().ToString());
                PlayerManager.GetInst().m_lCharacterList[i].m_iRp = int.Parse(character["rp"].GetValue().ToString());

                // Carried items are rebuilt from the request's pickup list, not from the reply.
                PlayerManager.GetInst().m_lCharacterList[i].m_lHaveItem.Clear();

                if (request.ContainsKey("pickupItems"))
                {
                    // The request value is a plain object graph, so it is serialized with MiniJSON
                    // and parsed back into ChemiJson collections to be read like server data.
                    JsonTextParser jsonTextParser = new JsonTextParser();
                    JsonArrayCollection pickupItems = (JsonArrayCollection)jsonTextParser.Parse(Json.Serialize(request["pickupItems"]));

                    for (int j = 0; j < pickupItems.Count; ++j)
                    {
                        JsonObjectCollection jsonData = (JsonObjectCollection)pickupItems[j];
                        // Each pickup entry gives an item id and a count, which become one Item.
                        int iItemId = int.Parse(jsonData["itemId"].GetValue().ToString());
                        int iCnt = int.Parse(jsonData["cnt"].GetValue().ToString());

                        ItemManager.Item item = new ItemManager.Item(iItemId, iCnt);
                        PlayerManager.GetInst().m_lCharacterList[i].m_lHaveItem.Add(item);
                    }
                }
            }
        }

        // 몬스터 킬수
        if (request.ContainsKey("killMonsterIds"))
        {
            // Kill ids are converted the same way as pickup items.
            JsonTextParser jsonTextParser = new JsonTextParser();
            JsonArrayCollection killMonsterIds = (JsonArrayCollection)jsonTextParser.Parse(Json.Serialize(request["killMonsterIds"]));

            // Marks every monster row whose id appears in the kill list; repeated ids in the list
            // change nothing.
            for (int i = 0; i < MonsterManager.GetInst().m_lMonsterDataList.Count; ++i)
            {
                for (int j = 0; j < killMonsterIds.Count; ++j)
                {
                    if (MonsterManager.GetInst().m_lMonsterDataList[i].m_iId == int.Parse(killMonsterIds[j].GetValue().ToString()))
                    {
                        MonsterManager.GetInst().m_lMonsterDataList[i].m_isKill = true;
                        break;
                    }
                }
            }
        }

        // 구조한시민
        if (data["onPickupCharacters"] != null)
        {
            // Each rescued character joins its owner's rescue list, with the owner found by
            // ownerSrl. An owner not in the character list leaves that entry out.
            JsonArrayCollection onPickupCharacters = (JsonArrayCollection)data["onPickupCharacters"];

            for (int j = 0; j < onPickupCharacters.Count; ++j)
            {
                JsonObjectCollection onPickupCharacter = (JsonObjectCollection)onPickupCharacters[j];
                for (int i = 0; i < PlayerManager.GetInst().m_lCharacterList.Count; ++i)
                {
                    if (PlayerManager.GetInst().m_lCharacterList[i].m_iId == int.Parse(onPickupCharacter["ownerSrl"].GetValue().ToString()))
                    {
                        PlayerManager.GetInst().m_lCharacterList[i].m_lRescueCharacter.Add(CreateCharacterOwn(onPickupCharacter));
                        break;
                    }
                }
            }
        }

        // Unlocks the map named in the reply and copies its clear state, challenge time and stars
        // onto it.
        if (data["maps"] != null)
        {
            JsonObjectCollection maps = (JsonObjectCollection)data["maps"];

            int mapId = int.Parse(maps["mapId"].GetValue().ToString());
            MapManager.MapData pMapData = MapManager.GetInst().GetMapData(mapId);

            pMapData.m_isLock = false;
            pMapData.m_isClear = bool.Parse(maps["isClear"].GetValue().ToString());
            pMapData.m_iNowChallengeRecord = int.Parse(maps["challengeTime"].GetValue().ToString());
            pMapData.m_iNowStar = int.Parse(maps["star"].GetValue().ToString());
        }

        // Play type 3 with the selected map cleared resets InfinityShelterManager's data.
        if (MapManager.GetInst().selectPlayType == 3 &&
            MapManager.GetInst().GetNowSelectMap().m_isClear)
        {
            InfinityShelterManager.Instance.ClearData();
        }
        // Mission progress is saved before the end-of-explore flag is raised.
        MissionManager.GetInst().SaveMissionProgressAfterExplore ();
        PlayerManager.GetInst().m_isEndExplore = true;
    }

    public void ParseCureData(JsonObjectCollection data, Dictionary<string, Object> request)
    {
        // Copies the cure count and the new task start time for the character named by
        // characterSrl.
        JsonObjectCollection character = (JsonObjectCollection)data["character"];

        for (int i = 0; i < PlayerManager.GetInst().m_lCharacterList.Count; ++i)
        {
            if (PlayerManager.GetInst().m_lCharacterList[i].m_iId == int.Parse(request["characterSrl"].ToString()))
            {
                PlayerManager.GetInst().m_lCharacterList[i].m_iCureCount = int.Parse(character["cureCnt"].GetValue().ToString());
                PlayerManager.GetInst().m_lCharacterList[i].m_iSlotStartTime = int.Parse(character["shelterRoomTaskStartTs"].GetValue().ToString());
                break;
            }
        }
    }

    public void ParseCureRpData(Dictionary<string, Object> request)
    {
        // Fills RP to the current max for the character named by srl, then reports the AP and DP
        // totals to the two leaderboards.
        for (int i = 0; i < PlayerManager.GetInst().m_lCharacterList.Count; ++i)
        {
            if (PlayerManager.GetInst().m_lCharacterList[i].m_iId == int.Parse(request["srl"].ToString()))
            {
                PlayerManager.GetInst().m_lCharacterList[i].m_iRp = GetMaxRp(PlayerManager.GetInst().m_lCharacterList[i]);
                break;
            }
        }
        SocialManager.GetInst().ReportScore(PlayerManager.GetInst().GetTotalAp(), "Leaderboard_3");
        SocialManager.GetInst().ReportScore(PlayerManager.GetInst().GetTotalDp(), "Leaderboard_4");
    }

    public void ParseAllCureRpData()
    {
        // Refills RP for every grade 2 character except those MapManager reports as auto
        // exploring.
        for (int i = 0; i < PlayerManager.GetInst().m_lCharacterList.Count; ++i)
        {
            if (PlayerManager.GetInst().m_lCharacterList[i].m_pData.m_iGrade == 2 && !MapManager.GetInst().IsAutoExploreCharacter(PlayerManager.GetInst().m_lCharacterList[i].m_iId))
            {
                PlayerManager.GetInst().m_lCharacterList[i].m_iRp = GetMaxRp(PlayerManager.GetInst().m_lCharacterList[i]);
            }
        }
        SocialManager.GetInst().ReportScore(PlayerManager.GetInst().GetTotalAp(), "Leaderboard_3");
        SocialManager.GetInst().ReportScore(PlayerManager.GetInst().GetTotalDp(), "Leaderboard_4");
    }

    public void ParseReportExploreData(JsonObjectCollection data, Dictionary<string, Object> request)
    {
        // Recipe ids in the reply are first checked against the current lock state. Ids missing
        // from the recipe table or still locked count as new.
        if (data["onItemRecipeIds"] != null)
        {
            JsonArrayCollection recipeList = (JsonArrayCollection)data["onItemRecipeIds"];

            // The new-recipe list is rebuilt from this reply only.
            ItemManager.GetInst().m_lNewItemRecipeDataList.Clear();

            for (int j = 0; j < recipeList.Count; j++)
            {
                bool isUnlockedRecipe = false;
                int recipeNum = int.Parse(recipeList[j].GetValue().ToString());
                for (int i = 0; i < ItemManager.GetInst().m_lItemRecipeDataList.Count; ++i)
                {
                    if (ItemManager.GetInst().m_lItemRecipeDataList[i].m_iId == recipeNum && !ItemManager.GetInst().m_lItemRecipeDataList[i].m_isLock)
                    {
                        isUnlockedRecipe = true;
                        break;
                    }
                }

                if (!isUnlockedRecipe)
                {
                    //첫 보물 지도 획득
                    ItemManager.GetInst().m_lNewItemRecipeDataList.Add(ItemManager.GetInst().GetItemRecipeData(recipeNum));
                }
            }

            // The check above reads m_isLock before ParseRecipeData receives the same list, so it
            // compares against the state before that call.
            ItemManager.GetInst().ParseRecipeData(recipeList);

            // Looks for an unlocked floor whose room is type 5.
            bool isProduceItemRoom = false;
            for (int i = 0; i < RoomManager.GetInst().m_lRoomFloorData.Count; ++i)
            {
                RoomManager.RoomFloorData floorData = RoomManager.GetInst().m_lRoomFloorData[i];

                if (!floorData.m_isLock)
                {
                    if (RoomManager.GetInst().GetRoomData(floorData.m_iShelterRoomId).m_iType == 5)
                    {
                        isProduceItemRoom = true;
                        break;
                    }
                }
            }
            // The NewRecipe preference is set to 1 when new recipes were found, even if the list
            // is cleared just after.
            if (PlayerPrefs.GetInt("NewRecipe", 0) == 0 && ItemManager.GetInst().m_lNewItemRecipeDataList.Count != 0)
            {
                PlayerPrefs.SetInt("NewRecipe", 1);
            }
            // Without such a room the new-recipe list is emptied.
            if (!isProduceItemRoom)
            {
                ItemManager.GetInst().m_lNewItemRecipeDataList.Clear();
            }
        }

        for (int i = 0; i < PlayerManager.GetInst().m_lCharacterList.Count; ++i)
        {
            if (PlayerManager.GetInst().m_lCharacterList[i].m_iId == int.Parse(request["srl"].ToString()))
            {
                int index = 0;
                // Removes the character from the explore-wait list and keeps the position it held.
                for (int j = 0; j < PlayerManager.GetInst().m_lExploreWaitList.Count; ++j)
                {
                    if (PlayerManager.GetInst().m_lExploreWaitList[j].m_iId == int.Parse(request["srl"].ToString()))
                    {
                        PlayerManager.GetInst().m_lExploreWaitList.RemoveAt(j);
                        index = j;
                        break;
                    }
                }

                // Every entry after that position is set to wait type 2: removing B from A, B, C
                // leaves C with type 2. When the character is not found, index stays 0 and every
                // entry is set to 2.
                for (int j = index; j < PlayerManager.GetInst().m_lExploreWaitList.Count; ++j)
                {
                    PlayerManager.GetInst().m_lExploreWaitList[j].m_iExploreWaitType = 2;
                }

                // Each carried item feeds the specific-item mission, tagged with the last quest
                // id.
                for (int j = 0; j < PlayerManager.GetInst().m_lCharacterList[i].m_lHaveItem.Count; ++j)
                {
                    ItemManager.Item item = PlayerManager.GetInst().m_lCharacterList[i].m_lHaveItem[j];
                    int iItemId = PublicFunction.GetItemId(item.m_iSrl);
                    MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.SpecificItem, iItemId, item.m_iCount, PlayerManager.GetInst().m_lCharacterList[i].m_iLastQuestId);
                    ItemManager.ItemData itemData = item.tableData;

                    // 아이템으로 잡힌게 마스터키가 아닌경우에만(아이템 도감추가)
                    if (itemData.m_iType != (int)ItemManager.ePartType.KeyCard)
                    {
                        // Items that are not KeyCards are marked collected and added to the
                        // inventory; KeyCards still count for missions but are not added here.
                        if (!itemData.m_isCollect)
                        {
                            itemData.m_isCollect = true;
                        }

                        InventoryManager.GetInst().AddItems(item.m_iSrl, item.m_iCount);
                    }

                    // Grade missions: normal, rare or unique, each with a further count for suit,
                    // mask or bot.
                    if (itemData.m_iGrade == (int)ItemManager.eGradeType.eNormal)
                    {
                        MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.NormalGetItem, 0, item.m_iCount, PlayerManager.GetInst().m_lCharacterList[i].m_iLastQuestId);
                        if (itemData.m_iType == (int)ItemManager.ePartType.eSuit)
                        {
                            MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.ClothNormalGetItem, 0, item.m_iCount, PlayerManager.GetInst().m_lCharacterList[i].m_iLastQuestId);
                        }
                        else if (itemData.m_iType == (int)ItemManager.ePartType.eMask)
                        {
                            MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.MaskNormalGetItem, 0, item.m_iCount, PlayerManager.GetInst().m_lCharacterList[i].m_iLastQuestId);
                        }
                        else if (itemData.m_iType == (int)ItemManager.ePartType.eBot)
                        {
                            MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.BotNormalGetItem, 0, item.m_iCount, PlayerManager.GetInst().m_lCharacterList[i].m_iLastQuestId);
                        }
                    }
                    else if (itemData.m_iGrade == (int)ItemManager.eGradeType.eRare)
                    {
                        MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.RareGetItem, 0, item.m_iCount, PlayerManager.GetInst().m_lCharacterList[i].m_iLastQuestId);
                        if (itemData.m_iType == (int)ItemManager.ePartType.eSuit)
                        {
                            MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.ClothRareGetItem, 0, item.m_iCount, PlayerManager.GetInst().m_lCharacterList[i].m_iLastQuestId);
                        }
                        else if (itemData.m_iType == (int)ItemManager.ePartType.eMask)
                        {
                            MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.MaskRareGetItem, 0, item.m_iCount, PlayerManager.GetInst().m_lCharacterList[i].m_iLastQuestId);
                        }
                        else if (itemData.m_iType == (int)ItemManager.ePartType.eBot)
                        {
                            MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.BotRareGetItem, 0, item.m_iCount, PlayerManager.GetInst().m_lCharacterList[i].m_iLastQuestId);
                        }
                    }
                    else if (itemData.m_iGrade == (int)ItemManager.eGradeType.eUnique)
                    {
                        MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.UniqueGetItem, 0, item.m_iCount, PlayerManager.GetInst().m_lCharacterList[i].m_iLastQuestId);
                        if (itemData.m_iType == (int)ItemManager.ePartType.eSuit)
                        {
                            MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.ClothUniqueGetItem, 0, item.m_iCount, PlayerManager.GetInst().m_lCharacterList[i].m_iLastQuestId);
                        }
                        else if (itemData.m_iType == (int)ItemManager.ePartType.eMask)
                        {
                            MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.MaskUniqueGetItem, 0, item.m_iCount, PlayerManager.GetInst().m_lCharacterList[i].m_iLastQuestId);
                        }
                        else if (itemData.m_iType == (int)ItemManager.ePartType.eBot)
                        {
                            MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.BotUniqueGetItem, 0, item.m_iCount, PlayerManager.GetInst().m_lCharacterList[i].m_iLastQuestId);
                        }
                    }

                    // Type missions count every grade; then every item counts toward the total.
                    if (itemData.m_iType == (int)ItemManager.ePartType.eSuit)
                    {
                        MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.ClothGetItem, 0, item.m_iCount, PlayerManager.GetInst().m_lCharacterList[i].m_iLastQuestId);
                    }
                    else if (itemData.m_iType == (int)ItemManager.ePartType.eMask)
                    {
                        MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.MaskGetItem, 0, item.m_iCount, PlayerManager.GetInst().m_lCharacterList[i].m_iLastQuestId);
                    }
                    if (itemData.m_iType == (int)ItemManager.ePartType.eBot)
                    {
                        MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.BotGetItem, 0, item.m_iCount, PlayerManager.GetInst().m_lCharacterList[i].m_iLastQuestId);
                    }
                    MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.TotalItem, 0, item.m_iCount, PlayerManager.GetInst().m_lCharacterList[i].m_iLastQuestId);
                }
                // Carried items are cleared once all of them are counted.
                PlayerManager.GetInst().m_lCharacterList[i].m_lHaveItem.Clear();
                for (int j = 0; j < PlayerManager.GetInst().m_lCharacterList[i].m_lRescueCharacter.Count; ++j)
                {
                    // Rescued characters move to the wait list as the same objects.
                    PlayerManager.GetInst().m_lWaitCharacterList.Add(PlayerManager.GetInst().m_lCharacterList[i].m_lRescueCharacter[j]);
                }
                // The rescue mission is set to this run's count, while the accumulated rescue
                // mission is increased by it.
                MissionManager.GetInst().SetActiveMissionData(MissionManager.MissionType.RescueMutant, PlayerManager.GetInst().m_lCharacterList[i].m_lRescueCharacter.Count, 0, PlayerManager.GetInst().m_lCharacterList[i].m_iLastQuestId, true);
                MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.AccRescueMutant, 0, PlayerManager.GetInst().m_lCharacterList[i].m_lRescueCharacter.Count, PlayerManager.GetInst().m_lCharacterList[i].m_iLastQuestId);
                // One desire step per rescued character, for a rescue desire with any target.
                for (int j = 0; j < PlayerManager.GetInst().m_lCharacterList[i].m_lRescueCharacter.Count; ++j)
                {
                    PlayerManager.GetInst().m_lCharacterList[i].IncreaseDesireCondition(DesireType.eRescueMutant, 0);
                }
                // The rescue list is cleared after the counts above have read its size.
                PlayerManager.GetInst().m_lCharacterList[i].m_lRescueCharacter.Clear();

                break;
            }
        }
    }

    public void ParseRemoveCharacterData(JsonObjectCollection data, Dictionary<string, Object> request)
    {
        // The type selects which lists are searched: 1 and 5 the shelter, 2, 3 and 6 the wait
        // list, 4 the rescue lists.
        int iRemoveType = int.Parse(request["type"].ToString());
        // The request must hold a List<int> under srls; any other type makes this cast throw.
        List<int> iRemoveSrls = (List<int>)request["srls"];

        if (iRemoveType == 1 || iRemoveType == 5)// 들어온 변종, 시민인 경우(쉘터에 존재)
        {
            //쉘터에서 방이동 시키기
            for (int i = 0; i < iRemoveSrls.Count; ++i)
            {
                // Every floor is scanned, and each floor's foreach stops right after Remove so its
                // enumerator is not used again.
                for (int j = 0; j < RoomManager.GetInst().m_lRoomFloorData.Count; ++j)
                {
                    foreach (KeyValuePair<int, CharacterManager.CharacterOwn> pair in RoomManager.GetInst().m_lRoomFloorData[j].m_dWorkSlotList)
                    {
                        if (pair.Value.m_iId == iRemoveSrls[i])
                        {
                            RoomManager.GetInst().m_lRoomFloorData[j].m_dWorkSlotList.Remove(pair.Key);
                            break;
                        }
                    }
                }
            }

            for (int i = 0; i < iRemoveSrls.Count; ++i)
            {
                for (int j = 0; j < PlayerManager.GetInst().m_lCharacterList.Count; ++j)
                {
                    if (PlayerManager.GetInst().m_lCharacterList[j].m_iId == iRemoveSrls[i])
                    {
                        CharacterManager.CharacterOwn character = PlayerManager.GetInst().m_lCharacterList[j];
                        // Same explore-wait removal as ParseReportExploreData: later entries get
                        // type 2, and every entry does when the srl is not found.
                        int index = 0;
                        if (character.m_iExploreWaitType != 0)
                        {
                            for (int k = 0; k < PlayerManager.GetInst().m_lExploreWaitList.Count; ++k)
                            {
                                if (PlayerManager.GetInst().m_lExploreWaitList[k].m_iId == iRemoveSrls[i])
                                {
                                    PlayerManager.GetInst().m_lExploreWaitList.RemoveAt(k);
                                    index = k;
                                    break;
                                }
                            }

                            for (int k = index; k < PlayerManager.GetInst().m_lExploreWaitList.Count; ++k)
                            {
                                PlayerManager.GetInst().m_lExploreWaitList[k].m_iExploreWaitType = 2;
                            }
                        }

                        // Only grade 2 removals are reported to analytics, with the level and rare
                        // type as strings.
                        if (PlayerManager.GetInst().m_lCharacterList[j].m_pData.m_iGrade == 2)
                        {
                            AnalyticsManager.GetInst().RetentionCitizenRemove(GetCitizenLevelByExp(PlayerManager.GetInst().m_lCharacterList[j].GetExp()).ToString(), PlayerManager.GetInst().m_lCharacterList[j].m_pData.m_iRareType.ToString());
                        }

                        // RemoveAt then break, since index j is no longer valid after removal.
                        PlayerManager.GetInst().m_lCharacterList.RemoveAt(j);
                        break;
                    }
                }
            }
        }
        else if (iRemoveType == 2 || iRemoveType == 3 || iRemoveType == 6)// WaitList에 존재
        {
            // Removes the first wait-list entry for each srl, reporting grade 2 ones first.
            for (int i = 0; i < iRemoveSrls.Count; ++i)
            {
                for (int j = 0; j < PlayerManager.GetInst().m_lWaitCharacterList.Count; ++j)
                {
                    if (PlayerManager.GetInst().m_lWaitCharacterList[j].m_iId == iRemoveSrls[i])
                    {
                        if (PlayerManager.GetInst().m_lWaitCharacterList[j].m_pData.m_iGrade == 2)
                        {
                            AnalyticsManager.GetInst().RetentionCitizenRemove(GetCitizenLevelByExp(PlayerManager.GetInst().m_lWaitCharacterList[j].GetExp()).ToString(), PlayerManager.GetInst().m_lWaitCharacterList[j].m_pData.m_iRareType.ToString());
                        }
                        
                        PlayerManager.GetInst().m_lWaitCharacterList.RemoveAt(j);
                        break;
                    }
                }
            }
        }
        else if (iRemoveType == 4)// 시민의 리스트에 존재
        {
            // Searches every owner's rescue list. isBreak ends both loops once the srl is found,
            // so only the first match is removed.
            for (int i = 0; i < iRemoveSrls.Count; ++i)
            {
                bool isBreak = false;
                for (int j = 0; j < PlayerManager.GetInst().m_lCharacterList.Count; ++j)
                {
                    for (int k = 0; k < PlayerManager.GetInst().m_lCharacterList[j].m_lRescueCharacter.Count; ++k)
                    {
                        if (PlayerManager.GetInst().m_lCharacterList[j].m_lRescueCharacter[k].m_iId == iRemoveSrls[i])
                        {
                            if (PlayerManager.GetInst().m_lCharacterList[j].m_lRescueCharacter[k].m_pData.m_iGrade == 2)
                            {
                                AnalyticsManager.GetInst().RetentionCitizenRemove(GetCitizenLevelByExp(PlayerManager.GetInst().m_lCharacterList[j].m_lRescueCharacter[k].GetExp()).ToString(), PlayerManager.GetInst().m_lCharacterList[j].m_lRescueCharacter[k].m_pData.m_iRareType.ToString());
                            }

                            PlayerManager.GetInst().m_lCharacterList[j].m_lRescueCharacter.RemoveAt(k);
                            isBreak = true;
                            break;
                        }
                    }

                    if (isBreak)
                    {
                        break;
                    }
                }
            }
        }
    }

    public void ParseCharacterDesire(JsonObjectCollection data)
    {
        // Records the server time of the last desire reply; the data argument is not read.
        PlayerManager.GetInst().m_iLastDesireTime = SubUtill.GetServerTime();
    }

    /// <summary>
    /// 들어온 변종에 대한 정보를 시민으로 정의해줌
    /// </summary>
    /// <param name="request">Request.</param>
    public void ParseConvertInside(Dictionary<string, Object> request)
    {
        // Moves the first wait-list character with this srl into the character list, then reports
        // the AP and DP totals.
        for (int i = 0; i < PlayerManager.GetInst().m_lWaitCharacterList.Count; ++i)
        {
            if (PlayerManager.GetInst().m_lWaitCharacterList[i].m_iId == int.Parse(request["srl"].ToString()))
            {
                PlayerManager.GetInst().m_lCharacterList.Add(PlayerManager.GetInst().m_lWaitCharacterList[i]);
                PlayerManager.GetInst().m_lWaitCharacterList.RemoveAt(i);
                break;
            }
        }
        SocialManager.GetInst().ReportScore(PlayerManager.GetInst().GetTotalAp(), "Leaderboard_3");
        SocialManager.GetInst().ReportScore(PlayerManager.GetInst().GetTotalDp(), "Leaderboard_4");
    }


    public void ParseEquipItem(JsonObjectCollection data, Dictionary<string, Object> request)
    {
        // The character named by srl gets its RP from the reply's updateCharacter object.
        CharacterManager.CharacterOwn c = null;
        JsonObjectCollection updateCharacter = (JsonObjectCollection)data["updateCharacter"];

        for (int i = 0; i < PlayerManager.GetInst().m_lCharacterList.Count; ++i)
        {
            if (PlayerManager.GetInst().m_lCharacterList[i].m_iId == int.Parse(request["srl"].ToString()))
            {
                c = PlayerManager.GetInst().m_lCharacterList[i];
                c.m_iRp = int.Parse(updateCharacter["rp"].GetValue().ToString());
                break;
            }
        }

        // An itemId of 0 means an unequip by type; any other value equips that item.
        long itemId = long.Parse(request["itemId"].ToString());
        bool isUnequip = bool.Parse(request["isUnequip"].ToString());

        if (itemId != 0)
        {
            // isUnequip is passed as EquipItem's isGoInventory, so it decides whether the replaced
            // item goes back to the inventory. One mission step is counted for the new item's
            // type.
            EquipItem(c, itemId, isUnequip);
            ItemManager.ItemData itemData = ItemManager.GetInst().GetItemData(itemId);
            if (itemData.m_iType == (int)ItemManager.ePartType.eSuit)
            {
                MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.EquipCloth, 0, 1);
            }
            else if (itemData.m_iType == (int)ItemManager.ePartType.eMask)
            {
                MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.EquipMask, 0, 1);
            }
            else if (itemData.m_iType == (int)ItemManager.ePartType.eBot)
            {
                MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.EquipBot, 0, 1);
            }

        }
        else
        {
            // Removes the worn item of the requested type, again returning it to the inventory
            // only when isUnequip is true.
            RemoveEquipItemByType(c, int.Parse(request["itemType"].ToString()), isUnequip);
        }
        SocialManager.GetInst().ReportScore(PlayerManager.GetInst().GetTotalAp(), "Leaderboard_3");
        SocialManager.GetInst().ReportScore(PlayerManager.GetInst().GetTotalDp(), "Leaderboard_4");
    }

    public void ParseFuelsHaveItem(Dictionary<string, Object> request)
    {
        // Each request item is a list of srl and count. Their values are unboxed with (long) and
        // (int), which needs those exact boxed types.
        int characterSrl = int.Parse(request["characterSrl"].ToString());
        for (int i = 0; i < PlayerManager.GetInst().m_lCharacterList.Count; ++i)
        {
            if (PlayerManager.GetInst().m_lCharacterList[i].m_iId == characterSrl)
            {
                List<System.Object> usingItems = (List<System.Object>)request["items"];
                for (int j = 0; j < usingItems.Count; ++j)
                {
                    List<System.Object> itemData = (List<System.Object>)usingItems[j];
                    long srl = (long)itemData[0];
                    int iCnt = (int)itemData[1];
                    for (int a = 0; a < PlayerManager.GetInst().m_lCharacterList[i].m_lHaveItem.Count; ++a)
                    {
                        if (PlayerManager.GetInst().m_lCharacterList[i].m_lHaveItem[a].m_iSrl == srl)
                        {
                            // Subtracts the used count from the first carried entry with that srl,
                            // and removes the entry once it reaches 0 or below.
                            PlayerManager.GetInst().m_lCharacterList[i].m_lHaveItem[a].m_iCount -= iCnt;

                            if (PlayerManager.GetInst().m_lCharacterList[i].m_lHaveItem[a].m_iCount <= 0)
                            {
                                PlayerManager.GetInst().m_lCharacterList[i].m_lHaveItem.RemoveAt(a);
                            }
                            break;
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// 시민이 판매하기로 했던 아이템 들을 감소 시키고 상응 하는 골드를 획득
    /// </summary>
    /// <param name="request">Request.</param>
    public void ParseSellsHaveItem(Dictionary<string, Object> request)
    {
        // Same item format and count handling as ParseFuelsHaveItem.
        int characterSrl = int.Parse(request["characterSrl"].ToString());
        for (int i = 0; i < PlayerManager.GetInst().m_lCharacterList.Count; ++i)
        {
            if (PlayerManager.GetInst().m_lCharacterList[i].m_iId == characterSrl)
            {
                List<System.Object> usingItems = (List<System.Object>)request["items"];
                for (int j = 0; j < usingItems.Count; ++j)
                {
                    List<System.Object> itemData = (List<System.Object>)usingItems[j];
                    long srl = (long)itemData[0];
                    int iCnt = (int)itemData[1];

                    // The item's table data is fetched before the count changes, for the mission
                    // type below.
                    ItemManager.ItemData soldItemData = ItemManager.GetInst().GetItemData(srl);
                    for (int h = 0; h < PlayerManager.GetInst().m_lCharacterList[i].m_lHaveItem.Count; ++h)
                    {
                        if (PlayerManager.GetInst().m_lCharacterList[i].m_lHaveItem[h].m_iSrl == srl)
                        {
                            PlayerManager.GetInst().m_lCharacterList[i].m_lHaveItem[h].m_iCount -= iCnt;

                            if (PlayerManager.GetInst().m_lCharacterList[i].m_lHaveItem[h].m_iCount <= 0)
                            {
                                PlayerManager.GetInst().m_lCharacterList[i].m_lHaveItem.RemoveAt(h);
                            }
                            break;
                        }
                    }

                    // Sell missions count the requested count, whether or not a carried entry
                    // matched.
                    MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.SellItem, 0, iCnt);

                    if (soldItemData.m_iType == (int)ItemManager.ePartType.eMaterial)
                    {
                        MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.SellMaterial, 0, iCnt);
                    }
                    else if (soldItemData.m_iType == (int)ItemManager.ePartType.eSuit)
                    {
                        MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.SellCloth, 0, iCnt);
                    }
                    else if (soldItemData.m_iType == (int)ItemManager.ePartType.eMask)
                    {
                        MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.SellMask, 0, iCnt);
                    }
                    else if (soldItemData.m_iType == (int)ItemManager.ePartType.eBot)
                    {
                        MissionManager.GetInst().IncreaseActiveMissionData(MissionManager.MissionType.SellBot, 0, iCnt);
                    }

                }
                break;
            }
        }
    }

    public void ParseProductItemStart(JsonObjectCollection data, Dictionary<string, Object> request)
    {
        // Marks the slot as started and stores the start time and recipe id from the reply.
        JsonObjectCollection character = (JsonObjectCollection)data["character"];

        for (int i = 0; i < PlayerManager.GetInst().m_lCharacterList.Count; ++i)
        {
            if (PlayerManager.GetInst().m_lCharacterList[i].m_iId == int.Parse(request["characterSrl"].ToString()))
            {
                PlayerManager.GetInst().m_lCharacterList[i].m_isSlotStart = true;

                // 제작 시작 시간 설정
                PlayerManager.GetInst().m_lCharacterList[i].m_iSlotStartTime = int.Parse(character["shelterRoomTaskStartTs"].GetValue().ToString());

                // 제작 아이템 id
                PlayerManager.GetInst().m_lCharacterList[i].m_iProductItemRecipeId = int.Parse(character["itemRecipeId"].GetValue().ToString());

                break;
            }
        }

        // The recipe comes from the reply's itemRecipeId, and it must exist.
        ItemManager.ItemRecipeData itemRecipeData = ItemManager.GetInst().GetItemRecipeData(int.Parse(character["itemRecipeId"].GetValue().ToString()));

        // Each need row holds an item id and a count; that count of each item is taken from the
        // inventory.
        for (int i = 0; i < itemRecipeData.m_aNeedItems.GetLength(0); ++i)
        {
            InventoryManager.GetInst().MinusItem(itemRecipeData.m_aNeedItems[i, 0], itemRecipeData.m_aNeedItems[i, 1]);
        }

    }

    public void ParseRandomEvent(JsonObjectCollection data, Dictionary<string, Object> request)
    {
        // The reward gold is stored on PlayerManager.
        PlayerManager.GetInst().m_iRandomEventGold = int.Parse(data["rewardGold"].GetValue().ToString());
    }

    public void ParseChangeName(Dictionary<string, Object> request)
    {
        // The first character with this srl gets the new name from the request.
        for (int i = 0; i < PlayerManager.GetInst().m_lCharacterList.Count; ++i)
        {
            if (PlayerManager.GetInst().m_lCharacterList[i].m_iId == int.Parse(request["srl"].ToString()))
            {
                PlayerManager.GetInst().m_lCharacterList[i].m_pData.m_strName = request["name"].ToString();
                break;
            }
        }
    }

    public void ParseDesireReset(Dictionary<string, Object> request)
    {
        // Clears the desire on every character with this srl; the loop does not stop at the first.
        for (int i = 0; i < PlayerManager.GetInst().m_lCharacterList.Count; ++i)
        {
            if (PlayerManager.GetInst().m_lCharacterList[i].m_iId == int.Parse(request["srl"].ToString()))
            {
                PlayerManager.GetInst().m_lCharacterList[i].m_iDesireId = 0;
                PlayerManager.GetInst().m_lCharacterList[i].m_iDesireCnt = 0;
            }
        }
    }

    public void ParseUpdateExp(JsonObjectCollection data, Dictionary<string, Object> request)
    {
        // Applies exp, hp, rp and the task start time from the reply, and drops pending exp.
        JsonObjectCollection character = (JsonObjectCollection)data["character"];
        for (int i = 0; i < PlayerManager.GetInst().m_lCharacterList.Count; ++i)
        {
            if (PlayerManager.GetInst().m_lCharacterList[i].m_iId == int.Parse(request["characterSrl"].ToString()))
            {
                PlayerManager.GetInst().m_lCharacterList[i].SetExp(int.Parse(character["exp"].GetValue().ToString()));
                PlayerManager.GetInst().m_lCharacterList[i].m_iHp = int.Parse(character["hp"].GetValue().ToString());
                PlayerManager.GetInst().m_lCharacterList[i].m_iRp = int.Parse(character["rp"].GetValue().ToString());
                PlayerManager.GetInst().m_lCharacterList[i].m_iPlusExp = 0;
                PlayerManager.GetInst().m_lCharacterList[i].m_iSlotStartTime = int.Parse(character["shelterRoomTaskStartTs"].GetValue().ToString());
            }
        }
        SocialManager.GetInst().ReportScore(PlayerManager.GetInst().GetTotalAp(), "Leaderboard_3");
        SocialManager.GetInst().ReportScore(PlayerManager.GetInst().GetTotalDp(), "Leaderboard_4");
    }


    /// <summary>
    /// 캐릭터의 ap값을 return
    /// </summary>
    /// <returns>The character ap.</returns>
    /// <param name="characterOwn">Character own.</param>
    public int GetCharacterAp(CharacterManager.CharacterOwn characterOwn)
    {
        // With a bot worn, its damage divided by attack delay is rounded and added: 30 at 1.5
        // gives 20.
        int iAp = 0;
        if (characterOwn.GetEquipItemData((int)ItemManager.ePartType.eBot) != null)
        {
            long iSrl = characterOwn.GetEquipItem((int)ItemManager.ePartType.eBot).m_iSrl;
            ItemManager.ItemBotData BotItemData = ItemManager.GetInst().GetBotItemDataByItemId(iSrl);
            iAp += Mathf.RoundToInt(ItemManager.GetInst().GetBotDamage(iSrl, null, BotItemData) / BotItemData.m_fAttackDelay);
        }

        // STR with equipment counts 8 each: 20 from a bot plus STR 10 gives 100.
        iAp += characterOwn.GetStr() * 8;

        return iAp;
    }

    /// <summary>
    /// 캐릭터의 현재 Dp값
    /// </summary>
    /// <returns>The character now dp.</returns>
    /// <param name="characterOwn">Character own.</param>
    public int GetCharacterNowDp(CharacterManager.CharacterOwn characterOwn)
    {
        int iDp = 0;

        // DP is ten times current HP plus RP: 80 HP and 40 RP give 1200.
        iDp = (GetNowHp(characterOwn) + GetNowRp(characterOwn)) * 10;

        return iDp;
    }

    public int GetCharacterMaxDp(CharacterManager.CharacterOwn characterOwn)
    {
        int iDp = 0;

        // Same formula with the max values, so the max DP follows level, CON and equipment.
        iDp = (GetMaxHp(characterOwn) + GetMaxRp(characterOwn)) * 10;

        return iDp;
    }

    /// <summary>
    /// GetGoldLevelUp 성공시 시민의 정보를 업데이트 해줌(JSON형식으로 exp/hp/rp를 받아올경우 모두 적용 해줌)
    /// </summary>
    public void ParseGoldLevelUpData(JsonObjectCollection data, Dictionary<string, Object> request)
    {
        // The reply exp is compared with the stored exp; a reply that matches means no change was
        // made.
        int iCitizenSrl = int.Parse(request["characterSrl"].ToString());
        int iCitizenExp = int.Parse(data["exp"].GetValue().ToString());

        // 클라이머스. 같은 레벨에 대해 계속 요청이와서 이미 레벨업 된 경우에만 처리해준다.
        for (int i = 0; i < PlayerManager.GetInst().m_lCharacterList.Count; ++i)
        {
            if (PlayerManager.GetInst().m_lCharacterList[i].m_iId == iCitizenSrl)
            {
                if (PlayerManager.GetInst().m_lCharacterList[i].GetExp() != iCitizenExp)
                {
                    //같지않으면 레벨업 시키기
                    PlayerManager.GetInst().m_lCharacterList[i].SetExp(iCitizenExp);
                    // Exp is set before HP and RP are filled, so the max values use the new level:
                    // going from level 3 to 4 fills to level 4's max.
                    PlayerManager.GetInst().m_lCharacterList[i].m_iHp = GetMaxHp(PlayerManager.GetInst().m_lCharacterList[i]);
                    PlayerManager.GetInst().m_lCharacterList[i].m_iRp = GetMaxRp(PlayerManager.GetInst().m_lCharacterList[i]);
                    PlayerManager.GetInst().m_iLevelUpFailCount = 0;
                }
                else
                {
                    // A reply with unchanged exp adds one to PlayerManager's fail count; a change
                    // resets it to 0.
                    PlayerManager.GetInst().m_iLevelUpFailCount++;
                }

                break;
            }
        }
        SocialManager.GetInst().ReportScore(PlayerManager.GetInst().GetTotalAp(), "Leaderboard_3");
        SocialManager.GetInst().ReportScore(PlayerManager.GetInst().GetTotalDp(), "Leaderboard_4");
    }

    /// <summary>
    /// 파라미터로 들어온 srl값에 해당 시민이 잠겨있는지 체크합니다.
    /// </summary>
    /// <param name="?"> srl </param>
    public bool isLockCitizen(int srl)
    {
        // Locked srls are kept in PlayerPrefs under LockCitizens as a JSON object whose citizens
        // array holds the numbers.
        bool isLock = false;

        // An empty string means nothing is locked.
        String serializedJson = PlayerPrefs.GetString("LockCitizens", string.Empty);

        if (!serializedJson.Equals(string.Empty))
        {
            JsonTextParser jsonTextParser = new JsonTextParser();
            JsonObjectCollection dataCollect = (JsonObjectCollection)jsonTextParser.Parse(serializedJson);

            JsonArrayCollection playCollection = (JsonArrayCollection)dataCollect["citizens"];

            for (int i = 0; i < playCollection.Count; ++i)
            {
                if (int.Parse(playCollection[i].GetValue().ToString()) == srl)
                {
                    isLock = true;
                    break;
                }
            }
        }
        return isLock;
    }

    /// <summary>
    /// 들어온 srl값의 시민을 잠급니다. PlayerPrefs에 저장됩니다.
    /// </summary>
    /// <param name="?"> srl </param>
    public void LockCitizen(int srl)
    {
        // Appends srl to the stored array without checking for repeats, so one srl can be stored
        // more than once.
        String serializedJson = PlayerPrefs.GetString("LockCitizens", string.Empty);

        JsonObjectCollection jsonData = new JsonObjectCollection();

        if (!serializedJson.Equals(string.Empty))
        {
            JsonTextParser jsonTextParser = new JsonTextParser();
            JsonObjectCollection dataCollect = (JsonObjectCollection)jsonTextParser.Parse(serializedJson);

            JsonArrayCollection playCollection = (JsonArrayCollection)dataCollect["citizens"];
            playCollection.Add(new JsonNumericValue(srl));

            // The array read back keeps its name, so it serializes under citizens again.
            jsonData.Add(playCollection);
        }
        else
        {
            JsonArrayCollection playCollection = new JsonArrayCollection();
            // The name makes the new array serialize under the citizens key that isLockCitizen and
            // UnLockCitizen read.
            playCollection.Name = "citizens";
            playCollection.Add(new JsonNumericValue(srl));

            jsonData.Add(playCollection);
        }
        PlayerPrefs.SetString("LockCitizens", jsonData.ToString());

    }

    /// <summary>
    /// 들어온 srl값의 lock되어 있는 시민을 해제합니다. PlayerPrefs에 저장됩니다.
    /// </summary>
    /// <param name="?"> srl </param>
    public void UnLockCitizen(int srl)
    {
        // Parses the stored JSON without checking for an empty string first.
        String serializedJson = PlayerPrefs.GetString("LockCitizens", string.Empty);

        JsonObjectCollection jsonData = new JsonObjectCollection();
        JsonTextParser jsonTextParser = new JsonTextParser();
        JsonObjectCollection dataCollect = (JsonObjectCollection)jsonTextParser.Parse(serializedJson);

        JsonArrayCollection playCollection = (JsonArrayCollection)dataCollect["citizens"];

        // Removes only the first matching srl, so a srl stored twice stays locked after one call.
        for (int i = 0; i < playCollection.Count; ++i)
        {
            if (int.Parse(playCollection[i].GetValue().ToString()) == srl)
            {
                playCollection.RemoveAt(i);
                break;
            }
        }
        jsonData.Add(playCollection);
        PlayerPrefs.SetString("LockCitizens", jsonData.ToString());
    }


    /// <summary>
    /// 캐릭터의 추방포인트를 가져옵니다.
    /// </summary>
    /// <returns> 추방 포인트값 </returns>
    public int GetCharacterBanishPoint(CharacterManager.CharacterOwn characterOwn)
    {
        // Banish points are summed from the rare type row and the base stat rows. Base values from
        // m_pData are used, not totals with equipment, and each row must exist.
        int iPoint = 0;

        iPoint += GetCitizenRareTypeData(characterOwn.m_pData.m_iRareType).m_iBanishPoint;
        iPoint += GetConData(characterOwn.m_pData.m_iCon).m_iBanishPoint;
        iPoint += GetDexData(characterOwn.m_pData.m_iDex).m_iBanishPoint;
        iPoint += GetStrData(characterOwn.m_pData.m_iStr).m_iBanishPoint;
        iPoint += GetLuckData(characterOwn.m_pData.m_iLuck).m_iBanishPoint;

        return iPoint;
    }

    public void ParseCustomizeCharacter(JsonObjectCollection data, Dictionary<string, Object> request)
    {
        // Applies any of hair, skin, sex and face present in the reply to every character with
        // this srl.
        JsonObjectCollection character = (JsonObjectCollection)data["character"];

        for (int i = 0; i < PlayerManager.GetInst().m_lCharacterList.Count; ++i)
        {
            if (PlayerManager.GetInst().m_lCharacterList[i].m_iId == int.Parse(request["characterSrl"].ToString()))
            {
                if (character["hairId"] != null)
                {
                    PlayerManager.GetInst().m_lCharacterList[i].m_pData.m_iHairId = int.Parse(character["hairId"].GetValue().ToString());
                }
                    
                if (character["skinColorId"] != null)
                {
                    PlayerManager.GetInst().m_lCharacterList[i].m_pData.m_iSkinColorId = int.Parse(character["skinColorId"].GetValue().ToString());
                }
                    
                if (character["sexType"] != null)
                {
                    PlayerManager.GetInst().m_lCharacterList[i].m_pData.m_iSexType = int.Parse(character["sexType"].GetValue().ToString());
                }
                    
                if (character["faceId"] != null)
                {
                    PlayerManager.GetInst().m_lCharacterList[i].m_pData.m_iFaceId = int.Parse(character["faceId"].GetValue().ToString());
                }
            }
        }
    }
}
