/*
 * Fills a grid with flag entries for ids 0 through 242 and marks the one that matches the player's
 * current nation code. Closing the panel returns to the settings panel.
 */
using UnityEngine;

public class LobbyScene_FlagSelectPanel : MonoBehaviour
{
    //-------------------------------------------------------------------------------------------------------------------
    // Module Variabl
    //-------------------------------------------------------------------------------------------------------------------
    public UIGrid m_pFlagGrid;
    public GameObject m_pFlagContent;

    public void OpenPanel()
    {
        gameObject.SetActive(true);

        for (int i = 0, max = m_pFlagGrid.transform.childCount; i < max; i++)
        {
            Transform temp = m_pFlagGrid.transform.GetChild(0);
            DestroyImmediate(temp.gameObject);
        }

        // The loop bound is inclusive, so this creates 243 entries, one for each id from 0 to 242.
        for (int i = 0; i <= 242; i++)
        {
            GameObject temp = NGUITools.AddChild(m_pFlagGrid.gameObject, m_pFlagContent);
            temp.GetComponent<LobbyScene_FlagContent>().Init(i);
        }

        m_pFlagGrid.Reposition();
        m_pFlagGrid.transform.parent.GetComponent<UIScrollView>().SetDragAmount(0.0f, 0.0f, false);

        // Marking runs after the grid is built, because it matches rows by their m_iId.
        NowFlagSet();
    }



    /// <summary>
    /// Shows the current flag sprite, named by the nation code, and turns on the "Sprite" marker
    /// only on rows whose id equals that code. Calling it again after a change clears the old
    /// marker.
    /// </summary>
    public void NowFlagSet()
    {
        transform.Find("NowNation").GetComponent<UISprite>().spriteName = PlayerManager.GetInst().m_iNationCode.ToString();
        for (int i = 0; i < m_pFlagGrid.transform.childCount; i++)
        {
            m_pFlagGrid.transform.GetChild(i).Find("Sprite").gameObject.SetActive(false);
            if (m_pFlagGrid.transform.GetChild(i).GetComponent<LobbyScene_FlagContent>().m_iId == PlayerManager.GetInst().m_iNationCode)
            {
                m_pFlagGrid.transform.GetChild(i).Find("Sprite").gameObject.SetActive(true);
            }
        }
    }

    public void ClosePanel()
    {
        LobbyScene_Controller pSceneController = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
        pSceneController.m_pBlackBG.SetActive(false);
        gameObject.SetActive(false);

        pSceneController.OpenSettingPanel();
    }
}
