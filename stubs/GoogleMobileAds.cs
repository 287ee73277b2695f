// Stands in for the Google Mobile Ads plugin: a rewarded video loads and plays at once and is reported watched.
using System;

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		public static void Initialize(string appId)
		{
		}
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public class RewardBasedVideoAd
	{
		// A test sets this to make every load fail.
		public static bool FailToLoad = false;

		private static RewardBasedVideoAd m_pInst;
		public static RewardBasedVideoAd Instance
		{
			get
			{
				if (m_pInst == null)
					m_pInst = new RewardBasedVideoAd();
				return m_pInst;
			}
		}

		private bool m_isLoaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdCompleted;
#pragma warning disable 0067
		// Nothing leaves the application here.
		public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore 0067

		public void LoadAd(AdRequest request, string adUnitId)
		{
			m_isLoaded = !FailToLoad;
			if (m_isLoaded)
			{
				if (OnAdLoaded != null)
					OnAdLoaded(this, EventArgs.Empty);
			}
			else if (OnAdFailedToLoad != null)
				OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
		}

		public bool IsLoaded()
		{
			return m_isLoaded;
		}

		// Plays the whole video at once; the ad is used up before Closed, so a reload there works.
		public void Show()
		{
			if (!m_isLoaded)
				return;
			m_isLoaded = false;
			if (OnAdOpening != null)
				OnAdOpening(this, EventArgs.Empty);
			if (OnAdStarted != null)
				OnAdStarted(this, EventArgs.Empty);
			if (OnAdRewarded != null)
				OnAdRewarded(this, new Reward { Type = "reward", Amount = 1 });
			if (OnAdCompleted != null)
				OnAdCompleted(this, EventArgs.Empty);
			if (OnAdClosed != null)
				OnAdClosed(this, EventArgs.Empty);
		}
	}
}
