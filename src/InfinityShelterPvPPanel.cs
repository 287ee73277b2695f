/*
 * Shows the top ranking list from InfinityShelterManager plus the local user's own row. Row
 * objects are pooled in topRank and only ever grow in number. Show hides them all, then fills one
 * row per ranking entry, leaving any extra rows hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InfinityShelterPvPPanel : MonoBehaviour
{
    private UIScrollView sc_View;
    private UIGrid gr_Grid;
    private RankInfoContent myRank;
    
	private List<RankInfoContent> topRank = new List<RankInfoContent>();

    private void Awake()
    {
        sc_View = transform.Find("BackGround/Scroll View").GetComponent<UIScrollView>();
        gr_Grid = transform.Find("BackGround/Scroll View/Grid").GetComponent<UIGrid>();

        myRank = transform.Find("BackGround/MyRank").GetComponent<RankInfoContent>();
    }

    private void MakeContent(int count)
    {
        GameObject rankInfoContent = Resources.Load<GameObject>("Obj/InfinityShelter/RankInfoContent");

        for (int i = 0; i < count; i++)
        {
            RankInfoContent content = Instantiate(rankInfoContent, gr_Grid.transform).GetComponent<RankInfoContent>();
            topRank.Add(content);
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);

        // Creates only the missing rows; the pool never shrinks.
        if (topRank.Count < InfinityShelterManager.Instance.topRankInfo.Count)
            MakeContent(InfinityShelterManager.Instance.topRankInfo.Count - topRank.Count);

        for (int i = 0; i < topRank.Count; i++)
		{
            topRank[i].gameObject.SetActive(false);
		}

        // Starts at true for the first row and flips on every row, so the striping follows row
        // position, top three included.
        bool toggleBG = true;
        for (int i = 0; i < InfinityShelterManager.Instance.topRankInfo.Count; i++)
        {
            topRank[i].SetUI(toggleBG, InfinityShelterManager.Instance.topRankInfo[i]);
            toggleBG = !toggleBG;
		}

        myRank.SetMyUI(InfinityShelterManager.Instance.myInfinityRank);

        StartCoroutine(RefreshNextFrame());
    }

    /// <summary>
    /// 테이블이 refresshnow가 되려면 한프레임 쉬어야 한다.
    /// </summary>
    /// <returns></returns>
    private IEnumerator RefreshNextFrame()
    {
        yield return null;

        // Runs a frame after the rows were activated, once the grid can lay them out.
        sc_View.ResetPosition();
        gr_Grid.Reposition();
    }
    

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
