/*
 * Sets the first child's animation to on and deals m_iDamage to a character entering in the Normal
 * state.
 */
using UnityEngine;

public class TrapObj : MonoBehaviour 
{
	public int m_iDamage;	// 데미지

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Character"))
        {
            Character target = col.GetComponent<Character>();

            //캐릭터가 돌진이면 무시
            if (target.GetUnitState() == UnitBase.UnitState.Normal)
            {
                transform.GetChild(0).GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName = "on";
                target.SufferHp(m_iDamage, true, true);
            }
        }
    }
}
