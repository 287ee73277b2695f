/*
 * Fills one ranking row with the rank, name, floor number and a flag sprite named by the country
 * code.
 */
using UnityEngine;

public class RankInfoContent : MonoBehaviour
{
    UILabel rank;
    UILabel nickName;
    UILabel floor;
    UISprite BG;
    UISprite Nation;

    private void Awake()
    {
        rank = transform.Find("Rank").GetComponent<UILabel>();
        nickName = transform.Find("Name").GetComponent<UILabel>();
        floor = transform.Find("Floor").GetComponent<UILabel>();
        BG = transform.Find("BG").GetComponent<UISprite>();
        Nation = transform.Find("Nation").GetComponent<UISprite>();
    }
    /// <summary>
    /// 내가 위치할 포지션
    /// </summary>
    /// <param name="_data"></param>
    public void SetMyUI(InfinityShelterManager.RankData _data)
    {
        gameObject.SetActive(true);
        rank.text = _data.rank.ToString();
        nickName.text = _data.name;
        // The floor is the map id modulo 1000, so map 1012 shows 12; SetMyUI leaves the background
        // as the prefab set it.
        floor.text = (_data.mapId % 1000).ToString();
        // The sprite name is the country code as digits, so each code needs a sprite with that
        // name.
        Nation.spriteName = _data.countryCode.ToString();
    }

    /// <summary>
    /// 현재 나의 바로 위부터 출력할 서버에서 받아온 리스트
    /// </summary>
    /// <param name="_data"></param>
    public void SetUI(bool toggleBG, InfinityShelterManager.RankData _data)
    {
        gameObject.SetActive(true);
        rank.text = _data.rank.ToString();
        nickName.text = _data.name;
        floor.text = (_data.mapId % 1000).ToString();
        Nation.spriteName = _data.countryCode.ToString();
        // Ranks 1 to 3 get fixed backgrounds and other ranks use the caller's toggleBG; rank 4 in
        // the fourth row gets false and so the second striped sprite.
        switch (_data.rank)
        {
            case 1:
                BG.spriteName = "lobby_2_rankinfo_bg_gold";
                break;
            case 2:
                BG.spriteName = "lobby_2_rankinfo_bg_silver";
                break;
            case 3:
                BG.spriteName = "lobby_2_rankinfo_bg_bronze";
                break;
            default:
                if (toggleBG)
                    BG.spriteName = "lobby_2_rankinfo_bg_1";
                else
                    BG.spriteName = "lobby_2_rankinfo_bg_2";

                toggleBG = !toggleBG;
                break;
        }
    }
}
