/*
 * Shows a buff's name, description and icon, taken from BuffManager data and from LanguageManager
 * texts keyed by the buff id.
 */
using UnityEngine;

public class SkillInfoUI : MonoBehaviour
{
    private UILabel lb_Name = null;
    private UILabel lb_Desc = null;
    private UISprite sp_Icon = null;

	private void Awake()
	{
        lb_Name = transform.Find("Name").GetComponent<UILabel>();
        lb_Desc = transform.Find("Desc").GetComponent<UILabel>();
        sp_Icon = transform.Find("SkillImg/Icon").GetComponent<UISprite>();
	}

    public void Init(int[] _skillID)
    {
        // Each id overwrites the same three widgets, so after the loop they show the last id, and
        // an empty array leaves them unchanged.
        for (int i = 0; i < _skillID.Length; i++)
        {
            BuffManager.buffData data = BuffManager.GetInst().GetBuffData(_skillID[i]);

            lb_Name.text = LanguageManager.GetInst().GetText("BUFF_NAME_" + _skillID[i]);
            lb_Desc.text = LanguageManager.GetInst().GetText("BUFF_EXPLAIN_" + _skillID[i]);
            sp_Icon.spriteName = "ingame_buff_item_" + data.m_strResName;
        }
    }
}
