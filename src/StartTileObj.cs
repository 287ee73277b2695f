/*
 * Makes the start tile both the stage exit and the entry gate. Entering while the stage is started
 * ends it: navigation is hidden, monsters stand by, and an open box and a carried rescue character
 * are released. Then stage number 1 auto-walks the character out, and any other stage loads the
 * previous map. Leaving the tile starts the stage with 2 seconds of invincibility. In play type 3,
 * leaving before clear starts the stage but makes the tile solid and locked.
 */
using UnityEngine;
using Spine.Unity;

public class StartTileObj : MonoBehaviour 
{
    // 스파인 추가
    public SkeletonAnimation m_pSkeletonAnim;

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Monster"))
        {
            // Monsters touching the tile are reflected along their current direction.
            col.GetComponent<Monster>().ReflectionMove(col.GetComponent<Monster>().GetMoveDir(), 1);
        }

        if (col.CompareTag("Character"))
        {
            Character target = col.GetComponent<Character>();

            //3인 겨루기 모드는 메인 캐릭터가 청록색 존을 벗어나기전까지 락
            if(MapManager.GetInst().selectPlayType == 3)
            {
                if (!target.m_pPlayScene.GetClear())
                {
                    return;
                }
            }

            // SetStart(false) follows at once, so this block runs only once per arrival.
            if (target.m_pPlayScene.IsStart())
            {
                target.m_pPlayScene.SetStart(false);
                target.m_pPlayScene.m_pNavigatorDistance.gameObject.SetActive(false);
                target.m_pPlayScene.m_pNavigatorStick.gameObject.SetActive(false);

                //종료시 모든 몬스터 정지
                for (int i = 0; i < target.m_pPlayScene.GetNowStage().m_pMonsters.Count; i++)
                {
                    target.m_pPlayScene.GetNowStage().m_pMonsters[i].SetMonsterState(Monster.MonsterState.StandBy);
                }

                //박스 오픈중 맵이 완료되면 보상 제공
                if (target.GetNowBox() != null)
                {
                    target.GetNowBox().CloseBox();
                    target.SetNowBox(null);
                }

                //구조 캐릭터 탑승중 맵 클리어시 구조 캐릭터 함께 이동
                if (target.GetNowRescueCharacter() != null)
                {
                    target.GetNowRescueCharacter().RescueOut();
                    target.SetNowRescueChracter(null);
                }

                //1+1 모드면 두번째 맵의 시작타일에 닿으면 자동
                if(target.m_pPlayScene.GetNowStageNum() == 1)
                {
                    target.m_pPlayScene.SetStart(false);

                    //컨트롤 조작을 막습니다
                    target.SetMoveLock(true);
                    target.SetNowSpeed(0);
                    target.Move(target.GetMoveDir());
                    target.SetNowSpeed(target.GetMoveSpeed());

                    target.MoveEnd(false);
                }
                else
                {
                    target.m_pPlayScene.PrevMap();
                }
            }
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("Character"))
        {
            Character target = col.GetComponent<Character>();

            if (MapManager.GetInst().selectPlayType == 3)
            {               
                if (!target.m_pPlayScene.GetClear())
                {
                    target.m_pPlayScene.SetStart(true);

                    GetComponent<BoxCollider2D>().isTrigger = false;

                    m_pSkeletonAnim.AnimationState.SetAnimation(0, "idel_lock", false);
                    return;
                }                
            }

            // The start flag limits the invincibility to the moment of going from stopped to
            // started.
            if (!target.m_pPlayScene.IsStart())
            {
                target.StartInvincible(2f);
                target.m_pPlayScene.SetStart(true);
            }

            target.m_pPlayScene.m_pNavigatorDistance.gameObject.SetActive(true);
            target.m_pPlayScene.m_pNavigatorStick.gameObject.SetActive(true);
        }
    }
}
