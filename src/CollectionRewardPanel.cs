/*
 * Lists one reward row per collection theme in a scrolling table, refreshing the rows from the
 * manager's theme data each time the panel is shown. Rows are created once in Awake and reused
 * afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectionRewardPanel : MonoBehaviour
{
    private LobbyScene_Controller lobbyScene;
    private UITable tb_Content;
    private GameObject go_Content;
    private List<CollectionRewardContent> li_Content = new List<CollectionRewardContent>();
    /// <summary>
    /// The row count is fixed from the theme count at Awake. Refersh indexes li_Content by the
    /// current count, so themes must be loaded before this runs and must not grow later, or
    /// li_Content[i] goes out of range.
    /// </summary>
    private void Awake()
    {
        lobbyScene = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
        tb_Content = transform.Find("Scroll View/Table").GetComponent<UITable>();
        go_Content = Resources.Load<GameObject>("Obj/CollectionReward/CollectionRewardContent");
        CollectionRewardContent tempContent;
        for (int i = 0; i < CollectionRewardManager.Instance.list_ThemaData.Count; i++)
        {
            tempContent = Instantiate(go_Content, tb_Content.transform).GetComponent<CollectionRewardContent>();
            li_Content.Add(tempContent);
        }
    }

    public void Refersh()
    {
        for (int i = 0; i < CollectionRewardManager.Instance.list_ThemaData.Count; i++)
        {
            li_Content[i].Refresh(CollectionRewardManager.Instance.list_ThemaData[i]);
        }
        // 한 프레임 뒤에 정렬하는 코드 실행
        StartCoroutine(RefreshNextFrame());
    }

    IEnumerator RefreshNextFrame()
    {
        // Waits one frame so the refreshed rows have their final sizes before UITable lays them
        // out.
        yield return null;
        tb_Content.Reposition();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        lobbyScene.m_pBlackBG.SetActive(true);
        Refersh();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        lobbyScene.m_pBlackBG.SetActive(false);
    }

    public void OnClick_Close()
    {
        Hide();
    }
}
