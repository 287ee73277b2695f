/*
 * Deals m_iAttackPower to a character entering the trigger, if it is Normal or Dig, not
 * invincible, the stage has started and this sprite's alpha is at least 0.5.
 */
using UnityEngine;

public class PollutionObj : MonoBehaviour
{
    [HideInInspector] public int m_iAttackPower;

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Character"))
        {
            Character target = col.GetComponent<Character>();

            //캐릭터가 돌진이면 무시
            if (target.GetUnitState() == UnitBase.UnitState.Normal || target.GetUnitState() == UnitBase.UnitState.Dig)
            {
                if(target.m_isInvincible == false && target.m_pPlayScene.IsStart() == true)
                {
                    //색상 로직이 가능한지 alpha 값으로 확인
                    if (GetComponent<SpriteRenderer>().color.a >= 0.5f) target.SufferHp(m_iAttackPower,true,true);
                }
            }
        }
    }
    
}
