/*
 * Draws one guide mission card: a title and a preview prefab loaded by step id, the gold or ruby
 * reward, and an overlay state based on the player's current guide step. GetReward asks the lobby
 * web request to pay out this step while the player's guide is marked clear.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LobbyScene_GuideMissionContent : MonoBehaviour
{
    GuideManager.GuideStepData m_pGuideStepData;

    public void Init(GuideManager.GuideStepData guideMission)
    {
        m_pGuideStepData = guideMission;

        this.transform.Find("Title").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("GUIDE_MISSION_TITLE_" + m_pGuideStepData.m_iId);
        GameObject prefab = GameObject.Instantiate(ResourcesManager.GetInst().GetUIResources("Guide_" + m_pGuideStepData.m_iId), this.transform) as GameObject;
        // The preview is parented to the card and placed 30 units below its centre.
        prefab.transform.localPosition = new Vector3(0, -30, 0);

        if (m_pGuideStepData.m_iRewardType == (int)RewardManager.Type.Gold)
        {
            this.transform.Find("Sprite").GetComponent<UISprite>().spriteName = "lobby_icon_gold";
        }
        else if (m_pGuideStepData.m_iRewardType == (int)RewardManager.Type.Ruby)
        {
            this.transform.Find("Sprite").GetComponent<UISprite>().spriteName = "lobby_icon_ruby";
        }

        this.transform.Find("RewardValue").GetComponent<UILabel>().text = m_pGuideStepData.m_iRewardValue.ToString();

        // Defaults are a visible reward button and a hidden overlay; the step checks below adjust
        // them.
        this.transform.Find("RewardBtn").gameObject.SetActive(true);
		this.transform.Find("LockBack").gameObject.SetActive(false);

        // On the current step the button stays only if the guide is clear. Other steps get the
        // overlay: complete when below the current step, locked with a next-mission label when
        // above. For example, at current step 4, step 3 shows complete and step 5 shows locked.
        if (m_pGuideStepData.m_iId == PlayerManager.GetInst().m_iGuideStep)
        {
            if (!PlayerManager.GetInst().m_isGuideClear)
            {
                this.transform.Find("RewardBtn").gameObject.SetActive(false);
            }
        }
		else
        {
            this.transform.Find("LockBack").gameObject.SetActive(true);

            if (m_pGuideStepData.m_iId < PlayerManager.GetInst().m_iGuideStep)
            {
                this.transform.Find("LockBack").GetComponent<UISprite>().spriteName = "mission_black_complete";
                this.transform.Find("LockBack/Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("COMPLETE");
            }
			else if (m_pGuideStepData.m_iId > PlayerManager.GetInst().m_iGuideStep)
            {
                this.transform.Find("LockBack").GetComponent<UISprite>().spriteName = "mission_black_lock";
                this.transform.Find("LockBack/Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("NEXT_GUIDE_MISSION");
            }
        }
    }

    public void GetReward()
    {
		// Nothing is sent unless the guide is clear, and the card's own step id is what the
		// request receives.
		if(PlayerManager.GetInst().m_isGuideClear)
        {
            LobbyScene_Controller _pSceneControl = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();
            _pSceneControl.m_pLobbyWebRequest.GetGuideMissionReward(m_pGuideStepData.m_iId);
        }
    }
}
