/*
 * Fills one room-info row with a localized label and a number. Every Type value uses the same
 * checkbox sprite and differs only in which text key comes before the value.
 */
using UnityEngine;

public class LobbyScene_RoomInfoContent : MonoBehaviour {
    public enum Type
    {
        Population = 0,
        Slot = 1,
        Happiness = 2,
        Output = 3,
        Hp = 4
    }

    /// <summary>
    /// Writes the row as "&lt;localized text&gt; : &lt;value&gt;". For example, Slot with 3 gives
    /// the SLOT text followed by " : 3". A Type value outside the five cases leaves the sprite and
    /// label unchanged.
    /// </summary>
    public void Init(Type type, int value)
    {
        switch (type)
        {
            case Type.Population:
                transform.GetComponent<UISprite>().spriteName = "lobby_checkbox";
                transform.Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("PLUS_POPULATION") + " : " + value;
                break;
            case Type.Slot:
                transform.GetComponent<UISprite>().spriteName = "lobby_checkbox";
                transform.Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("SLOT") + " : " + value;
                break;
            case Type.Happiness:
                transform.GetComponent<UISprite>().spriteName = "lobby_checkbox";
                transform.Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("PLUS_HAPPINESS") + " : " + value;
                break;
            case Type.Output:
                transform.GetComponent<UISprite>().spriteName = "lobby_checkbox";
                transform.Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("OUTPUT") + " : " + value;
                break;
            // The Hp row reads the GATE_HP key rather than a key named after the case.
            case Type.Hp:
                transform.GetComponent<UISprite>().spriteName = "lobby_checkbox";
                transform.Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("GATE_HP") + " : " + value;
                break;

        }
    }
}
