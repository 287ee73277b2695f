/*
 * Sets up one component kept across scenes that starts the Igaworks plugin and Firebase Messaging
 * and handles their callbacks. IgaworksInit wires the Android popup, popup-cancel and deep-link
 * callbacks and the Firebase token and message events; Awake adds the iOS plugin components to the
 * same object. On the login scene, IgaworksSetting either requests popup resources or, if they
 * already arrived, shows the "maintenance" popup and goes on with the login. Showing that popup
 * sets m_iStep to 1, after which cancelling it quits the app. Deep links carry a numeric type that
 * opens a market tab in the lobby.
 */
using System;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using IgaworksUnityAOS;
using ChemiJson;

using Firebase.Messaging;

public class AdbrixManager : MonoBehaviour 
{
	//싱글톤
	private static AdbrixManager m_Instance = null;

	/// <summary>
	/// 0 after Init and 1 once the maintenance popup is shown; both cancel handlers quit only at 1.
	/// </summary>
	[HideInInspector]
	public int m_iStep;			//팝업 노출 단계

	/// <summary>
	/// Creates an "AdbrixHandler" object on first use.
	/// </summary>
	public static AdbrixManager Instance 
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new GameObject("AdbrixHandler").AddComponent<AdbrixManager>();
			}
			return m_Instance;
		}
	}

	public void Init()
	{
		// Back at 0, cancelling a popup no longer quits.
		m_iStep = 0;
	}

	//씬 로딩 전
	void Awake ()
	{
		// A second instance (a scene loaded again) goes, so the first keeps the callbacks and
		// handlers it registered.
		if (m_Instance != null && m_Instance != this)
		{
			Destroy (gameObject);
			return;
		}

		DontDestroyOnLoad (this);
		m_Instance = this;

		// iOS plugin components live on this same object.
		gameObject.AddComponent <IgaworksCorePluginIOS>();
		gameObject.AddComponent <AdBrixPluginIOS>();
		gameObject.AddComponent <LiveOpsPluginIOS>();

		//팝업 이미지 리소스
		m_isPopupResourceLoad = false;
		// The resource flag starts false, so the first IgaworksSetting call requests popup
		// resources instead of showing the popup.
		IgaworksInit ();
	}

	//인앱 메세지 리소스
	private bool m_isPopupResourceLoad;

	public void IgaworksInit()
	{
		IgaworksUnityPluginAOS.InitPlugin ();

		//최초로 수행 (android only)
		IgaworksUnityPluginAOS.LiveOps.setLiveOpsPopupEventListener();

		//인앱 메세지 팝업 클릭되었을 때 호출됨(android only)
		IgaworksUnityPluginAOS.OnLiveOpsCancelPopupBtnClick = mOnAndroidLiveOpsPopupCancel;
		IgaworksUnityPluginAOS.OnRequestPopupResource = mOnAndroidLiveOpsPopupRequest;
		IgaworksUnityPluginAOS.OnReceiveDeeplinkData = mOnReceiveDeeplinkData;

		// The Firebase token is handed to LiveOps in OnTokenReceived; messages are only logged.
		FirebaseMessaging.TokenReceived += OnTokenReceived;
		FirebaseMessaging.MessageReceived += OnMessageReceived;
	}

	/// <summary>
	/// The "type" number in a deep link maps by order: 0 is None, 1 is Shop_Default, and so on up
	/// to 8 for Shop_ETC.
	/// </summary>
	public enum DeepLinkType
	{
		None,

		Shop_Default,			// 기본
		Shop_SpecialShop,		// 스페셜샵
		Shop_Package,			// 패키지
		Shop_Gacha,				// 장비뽑기
		Shop_Ruby,				// 재화 - 루비
		Shop_Gold,				// 재화 - 골드
		Shop_Fuel,				// 재화 - 연료
		Shop_ETC,				// 기타	
	}

	public void mOnReceiveDeeplinkData(string deeplink)
	{
		// Links are ignored until the tutorial is cleared.
		if ( !PlayerManager.GetInst().m_isClearTutorial )
		{
			return;
		}

		DeepLinkType getType = DeepLinkType.None; 

		JsonTextParser parser = new JsonTextParser ();
		JsonObjectCollection datas = (JsonObjectCollection)parser.Parse (deeplink);
		Debug.Log ("deep link data :::: " + deeplink);

		// All LiveOps popups are closed before the type is checked, even for None.
		IgaworksUnityPluginAOS.LiveOps.destroyAllPopups();

		// For example, type 4 gives Shop_Gacha.
		getType = (DeepLinkType)int.Parse (datas ["type"].GetValue().ToString ());

		if ( getType != DeepLinkType.None )
		{
			LobbyScene_Controller lobbyController = GameObject.Find ("SceneController").GetComponent <LobbyScene_Controller>();

			// Outside the lobby, the link is dropped after the popups are closed.
			if ( lobbyController != null )
			{
				//아이템 획득 패널
				{
					//일일보상
					if (lobbyController.m_pDailyRewardPanel.activeSelf == true)
					{
						// The daily reward panel and the review prompt are closed, if open, before
						// the market opens.
						lobbyController.CloseDailyRewardPanel ();
					}
					
					//인앱리뷰
					if (lobbyController.m_pFeedBackPanel.transform.Find("OkCancelBack").gameObject.activeSelf == true)
					{
						lobbyController.m_pFeedBackPanel.transform.Find("OkCancelBack").GetComponent<UI_OkCancel> ().ClosePanel ();
					}
				}

				switch (getType)
				{
				// Each type opens its matching market tab with PanelState.None.
				case DeepLinkType.Shop_Default: 	lobbyController.OpenMarketPanel (LobbyScene_MarketPanel.PanelTap.Default, LobbyScene_MarketPanel.PanelState.None);			break;
				case DeepLinkType.Shop_SpecialShop: 	lobbyController.OpenMarketPanel (LobbyScene_MarketPanel.PanelTap.SpecialShop, LobbyScene_MarketPanel.PanelState.None);			break;
				case DeepLinkType.Shop_Package: 	lobbyController.OpenMarketPanel (LobbyScene_MarketPanel.PanelTap.Package, LobbyScene_MarketPanel.PanelState.None	);				break;
				case DeepLinkType.Shop_Gacha: 		lobbyController.OpenMarketPanel (LobbyScene_MarketPanel.PanelTap.Gacha, LobbyScene_MarketPanel.PanelState.None);			break;
				case DeepLinkType.Shop_Ruby: 		lobbyController.OpenMarketPanel (LobbyScene_MarketPanel.PanelTap.Ruby, LobbyScene_MarketPanel.PanelState.None);				break;
				case DeepLinkType.Shop_Gold: 		lobbyController.OpenMarketPanel (LobbyScene_MarketPanel.PanelTap.Gold, LobbyScene_MarketPanel.PanelState.None);				break;
				case DeepLinkType.Shop_Fuel: 		lobbyController.OpenMarketPanel (LobbyScene_MarketPanel.PanelTap.Fuel, LobbyScene_MarketPanel.PanelState.None);				break;
				case DeepLinkType.Shop_ETC: 		lobbyController.OpenMarketPanel (LobbyScene_MarketPanel.PanelTap.ETC, LobbyScene_MarketPanel.PanelState.None);				break;
				}
			}
		}
	}

	public void mOnIOSLiveOpsPopupCancel(string result)
	{
		if (m_iStep == 1) 
		{
			Application.Quit ();			
		}
	}

	public void mOnAndroidLiveOpsPopupCancel()
	{
		if (m_iStep == 1) 
		{
			Application.Quit ();			
		}
	}

	public void mOnIOSLiveOpsPopupRequest()
	{
		// iOS gives no success flag, so this always counts the resources as loaded, shows the
		// popup and continues the login with GetAssetBundleVer.
		m_iStep = 1;
		m_isPopupResourceLoad = true;
		LiveOpsPluginIOS.LiveOpsPopupShowPopups("maintenance");
		LoginScene_Controller loginController = GameObject.Find ("SceneController").GetComponent <LoginScene_Controller>();
		loginController.m_pLoginWebRequest.GetAssetBundleVer ();
	}

	public void mOnAndroidLiveOpsPopupRequest(bool isSuccess)
	{
		if (isSuccess) 
		{
			m_iStep = 1;
			m_isPopupResourceLoad = true;
			IgaworksUnityPluginAOS.LiveOps.showPopUp ("maintenance");
			LoginScene_Controller loginController = GameObject.Find ("SceneController").GetComponent <LoginScene_Controller>();
			loginController.m_pLoginWebRequest.GetAssetBundleVer ();
		}
		else 
		{
			// Without resources, the login ends in an error notice in the GameExit state.
			GameObject.Find ("SceneController").GetComponent<LoginScene_Controller>().OpenOkPanel( LanguageManager.GetInst ().GetText ("ERROR_EXCEPTION", PlayerManager.GetInst().GetNickName()), UI_Ok.State.GameExit);
		}
	}

	public void IgaworksSetting()
	{
		LoginScene_Controller loginController = GameObject.Find ("SceneController").GetComponent <LoginScene_Controller>();
		// On the first pass, the user id is the device id and LiveOps follows the "push" setting,
		// which defaults to 1, on. The resource request's callback then shows the popup and
		// continues the login.
		if (!m_isPopupResourceLoad) 
		{
			IgaworksUnityPluginAOS.Common.setUserId (SystemInfo.deviceUniqueIdentifier);
			IgaworksUnityPluginAOS.LiveOps.enableService(PlayerPrefs.GetInt ("push", 1) == 1);
			IgaworksUnityPluginAOS.LiveOps.requestPopupResource ();
			IgaworksUnityPluginAOS.LiveOps.setNotificationIconStyle ("ic_underworld_uto_small", null, "ff1d3741");
		}
		else 
		{
			// Resources already arrived, so the popup is shown and the login continues here.
			m_iStep = 1;
			IgaworksUnityPluginAOS.LiveOps.showPopUp ("maintenance");
			loginController.m_pLoginWebRequest.GetAssetBundleVer ();
		}
	}

	private int ParseDeepLinkIos (string _data, string _key)
	{
		string rtn = string.Empty;
		int indexKey = _data.IndexOf (_key);
		for (int i = indexKey; i < _data.Length; i++)
		{
			if (_data [i].Equals (';'))
				break;

			// Keeps only digit characters from the key up to the first ';'. For "type=12;id=7"
			// with key "id", the index is 8 and the scan of "id=7" gives 7.
			if ('/' < _data [i] && _data [i] < ':')
				rtn += _data [i];	
		}
		return int.Parse (rtn);
	}

	public void OnTokenReceived (object sender, Firebase.Messaging.TokenReceivedEventArgs token) 
	{
		UnityEngine.Debug.Log ("Received Registration Token: " + token.Token);
		// LiveOps receives the Firebase token so it can send pushes.
		IgaworksUnityPluginAOS.LiveOps.registerFCMToken(token.Token);
	}

	public void OnMessageReceived (object sender, Firebase.Messaging.MessageReceivedEventArgs e) 
	{
		Debug.Log("Received a new message from: " + e.Message.From);
	}
}
