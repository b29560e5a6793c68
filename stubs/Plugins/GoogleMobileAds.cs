// Stand-in for the Google Mobile Ads (AdMob) Unity SDK: records each call; no ad ever fills (the video fails to load, the banner never loads), and a video asked to show reports closed without reward.
using System;
using System.Collections.Generic;

// the events that only an ad that fills would raise are never raised
#pragma warning disable 67

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public Builder AddTestDevice(string deviceId) { return this; }

			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdSize
	{
		public static readonly AdSize MediumRectangle = new AdSize();
	}

	public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

	public class AdFailedToLoadEventArgs : EventArgs
	{
	}

	public class Reward : EventArgs
	{
	}

	public class BannerView
	{
		public static readonly List<string> events = new List<string>();

		public event EventHandler<EventArgs> OnAdLoaded;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			events.Add("BannerView(" + adUnitId + ", " + position + ")");
		}

		// no banner ever fills: OnAdLoaded is never raised
		public void LoadAd(AdRequest request)
		{
			events.Add("LoadAd");
		}

		public void Show() { events.Add("Show"); }

		public void Hide() { events.Add("Hide"); }
	}

	public class RewardBasedVideoAd
	{
		public static readonly List<string> events = new List<string>();

		public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd();

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		RewardBasedVideoAd() { }

		public void LoadAd(AdRequest request, string adUnitId)
		{
			events.Add("LoadAd(" + adUnitId + ")");
			if (OnAdFailedToLoad != null) {
				OnAdFailedToLoad(this, new AdFailedToLoadEventArgs());
			}
		}

		public bool IsLoaded() { return false; }

		// nothing to play: closed at once, without reward
		public void Show()
		{
			events.Add("Show");
			if (OnAdClosed != null) {
				OnAdClosed(this, EventArgs.Empty);
			}
		}
	}
}
