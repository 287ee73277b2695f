/*
 * Shows one day of the daily reward calendar: a title and explanation keyed by the day number, the
 * reward amount, and an icon chosen by reward type. A checker marks days already claimed, and a
 * reward claimed today animates its checker into place.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class LobbyScene_DailyRewardContent : MonoBehaviour {

	public void Init(RewardManager.DailyRewardData data, bool isTodayGet) {
		this.transform.Find("RewardImg").GetComponent<UISprite>().spriteName = "lobby_content_profilebox_etc";
		this.transform.Find("Title").GetComponent<UILabel>().text = "[ " + LanguageManager.GetInst().GetText("DAILY_REWARD_TITLE", data.m_iDay.ToString()) + " ]";
		this.transform.Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("DAILY_REWARD_EXPLAIN_" + data.m_iDay);
		this.transform.Find("Day").GetComponent<UILabel>().text = "DAY" + data.m_iDay;
		this.transform.Find("RewardImg/Count").GetComponent<UILabel>().text = data.m_iRef.ToString();

		// Only gold, ruby, package and gacha have icons; other reward types keep the Img sprite
		// the prefab already had.
		switch (data.m_eType) {
			case RewardManager.Type.Gold:
				this.transform.Find("RewardImg/Img").GetComponent<UISprite>().spriteName = "lobby_icon_gold";
				break;
			case RewardManager.Type.Ruby:
				this.transform.Find("RewardImg/Img").GetComponent<UISprite>().spriteName = "lobby_icon_ruby";
				break;
			case RewardManager.Type.Package:
				this.transform.Find("RewardImg/Img").GetComponent<UISprite>().spriteName = "lobby_icon_packagebox";
				break;
			case RewardManager.Type.Gacha:
				this.transform.Find("RewardImg/Img").GetComponent<UISprite>().spriteName = "lobby_icon_randombox";
				break;
		}
		this.transform.Find("RewardImg").Find("Img").GetComponent<UISprite>().MakePixelPerfect();
		
		// The checker goes from scale 2 and alpha 0 to scale 1 and alpha 1 over 1.5 seconds. Join
		// runs the alpha tween together with the scale tween, and the closing callback kills the
		// sequence.
		if (isTodayGet) {
			GameObject checker = this.transform.Find("Checker").gameObject;
			checker.SetActive(true);
			checker.GetComponent<UISprite>().alpha = 0;
			checker.transform.localScale = new Vector3(2f, 2f, 1f);
			Sequence seq = DOTween.Sequence();
			float alpha = 0;
			seq.Append(checker.transform.DOScale(1f, 1.5f));
			seq.Join(DOTween.To(() => {
				return alpha;
			}, x => {
				alpha = x;
				checker.GetComponent<UISprite>().alpha = alpha;
			}, 1f, 1.5f));
			seq.AppendCallback(() => {
				seq.Kill();
			});
			seq.Play();
		} else if (PlayerManager.GetInst().m_iLastDailyRewardDay >= data.m_iDay) {
			this.transform.Find("Checker").gameObject.SetActive(true);
		} else {
			this.transform.Find("Checker").gameObject.SetActive(false);
		}
	}	
}
