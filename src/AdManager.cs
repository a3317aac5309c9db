/*
 * Shows Google Mobile Ads: a bottom banner, interstitials between games and rewarded videos. When
 * an ad cannot be had, the banner and the interstitial fall back to the house ads of YetiAds.
 * Buying ad removal stops banners and interstitials; an interstitial's callback always runs.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// The single manager lives on a GameObject that getInstance makes on first use and keeps across
/// scene loads. Every public entry point is static and goes through getInstance, so no scene has to
/// hold an AdManager.
/// </summary>
public class AdManager : MonoBehaviour
{
	public delegate void IntersitialResult();

	static AdManager m_instance;

	public string bannerId = "ca-app-pub-banner";
	public string interstitialId = "ca-app-pub-interstitial";
	public string rewardedVideoId = "ca-app-pub-rewarded";

	BannerView banner;
	InterstitialAd interstitial;
	/// <summary>
	/// Set by showInterstitial only when a loaded ad is shown. It is invoked from the close handler
	/// that requestInterstitial attaches.
	/// </summary>
	IntersitialResult interstitialResult;
	Action<bool> rewardedVideoResult;
	/// <summary>
	/// Reset to false before each show and set by the reward event. A video closed before its
	/// reward therefore reports false.
	/// </summary>
	bool rewarded;

	/// <summary>
	/// The value is stored as 1 or 0, and any stored value other than 1 reads as not purchased.
	/// </summary>
	public static bool removeAdsPurchased
	{
		get { return SecuredPlayerPrefs.GetInt("removeAdsPurchased") == 1; }
		set { SecuredPlayerPrefs.SetInt("removeAdsPurchased", value ? 1 : 0); }
	}

	public static AdManager getInstance()
	{
		// Unity's bool test treats a destroyed component as false, so a destroyed manager is
		// replaced rather than reused.
		if (!m_instance)
		{
			GameObject _obj = new GameObject("AdManager");
			DontDestroyOnLoad(_obj);
			m_instance = _obj.AddComponent<AdManager>();
		}
		return m_instance;
	}

	/// <summary>
	/// Awake runs once per manager, so these handlers are attached once to the shared
	/// RewardBasedVideoAd instance. That is why the callback and reward flag live in fields rather
	/// than in per-show handlers.
	/// </summary>
	void Awake()
	{
		RewardBasedVideoAd.Instance.OnAdRewarded += (sender, args) => rewarded = true;
		RewardBasedVideoAd.Instance.OnAdClosed += (sender, args) =>
		{
			// The next video starts loading before the caller's callback runs.
			requestRewardedVideo();
			if (rewardedVideoResult != null) rewardedVideoResult(rewarded);
			// Cleared so that one close reports to its caller only once.
			rewardedVideoResult = null;
		};
		requestRewardedVideo();
	}

	void requestRewardedVideo()
	{
		RewardBasedVideoAd.Instance.LoadAd(new AdRequest.Builder().Build(), rewardedVideoId);
	}

	public static void showBanner()
	{
		// Once ad removal is bought, nothing is created, not even the house banner.
		if (removeAdsPurchased) return;

		AdManager _manager = getInstance();
		_manager.banner = new BannerView(_manager.bannerId, AdSize.Banner, AdPosition.Bottom);
		// If the Google banner fails to load, the YetiAds house banner is shown in its place.
		_manager.banner.OnAdFailedToLoad += (sender, args) => YetiAds.showBanner();
		_manager.banner.LoadAd(new AdRequest.Builder().Build());
	}

	/// <summary>
	/// Builds and loads a fresh InterstitialAd on each call. Until this has run once, interstitial
	/// is null and showInterstitial falls back to YetiAds.
	/// </summary>
	public static void requestInterstitial()
	{
		AdManager _manager = getInstance();
		_manager.interstitial = new InterstitialAd(_manager.interstitialId);
		_manager.interstitial.OnAdClosed += (sender, args) =>
		{
			// The next ad starts loading before the game's callback, so a new one loads while play
			// resumes.
			requestInterstitial();
			if (_manager.interstitialResult != null) _manager.interstitialResult();
		};
		_manager.interstitial.LoadAd(new AdRequest.Builder().Build());
	}

	/// <summary>
	/// The result goes down exactly one path. It runs at once when ads are removed, on the ad's
	/// close when a loaded ad exists, and otherwise it is handed to YetiAds.
	/// </summary>
	public static void showInterstitial(IntersitialResult _result)
	{
		AdManager _manager = getInstance();
		if (removeAdsPurchased)
		{
			if (_result != null) _result();
		}
		else if (_manager.interstitial != null && _manager.interstitial.IsLoaded())
		{
			_manager.interstitialResult = _result;
			_manager.interstitial.Show();
		}
		else
		{
			YetiAds.showIntersitital(_result);
		}
	}

	public static bool checkRewardedVideo()
	{
		// Called for its side effect: the first call creates the manager, whose Awake hooks the
		// handlers and starts the first load, so that very first check can come before any video
		// has loaded.
		getInstance();
		return RewardBasedVideoAd.Instance.IsLoaded();
	}

	public static void showRewardedVideo(Action<bool> _result)
	{
		// Without a loaded video, the caller gets false at once and nothing is shown.
		if (!checkRewardedVideo())
		{
			_result(false);
			return;
		}
		// rewarded is cleared before the callback is stored and the video shown, so a reward from
		// an earlier video cannot reach this result.
		getInstance().rewarded = false;
		getInstance().rewardedVideoResult = _result;
		RewardBasedVideoAd.Instance.Show();
	}
}
