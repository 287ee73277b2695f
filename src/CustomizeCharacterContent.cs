/*
 * One selectable option in the character-customize list: a hair style, skin colour, gender or
 * random style. Init resets every widget to hidden, then shows the thumbnail, name and price for
 * the given type, or an "applying" mark if the selected character already has that option. Buying
 * with cubes checks the ruby balance and hands a request payload to the lobby's ok/cancel panel.
 * The random option offers only the ad button.
 */
using ChemiJson;
using UnityEngine;
using static CharacterManager;

public class CustomizeCharacterContent : MonoBehaviour
{
    private LobbyScene_Controller lobbyScene;

    private UILabel lb_Name;
    private UISprite sp_Img;
    private UISprite sp_randomImg;
    private GameObject btn_AD;
    private GameObject btn_Cube;
    private UILabel lb_Cost;
    private GameObject applying;
    private GameObject newAlram;

    private CustomizeCharacterPanel.Type type;
    private int characterID;
    private int selectID;
    private string characterName;

    private void Awake()
    {
        lb_Name = transform.Find("Name").GetComponent<UILabel>();
        sp_Img = transform.Find("ImgBack/Img").GetComponent<UISprite>();
        sp_randomImg = transform.Find("ImgBack/RandomImg").GetComponent<UISprite>();
        btn_AD = transform.Find("AD").gameObject;
        btn_Cube = transform.Find("Cube").gameObject;
        lb_Cost = transform.Find("Cube/Cost").GetComponent<UILabel>();
        applying = transform.Find("Applying").gameObject;
        newAlram = transform.Find("NewAlram").gameObject;
    }

    /// <summary>
    /// _id is the option id for the type (a hair id, skin or gender number, or 0 for random).
    /// _characterData supplies both the character's current look and the request's characterSrl.
    /// </summary>
    public void Init(CustomizeCharacterPanel.Type _type, int _id, CharacterOwn _characterData)
    {
        lobbyScene = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();

        gameObject.SetActive(true);

        type = _type;
        characterID = _characterData.m_iId;
        selectID = _id;
        characterName = _characterData.m_pData.m_strName;
        applying.SetActive(false);

        // 숨기고 시작
        btn_AD.SetActive(false);
        btn_Cube.SetActive(false);
        sp_randomImg.gameObject.SetActive(false);
        sp_Img.gameObject.SetActive(false);
        newAlram.SetActive(false);

        // Resets the cost colour to white, because the new-skin case tints it yellow and rows are
        // reused across types.
        lb_Cost.color = new Color(1f, 1f, 1f);

        switch (_type)
        {
            case CustomizeCharacterPanel.Type.Hair:
                {
                    // The option already worn shows "applying" instead of a buy button, so it
                    // cannot be bought again.
                    if (_characterData.m_pData.m_iHairId == _id)
                    {
                        applying.SetActive(true);
                    }
                    else
                    {
                        btn_Cube.SetActive(true);
                    }
                    sp_Img.gameObject.SetActive(true);
                    sp_Img.spriteName = "thumbnail_hair_" + CharacterManager.GetInst().GetHairData(_id).m_strCitizenResName;
                    // The style number is the hair resource name divided by 1000 using integer
                    // division. Example: "2003" gives 2, and "0005" gives 0, which is raised to 1.
                    // A non-numeric resource name throws here.
                    int styleNum = (int.Parse(CharacterManager.GetInst().GetHairData(_id).m_strCitizenResName) / 1000);
                    if (styleNum == 0) { styleNum = 1; }
                    lb_Name.text = string.Format("[ {0} {1} - {2} ]", LanguageManager.GetInst().GetText("STYLE"), CharacterManager.GetInst().GetHairData(_id).sortIndex, styleNum);
                    lb_Cost.text = GlobalManager.GetInst().GetConstValue("CUSTOMIZE_PRICE_HAIR");
                }
                break;
            case CustomizeCharacterPanel.Type.Skin:
                {
                    if (_characterData.m_pData.m_iSkinColorId == _id)
                    {
                        applying.SetActive(true);
                    }
                    else
                    {
                        btn_Cube.SetActive(true);
                    }
                    sp_Img.gameObject.SetActive(true);
                    sp_Img.spriteName = PublicFunction.GetCharacterSkinName(_id, _characterData.m_pData.m_iSexType, 2);
                    lb_Name.text = string.Format("[ {0} {1} ]", LanguageManager.GetInst().GetText("SKIN"), _id);
                    // Skin 4 is marked new, uses its own price constant, and shows the price in
                    // yellow.
                    if (_id == 4)
                    {
                        newAlram.SetActive(true);
                        lb_Cost.text = GlobalManager.GetInst().GetConstValue("CUSTOMIZE_PRICE_NEW_SKIN");
                        lb_Cost.color = new Color(1f, 1f, 0f);
                    }
                    else
                    {
                        lb_Cost.text = GlobalManager.GetInst().GetConstValue("CUSTOMIZE_PRICE_SKIN");
                    }

                }
                break;
            case CustomizeCharacterPanel.Type.Gender:
                {
                    if (_characterData.m_pData.m_iSexType == _id)
                    {
                        applying.SetActive(true);
                    }
                    else
                    {
                        btn_Cube.SetActive(true);
                    }
                    sp_Img.gameObject.SetActive(true);
                    sp_Img.spriteName = "thumbnail_gender_" + _id;
                    lb_Name.text = string.Format("[ {0} {1} ]", LanguageManager.GetInst().GetText("GENDER"), _id);
                    lb_Cost.text = GlobalManager.GetInst().GetConstValue("CUSTOMIZE_PRICE_GENDER");
                }
                break;
            case CustomizeCharacterPanel.Type.Random:
                {
                    // Random shows only the ad button and never sets lb_Cost, so the label keeps
                    // whatever text an earlier Init left.
                    btn_AD.SetActive(true);
                    sp_randomImg.gameObject.SetActive(true);
                    lb_Name.text = string.Format("[ {0} ]", LanguageManager.GetInst().GetText("STYLE_RANDOM"));
                }
                break;
        }
    }
    public void OnClick_Cube()
    {
        // The price is read back from the displayed label, so the price constants must be plain
        // integers or int.Parse throws.
        int price = int.Parse(lb_Cost.text);
        if (PlayerManager.GetInst().GetRuby() < price)
        {
            lobbyScene.OpenOkPanel(LanguageManager.GetInst().GetText("LACK_RUBY"), UI_Ok.State.Normal);
            return;
        }

        JsonObjectCollection iDatas = new JsonObjectCollection();
        iDatas.Add(new JsonNumericValue("characterSrl", characterID));
        iDatas.Add(new JsonNumericValue("type", (int)type));
        iDatas.Add(new JsonNumericValue("id", selectID));

        // The type text key comes from the enum name, e.g. Hair becomes "HAIR".
        string typeText = LanguageManager.GetInst().GetText(type.ToString().ToUpper());

        // The payload built above travels with the Customize_Cube confirmation, so it must hold
        // the character serial, the numeric type and the option id.
        lobbyScene.OpenOkCancelPanel(LanguageManager.GetInst().GetText("CUSTOMIZE_CUBE", lb_Cost.text, characterName, typeText), UI_OkCancel.State.Customize_Cube, false, iDatas);
    }

    public void OnClick_AD()
    {
        lobbyScene.OpenOkCancelPanel(LanguageManager.GetInst().GetText("CUSTOMIZE_AD") + LanguageManager.GetInst().GetText("CUSTOMIZE_AD_DESC"), UI_OkCancel.State.Customize_AD, false, null);

    }
}
