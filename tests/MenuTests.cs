/*
 * Drives the menus by clicking their handlers by name through Program, then checks which dialogs
 * are open and what got stored. Each test begins with Game.newGame or Game.start. Program.wait
 * runs frames so that closing animations and scene changes finish before the asserts read state.
 */
using Start;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void thePauseMenuResumesOnItsButtonAndOnEscape()
	{
		Game.newGame();
		Program.click("onPauseClicked");
		Assert.True(Game.isOpen("PauseMenu"));
		// The one-second wait comes before the check, so the assert reads the menu only after its
		// close has had frames to run.
		Program.click("onResumeClick");
		Program.wait(1);
		Assert.False(Game.isOpen("PauseMenu"));
		Program.click("onPauseClicked");
		Program.run("key escape");
		Program.wait(1);
		Assert.False(Game.isOpen("PauseMenu"));
	}

	[Fact]
	public void thePauseMenuSetsSoundAndColourAndOpensTheStoreAndOffers()
	{
		Game.newGame();
		Program.click("onPauseClicked");
		Program.click("onSoundClick");
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal(0, SecuredPlayerPrefs.GetInt("soundState"));
		int theme = Common.colorTheme;
		Program.click("onColorClick");
		// The theme switches between 0 and 1, so the stored value must be 1 minus the theme read
		// before the click; for example, 0 becomes 1.
		Assert.Equal(1 - theme, SecuredPlayerPrefs.GetInt("colorTheme"));
		Program.click("onStoreClicked");
		Assert.True(Game.isOpen("StoreDialog"));
		Program.click("onOfferClick");
		Program.wait(1);
		Assert.True(Game.isOpen("OfferDialog"));
	}

	[Fact]
	public void pauseHomeEndsTheGameAndRestartStartsAnother()
	{
		Game.newGame();
		// Placing a block first makes the score non-zero, so the zero score after the restart
		// shows that a new game began.
		Game.draw(Game.fit());
		Program.click("onPauseClicked");
		Program.click("onRestartClick");
		Program.wait(3);
		Assert.False(Game.isOpen("HomeMenu"));
		Assert.Equal(0, GameMenu.instance.score);
		Program.click("onPauseClicked");
		Program.click("onHomeClick");
		Program.wait(3);
		Assert.True(Game.isOpen("HomeMenu"));
		Assert.False(SavedGame.check());
	}

	[Fact]
	public void restartTappedWhileThePauseMenuHidesLeavesTheGameAndItsSave()
	{
		Game.newGame();
		Cell[] cells = Game.draw(Game.fit());
		Program.click("onPauseClicked");
		Program.click("onResumeClick");
		// Restart is tapped right after resume, while the pause menu is still hiding. The asserts
		// expect that tap to do nothing, so the save and the score of the drawn cells both remain.
		Program.click("onRestartClick");
		Program.wait(2);
		Assert.True(SavedGame.check());
		Assert.Equal(cells.Length, GameMenu.instance.score);
	}

	[Fact]
	public void theHomeSettingsSetSoundColourLanguageAndNotifications()
	{
		Game.start();
		Program.click("onSettingsClicked");
		Program.wait(1);
		Program.click("onSoundOnOffClick");
		Assert.Equal(0, AudioListener.volume);
		Program.click("onColorClicked");
		Assert.Equal(1, SecuredPlayerPrefs.GetInt("colorTheme"));
		string text = Lang.getText("CHECK_INTERNET");
		Program.click("onLangClick");
		Assert.Equal(Lang.suffix.ToUpper(), GameObject.Find("langText").GetComponent<UnityEngine.UI.Text>().text);
		Assert.NotEqual(text, Lang.getText("CHECK_INTERNET"));
		// Notifications are expected to be scheduled by default, and the toggle both cancels them
		// and stores notifState 0.
		Assert.True(LocalNotification.isScheduled);
		Program.click("onNoitificationClick");
		Assert.False(LocalNotification.isScheduled);
		Assert.Equal(0, SecuredPlayerPrefs.GetInt("notifState"));
	}

	[Fact]
	public void theHomeMenuOpensInfoContactAndRateUs()
	{
		Game.start();
		Program.click("onInfoClick");
		Program.wait(1);
		Assert.True(Game.isOpen("infoYetiRect"));
		Program.click("onContactClick");
		Assert.StartsWith("mailto:", Application.openedURL);
		Program.click("onRateUsClick");
		Assert.True(Game.isOpen("HomeMenu"));
	}

	[Fact]
	public void tutorialResetBringsTheScriptedGameBackAndSkipEndsIt()
	{
		Game.start();
		// The stars read here must be unchanged after the skip, so skipping the tutorial gives no
		// stars.
		int stars = GameMenu.instance.owenedStars;
		Program.click("onTutorialReset");
		Program.wait(1);
		Assert.True(Tutorial2.isActive);
		Program.click("onSkipClicked");
		Program.wait(1);
		Assert.False(Tutorial2.isActive);
		Assert.Equal(stars, GameMenu.instance.owenedStars);
	}
}
