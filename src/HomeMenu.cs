/*
 * Drives the home screen and its settings. Start reconciles saved preferences, applies the
 * language, colour, sound and notification settings, and starts ads and the Game Center login. It
 * then either plays the menu's intro animation or hides the menu and resumes or starts a game.
 * Button handlers change settings, slide the settings and leaderboard panels (opening one closes
 * the other) and fade the menu out when play begins. Each setting is kept both in
 * SecuredPlayerPrefs and in a static such as Common.colorTheme, AudioListener.volume or
 * Lang.suffix, and each handler updates the stored value, the static and the icon.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class HomeMenu : MonoBehaviour
{

	/// <summary>
	/// Set in Awake, so it is assigned before any Start method runs.
	/// </summary>
	public static HomeMenu instance;
	/// <summary>
	/// When true, Start skips the menu and goes straight into play; Start then clears it.
	/// </summary>
	public static bool autoStart;

	/// <summary>
	/// Rebuilt on each leaderboard load, in the same order as FBUtils.friendsScores.
	/// </summary>
	public static List<int> leaderboardScores;

	public Image bgrImage, soundSettingsImage;

	public RectTransform insideRect, pocoLogo, cupRect,starsRect, settingsPanel, leaderboardPanel, infoYetiRect;

	public Text hiScoreText;

	/// <summary>
	/// Open state of the two slide-in panels; opening one sets the other to false.
	/// </summary>
	private bool settingsPanelState, leaderboardPanelState;

	public Sprite[] colorSprites;

	public Image colorImage;

	public Sprite[] soundSprites;

	public Sprite[] notifSprites;

	public Image notifImage;

	public Sprite[] gamecenterSprites;

	public Image gamecenterImage;

	public LeaderboardItem leaderboardItemPrefab;

	public Text langText;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Runs as a coroutine so that the intro tweens can be awaited one after another.
	/// </summary>
	IEnumerator Start()
	{
		DBManager.login ();

		//check for player prefs reset
		int _ownedStars = SecuredPlayerPrefs.GetInt("owenedStars");
		// The owned-stars count is read before this check so that it survives DeleteAll: a missing
		// or different stored version wipes every key, then writes the current version and
		// restores only that count.
		if(SecuredPlayerPrefs.HasKey("playerPrefsVersion"))
		{
			if(SecuredPlayerPrefs.GetInt("playerPrefsVersion") != Common.playerPrefsVersion)
			{
				SecuredPlayerPrefs.DeleteAll();
				SecuredPlayerPrefs.SetInt("playerPrefsVersion",Common.playerPrefsVersion);
				SecuredPlayerPrefs.SetInt("owenedStars",_ownedStars);
			}
		}
		else
		{
			SecuredPlayerPrefs.DeleteAll();
			SecuredPlayerPrefs.SetInt("playerPrefsVersion",Common.playerPrefsVersion);
			SecuredPlayerPrefs.SetInt("owenedStars",_ownedStars);
		}

		// Makes sure myScore exists before the hi-score text reads it below.
		if(!SecuredPlayerPrefs.HasKey("myScore"))
			SecuredPlayerPrefs.SetInt("myScore",0);

		if(Common.isFirstStart)
		{
			Common.isFirstStart = false;
		}



		//init ads
		AdManager.getInstance();
		AdManager.showBanner();
		AdManager.requestInterstitial();

		GameCenterManager.AuthenticateToGameCenter();

		gamecenterImage.sprite = gamecenterSprites[1];



		// A stored language choice takes priority; otherwise the system language picks one of the
		// supported suffixes, with en as the fallback.
		if(SecuredPlayerPrefs.HasKey("langSuffix"))
			Lang.setSuffix(SecuredPlayerPrefs.GetString("langSuffix"));
		else
		{
			if(Application.systemLanguage == SystemLanguage.Turkish)
				Lang.setSuffix("tr");
			else if(Application.systemLanguage == SystemLanguage.Russian)
				Lang.setSuffix("ru");
			else if(Application.systemLanguage == SystemLanguage.German)
				Lang.setSuffix("de");
			else if(Application.systemLanguage == SystemLanguage.French)
				Lang.setSuffix("fr");
			else if(Application.systemLanguage == SystemLanguage.Spanish)
				Lang.setSuffix("es");
			else if(Application.systemLanguage == SystemLanguage.Italian)
				Lang.setSuffix("it");
			else if(Application.systemLanguage == SystemLanguage.Portuguese)
				Lang.setSuffix("br");
			else
				Lang.setSuffix("en");
		}

		langText.text = Lang.suffix.ToUpper();


		//set color
		if (!SecuredPlayerPrefs.HasKey("colorTheme"))
			SecuredPlayerPrefs.SetInt ("colorTheme", 0);
		// Theme 0 gives black backgrounds and any other value white; the value also indexes
		// colorSprites, so it is expected to be 0 or 1.
		Common.colorTheme = SecuredPlayerPrefs.GetInt ("colorTheme");
		bgrImage.color = Common.colorTheme != 0 ? Color.white : Color.black;
		// pnBgr is found by name, so an object with that name must exist in the scene.
		Image _pnBgrImage = GameObject.Find ("pnBgr").GetComponent<Image> ();
		_pnBgrImage.color = Common.colorTheme != 0 ? Color.white : Color.black;
		colorImage.sprite = colorSprites [Common.colorTheme];

		//set sound
		if (!SecuredPlayerPrefs.HasKey ("soundState"))
			SecuredPlayerPrefs.SetInt ("soundState", 1);
		// soundState is 0 or 1 and becomes the global volume directly; the rounded volume then
		// picks the matching icon.
		AudioListener.volume = SecuredPlayerPrefs.GetInt ("soundState");
		soundSettingsImage.sprite = soundSprites [Mathf.RoundToInt (AudioListener.volume)];

		//set notif
		if (!SecuredPlayerPrefs.HasKey ("notifState"))
			SecuredPlayerPrefs.SetInt ("notifState", 1);
		Common.notifState = SecuredPlayerPrefs.GetInt ("notifState") == 1;
		notifImage.sprite = notifSprites [ Common.notifState == false ? 0 : 1];
		LocalNotification.setup();

		// GameMenu and Block are initialised here, before either branch below generates a board or
		// block.
		GameMenu.instance.init ();
		Block.instance.init ();

		// Both panels start hidden off to the left.
		settingsPanel.anchoredPosition = new Vector2 (-550,settingsPanel.anchoredPosition.y);
		leaderboardPanel.anchoredPosition = new Vector2 (-550,leaderboardPanel.anchoredPosition.y);

		// The menu is shown when the tutorial is active, or when there is no auto start and no
		// saved game; otherwise play resumes at once.
		if(Tutorial2.isActive || (!autoStart && !SavedGame.check()))
		{
			if(FBUtils.instance.isFBLoggedIn)
			{
				FBUtils.instance.loadScoreBoard();
			}

			// The board and next block are generated behind the menu, and PauseMenu.isActive keeps
			// play paused while the menu is up.
			Board.instance.generate(true);
			Block.instance.generateNextRandom(false);
			PauseMenu.isActive = true;

			// Elements start off screen, and the score starts at scale zero, so that the tweens
			// below bring them in.
			insideRect.anchoredPosition = new Vector2(0,2000);
			pocoLogo.anchoredPosition = new Vector2(-1000,20);
			cupRect.anchoredPosition = new Vector2(0,1400);
			hiScoreText.transform.localScale = Vector3.zero;
			hiScoreText.text = SecuredPlayerPrefs.GetInt("myScore")+"";

			// Each WaitForKill pauses the coroutine until that tween ends. The panel drops in over
			// 0.5 s, then the logo slides in while the cup bounces down without being awaited,
			// then the score scales up, and finally the stars slide in.
			Tween _tween = insideRect.DOAnchorPosY(-120,0.5f).SetEase(Ease.OutBack);
			yield return _tween.WaitForKill();

			_tween = pocoLogo.DOAnchorPosX(0,0.5f).SetEase(Ease.OutBack);
			cupRect.DOAnchorPosY(700,1f).SetEase(Ease.OutBounce);
			yield return _tween.WaitForKill();

			_tween = hiScoreText.transform.DOScale(1,0.3f).SetEase(Ease.OutBack);
			yield return _tween.WaitForKill();

			starsRect.DOAnchorPosX(-344,0.3f).SetEase(Ease.OutBack);

		}
		else
		{
			autoStart = false;
			gameObject.SetActive(false);
			PauseMenu.isActive = false;
			// A saved game is loaded onto a board generated with false; without one, a new board
			// and next block are made, as in the menu branch.
			if(SavedGame.check())
			{
				Board.instance.generate(false);
				SavedGame.load();
			}
			else
			{
				Board.instance.generate(true);
				Block.instance.generateNextRandom(false);
			}
		}

		// In the menu branch this runs only after the intro tweens finish, because the yields
		// above come first.
		Lang.executeHierarchy (transform);

	}

	/// <summary>
	/// Called once friend scores are loaded. Destroy takes effect at the end of the frame, so
	/// childCount does not change during the loop, and every child except the last two is removed.
	/// New items are inserted as first siblings, so those last two stay at the end. Item i is
	/// placed at y = 455 - 225*i, which gives 455, 230 and 5 for the first three.
	/// </summary>
	public void onLoadLeaderboardComplete()
	{
		for(int i = 0; i < leaderboardPanel.childCount-2;i++)
		{
			Destroy(leaderboardPanel.GetChild(i).gameObject);
		}

		leaderboardScores = new List<int> ();

		for (int i = 0; i < FBUtils.instance.friendsScores.Count; i++) 
		{
			LeaderboardItem _leaderboardItem = Instantiate (leaderboardItemPrefab);
			_leaderboardItem.transform.SetParent (leaderboardPanel);
			_leaderboardItem.transform.SetAsFirstSibling ();
			_leaderboardItem.GetComponent<RectTransform> ().sizeDelta = new Vector2 (170, 170);
			_leaderboardItem.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (129, 455-225*i);
			_leaderboardItem.transform.localScale = Vector3.one;
			_leaderboardItem.init ( FBUtils.instance.friendsScores[i]);

			leaderboardScores.Add(FBUtils.instance.friendsScores[i].score);
		}
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// The check for an object named MessageDialog stops repeated Escape presses from
			// opening a second quit dialog.
			if(GameObject.Find("MessageDialog") == null)
			{
				MessageDialog.show(Lang.getText("QUIT_THE_GAME"),true).onOkSelected(delegate() {
					Application.Quit();

				});
			}
		}
	}

	/// <summary>
	/// Resets the game timer, counts and reports the game, closes both panels and the info popup,
	/// and tweens the menu out. The menu is hidden, play unpaused and the tutorial shown only when
	/// the 0.7 s background fade completes.
	/// </summary>
	public void onStartClicked()
	{
		GameMenu.instance.clickSound.Play ();
		Common.gameTime = 0;
		Common.gameCount++;
		Analytics.CustomEvent("gameStart", new Dictionary<string, object>
			{
			{ "count", Common.gameCount },
			});
		settingsPanel.DOAnchorPosX (-550,0.4f);
		leaderboardPanel.DOAnchorPosX (-550,0.4f);
		onInfoCloseClick ();

		cupRect.DOAnchorPosY (1400,0.3f).SetEase(Ease.InBack);
		hiScoreText.transform.DOScale (0,0.3f).SetEase (Ease.InBack);
		insideRect.DOAnchorPosY (2000,0.3f).SetEase(Ease.InBack);
		pocoLogo.DOAnchorPosX (1000,0.3f).SetEase(Ease.InBack).SetDelay(0.2f);
		bgrImage.DOFade (0,0.7f).OnComplete (delegate() {
			gameObject.SetActive (false);
			PauseMenu.isActive = false;
			Tutorial2.show ();
		}
		);
	}

	/// <summary>
	/// Flips the settings panel and always closes the leaderboard; closing settings also closes the
	/// info popup.
	/// </summary>
	public void onSettingsClicked()
	{
		GameMenu.instance.clickSound.Play ();
		settingsPanelState = !settingsPanelState;
		settingsPanel.DOAnchorPosX (settingsPanelState == false ? -560 : -270,0.4f);
		leaderboardPanelState = false;
		leaderboardPanel.DOAnchorPosX (leaderboardPanelState == false ? -560 : -270,0.4f);

		if (settingsPanelState == false)
			onInfoCloseClick ();
	}

	public void onSettingsCloseClick()
	{
		onSettingsClicked ();
	}

	public void onLeaderboardCloseClicked()
	{
		toggleLeaderBoard ();
	}

	/// <summary>
	/// An open leaderboard closes at once, and without internet the click does nothing. Otherwise
	/// the panel opens only after the scoreboard has loaded, with a login first when needed.
	/// </summary>
	public void onLeaderboardClicked()
	{
		if (leaderboardPanelState) {
			toggleLeaderBoard ();
			return;
		}

		if (Application.internetReachability == NetworkReachability.NotReachable) {
			return;
		}
			
		if(FBUtils.instance.isFBLoggedIn)
		{
			FBUtils.instance.loadScoreBoard().onComplete(toggleLeaderBoard);
		}
		else
		{
			FBUtils.instance.login().onComplete(onLoginComplete);
		}
	}

	private void onLoginComplete()
	{
		FBUtils.instance.loadScoreBoard().onComplete(toggleLeaderBoard);
	}

	/// <summary>
	/// Toggles the panel after logging out, which closes it when it was open.
	/// </summary>
	public void onFBLogoutClick()
	{
		FBUtils.instance.logout ();
		toggleLeaderBoard ();
	}

	/// <summary>
	/// Counterpart of onSettingsClicked: it closes the info popup, flips the leaderboard and forces
	/// settings closed.
	/// </summary>
	public void toggleLeaderBoard()
	{
		onInfoCloseClick ();
		leaderboardPanelState = !leaderboardPanelState;
		leaderboardPanel.DOAnchorPosX (leaderboardPanelState == false ? -550 : -270,0.4f);
		settingsPanelState = false;
		settingsPanel.DOAnchorPosX (settingsPanelState == false ? -550 : -270,0.4f);
	}

	public void onColorClicked()
	{
		GameMenu.instance.clickSound.Play ();
		// 1 - theme flips between 0 and 1; the choice is saved and applied to both backgrounds and
		// the icon, as in Start.
		Common.colorTheme = 1 - Common.colorTheme;
		SecuredPlayerPrefs.SetInt ("colorTheme", Common.colorTheme);
		bgrImage.color = Common.colorTheme != 0 ? Color.white : Color.black;
		Image _pnBgrImage = GameObject.Find ("pnBgr").GetComponent<Image> ();
		_pnBgrImage.color = Common.colorTheme != 0 ? Color.white : Color.black;
		colorImage.sprite = colorSprites [Common.colorTheme];
	}

	public void onTutorialReset()
	{
		GameMenu.instance.clickSound.Play ();
		Tutorial2.section = 0;
		onStartClicked ();
	}

	public void onSoundOnOffClick()
	{
		// 1 - volume switches between 0 and 1. The click sound plays after the change, so it is
		// heard when sound is turned on and muted when it is turned off.
		AudioListener.volume = 1 - AudioListener.volume;
		SecuredPlayerPrefs.SetInt("soundState",Mathf.RoundToInt( AudioListener.volume));
		soundSettingsImage.sprite = soundSprites [Mathf.RoundToInt(AudioListener.volume)];
		GameMenu.instance.clickSound.Play ();
	}

	public void onLangClick()
	{
		GameMenu.instance.clickSound.Play ();
		// After the language changes, the label and every localised text under this menu are
		// refreshed.
		Lang.nextLanguage();
		langText.text = Lang.suffix.ToUpper();
		Lang.executeHierarchy (transform);
	}

	public void onNoitificationClick()
	{
		GameMenu.instance.clickSound.Play ();
		Common.notifState = !Common.notifState;
		// Saved as 1 or 0, which is how Start reads it back.
		SecuredPlayerPrefs.SetInt("notifState",Common.notifState == false ? 0 : 1);
		notifImage.sprite = notifSprites [ Common.notifState == false ? 0 : 1];
		LocalNotification.setup ();
	}

	/// <summary>
	/// Shrinks the info popup and deactivates it when the tween ends; onInfoClick uses that active
	/// flag to decide whether to open or close.
	/// </summary>
	public void onInfoCloseClick()
	{
		GameMenu.instance.clickSound.Play ();

		infoYetiRect.DOScale (0,0.3f).SetEase (Ease.InBack).OnComplete (delegate() {
			infoYetiRect.gameObject.SetActive (false);

		});
	}

	public void onInfoClick()
	{
		GameMenu.instance.clickSound.Play ();


		if (infoYetiRect.gameObject.activeSelf) {
			onInfoCloseClick ();
		} else {
			// Opening starts from scale zero so that the popup grows in.
			infoYetiRect.localScale = Vector3.zero;
			infoYetiRect.gameObject.SetActive (true);
			infoYetiRect.DOScale (1,0.3f).SetEase (Ease.OutBack);
		}
	}

	public void onGamecenterClick()
	{
		GameMenu.instance.clickSound.Play ();
		GameCenterManager.ShowLeaderboard();
	}

	public void onContactClick()
	{
		GameMenu.instance.clickSound.Play ();
		string email = "info@studio.example";
		string subject = "Poco";
		Application.OpenURL("mailto:" + email + "?subject=" + subject);

	}

	public void onOfferClick()
	{
		OfferDialog.show (null);
	}


	public void onRateUsClick()
	{
		GameMenu.instance.clickSound.Play ();

		// Builds the localised rate-us popup with store links and listeners that only log the
		// choice made, then shows it.
		MNRateUsPopup _popup =  new MNRateUsPopup(Lang.getText("RATE_US"), Lang.getText("RATE_US_PLEASE"), Lang.getText("RATE_US"), Lang.getText("NO_THANKS"), Lang.getText("LATER"));

		_popup.SetAppleId("itms-apps://itunes.apple.com/idYOUR_APPLE_APP_ID?mt=8");

		//you can set Android application URL directly or using application identifier
		_popup.SetAndroidAppUrl("market://details?id=YOUR_ANDROID_PACKAGE_NAME");

		_popup.AddDeclineListener(delegate{
			Debug.Log("rate us declined");
		});

		_popup.AddRemindListener(delegate{
			Debug.Log("remind me later");
		});

		_popup.AddRateUsListener(delegate{
			Debug.Log("rate us!!!");
		});

		_popup.AddDismissListener(delegate{
			Debug.Log("rate us dialog dismissed :(");
		});

		_popup.Show();
	}
}
