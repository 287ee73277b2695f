/*
 * Sets up one stage icon on the map screen: the sprite follows lock, boss and clear state, and a
 * locked stage that can be unlocked right now pulses without end. It also rebuilds the challenge
 * star row from the map's record count and earned stars.
 */
using UnityEngine;
using DG.Tweening;

public class LobbyScene_MapSelectContent : MonoBehaviour {

    public int m_iMapId;
    public UIGrid m_pChallengeStarGrid;
    MapManager.MapData m_pMapData;

    private Sequence m_pSeq;

    public void InitContent(MapManager.MapData data)
    {
        m_pMapData = data;
        // A reused icon may still be pulsing, so its tween is killed and the scale reset before it
        // is reassigned.
        if (m_pSeq != null && m_pSeq.IsPlaying())
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            m_pSeq.Kill();
        }
        if (data.m_isLock == true)
        {
            if(data.m_iBossRate != 0)
            {
                GetComponent<UISprite>().spriteName = "lobby_map_boss_lockstage_icon";
            }
            else
            {
                GetComponent<UISprite>().spriteName = "lobby_map_lockstage_icon";
            }
            //해금하기에 잠시 애니메이션
            if(MapManager.GetInst().GetLastOpenMapData().m_iNextId == m_pMapData.m_iId && PlayerManager.GetInst().GetGold() >= m_pMapData.m_iUnlockGold && MapManager.GetInst().IsUnlockConditionCheck(m_pMapData))
            {
                m_pSeq = DOTween.Sequence();
                // Scales to 1.15 over 0.5 seconds and back, with -1 making it loop until killed.
                m_pSeq.Append(transform.DOScale(1.15f, 0.5f)).SetLoops(-1, LoopType.Yoyo);
            }
        }
        else
        {
            if(data.m_iBossRate != 0)
            {
                if(data.m_isClear == true)
                {
                    GetComponent<UISprite>().spriteName = "lobby_map_boss_clearstage_icon";
                }
                else
                {
                    GetComponent<UISprite>().spriteName = "lobby_map_boss_stage_icon";
                }
            }
            else
            {
                GetComponent<UISprite>().spriteName = "lobby_map_stage_icon";
            }
        }

        int gridChildCount = m_pChallengeStarGrid.transform.childCount;
        for(int i = 0; i < gridChildCount; i++)
        {
            // Index 0 is taken each time because DestroyImmediate removes the child at once,
            // shifting the rest down.
            Transform child = m_pChallengeStarGrid.transform.GetChild(0);
            DestroyImmediate(child.gameObject);
        }
        //챌린지 별 갯수 쪼개기
        float tCalValue = Mathf.CeilToInt((m_pMapData.m_aChallengeRecordData.Length + 1) / 2f);
        float tNowClearCount = m_pMapData.m_iNowStar / 2f;
        GameObject tChallengerStarContent = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>().m_pMapSelectPanel.GetComponent<LobbyScene_MapSelectPanel>().m_pChallengeStarContent;
        for (int i = 0; i < tCalValue; i++)
        {
            GameObject challengerStar = NGUITools.AddChild(m_pChallengeStarGrid.gameObject, tChallengerStarContent);
            challengerStar.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
            challengerStar.transform.Find("Sprite").gameObject.SetActive(true);
            if (tNowClearCount >= 1)
            {
                challengerStar.transform.Find("Sprite").GetComponent<UISprite>().spriteName = "challenge_star_full";
            }
            else if (tNowClearCount > 0 && tNowClearCount < 1)
            {
                challengerStar.transform.Find("Sprite").GetComponent<UISprite>().spriteName = "challenge_star_half";
            }
            else
            {
                challengerStar.transform.Find("Sprite").gameObject.SetActive(false);
            }
            tNowClearCount -= 1f;
        }
        // Positions the newly added stars in the grid.
        m_pChallengeStarGrid.Reposition();
    }
}
