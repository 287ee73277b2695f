/// <summary>
/// Fills a small character card from one owned character's data. It picks frame and portrait-box
/// sprites by grade and rarity, builds the portrait from skin, hair, face and equipment sprites,
/// and writes localized name and job labels. It then rebuilds a row of pollution icons. Init can
/// run again on the same card, because it resets the frame, portrait box and hair visibility and
/// empties the icon grid before filling them.
/// </summary>
public class PlayScene_CharacterContent : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Holds one clone of m_pPollutionLevel for each point of the character's starting pollution.
    /// </summary>
    public UIGrid m_pPollutionLevelGrid;

    public UnityEngine.GameObject m_pPollutionLevel;

    public void Init(CharacterManager.TempCharacterOwn character)
    {
        // The plain frame is set first so a card reused for a non-rare character loses a rare or
        // unique frame from an earlier call; rare types 2 and 3 overwrite it below.
        transform.GetComponent<UISprite>().spriteName = "lobby_content_box_small";

        if (character.m_pData.m_iGrade == 1)
        {
            transform.Find("CitizenImg").GetComponent<UISprite>().spriteName = "lobby_content_profilebox_etc";
        }
        else
        {
            transform.Find("CitizenImg").GetComponent<UISprite>().spriteName = "lobby_content_profilebox";
        }

        if (character.m_pData.m_iRareType == 2)
        {
            transform.GetComponent<UISprite>().spriteName = "lobby_content_box_small_rare";
            transform.Find("CitizenImg").GetComponent<UISprite>().spriteName = "lobby_content_profilebox_rare";
        }
        else if (character.m_pData.m_iRareType == 3)
        {
            transform.GetComponent<UISprite>().spriteName = "lobby_content_box_small_uniq";
            transform.Find("CitizenImg").GetComponent<UISprite>().spriteName = "lobby_content_profilebox_uniq";
        }

        // The suffix is "_w" for sex type 2 and empty otherwise; it is only passed on to the
        // equipment sprite lookup.
        string strSex = string.Empty;
        if (character.m_pData.m_iSexType == 2)
        {
            strSex = "_w";
        }

        transform.Find("CitizenImg").Find("Body").GetComponent<UISprite>().spriteName = PublicFunction.GetCharacterSkinName(character.m_pData.m_iSkinColorId, character.m_pData.m_iSexType, 1);

        // Hair starts hidden, and a hair id of 0 leaves it hidden.
        transform.Find("CitizenImg").Find("Hair").gameObject.SetActive(false);
        if (character.m_pData.m_iHairId != 0)
        {
            transform.Find("CitizenImg").Find("Hair").gameObject.SetActive(true);
            transform.Find("CitizenImg").Find("Hair").GetComponent<UISprite>().spriteName = "thumbnail_mu_hair_" + CharacterManager.GetInst().GetHairData(character.m_pData.m_iHairId).m_strMutationResName;
        }

        transform.Find("CitizenImg").Find("Face").GetComponent<UISprite>().spriteName = "thumbnail_mu_" + CharacterManager.GetInst().GetFaceData(character.m_pData.m_iFaceId).m_strMutationResName + "_happy";

        UISprite sprMask = transform.Find("CitizenImg/Mask").GetComponent<UISprite>();
        UISprite sprSuit = transform.Find("CitizenImg/Suit").GetComponent<UISprite>();
        PublicFunction.SetEquipItemSprite(character.m_lEquipItem, sprMask, sprSuit, strSex, true);

        transform.Find("Name").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("NAME") + " : " + character.m_pData.m_strName;
        transform.Find("Job").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("JOB") + " : " + LanguageManager.GetInst().GetText("JOB_" + character.m_pData.m_iJobId);

        transform.Find("JobIcon").GetComponent<UISprite>().spriteName = "lobby_icon_facilities_" + character.m_pData.m_iJobId;

        // The starting value fills both sides of the label, so a level of 3 reads "3 / 3".
        transform.Find("PollutionLabel").GetComponent<UILabel>().text = character.m_pData.m_iStartPollutionLevel + " / " + character.m_pData.m_iStartPollutionLevel;

        // Child 0 is taken each pass because DestroyImmediate removes it at once and the next
        // child moves into index 0; the count is read once before the loop.
        for (int i = 0, iCount = m_pPollutionLevelGrid.transform.childCount; i < iCount; ++i)
        {
            UnityEngine.Transform tr = m_pPollutionLevelGrid.transform.GetChild(0);
            UnityEngine.GameObject.DestroyImmediate(tr.gameObject);
        }

        // A starting level of 3 adds three icons; zero or a negative level adds none.
        for (int i = 0; i < character.m_pData.m_iStartPollutionLevel; ++i)
        {
            NGUITools.AddChild(m_pPollutionLevelGrid.gameObject, m_pPollutionLevel);
        }

        // Lays out the newly added icons.
        m_pPollutionLevelGrid.GetComponent<UIGrid>().Reposition();
    }
}
