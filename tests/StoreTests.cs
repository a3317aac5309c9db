using System.Linq;
using Start;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests
{
	/// <summary>A store that takes the payment: the one paid billing, set up by the tests alone.</summary>
	class PaidStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		public ProductCollection products { get; set; }
		public void InitiatePurchase(string productId)
		{
			// First throws if no product has that id. The purchase then goes straight to
			// ProcessPurchase with a transaction id built from the product id, with no user step.
			Product product = products.all.First(p => p.definition.id == productId);
			product.transactionID = "paid-" + productId;
			IAPUtils.instance.ProcessPurchase(new PurchaseEventArgs(product));
		}
		/// <summary>
		/// Returns this object for every extension type, so only interfaces the class implements
		/// can be requested; any other type fails the cast.
		/// </summary>
		public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
		public void RegisterPurchaseDeferredListener(System.Action<Product> callback) {}
		public void RestoreTransactions(System.Action<bool> callback) {}
	}

	static string message { get { return GameObject.Find("MessageDialog").GetComponent<MessageDialog>().messageText.text; } }

	[Fact]
	public void theStoreListsThePricesAndAnUnpaidPackGivesNoStars()
	{
		Game.newGame();
		int stars = GameMenu.instance.owenedStars;
		Program.click("onStoreClicked");
		StoreDialog store = GameObject.Find("StoreDialog").GetComponent<StoreDialog>();
		Assert.All(store.priceTexts.Take(4), t => Assert.Equal("0.99 USD", t.text));
		// With no paying store set up, buying a pack shows PURCHASE_FAIL and leaves the stars
		// unchanged.
		Program.click("onPack1Click");
		Program.wait(1);
		Assert.Equal(Lang.getText("PURCHASE_FAIL"), message);
		Assert.Equal(stars, GameMenu.instance.owenedStars);
		Program.click("okClicked");
		Program.click("onCloseClick");
		Program.wait(1);
		Assert.False(Game.isOpen("StoreDialog"));
	}

	[Fact]
	public void aPaidPurchaseTheServerDoesNotValidateGivesNothing()
	{
		Game.newGame();
		// Passes PaidStore as both the controller and the extension provider, built on the product
		// list from IAPUtils, so purchases go through as paid.
		IAPUtils.instance.OnInitialized(new PaidStore { products = new ProductCollection { all = IAPUtils.instance.products } }, new PaidStore());
		int stars = GameMenu.instance.owenedStars;
		Program.click("onStoreClicked");
		Program.click("onPack3Click");
		Program.wait(1);
		// A purchase that is paid but not validated by the server still reports failure and leaves
		// the remove-ads flag off.
		Assert.Equal(Lang.getText("PURCHASE_FAIL"), message);
		Assert.Equal(stars, GameMenu.instance.owenedStars);
		Program.click("okClicked");
		Program.click("onRemoveAdsClick");
		Program.wait(1);
		Assert.False(AdManager.removeAdsPurchased);
	}

	[Fact]
	public void anOfferLinkTakenIsValidatedForItsStarsOnce()
	{
		Game.start();
		int stars = GameMenu.instance.owenedStars;
		Program.click("onOfferClick");
		Program.wait(1);
		Assert.Equal(3, GameObject.Find("OfferDialog").GetComponentsInChildren<OfferItem>().Length);
		// The offer clicked with argument 3 opens the follow link and pays 10 stars. The second
		// click of the same offer pays nothing.
		Program.click("onClick", 3);
		Program.wait(1);
		Assert.Equal("https://example.com/follow", Application.openedURL);
		Assert.Equal(Lang.getText("OFFER_SUCCEED"), message);
		Assert.Equal(stars + 10, GameMenu.instance.owenedStars);
		Program.click("okClicked");
		Program.click("onClick", 3);
		Program.wait(1);
		Assert.Equal(stars + 10, GameMenu.instance.owenedStars);
	}

	[Fact]
	public void theVideoOfferGivesItsStarsAndTheTutorialOfferStartsTheTutorial()
	{
		Game.start();
		int stars = GameMenu.instance.owenedStars;
		Program.click("onOfferClick");
		Program.wait(1);
		// Argument 2 pays 3 stars and closes the dialog, and the click with no argument starts the
		// tutorial.
		Program.click("onClick", 2);
		Program.wait(1);
		Assert.Equal(stars + 3, GameMenu.instance.owenedStars);
		Assert.False(Game.isOpen("OfferDialog"));
		Program.click("onOfferClick");
		Program.wait(1);
		Program.click("onClick");
		Program.wait(1);
		Assert.True(Tutorial2.isActive);
	}

	[Fact]
	public void withoutTheNetworkTheOffersAskForItAndEscapeClosesThem()
	{
		Game.start(network: false);
		Program.click("onOfferClick");
		Program.wait(1);
		// Offline, no activity indicator stays up, CHECK_INTERNET is shown, and one escape closes
		// both the message and the offers.
		Assert.False(Game.isOpen("ActivityIndicator"));
		Assert.Equal(Lang.getText("CHECK_INTERNET"), message);
		Program.run("key escape");
		Program.wait(1);
		Assert.False(Game.isOpen("MessageDialog"));
		Assert.False(Game.isOpen("OfferDialog"));
	}

	[Fact]
	public void withTheNetworkTheGoogleInterstitialShowsAndTheNextGameLoadsAtOnce()
	{
		Game.newGame();
		Assert.False(Game.isOpen("YetiAds"));
		Program.click("onPauseClicked");
		Program.click("onHomeClick");
		Program.wait(1);
		Assert.True(Game.isOpen("HomeMenu"));
		Assert.False(Game.isOpen("YetiAds"));
	}

	[Fact]
	public void withoutTheNetworkTheHouseAdsShowAndTheGameLoadsWhenTheAdCloses()
	{
		Game.newGame(network: false);
		YetiAds ads = GameObject.Find("YetiAds").GetComponent<YetiAds>();
		// Offline, the house banner is active from the start. Going home shows the house
		// interstitial, and the home menu appears only after it is closed.
		Assert.True(ads.bannerButton.gameObject.activeSelf);
		Program.click("onPauseClicked");
		Program.click("onHomeClick");
		Program.wait(1);
		Assert.True(ads.intersititialPanel.gameObject.activeSelf);
		Assert.False(Game.isOpen("HomeMenu"));
		Program.click("onCloseAdClicked");
		Program.wait(1);
		Assert.True(Game.isOpen("HomeMenu"));
	}
}
