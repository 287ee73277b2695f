/*
 * Keeps missile definitions in a singleton that is created on first access. It looks them up by
 * id, builds a localized summary from each definition's attack types and move type, and fires
 * missiles from a coroutine. MissileFire takes pooled MissileObj instances, places them at the
 * source and either spaces them side by side or turns their directions across a fan, then calls
 * Init on each. A player's MissilePlusCnt buff replaces the count and the spread. Callers fill
 * m_lMissileDataList; Destroy drops the singleton, so the next Instance read builds a new one with
 * an empty list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class MissileManager
{
	private static MissileManager m_Instance = null;
	public static MissileManager Instance {
		get {
			if (m_Instance == null) 
			{
				m_Instance = new MissileManager();
			}
			return m_Instance;
		}
	}
    /// <summary>
    /// Definitions store attack types as plain ints and compare them with these values, so the
    /// order of the members fixes their meaning.
    /// </summary>
    public enum AttackType
    {
        Normal,
        KnockBack,
        Pass,
        Explore,
        Poison,
        Slow,
    }
    /// <summary>
    /// MAX is the upper bound of the move-type loop in GetMissileEffectDesc, so any new move type
    /// must be declared before it.
    /// </summary>
    public enum MoveType
    {
        Normal,
        Boomerang,
        Reflection,
        Guide,
        SizeUp,
        Falling,
        MAX,
    }
    public class MissileData
    {
        public int id;
        public int damage;
        public float speed;
        public float distance;
        public bool isRadial;
        public int count;
        public int angle;
        public float size;
        public List<int> attackType;
        public List<List<int>> attackValue;
        public int moveType;
        public float moveValue;
        public float minTime;
        public float maxTime;
        public int repeatCount;
        public float repeatTime;
        public string resourceName;

    }
    public List<MissileData> m_lMissileDataList = new List<MissileData>();

    public void Destroy()
    {
        m_Instance = null;
    }

    /// <summary>
    /// Linear search; with duplicate ids the earliest entry wins, and an unknown id gives null.
    /// </summary>
    public MissileData GetMissileData(int id)
    {
        for (int i = 0; i < m_lMissileDataList.Count; i++)
        {
            if (m_lMissileDataList[i].id == id)
            {
                return m_lMissileDataList[i];
            }
        }
        return null;
    }

    public string GetMissileEffectDesc(int id)
    {
        MissileData data = GetMissileData(id);
        StringBuilder stringBuilder = new StringBuilder();
        // Example: attackType [KnockBack, Poison] with moveType Guide yields knockback text, "/",
        // poison text, "/", guided text.
        for (int i = 0; i < data.attackType.Count; i++)
        {
            // A "/" goes between entries only once text exists. Normal attack types add nothing,
            // and no separator.
            if (stringBuilder.ToString() != string.Empty && (int)AttackType.Normal != data.attackType[i])
            {
                stringBuilder.Append("/");
            }

            if ((int)AttackType.KnockBack == data.attackType[i])
            {
                stringBuilder.Append(LanguageManager.GetInst().GetText("MISSILE_KNOCKBACK"));
            }
            else if ((int)AttackType.Pass == data.attackType[i])
            {
                stringBuilder.Append(LanguageManager.GetInst().GetText("MISSILE_PASS"));
            }
            else if ((int)AttackType.Explore == data.attackType[i])
            {
                stringBuilder.Append(LanguageManager.GetInst().GetText("MISSILE_EXPLOSION"));
            }
            else if ((int)AttackType.Poison == data.attackType[i])
            {
                stringBuilder.Append(LanguageManager.GetInst().GetText("MISSILE_POISON"));
            }
            else if ((int)AttackType.Slow == data.attackType[i])
            {
                stringBuilder.Append(LanguageManager.GetInst().GetText("MISSILE_SLOW"));
            }
        }
        // Only one move type can apply, and Normal adds no text. Falling has no text key, so it
        // adds no separator either.
        for (int i = 0; i < (int)MoveType.MAX; i++)
        {
            if (i == (int)MoveType.Normal)
            {
                continue;
            }
            if (i == data.moveType)
            {
                if (stringBuilder.ToString() != string.Empty && (int)MoveType.Falling != data.moveType)
                {
                    stringBuilder.Append("/");
                }

                if ((int)MoveType.Boomerang == data.moveType)
                {
                    stringBuilder.Append(LanguageManager.GetInst().GetText("MISSILE_BOOMERANG"));
                }
                else if ((int)MoveType.Guide == data.moveType)
                {
                    stringBuilder.Append(LanguageManager.GetInst().GetText("MISSILE_GUIDED"));
                }
                else if ((int)MoveType.Reflection == data.moveType)
                {
                    stringBuilder.Append(LanguageManager.GetInst().GetText("MISSILE_REFLECTION"));
                }
                else if ((int)MoveType.SizeUp == data.moveType)
                {
                    stringBuilder.Append(LanguageManager.GetInst().GetText("MISSILE_SIZEUP"));
                }
            }
        }
        return stringBuilder.ToString();
    }
    /// <summary>
    /// Runs as a coroutine and does nothing until it is started. The damage argument goes to Init
    /// as given, and missileData.damage is not read here.
    /// </summary>
    public IEnumerator MissileFire(bool isPlayer, MissileData missileData, GameObject source, GameObject destination, Vector2 shootDir, int damage)
    {
        List<MissileObj> lMissileList = new List<MissileObj>();

        int missileCnt = missileData.count;
        float angleOrDistance = missileData.angle;
        bool isRadial = missileData.isRadial;
        // The buff value becomes the missile count. A count of 2 switches to side-by-side spacing
        // 2.5 wide; any other count makes a fan of (count - 1) * 10 degrees, so 3 missiles fire at
        // -10, 0 and 10.
        if (isPlayer && PlayScene_Controller.Instance.m_pChar.GetBuff(BuffManager.Type.MissilePlusCnt) != null)
        {
            missileCnt = (int)PlayScene_Controller.Instance.m_pChar.GetBuff(BuffManager.Type.MissilePlusCnt).m_fValue;
            if (missileCnt == 2)
            {
                isRadial = false;
                angleOrDistance = 2.5f;
            }
            else
            {
                isRadial = true;
                angleOrDistance = (missileCnt - 1) * 10;
            }
        }
        // Each repeat pops a new set of missiles, so the list is cleared to index only the current
        // burst.
        for(int j=0; j<missileData.repeatCount; j++)
        {
            lMissileList.Clear();
            for (int i = 0; i < missileCnt; i++)
            {
                MissileObj missileObj = ObjPoolManager.GetInst().PopMissile(missileData.resourceName);
                missileObj.transform.parent = PlayScene_Controller.Instance.GetNowStage().m_pMap.transform;
                // When the source has a TargetCollider child, its capsule offset moves the spawn
                // point off the source's pivot.
                Transform target = source.transform.Find("TargetCollider");
                if (target == null)
                {
                    missileObj.transform.position = source.transform.position;
                }
                else
                {
                    missileObj.transform.position = source.transform.position + (Vector3)target.GetComponent<CapsuleCollider2D>().offset;
                }
                // Missiles take the source's layer, so their collisions follow whoever fired them.
                missileObj.gameObject.layer = source.transform.gameObject.layer;
                lMissileList.Add(missileObj);
            }

            if (!isRadial)
            {
                // In this branch the spread is a sideways width, one tenth of the value, in world
                // units. Missiles are offset along shootDir turned -90 degrees, from -width/2 up
                // to +width/2, and all fly along shootDir. Example: 2.5 gives 0.25, so the offsets
                // are -0.125 and +0.125.
                float tmpAngle = angleOrDistance / 10.0f;
                float minusTmpAngle = -(tmpAngle / 2.0f);
                float addTmpAngle = ((tmpAngle) / (missileCnt - 1));
                Vector3 shootDir3 = Quaternion.Euler(0.0f, 0.0f, -90.0f) * (Vector3)shootDir;
                for (int i = 0; i < missileCnt; i++)
                {
                    lMissileList[i].transform.position = lMissileList[i].transform.position + shootDir3 * minusTmpAngle;
                    lMissileList[i].Init(isPlayer, missileData, source, destination, shootDir, damage);
                    minusTmpAngle += addTmpAngle;
                }
            }
            else
            {
                // Directions start at minus half the spread and step evenly, so a 90-degree fan of
                // 3 missiles points at -45, 0 and 45.
                float tmpAngle = -(angleOrDistance / 2.0f);
                float addTmpAngle;
                // A full circle divides by the count rather than count - 1, so the last missile
                // does not land on the first. For example, 360 with 4 missiles steps 90 degrees
                // and fires at -180, -90, 0 and 90. The check reads the bonus-adjusted value, so
                // a bonus fan is spread from edge to edge.
                if (angleOrDistance != 360)
                {
                    addTmpAngle = angleOrDistance / (missileCnt - 1);
                }
                else
                {
                    addTmpAngle = angleOrDistance / missileCnt;
                }
                for (int i = 0; i < missileCnt; i++)
                {
                    lMissileList[i].Init(isPlayer, missileData, source, destination, Quaternion.Euler(0.0f, 0.0f, tmpAngle) * (Vector3)shootDir, damage);
                    tmpAngle += addTmpAngle;
                }
            }
            // The wait follows every burst, including the last, whenever more than one burst is
            // set.
            if (missileData.repeatCount > 1)
            {
                yield return new WaitForSeconds(missileData.repeatTime);
            }
        }

        yield return null;
    }
}
