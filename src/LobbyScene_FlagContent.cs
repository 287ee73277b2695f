/*
 * A flag button: Init shows the sprite named by the id, e.g. id 5 uses sprite "5", and a click
 * sends that id to the lobby web request as the nation code.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LobbyScene_FlagContent : MonoBehaviour
{
    [HideInInspector]
    public int m_iId;

    public void Init(int id)
    {
        m_iId = id;
        this.gameObject.GetComponent<UISprite>().spriteName = m_iId.ToString();
    }

    public void OnClick()
    {
        LobbyScene_Controller _pSceneControl = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();

        _pSceneControl.m_pLobbyWebRequest.SetNationCode(m_iId);
    }
}
