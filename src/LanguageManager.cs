/*
 * Chooses the UI language and turns text keys into localized strings. The constructor uses the
 * saved "localLanguage" preference, or the device language when nothing is saved, falls back to
 * English unless the name is one of thirteen supported languages, and saves the choice back. The
 * per-language dictionaries start empty and must be filled before GetText can return anything but
 * the key. The Korean table decides whether a key exists, and the selected language's table
 * supplies the text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LanguageManager
{
    private static LanguageManager m_pInst;
    public Dictionary<string, string> m_dKorean;
    public Dictionary<string, string> m_dEnglish;
    public Dictionary<string, string> m_dGerman;
    public Dictionary<string, string> m_dTurkish;
    public Dictionary<string, string> m_dPortuguese;
    public Dictionary<string, string> m_dSpanish;
    public Dictionary<string, string> m_dRussian;
    public Dictionary<string, string> m_dFrench;
    public Dictionary<string, string> m_dChineseSimplified;
    public Dictionary<string, string> m_dChineseTraditional;
    public Dictionary<string, string> m_dThai;
    public Dictionary<string, string> m_dIndonesian;
    public Dictionary<string, string> m_dVietnamese;
    /// <summary>
    /// Maps a language to a numeric code. It is filled by SetNationCode and read by GetNationCode.
    /// </summary>
    public Dictionary<SystemLanguage, int> m_dNationCode;
    string m_strBaseLanguage;

    public LanguageManager()
    {
        string nowLanguage;

        // An empty saved value means no choice has been stored yet.
        if (PlayerPrefs.GetString("localLanguage", "").Equals(""))
        {
            nowLanguage = Application.systemLanguage.ToString();
        }
        else
        {
            nowLanguage = PlayerPrefs.GetString("localLanguage", "");
        }

        List<SystemLanguage> sList = new List<SystemLanguage>();
        sList.Add(SystemLanguage.Korean);
        sList.Add(SystemLanguage.English);
        sList.Add(SystemLanguage.German);
        sList.Add(SystemLanguage.Turkish);
        sList.Add(SystemLanguage.Portuguese);
        sList.Add(SystemLanguage.Spanish);
        sList.Add(SystemLanguage.Russian);
        sList.Add(SystemLanguage.French);
        sList.Add(SystemLanguage.ChineseSimplified);
        sList.Add(SystemLanguage.ChineseTraditional);
        sList.Add(SystemLanguage.Thai);
        sList.Add(SystemLanguage.Indonesian);
        sList.Add(SystemLanguage.Vietnamese);

        // Matches by enum name, so a saved string must equal a SystemLanguage name exactly to be
        // kept.
        bool bHave = sList.Exists(r => r.ToString() == nowLanguage);
        if (!bHave)
        {
            SetBaseLanguage(SystemLanguage.English.ToString());
        }
        else
        {
            SetBaseLanguage(nowLanguage);
        }

        m_dKorean = new Dictionary<string, string>();
        m_dEnglish = new Dictionary<string, string>();
        m_dGerman = new Dictionary<string, string>();
        m_dTurkish = new Dictionary<string, string>();
        m_dPortuguese = new Dictionary<string, string>();
        m_dSpanish = new Dictionary<string, string>();
        m_dRussian = new Dictionary<string, string>();
        m_dFrench = new Dictionary<string, string>();
        m_dChineseSimplified = new Dictionary<string, string>();
        m_dChineseTraditional = new Dictionary<string, string>();
        m_dThai = new Dictionary<string, string>();
        m_dIndonesian = new Dictionary<string, string>();
        m_dVietnamese = new Dictionary<string, string>();
        m_dNationCode = new Dictionary<SystemLanguage, int>();
        SetNationCode();
    }

    public static LanguageManager GetInst()
    {
        if( m_pInst == null )
        {
            m_pInst = new LanguageManager();
        }

        return m_pInst;
    }

    /// <summary>
    /// Drops the static reference. The next GetInst rebuilds the manager with empty dictionaries
    /// and rereads the saved preference.
    /// </summary>
    public void Destroy()
    {
        m_pInst = null;
    }

    void SetNationCode()
    {
        m_dNationCode.Add(SystemLanguage.Korean, 1);
        m_dNationCode.Add(SystemLanguage.English, 2);
        m_dNationCode.Add(SystemLanguage.German, 3);
        m_dNationCode.Add(SystemLanguage.French, 4);
        m_dNationCode.Add(SystemLanguage.Spanish, 5);
        m_dNationCode.Add(SystemLanguage.Portuguese, 6);
        m_dNationCode.Add(SystemLanguage.Russian, 7);
        m_dNationCode.Add(SystemLanguage.Turkish, 8);
        m_dNationCode.Add(SystemLanguage.Italian, 9);
        m_dNationCode.Add(SystemLanguage.Thai, 11);
        m_dNationCode.Add(SystemLanguage.Indonesian, 12);
        m_dNationCode.Add(SystemLanguage.Vietnamese, 13);
    }

    /// <summary>
    /// Saving to PlayerPrefs makes the choice survive restarts. The value must be one of the names
    /// FindText checks, or every lookup returns an empty string.
    /// </summary>
    public void SetBaseLanguage(string strLang)
    {
        m_strBaseLanguage = strLang;
        PlayerPrefs.SetString("localLanguage", strLang);
    }

    public string GetBaseLanguage()
    {
        return m_strBaseLanguage;
    }

    /// <summary>
    /// Uses the device language, not the selected base language. Languages without an entry give 0.
    /// </summary>
    public int GetNationCode()
    {
        foreach (var item in m_dNationCode)
        {
            if (item.Key == Application.systemLanguage)
            {
                return item.Value;
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns the key unchanged when the Korean table lacks it. Otherwise '@' becomes a newline,
    /// then #1 to #3 are replaced only for non-empty arguments, so an empty argument leaves its
    /// placeholder visible. For example, "Lv #1@Max" with "5" gives "Lv 5\nMax". A key that is
    /// missing from the selected language's table makes the indexer in FindText throw.
    /// </summary>
    public string GetText( string strId, string strCustomArg1 = "", string strCustomArg2 = "", string strCustomArg3 = "" )
    {
        string strText = string.Empty;

        if (m_dKorean.ContainsKey(strId))
        {
            strText = FindText(strId);
            strText = strText.Replace( '@', '\n' );

            if( strCustomArg1 != string.Empty )
            {
                strText = strText.Replace( "#1", strCustomArg1 );
            }

            if( strCustomArg2 != string.Empty )
            {
                strText = strText.Replace( "#2", strCustomArg2 );
            }

            if( strCustomArg3 != string.Empty )
            {
                strText = strText.Replace( "#3", strCustomArg3 );
            }
        }
        else
        {
            strText = strId;
        }

        return strText;
    }

    /// <summary>
    /// "Chinese" and "ChineseSimplified" both read the simplified table. A language name that
    /// matches no branch returns an empty string.
    /// </summary>
    string FindText(string strId)
    {
        string Text = string.Empty;
        if(m_strBaseLanguage.Equals("Korean"))
        {
            Text = m_dKorean[strId];
        }
        else if(m_strBaseLanguage.Equals("English"))
        {
            Text = m_dEnglish[strId];
        }
        else if(m_strBaseLanguage.Equals("Chinese"))
        {
            Text = m_dChineseSimplified[strId];
        }
        else if(m_strBaseLanguage.Equals("ChineseSimplified"))
        {
            Text = m_dChineseSimplified[strId];
        }
        else if(m_strBaseLanguage.Equals("ChineseTraditional"))
        {
            Text = m_dChineseTraditional[strId];
        }
        else if(m_strBaseLanguage.Equals("German"))
        {
            Text = m_dGerman[strId];
        }
        else if(m_strBaseLanguage.Equals("Turkish"))
        {
            Text = m_dTurkish[strId];
        }
        else if(m_strBaseLanguage.Equals("Portuguese"))
        {
            Text = m_dPortuguese[strId];
        }
        else if(m_strBaseLanguage.Equals("Spanish"))
        {
            Text = m_dSpanish[strId];
        }
        else if(m_strBaseLanguage.Equals("Russian"))
        {
            Text = m_dRussian[strId];
        }
        else if(m_strBaseLanguage.Equals("French"))
        {
            Text = m_dFrench[strId];
        }
        else if(m_strBaseLanguage.Equals("Thai"))
        {
            Text = m_dThai[strId];
        }
        else if(m_strBaseLanguage.Equals("Indonesian"))
        {
            Text = m_dIndonesian[strId];
        }
        else if(m_strBaseLanguage.Equals("Vietnamese"))
        {
            Text = m_dVietnamese[strId];
        }

        return Text;
    }
}
