// Stands in for the IGAWorks AdBrix/LiveOps plugins: calls are kept in static state, nothing is sent; popup resources always load.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IgaworksUnityAOS
{
	public class IgaworksUnityPluginAOS
	{
		public static Action OnLiveOpsCancelPopupBtnClick;
		public static Action<bool> OnRequestPopupResource;
		public static Action<string> OnReceiveDeeplinkData;

		public static bool m_isInit;

		public static void InitPlugin()
		{
			m_isInit = true;
		}

		public static class Common
		{
			public static string m_strUserId;

			public static void setUserId(string userId)
			{
				m_strUserId = userId;
			}
		}

		public static class Adbrix
		{
			// The events sent, in order: "first:<activity>" or "retention:<activity>[:<sub activity>]".
			public static List<string> m_lEvents = new List<string>();

			public static void firstTimeExperience(string userActivity)
			{
				m_lEvents.Add("first:" + userActivity);
			}

			public static void retention(string userActivity)
			{
				m_lEvents.Add("retention:" + userActivity);
			}

			public static void retention(string userActivity, string subActivity)
			{
				m_lEvents.Add("retention:" + userActivity + ":" + subActivity);
			}
		}

		public static class LiveOps
		{
			public static bool m_isPopupEventListener;
			public static bool m_isServiceEnabled;
			public static string m_strFCMToken;
			public static string m_strSmallIcon;
			public static string m_strLargeIcon;
			public static string m_strIconARGB;
			// Space keys of the popups open now, in the order shown.
			public static List<string> m_lShownPopups = new List<string>();

			public static void setLiveOpsPopupEventListener()
			{
				m_isPopupEventListener = true;
			}

			public static void enableService(bool enable)
			{
				m_isServiceEnabled = enable;
			}

			public static void registerFCMToken(string token)
			{
				m_strFCMToken = token;
			}

			// The resources are there at once: the callback gets success before this returns.
			public static void requestPopupResource()
			{
				if (OnRequestPopupResource != null)
					OnRequestPopupResource(true);
			}

			public static void setNotificationIconStyle(string smallIconName, string largeIconName, string ARGB)
			{
				m_strSmallIcon = smallIconName;
				m_strLargeIcon = largeIconName;
				m_strIconARGB = ARGB;
			}

			public static void showPopUp(string spaceKey)
			{
				m_lShownPopups.Add(spaceKey);
			}

			public static void destroyAllPopups()
			{
				m_lShownPopups.Clear();
			}
		}
	}
}

public class IgaworksCorePluginIOS : MonoBehaviour
{
}

public class AdBrixPluginIOS : MonoBehaviour
{
}

public class LiveOpsPluginIOS : MonoBehaviour
{
	// Space keys of the popups shown, in order.
	public static List<string> m_lShownPopups = new List<string>();

	public static void LiveOpsPopupShowPopups(string spaceKey)
	{
		m_lShownPopups.Add(spaceKey);
	}
}
