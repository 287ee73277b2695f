/*
 * Keeps one rewarded-video component alive across scenes; it loads an ad at start, shows it on
 * request, and turns a watched ad into the reward for the state the caller passed. PlayAd stores
 * the state and its JSON data, then does one of three things: it spends a server-side skip, shows
 * the loaded video, or shows a loading or error notice. After that, SDK events drive the flow. The
 * rewarded event sets a flag, and the closed event requests the next ad and, at the end of the
 * frame, either runs EndAd for the stored state or reports that the reward was skipped. Panels and
 * rewards are reached through the "SceneController" object and whichever lobby or play controller
 * it carries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using GoogleMobileAds.Api;
using ChemiJson;

public class AdManager : MonoBehaviour
{
	//싱글톤
	private static AdManager m_Instance = null;

	/// <summary>
	/// Creates an "AdvertisementHandler" object on first use; Awake runs inside AddComponent, so
	/// the SDK is set up before the getter returns.
	/// </summary>
	public static AdManager Instance 
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new GameObject("AdvertisementHandler").AddComponent<AdManager>();
			}
			return m_Instance;
		}
	}

	/// <summary>
	/// The value picks the branch EndAd and AdFail take; Test has no branch, so a finished Test ad
	/// only closes the loading panel and restores sound.
	/// </summary>
	public enum State
	{
		VideoRandom = 1,		//마켓 랜덤 무료
		AdRevival = 2,			//인게임 광고부활
		VideoPrepare = 3,		//준비 이벤트 아이템
		AdBox = 4,				//광고상자
		AdAutoExploreRevival = 5,	//자동 탐사 사고 광고 부활
		Match = 6,				//매치 5분 돌아간지점
		EventItem = 7,			//이벤트 상자
		CharacterCustomize = 8,	//캐릭터 커스텀 무료
		InfinityShelter = 9,	//무한의 쉘터 첫 입장
		InfinityShelterSearch = 10,	//무한의 쉘터 찾기
		Test = 11,
	}

	/// <summary>
	/// Set by PlayAd and read only after the ad closes, so a second PlayAd before then replaces
	/// both this and m_pJsonData.
	/// </summary>
	private State m_eAdState;
	/// <summary>
	/// EndAd reads "id" for VideoPrepare and EventItem and "characterSrl" and "themaId" for
	/// AdAutoExploreRevival; StartEndAd reads "eventSrl" for EventItem.
	/// </summary>
	public JsonObjectCollection m_pJsonData;

	/// <summary>
	/// Set only by the rewarded event, then cleared by StartEndAd once checked.
	/// </summary>
	private bool m_isAdmobShowComplete;
	/// <summary>
	/// True from a load request until it loads or fails; PlayAd uses it to choose between the
	/// AD_LOADING and AD_ERROR notices.
	/// </summary>
	private bool m_isAdmobLoading;

	private RewardBasedVideoAd rewardBasedVideo;

		int adFailCount = 0;
		int adFailMax = 3;
		/// <summary>
		/// Seconds, as passed to WaitForSeconds in ResetADFail.
		/// </summary>
		int adRefreshTime = 1800;

	/// <summary>
	/// Runs once, from Awake, so the SDK is initialised and the first ad requested when the
	/// component wakes.
	/// </summary>
	void InitAdmob ()
	{
		string appId = "ADMOB_APP_ID_PLACEHOLDER";
		MobileAds.Initialize (appId);

		// Every handler below is detached again in OnDestroy from the same shared instance.
		this.rewardBasedVideo = RewardBasedVideoAd.Instance;

		this.rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
		this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
		this.rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
		this.rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
		this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
		this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
		this.rewardBasedVideo.OnAdCompleted += this.HandleRewardBasedVideoCompleted;
		this.rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;

		m_isAdmobShowComplete = false;
		m_isAdmobLoading = false;

		RequestRewardBasedVideo ();
	}

	void OnDestroy ()
	{
		this.rewardBasedVideo.OnAdLoaded -= this.HandleRewardBasedVideoLoaded;
		this.rewardBasedVideo.OnAdFailedToLoad -= this.HandleRewardBasedVideoFailedToLoad;
		this.rewardBasedVideo.OnAdOpening -= this.HandleRewardBasedVideoOpened;
		this.rewardBasedVideo.OnAdStarted -= this.HandleRewardBasedVideoStarted;
		this.rewardBasedVideo.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
		this.rewardBasedVideo.OnAdClosed -= this.HandleRewardBasedVideoClosed;
		this.rewardBasedVideo.OnAdCompleted -= this.HandleRewardBasedVideoCompleted;
		this.rewardBasedVideo.OnAdLeavingApplication -= this.HandleRewardBasedVideoLeftApplication;
	}

	void RequestRewardBasedVideo ()
	{
		SubUtill.ShowLog ("RequestRewardBasedVideo()");
		string adUnitId = "ADMOB_AD_UNIT_ID_PLACEHOLDER";
		// Set before LoadAd, so a PlayAd during the request shows the loading notice rather than
		// the error one.
		m_isAdmobLoading = true;
		AdRequest request = new AdRequest.Builder().Build ();
		this.rewardBasedVideo.LoadAd(request, adUnitId);
	}

	public void Init()
	{
	}

	//씬 로딩 전
	void Awake ()
	{
		// Keeps this component, and any load in progress, alive across scene changes.
		DontDestroyOnLoad (this);
		m_Instance = this;
		InitAdmob ();
	}

	#region Reward based video 
	public void HandleRewardBasedVideoLoaded (object sender, EventArgs args)
	{
		m_isAdmobLoading = false;
		// A success resets the failure run, so the next failures get full immediate retries.
		adFailCount = 0;
		SubUtill.ShowLog ("HandleRewardBasedVideoLoaded event received");
	}

	public void HandleRewardBasedVideoFailedToLoad (object sender, AdFailedToLoadEventArgs args)
	{
		m_isAdmobLoading = false;
		SubUtill.ShowLog ("HandleRewardBasedVideoFailedToLoad event received with message : " + args.Message);

		// Retries right away up to adFailMax times in a row; the next failure starts one timed
		// reset. Example: with max 3, failures 1 to 3 retry, failure 4 waits 1800 s, and later
		// failures do nothing until the reset. A load that succeeds starts the count again.
		if (adFailCount < adFailMax) 
		{
			adFailCount++;
			RequestRewardBasedVideo ();
		}
		else if (adFailCount == adFailMax) 
		{
			//연속 실패시마다 시간 갱신
			adFailCount++;
			StartCoroutine (ResetADFail ());
		}
	}

	IEnumerator ResetADFail ()
	{
		// While this waits, the count sits one past adFailMax, so further failures match neither
		// branch and start no second timer.
		yield return new WaitForSeconds (adRefreshTime);
		adFailCount = 0;
		RequestRewardBasedVideo ();
	}

	public void HandleRewardBasedVideoOpened (object sender, EventArgs args)
	{
		SubUtill.ShowLog ("HandleRewardBasedVideoOpened event received");
	}

	public void HandleRewardBasedVideoStarted (object sender, EventArgs args)
	{
		SubUtill.ShowLog ("HandleRewardBasedVideoStarted event received");
	}

	public void HandleRewardBasedVideoClosed (object sender, EventArgs args)
	{
		SubUtill.ShowLog ("HandleRewardBasedVideoClosed event received");
		// The next ad is requested as soon as one closes, so one can be ready for the next PlayAd.
		RequestRewardBasedVideo ();
		StartCoroutine (StartEndAd ());

	}
	public void HandleRewardBasedVideoCompleted (object sender, EventArgs args)
	{
		SubUtill.ShowLog ("HandleRewardBasedVideoCompleted event received");
	}

	//Client reward 와 동일타이밍 대기
	IEnumerator StartEndAd()
	{
		// The reward decision waits until the end of the frame instead of running inside the close
		// event.
		yield return new WaitForEndOfFrame ();

		if (m_isAdmobShowComplete) 
		{
			// Cleared before granting, so the next ad starts out unrewarded.
			m_isAdmobShowComplete = false;

			if (m_eAdState == State.EventItem) {
				// Sent before EndAd and needs "eventSrl" in the stored data.
				AnalyticsManager.GetInst ().RetentionCollectionEventShowAD (m_pJsonData ["eventSrl"].GetValue ().ToString ());
			}

			EndAd ();
		}
		else {
			// When the video closed with no rewarded event, sound and panels are restored and the
			// skip notice opens with the AdFail state.
			SoundManager.Instance.OnAllSound ();
			CloseLoadingPanel ();
			OpenOkPanel ( LanguageManager.GetInst ().GetText ("AD_REWARD_SKIP"), UI_Ok.State.AdFail);
		}
	}

	public void HandleRewardBasedVideoRewarded (object sender, Reward args)
	{
		string type = args.Type;
		double amount = args.Amount;
		// Type and amount are only logged; the reward granted comes from m_eAdState.
		SubUtill.ShowLog ("HandleRewardBasedVideoRewarded event received for " + amount.ToString () + " " + type);

		m_isAdmobShowComplete = true;
	}

	public void HandleRewardBasedVideoLeftApplication (object sender, EventArgs args)
	{
		SubUtill.ShowLog ("HandleRewardBasedVideoLeftApplication event received");
	}
	#endregion

	/// <summary>
	/// The lobby controller gets false as a third argument. If the scene controller carries neither
	/// controller, nothing opens. OpenLoadingPanel and CloseLoadingPanel dispatch the same way.
	/// </summary>
	private void OpenOkPanel(string str, UI_Ok.State state)
	{
		if (GameObject.Find ("SceneController").GetComponent<LobbyScene_Controller> () != null) {
			GameObject.Find ("SceneController").GetComponent<LobbyScene_Controller> ().OpenOkPanel (str, state, false);
		} else if (GameObject.Find ("SceneController").GetComponent<PlayScene_Controller> () != null) {
			GameObject.Find ("SceneController").GetComponent<PlayScene_Controller> ().OpenOkPanel (str, state);
		}
	}
	private void OpenLoadingPanel (string str)
	{
		if (GameObject.Find ("SceneController").GetComponent<LobbyScene_Controller> () != null) {
			GameObject.Find ("SceneController").GetComponent<LobbyScene_Controller> ().OpenLoadingPanel (str);
		} else if (GameObject.Find ("SceneController").GetComponent<PlayScene_Controller> () != null) {
			GameObject.Find ("SceneController").GetComponent<PlayScene_Controller> ().OpenLoadingPanel (str);
		}
	}
	private void CloseLoadingPanel()
	{
		if (GameObject.Find ("SceneController").GetComponent<LobbyScene_Controller> () != null) {
			GameObject.Find ("SceneController").GetComponent<LobbyScene_Controller> ().CloseLoadingPanel ();
		} else if (GameObject.Find ("SceneController").GetComponent<PlayScene_Controller> () != null) {
			GameObject.Find ("SceneController").GetComponent<PlayScene_Controller> ().CloseLoadingPanel ();
		}
	}
	public void EndAd()
	{
		// Loading and sound are restored before any branch. Each branch acts only when its
		// expected controller is present, but the analytics calls for VideoRandom, AdRevival and
		// VideoPrepare run either way.
		CloseLoadingPanel ();
		SoundManager.Instance.OnAllSound ();

		switch (m_eAdState) 
		{
		case State.VideoRandom:
			if (GameObject.Find ("SceneController").GetComponent<LobbyScene_Controller> () != null) {
				GameObject.Find ("SceneController").GetComponent<LobbyScene_Controller> ().m_pLobbyWebRequest.RewardAd (1);
			}
			AnalyticsManager.GetInst().RetentionAdsVideoReward("Lobby_Box");
			break;
		case State.AdRevival:
			if (GameObject.Find ("SceneController").GetComponent<PlayScene_Controller> () != null) 
			{
				PlayScene_Controller playSceneController = GameObject.Find ("SceneController").GetComponent<PlayScene_Controller> ();
				// Clears the revival flag, hides the result panel, revives at full HP and RP and
				// counts the resurrection.
				playSceneController.m_isAdRevival = false;
				playSceneController.m_pResultPanel.SetActive (false);
				playSceneController.m_pChar.StartRevival (playSceneController.m_pChar.GetMaxHp (), playSceneController.m_pChar.GetMaxRp ());
				playSceneController.resurrectionCount++;
			}
			AnalyticsManager.GetInst().RetentionAdsVideoReward("Explore_Revival");
			break;
		case State.VideoPrepare:
			if (GameObject.Find ("SceneController").GetComponent<LobbyScene_Controller> () != null) {
				GameObject.Find ("SceneController").GetComponent<LobbyScene_Controller> ().m_pLobbyWebRequest.AdRewardPrepareBuff (int.Parse (m_pJsonData ["id"].GetValue ().ToString ()));
			}
			AnalyticsManager.GetInst().RetentionAdsVideoReward("Lobby_Explore_Item");
				break;

		case State.AdBox:
			if (GameObject.Find ("SceneController").GetComponent<PlayScene_Controller> () != null) 
			{
				PlayScene_Controller playSceneController = GameObject.Find ("SceneController").GetComponent<PlayScene_Controller> ();
				// Restores normal time; AdFail does the same when an ad box ad is not shown.
				Time.timeScale = 1.0f;
				BuffManager.BuffSetData getBuffSetData = BuffManager.GetInst().GetBuffPackData( playSceneController.m_pChar.GetNowAdBox().m_iAdBuffPackId);
				//분석데이터를 위해서 사용한 버프타입 추가추가
					for(int i =0; i< getBuffSetData.m_aBuffIds.Length;i++)
						if(BuffManager.GetInst().GetBuffData(getBuffSetData.m_aBuffIds[i]).m_eType == BuffManager.Type.HpPlus)
						{
							// Logs only the first buff in the pack that is HpPlus or RpPlus; break
							// leaves the for loop, not the switch, so the box is still granted.
							AnalyticsManager.GetInst().RetentionAdsVideoReward("Explore_HP_Cure");
							break;
						}
						else if(BuffManager.GetInst().GetBuffData(getBuffSetData.m_aBuffIds[i]).m_eType == BuffManager.Type.RpPlus)
						{
							AnalyticsManager.GetInst().RetentionAdsVideoReward("Explore_RP_Cure");
							break;
						}
				
				// The box is closed through GetNowAdBox before the reference is cleared; clearing
				// it first would lose the box.
				playSceneController.m_pChar.SetNowSpeed (playSceneController.m_pChar.GetMoveSpeed ());
				playSceneController.m_pChar.GetBuffPack (getBuffSetData.m_iId);
				playSceneController.m_pChar.GetNowAdBox ().CloseBox();
				playSceneController.m_pChar.SetNowAdBox (null);
			}
			break;

		case State.AdAutoExploreRevival:
			if (GameObject.Find ("SceneController").GetComponent<LobbyScene_Controller> () != null) 
			{
				LobbyScene_Controller lobbyController = GameObject.Find ("SceneController").GetComponent<LobbyScene_Controller> ();

				// Both values must be integer text, or int.Parse throws.
				int characterSrl = int.Parse (m_pJsonData ["characterSrl"].GetValue ().ToString ());
				int themaId = int.Parse (m_pJsonData ["themaId"].GetValue ().ToString ());

				lobbyController.m_pLobbyWebRequest.AutoExploreRevival (characterSrl, themaId);
			}
			break;

		case State.Match:
			//5분
			if (GameObject.Find ("PvPController").GetComponent<LobbyScene_PvPControl> () != null) {
				GameObject.Find ("PvPController").GetComponent<LobbyScene_PvPControl> ().MatchCallBack ();
			}
			break;

		case State.EventItem:
			if (GameObject.Find ("SceneController").GetComponent<LobbyScene_Controller> () != null) {
				LobbyScene_Controller lobbyController = GameObject.Find ("SceneController").GetComponent<LobbyScene_Controller> ();
				int itemId = int.Parse (m_pJsonData ["id"].GetValue ().ToString ());
				lobbyController.m_pLobbyWebRequest.GetADItem (itemId);
			}
			break;

		case State.CharacterCustomize:
			if (GameObject.Find ("SceneController").GetComponent<LobbyScene_Controller> () != null) {
				LobbyScene_Controller lobbyController = GameObject.Find ("SceneController").GetComponent<LobbyScene_Controller> ();
				lobbyController.m_pLobbyWebRequest.ChangeCharacterCustomize (lobbyController.m_pSelectCharacter.m_iId, CustomizeCharacterPanel.Type.Random, 0, 1);
			}
			break;

		case State.InfinityShelter:
			if (GameObject.Find ("SceneController").GetComponent<LobbyScene_Controller> () != null) {
				LobbyScene_Controller lobbyController = GameObject.Find ("SceneController").GetComponent<LobbyScene_Controller> ();
				lobbyController.m_pLobbyWebRequest.ExploreStart (3, true);
			}
			break;
		case State.InfinityShelterSearch:
			if (GameObject.Find ("SceneController").GetComponent<LobbyScene_Controller> () != null) {
				LobbyScene_Controller lobbyController = GameObject.Find ("SceneController").GetComponent<LobbyScene_Controller> ();
				lobbyController.infinityClearUserPanel.Show ();
			}
			break;

		}
	}

	public void PlayAd (State state, JsonObjectCollection data = null)
	{
		// Stored before the skip check, so EndAd, reached through SkipAD_Success, still sees the
		// state and data.
		m_eAdState = state;
		m_pJsonData = data;

		if (PlayerManager.GetInst ().m_skipAdCount > 0) {
			// A skip sends a server request instead of a video; sound and the loading panel are
			// left as they are.
			SkipAD ();
			return;
		}
		SoundManager.Instance.OffAllSound ();

		OpenLoadingPanel (LanguageManager.GetInst ().GetText ("AD_REQUEST"));

		// With m_isSkipAdVideo set, the reward is granted at once with no video.
		if (!PlayerManager.GetInst ().m_isSkipAdVideo) {
			if (IsReady ())
			{
				// Loading panel and muted sound stay until the close event restores them through
				// StartEndAd or EndAd.
				rewardBasedVideo.Show ();
			}
			else 
			{
				CloseLoadingPanel ();
				SoundManager.Instance.OnAllSound ();

				// Both notices undo on OK what the state paused for the ad, such as the ad box's stop.
				if (m_isAdmobLoading) 
				{
					OpenOkPanel (LanguageManager.GetInst ().GetText ("AD_LOADING"), UI_Ok.State.AdContinue);
				} 
				else 
				{
					OpenOkPanel (LanguageManager.GetInst ().GetText ("AD_ERROR"), UI_Ok.State.AdContinue);
				}
			}
		} else {
			EndAd ();
		}
	}

	public bool IsReady()
	{
		return rewardBasedVideo.IsLoaded ();
	}

	public void AdFail()
	{
		// Only AdBox undoes something here, restoring time scale and move speed; the other listed
		// states only lose the loading panel.
		CloseLoadingPanel ();

		switch (m_eAdState) 
		{
		case State.VideoRandom:
			break;
		case State.AdRevival:
			break;
		case State.VideoPrepare:
			break;

		case State.AdBox:
			if (GameObject.Find ("SceneController").GetComponent<PlayScene_Controller> () != null) {
				PlayScene_Controller playSceneController = GameObject.Find ("SceneController").GetComponent<PlayScene_Controller> ();
				Time.timeScale = 1.0f;
				playSceneController.m_pChar.SetNowSpeed (playSceneController.m_pChar.GetMoveSpeed ());
			}
			break;

		case State.AdAutoExploreRevival:
			break;
		}
	}
	public void SkipAD()
	{
		// The request has no parameters; the state to reward stays in m_eAdState for EndAd.
		Dictionary<string, object> parameter = new Dictionary<string, object> ();
		WebServer.Instance.StartWebRequest ("lobby/skipAd", parameter, true, WebServer.RequestData.Type.Play);
	}

	public void SkipAD_Success()
	{
		Debug.LogWarningFormat ("광고 스킵 사용 , 남은 광고 스킵: {0}", PlayerManager.GetInst().m_skipAdCount);
		// The count is read after the request: zero shows AD_SKIP_EMPTY with no reward, while any
		// other value grants through EndAd.
		if (PlayerManager.GetInst ().m_skipAdCount == 0) {
			if (GameObject.Find ("SceneController").GetComponent<LobbyScene_Controller> () != null) {
				GameObject.Find ("SceneController").GetComponent<LobbyScene_Controller> ().OpenOkPanel (LanguageManager.GetInst ().GetText ("AD_SKIP_EMPTY"), UI_Ok.State.AdContinue, false);
			} else if (GameObject.Find ("SceneController").GetComponent<PlayScene_Controller> () != null) {
				GameObject.Find ("SceneController").GetComponent<PlayScene_Controller> ().OpenOkPanel (LanguageManager.GetInst ().GetText ("AD_SKIP_EMPTY"), UI_Ok.State.AdContinue);
			}
		} else {
			EndAd ();
		}
	}

	public void SkipAD_Fail(int failType)
	{
		// The notice shows the request path and the failure code on two lines.
		string temp = "lobby/skipAd" + "\n" + failType.ToString ();
		if (GameObject.Find ("SceneController").GetComponent<LobbyScene_Controller> () != null) {
			GameObject.Find ("SceneController").GetComponent<LobbyScene_Controller> ().OpenOkPanel (temp, UI_Ok.State.Normal, false);
		} else if (GameObject.Find ("SceneController").GetComponent<PlayScene_Controller> () != null) {
			GameObject.Find ("SceneController").GetComponent<PlayScene_Controller> ().OpenOkPanel (temp, UI_Ok.State.Normal);
		}
	}
}
