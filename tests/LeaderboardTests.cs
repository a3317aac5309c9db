/*
 * Checks the Facebook friends leaderboard, the Poco marker shown while a game's score passes a
 * friend's, and GameCenterManager sign-in and score reporting, each test on a fresh launch from
 * Game.start. Friend scores reach the shared game server through DBManager.sendScore, and the
 * player's Facebook profile is read from the JSON file named by FB.userFile.
 */
using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using Start;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class LeaderboardTests
{
	/// <summary>Launches as a Facebook user whose one friend has already sent the given score.</summary>
	static string[] startWithFriend(int friendScore)
	{
		// Sends the friend's score under the friend's fbid, then empties fbid and writes a user
		// file listing that id as a friend, so the leaderboard click signs in as the player;
		// returns the player's id, then the friend's.
		string me = Guid.NewGuid().ToString(), friend = Guid.NewGuid().ToString();
		Game.start();
		Game.signIn(friend, "Ada", "Friend");
		DBManager.sendScore(friendScore, r => {});
		FBUtils.instance.fbid = string.Empty;
		FB.userFile = Path.Combine(Path.GetTempPath(), me + ".json");
		File.WriteAllText(FB.userFile, "{\"id\":\"" + me + "\",\"first_name\":\"Bob\",\"last_name\":\"Player\",\"email\":\"bob@example.com\",\"friends\":[\"" + friend + "\"]}");
		Program.click("onLeaderboardClicked");
		Program.wait(1);
		return new[] { me, friend };
	}

	[Fact]
	public void facebookSignInListsTheFriendsScoresAndLogoutSignsOut()
	{
		string[] ids = startWithFriend(250);
		Assert.True(FBUtils.instance.isFBLoggedIn);
		Assert.Equal(ids[0], FBUtils.instance.fbid);
		// Exactly one row is expected, the friend's, its name joined from first and last name.
		LeaderboardItem item = Assert.Single(HomeMenu.instance.leaderboardPanel.GetComponentsInChildren<LeaderboardItem>());
		Assert.Equal(("Ada Friend", "250"), (item.nameText.text, item.scoreText.text));
		Program.click("onFBLogoutClick");
		Assert.False(FBUtils.instance.isFBLoggedIn);
		Assert.Empty(FBUtils.instance.friendsScores);
	}

	[Fact]
	public void aFriendWithoutAProfileIdIsListedToo()
	{
		Game.start();
		// A friend with an empty profile id, added directly and shown through
		// onLoadLeaderboardComplete, must still get a row at full scale after a frame.
		FBUtils.instance.friendsScores.Add(new FriendData(1, "Ada Friend", 250, string.Empty));
		HomeMenu.instance.onLoadLeaderboardComplete();
		Program.wait(1);
		Assert.Equal(1f, Assert.Single(HomeMenu.instance.leaderboardPanel.GetComponentsInChildren<LeaderboardItem>()).transform.localScale.x);
	}

	[Fact]
	public void signInBringsBackTheBestScoreKeptOnTheServer()
	{
		string[] ids = startWithFriend(5);
		FBUtils.instance.setScore(400);
		Program.wait(1);
		// Clearing the local best before signing out and in again means the 400 can only come back
		// from the server.
		SecuredPlayerPrefs.SetInt("myScore", 0);
		Program.click("onFBLogoutClick");
		Program.click("onLeaderboardClicked");
		Program.wait(1);
		Assert.Equal(400, SecuredPlayerPrefs.GetInt("myScore"));
		Assert.Equal(new[] { ids[0], ids[1] }, FBUtils.instance.friendsScores.Select(f => f.fbid));
	}

	[Fact]
	public void pocoComesWhenTheScorePassesAFriendAndPopsWhenPlaced()
	{
		startWithFriend(2);
		Game.pressStart();
		Game.draw(Game.fit());
		// With the friend at 2, the first placed block brings Poco for that friend, and the next
		// one removes it, leaving pocoScore at -1.
		Assert.Equal(2, GameMenu.instance.pocoScore);
		Assert.Equal("Ada Friend", GameMenu.instance.pocoName);
		Assert.Contains("poco Ada Friend 2", Program.show());
		Assert.True(Game.isOpen("Poco"));
		// The friend's name must have replaced the placeholder in the text.
		Assert.DoesNotContain("{0}", GameObject.Find("Poco").GetComponent<Poco>().friendNameText.text);
		Game.draw(Game.fit());
		Assert.Equal(-1, GameMenu.instance.pocoScore);
		Assert.False(Game.isOpen("Poco"));
	}

	[Fact]
	public void afterALogoutAGamePastAFormerFriendsScoreGoesOnWithoutPoco()
	{
		startWithFriend(2);
		Program.click("onFBLogoutClick");
		Game.pressStart();
		Game.draw(Game.fit());
		Game.draw(Game.fit());
		Assert.True(GameMenu.instance.score > 2);
		Assert.Equal(-1, GameMenu.instance.pocoScore);
		Assert.False(Game.isOpen("Poco"));
	}

	static bool reported(int score)
	{
		// LoadScores must call back before it returns, since scores is read right after.
		IScore[] scores = null;
		Social.LoadScores("YOUR_LEADERBOARD_ID", s => scores = s);
		return scores.Any(s => s.formattedValue == score.ToString() && s.userID == SystemInfo.deviceName);
	}

	[Fact]
	public void playGamesSignsInAtStartTakesTheBestScoreAndShowsTheLeaderboard()
	{
		Game.newGame();
		Assert.True(GameCenterManager.isLoggedIn);
		Game.draw(Game.fit());
		Assert.True(reported(GameMenu.instance.score));
		// Standard output is captured to read what ShowLeaderboard prints, then restored in
		// finally to an auto-flushing writer so later output still appears.
		var output = new StringWriter();
		Console.SetOut(output);
		try { GameCenterManager.ShowLeaderboard(); }
		finally { Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true }); }
		Assert.Contains("leaderboard YOUR_LEADERBOARD_ID: ", output.ToString());
		Assert.Equal(1, SecuredPlayerPrefs.GetInt("GamecenterActivate"));
	}

	[Fact]
	public void playGamesSignsInByItselfOnTheNextLaunchAndReportsANewBest()
	{
		Game.start();
		// Starting again on the same prefs file acts as a relaunch, which should sign in with no
		// click.
		Game.start(PlayerPrefs.file);
		Assert.True(GameCenterManager.isLoggedIn);
		Program.click("onStartClicked");
		Program.wait(1);
		Game.draw(Game.fit());
		Assert.True(reported(SecuredPlayerPrefs.GetInt("myScore")));
	}
}
