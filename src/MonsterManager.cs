/*
 * Holds monster table records in lists on a lazily created singleton and answers lookups by id.
 * The records cover stats, movement behaviour, drop rates and spawn sets. GetInst builds the
 * instance on its first call, with empty lists. Destroy only clears the static reference, so the
 * next GetInst starts over with empty lists, while a caller still holding the old instance keeps
 * using it. The class never adds records itself; both lookups scan their list in order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ChemiJson;

public class MonsterManager
{
    //몬스터 데이터
    [Serializable]
    public class MonsterData
    {
        public int m_iId;
        public string m_strResName;                                        
        public string m_strThumbnailName;
        public int m_iGrade;
        public int m_iHp;
        public int m_iSpeed;
        public int m_iCollisionDamage;
        public int m_iExp;
        public string m_strShowName;
        
        public int m_iLongAttackMissileId;
        public int m_iLongAttackDamage;
        public float m_fLongAttackDelay;

        public int m_iPollutionDamage;
        /// <summary>
        /// Login parsing sets this to true for every collection entry of type 2 whose refId matches
        /// this monster's id.
        /// </summary>
        public bool m_isKill;
        
        public int[] m_aDropId;
        public List<MonsterDropData> li_MonsterDrop;

        public int m_iMoveId;
        public int m_iPatternType;
        public int[] m_aPatternId;
    }

    //몬스터 움직임 데이터
    public class MonsterMoveData
    {
        public int id;
        public string name;

        public int standByMove;
        public int standByAction;

        public float detectionRange;
        public float detectionStopRange;
        public int detectionAfterMove;
        public int detectionAfterAction;

        public int collisionAction;
        public float splatterDistance;
        public string splatterData;
        public bool isDetection = false;                                //플레이어 발견 여부 (isDetection 활성화 시 다른 몬스터 탐지루틴에 진입).
        public bool isPollutionMove = false;                            //피폐화 몬스터가 움직이는지 여부.
    }

    //몬스터별 획득 아이템 리스트
    public class MonsterDropData
    {
        public int m_iId;
        public int[,] m_aMonsterItemCntRate;
        public int[,] m_aMonsterItemSetRate;
    }


    //몬스터 세트 테이블
    public class MonsterSetData
    {
        public int m_iId;
        public int[,] m_aSet;    //0:몬스터ID,1:확률
    }

    public List<MonsterData> m_lMonsterDataList;            //몬스터 데이터 리스트
    public List<MonsterDropData> m_lMonsterDropDataList = new List<MonsterDropData>();    //몬스터별 획득 아이템 리스트
    public List<MonsterMoveData> m_lMonsterMoveDataList = new List<MonsterMoveData>();    //몬스터 움직임 데이터 리스트
    /// <summary>
    /// Although the field starts as null, the constructor always replaces it with an empty list, so
    /// every constructed instance has a list here.
    /// </summary>
    public List<MonsterSetData> m_lMonsterSetDataList = null;                      //몬스터 세트 테이블 리스트

    static MonsterManager m_pInst = null;
    public MonsterManager()
    {
        m_lMonsterDataList = new List<MonsterData>();
        m_lMonsterSetDataList = new List<MonsterSetData>();
    }

    public static MonsterManager GetInst()
    {
        if (m_pInst == null)
        {
            m_pInst = new MonsterManager();
        }
        return m_pInst;
    }

    public void Destroy()
    {
        m_pInst = null;
    }

    /// <summary>
    /// Linear scan in list order. With duplicate ids the first record wins, and an id that is not
    /// in the list returns null.
    /// </summary>
    public MonsterData GetMonsterData(int id)
    {
        for (int i = 0; i < m_lMonsterDataList.Count; i++)
        {
            if (m_lMonsterDataList[i].m_iId == id)
            {
                return m_lMonsterDataList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Same first-match scan as GetMonsterData, over the set table. It returns null when no set has
    /// the id.
    /// </summary>
    public MonsterSetData GetMonsterSetData(int id)
    {
        for (int i = 0; i < m_lMonsterSetDataList.Count; i++)
        {
            if (m_lMonsterSetDataList[i].m_iId == id)
            {
                return m_lMonsterSetDataList[i];
            }
        }
        return null;
    }
}
