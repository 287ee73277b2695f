/*
 * A popup for changing the selected character's hair, skin or gender, or taking a random style. On
 * first Show it builds a pool of option rows. Each tab switch hides every row and re-initialises
 * only as many as the type needs. Opening it closes the citizen info panel, and Hide reopens that
 * panel in the state saved at Show.
 */
using System.Collections.Generic;
using UnityEngine;

public class CustomizeCharacterPanel : MonoBehaviour
{
    private LobbyScene_Controller lobbyScene;

    private UIScrollView scView;
    private UITable table;
    private LobbyScene_CitizenInfoPanel.PanelState lastCitizenPanelState;

    private List<CustomizeCharacterContent> list_Content = new List<CustomizeCharacterContent>();
    public List<GameObject> list_Tap = new List<GameObject>();

    /// <summary>
    /// The numeric values double as tab indices in list_Tap and as the "type" sent in the purchase
    /// request, so the order matters.
    /// </summary>
    public enum Type { Hair, Skin, Gender, Random}

    public void Show(LobbyScene_CitizenInfoPanel.PanelState _state, Type _type)
    {
        // Runs only on the first Show. The pool size equals the hair count, and Skin (4 rows),
        // Gender (2) and Random (1) reuse the same pool, so at least four hair entries are needed.
        if (lobbyScene == null)
        {
            lobbyScene = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
            scView = transform.Find("Scroll View").GetComponent<UIScrollView>();
            table = transform.Find("Scroll View/Table").GetComponent<UITable>();
            GameObject objContent = Resources.Load<GameObject>("Obj/CustomizeCharacter/CustomizeCharacterContent");
            // 여기에 초기화 들어감
            for (int i = 0; i < CharacterManager.GetInst().m_lHairDataList.Count; i++)
            {
                CustomizeCharacterContent content = Instantiate(objContent, table.transform).GetComponent<CustomizeCharacterContent>();
                list_Content.Add(content);
            }
        }

        lastCitizenPanelState = _state;
        lobbyScene.m_pCitizenInfoPanel.GetComponent<LobbyScene_CitizenInfoPanel>().OnlyClosePanel();
        lobbyScene.m_pBlackBG.SetActive(true);
        gameObject.SetActive(true);

        UpdateType(_type);
    }

    private void UpdateType(Type _type)
    {
        for (int i = 0; i < list_Tap.Count; i++)
        {
            // Only the tab whose index equals the type stays active.
            list_Tap[i].SetActive(i == (int)_type);
        }

        // All rows are hidden first, and the Init calls below re-activate only the rows used by
        // this type.
        for (int i = 0; i < list_Content.Count; i++)
        {
            list_Content[i].gameObject.SetActive(false);
        }

        switch (_type)
        {
            case Type.Hair:
                {
                    for (int i = 0; i < list_Content.Count; i++)
                    {
                        list_Content[i].Init(_type, CharacterManager.GetInst().m_lHairDataList[i].m_iId, lobbyScene.m_pSelectCharacter);
                    }
                }
                break;
            case Type.Skin:
                {
                    for (int i = 0; i < 4; i++)
                    {
                        // Skin and gender ids start at 1, so row i gets id i + 1.
                        list_Content[i].Init(_type, (i + 1), lobbyScene.m_pSelectCharacter);
                    }
                }
                break;
            case Type.Gender:
                {
                    for (int i = 0; i < 2; i++)
                    {
                        list_Content[i].Init(_type, (i + 1), lobbyScene.m_pSelectCharacter);
                    }
                }
                break;
            case Type.Random:
                {
                    list_Content[0].Init(_type, 0, lobbyScene.m_pSelectCharacter);
                }
                break;
        }


        scView.ResetPosition();
        table.Reposition();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        // The black background stays on because the citizen info panel opens again over it.
        lobbyScene.m_pBlackBG.SetActive(true);
        lobbyScene.OpenCitizenInfoPanel(lastCitizenPanelState);
    }

    public void OnClick_Hair()
    {
        UpdateType(Type.Hair);
    }

    public void OnClick_Skin()
    {
        UpdateType(Type.Skin);
    }

    public void OnClick_Gender()
    {
        UpdateType(Type.Gender);
    }

    public void OnClick_Random()
    {
        UpdateType(Type.Random);
    }
}
