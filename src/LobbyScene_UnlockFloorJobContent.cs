/*
 * Shows one job-count requirement for unlocking a floor. It counts matching characters, then
 * writes the count, job icons and job name, coloured green when the requirement is met and red
 * otherwise.
 */
using UnityEngine;

public class LobbyScene_UnlockFloorJobContent : MonoBehaviour {

    /// <summary>
    /// The job id doubles as the suffix for the icon sprite and the JOB_ text key. For example, id
    /// 5 gives lobby_icon_facilities_5 and JOB_5. This requires children named Count, JobIcon1,
    /// JobIcon2 and JobName.
    /// </summary>
    public void Init(RoomManager.FloorUnlockCondition unlockCondition)
    {
        int myJobCount = 0;

        // Only grade 2 characters (citizens) with the required job id are counted. Example: two
        // matching citizens with 3 needed shows "(2/3)" in red.
        for (int i = 0; i < PlayerManager.GetInst().m_lCharacterList.Count; i++)
        {
            if (PlayerManager.GetInst().m_lCharacterList[i].m_pData.m_iGrade == 2)
            {
                if (unlockCondition.m_iRefId == PlayerManager.GetInst().m_lCharacterList[i].m_pData.m_iJobId)
                {
                    myJobCount++;
                }
            }
        }
        
        string countText = myJobCount + "/" + unlockCondition.m_iRef;

        transform.Find("Count").GetComponent<UILabel>().text = "(" + countText + ")";

        transform.Find("JobIcon1").GetComponent<UISprite>().spriteName = "lobby_icon_facilities_" + unlockCondition.m_iRefId;
        transform.Find("JobIcon2").GetComponent<UISprite>().spriteName = "lobby_icon_facilities_" + unlockCondition.m_iRefId;

        transform.Find("JobName").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("JOB_" + unlockCondition.m_iRefId);

        // The count and both icons share one colour. Equality meets the requirement, so 3 of 3
        // shows green.
        if (myJobCount >= unlockCondition.m_iRef)
        {
            transform.Find("Count").GetComponent<UILabel>().color = new Color(0, 1, 0);
            transform.Find("JobIcon1").GetComponent<UISprite>().color = new Color(0, 1, 0);
            transform.Find("JobIcon2").GetComponent<UISprite>().color = new Color(0, 1, 0);
        }else
        {
            transform.Find("Count").GetComponent<UILabel>().color = new Color(1, 0, 0);
            transform.Find("JobIcon1").GetComponent<UISprite>().color = new Color(1, 0, 0);
            transform.Find("JobIcon2").GetComponent<UISprite>().color = new Color(1, 0, 0);
        }
    }
}
