using System;
using System.Collections.Generic;
using System.Linq;
using Start;
using UnityEngine;
using Xunit;

public class ServerTests
{
	/// <summary>Makes one DBManager call and runs frames until its answer is in.</summary>
	static ServerResult ask(Action<DBManager.ResultAction> call)
	{
		ServerResult result = null;
		call(r => result = r);
		// Waits at most 100 steps of 0.1 s, about ten seconds, and returns null if no answer came
		// by then.
		for (int i = 0; result == null && i < 100; i++) Program.wait(0.1f);
		return result;
	}

	[Fact]
	public void theBestScoreSentIsLoadedBack()
	{
		Game.start();
		Game.signIn(Guid.NewGuid().ToString(), "Ada", "Tester");
		Assert.True(ask(a => DBManager.sendScore(120, a)).state);
		// The lower score, sent second, must not replace the best, so 120 is what loads back.
		ask(a => DBManager.sendScore(90, a));
		Assert.Equal("120", ask(DBManager.loadMyScore).json["score"].str);
	}

	[Fact]
	public void theLeaderboardListsTheFriendsSentAndThePlayerByScore()
	{
		Game.start();
		string friend = Guid.NewGuid().ToString(), me = Guid.NewGuid().ToString();
		Game.signIn(friend, "Ada", "Tester");
		ask(a => DBManager.sendScore(300, a));
		Game.signIn(me, "Bob", "Tester");
		ask(a => DBManager.sendScore(50, a));
		// The fbid is cleared before the request. The expected list runs by score, 300 and then
		// 50, and the unknown id "nobody" is left out.
		FBUtils.instance.fbid = string.Empty;
		JSONObject scores = ask(a => DBManager.requestLeaderboard(a, new List<string> { friend, "nobody" })).json["scores"];
		Assert.Equal(new[] { friend, me }, scores.list.Select(s => s["fbid"].str));
		Assert.Equal(new[] { "Ada Tester", "300" }, new[] { scores[0]["name"].str, scores[0]["score"].str });
	}

	[Fact]
	public void anOfferIsValidatedOnceForItsDevice()
	{
		Game.start();
		JSONObject offers = ask(DBManager.offers).json["offers"];
		Assert.Equal(3, offers.Count);
		string link = offers[0]["validate_link"].str;
		Assert.StartsWith(Game.server.root, link);
		Assert.Equal("true", ask(a => DBManager.validateOffer(link, a)).json["validated"].str);
		// The same link validates only the first time for this device.
		Assert.Equal("false", ask(a => DBManager.validateOffer(link, a)).json["validated"].str);
	}

	[Fact]
	public void theServerIsUpButAPurchaseIsNotValidated()
	{
		Game.start();
		Assert.Equal("true", ask(DBManager.checkServer).json["validate"].str);
		Assert.Equal("false", ask(a => DBManager.validatePurchase(JSONObject.Create("{\"productId\":\"pack1\"}"), a)).json["validated"].str);
	}

	[Fact]
	public void withoutNetworkEveryCallAnswersNoInternetAtOnce()
	{
		Game.start(network: false);
		var results = new List<ServerResult>();
		DBManager.offers(results.Add);
		DBManager.loadMyScore(results.Add);
		DBManager.validateOffer(Game.server.root + "validateOffer.php?offer=offer_follow", results.Add);
		// No frames run between the calls and these checks, so each answer must arrive before its
		// call returns.
		Assert.All(results, r => Assert.Equal((false, "no_internet"), (r.state, r.text)));
		Assert.Equal(3, results.Count);
	}

	[Fact]
	public void encryptionIsReversibleAndDeterministicAndSecuredPrefsHideTheirKeys()
	{
		Game.start();
		string text = "{\"score\":\"120\",\"name\":\"Ünal\"}";
		Assert.Equal(Encryption.Encrypt(text), Encryption.Encrypt(text));
		Assert.NotEqual(text, Encryption.Encrypt(text));
		Assert.Equal(text, Encryption.Decrypt(Encryption.Encrypt(text)));
		// Text that was never encrypted decrypts to an empty string.
		Assert.Equal(string.Empty, Encryption.Decrypt("not encrypted"));
		SecuredPlayerPrefs.SetInt("myScore", 77);
		Assert.Equal(77, SecuredPlayerPrefs.GetInt("myScore"));
		Assert.DoesNotContain("myScore", System.IO.File.ReadAllText(PlayerPrefs.file));
	}
}
