/*
 * Shows one material slot of a grade-up condition as have / need, green when there is enough and
 * red when short. A short slot for id 192 or 193 stores a kit state. Clicking such a slot opens an
 * ok/cancel prompt that leads to the workshop's armor or robot kit tab; other slots ignore clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ChemiJson;

public class LobbyScene_GradeUpCondiSlotContent : MonoBehaviour
{
    LobbyScene_Controller lobbyScene = null;

    UILabel lb_Count = null;
    UISprite sp_Icon = null;
    GameObject go_Lock = null;

    int id;
    int haveCount;
    int needCount;
    State state = State.None;

    public void Init(int _id, int _have, int _needCount, bool isMax = false)
    {
        lobbyScene = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();

        lb_Count = this.transform.Find("Count").GetComponent<UILabel>();
        sp_Icon = this.transform.Find("Count").GetComponent<UISprite>();
        go_Lock = this.transform.Find("Lock").gameObject;

        state = State.None;

        id = _id;
        haveCount = _have;
        needCount = _needCount;

        lb_Count.text = haveCount + " / " + needCount;

        // For example, have 3 and need 5 shows "3 / 5" in red; ids other than 192 and 193 stay in
        // State.None even when short.
        if (haveCount >= needCount)
        {
            lb_Count.color = Color.green;
        }
        else
        {
            lb_Count.color = Color.red;
            if (id == 192)
            {
                state = State.Armor;
            }
            else if (id == 193)
            {
                state = State.Robot;
            }
        }

        // At max the slot never reacts to clicks and the Lock object is shown.
        if (isMax)
        {
            state = State.None;
        }

        go_Lock.SetActive(isMax);

        PublicFunction.IconLockSetting(id, gameObject);
    }

    public void OnClick_Content()
    {
        if (state == State.None)
        {
            return;
        }

        // The JSON carries the target screen and tab for the GoMarket prompt; every state other
        // than Armor reaches the else branch, which covers Robot.
        JsonObjectCollection collection = new JsonObjectCollection();
        collection.Add(new JsonStringValue("State", "WorkShop"));

        if (state == State.Armor)
        {
            collection.Add(new JsonStringValue("TapType", "ArmorKit"));
            lobbyScene.OpenOkCancelPanel(LanguageManager.GetInst().GetText("LACK_SUITKIT_GO_MARKET"), UI_OkCancel.State.GoMarket, true, collection);
        }
        else
        {
            collection.Add(new JsonStringValue("TapType", "RobotKit"));
            lobbyScene.OpenOkCancelPanel(LanguageManager.GetInst().GetText("LACK_ROBOTKIT_GO_MARKET"), UI_OkCancel.State.GoMarket, true, collection);
        }
    }

    public enum State
    {
        None = 0,
        Armor = 1,
        Robot = 2
    }
}
