// Stand-in for the Google Mobile Ads plugin: with the network on an ad loads, and showing it prints
// it and closes it at once (a rewarded video reports a reward first); with the network off a load fails.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message;
	}

	public class CustomNativeEventArgs : EventArgs {}

	public class Reward : EventArgs
	{
		public string Type = "stars";
		public double Amount = 1;
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}

	public abstract class Ad
	{
		protected readonly string adUnitId;
		protected bool loaded;
		public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		protected Ad(string adUnitId) { this.adUnitId = adUnitId; }

		protected void load()
		{
			loaded = Application.internetReachability != NetworkReachability.NotReachable;
			if (loaded) OnAdLoaded?.Invoke(this, EventArgs.Empty);
			else OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Network Error" });
		}
		public bool IsLoaded() { return loaded; }
		protected void close() { loaded = false; OnAdClosed?.Invoke(this, EventArgs.Empty); }
	}

	public class BannerView : Ad
	{
		public BannerView(string adUnitId, AdSize size, Enum position) : base(adUnitId) {}
		public void LoadAd(AdRequest request)
		{
			load();
			if (loaded) Console.WriteLine("ad banner " + adUnitId);
		}
	}

	public class InterstitialAd : Ad
	{
		public InterstitialAd(string adUnitId) : base(adUnitId) {}
		public void LoadAd(AdRequest request) { load(); }
		public void Show()
		{
			Console.WriteLine("ad interstitial " + adUnitId);
			close();
		}
	}

	public class RewardBasedVideoAd : Ad
	{
		public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd();
		public event EventHandler<Reward> OnAdRewarded;

		RewardBasedVideoAd() : base(null) {}
		public void LoadAd(AdRequest request, string adUnitId) { load(); }
		public void Show()
		{
			Console.WriteLine("ad rewarded video");
			OnAdRewarded?.Invoke(this, new Reward());
			close();
		}
	}
}
