/*
 * Wraps Unity IAP in one persistent object: Awake registers four consumable products and starts
 * initialization, and OnInitialized keeps the controller, the Apple extensions and the product
 * list. purchaseItem first asks DBManager.checkServer whether to go on and whether to validate,
 * then stores the caller's callback and starts the store purchase. ProcessPurchase builds a JSON
 * summary of the purchase and either sends it to DBManager.validatePurchase or reports success at
 * once through that stored callback. RestorePurchases shares the same callback and sets
 * isRestoring, so restored transactions passing through ProcessPurchase are marked as restored.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.Purchasing.Extension;

public class IAPUtils : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// Set in Awake, so the most recently awakened object is the one reached here.
	/// </summary>
	public static IAPUtils instance;

	public delegate void OkResultAction(bool result,JSONObject _data);

	private int m_SelectedItemIndex = -1;

	/// <summary>
	/// Holds a single callback that purchaseItem and RestorePurchases assign rather than add to, so
	/// a newer request replaces an older request's callback.
	/// </summary>
	private event OkResultAction OnOkResultAction;

	private IStoreController m_Controller;

	private IAppleExtensions m_AppleExtensions;

	private bool m_PurchaseInProgress;

	/// <summary>
	/// True after RestorePurchases and false after purchaseItem; ProcessPurchase writes it into the
	/// "restored" field as 1 or 0.
	/// </summary>
	private bool isRestoring;

	public Product[] products;

	/// <summary>
	/// Refreshed from the checkServer reply before every purchase and read later in
	/// ProcessPurchase.
	/// </summary>
	private bool validateWithYetiServer;

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		m_Controller = controller;
		m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
		// Deferred purchases are only logged by OnDeferred; no callback fires for them.
		m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);
		Debug.Log("Available items:");
		// Stays null until initialization succeeds, and getProductLocalizedString relies on that.
		products = controller.products.all;
		string _listing = string.Empty;
		Product[] all = controller.products.all;
		foreach (Product product in all)
		{
			if (product.availableToPurchase)
			{
				_listing += string.Join(" - ", new string[8]
				{
					product.metadata.localizedTitle,
					product.metadata.localizedDescription,
					product.metadata.isoCurrencyCode,
					product.metadata.localizedPrice.ToString(),
					product.metadata.localizedPriceString,
					product.transactionID,
					product.receipt,
					product.definition.id
				});
			}
		}
		if (m_Controller.products.all.Length > 0)
		{
			// Becomes 0 when at least one product exists; otherwise it stays -1.
			m_SelectedItemIndex = 0;
		}
		for (int i = 0; i < m_Controller.products.all.Length; i++)
		{
			Product _p = m_Controller.products.all[i];
			_ = string.Format("{0} - {1}", _p.metadata.localizedTitle, _p.metadata.localizedPriceString);
		}
	}
	/// <summary>
	/// Returns price, a space and the currency code of the first purchasable product with this id,
	/// for example 4.99 and USD give "4.99 USD"; before initialization or without a match it
	/// returns the fixed fallback label.
	/// </summary>
	public string getProductLocalizedString(string _productId )
	{
		Debug.Log(_productId);
		if (products == null)
		{
			return "SATIN AL";
		}
		Product[] array = products;
		foreach (Product p in array)
		{
			if (p.availableToPurchase && p.definition.id == _productId)
			{
				return p.metadata.localizedPrice+ " " +p.metadata.isoCurrencyCode;
			}
		}
		return "SATIN AL";
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		JSONObject _jsonData = new JSONObject(JSONObject.Type.OBJECT);
		_jsonData.AddField("productId", e.purchasedProduct.definition.id);
		_jsonData.AddField("packageName", e.purchasedProduct.definition.storeSpecificId);
		_jsonData.AddField("transactionID", e.purchasedProduct.transactionID);
		_jsonData.AddField("restored", (isRestoring ? 1 : 0));

		JSONObject json= new JSONObject(JSONObject.Type.OBJECT);

		if (e.purchasedProduct.hasReceipt)
		{
			_jsonData.AddField("hasReceipt", true);

			// The receipt is a JSON envelope whose Payload string is parsed a second time; the
			// result is only logged, while _jsonData carries the Payload itself.
			json = JSONObject.Create(e.purchasedProduct.receipt);

			if (json.HasField("Payload"))
			{
				Debug.Log("Payload str: " + json["Payload"].str);
				_jsonData.AddField("Payload", json["Payload"]);
				json = JSONObject.Create(json["Payload"].str);
			}
			else
			{
				json = new JSONObject(JSONObject.Type.OBJECT);
			}
		}
		else
		{
			_jsonData.AddField("hasReceipt", false);
		}
		_jsonData.AddField("platform", "google");
		Debug.Log("purchase data :" + _jsonData);
		Debug.Log("receipt: " + e.purchasedProduct.receipt);
		Debug.Log("Payload: " + json);
		if (validateWithYetiServer) 
		{
			// The server answers asynchronously, so the callback may run after this method has
			// returned; only state true together with validated "true" counts as success.
			DBManager.validatePurchase(_jsonData, delegate(ServerResult _result)
			{
				Debug.Log(_result.json);
				if (_result.state && _result.json["validated"].str == "true")
				{
					Debug.Log("validated true");
					if (this.OnOkResultAction != null)
					{
						this.OnOkResultAction(true,_jsonData);
					}
				}
				else
				{
					Debug.Log("validated false");
					if (this.OnOkResultAction != null)
					{
						this.OnOkResultAction(false,null);
					}
				}
			});
		}
		else
		{
			Debug.Log("dont validate with yeti");
			if (this.OnOkResultAction != null)
			{
				this.OnOkResultAction(true, _jsonData);
			}
		}
		Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
		Debug.Log("Receipt: " + e.purchasedProduct.receipt);
		// Complete is returned straight away, so the store finishes the transaction whatever the
		// later validation answer is.
		m_PurchaseInProgress = false;
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
	{
		// Failures report false with null data.
		if (this.OnOkResultAction != null)
		{
			this.OnOkResultAction(false, null);
		}
		m_PurchaseInProgress = false;
		Debug.Log("Purchase failed: " + item.definition.id);
		Debug.Log(r);
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("Billing failed to initialize!");
		switch (error)
		{
		case InitializationFailureReason.AppNotKnown:
			Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
			break;
		case InitializationFailureReason.PurchasingUnavailable:
			Debug.Log("Billing disabled!");
			break;
		case InitializationFailureReason.NoProductsAvailable:
			Debug.Log("No products available for purchase!");
			break;
		}
	}

	public void Awake()
	{
		instance = this;
		this.setup();
		DontDestroyOnLoad(base.gameObject);
	}

	public void setup()
	{

		// This local named instance hides the static field, so inside setup the name means the
		// purchasing module.
		StandardPurchasingModule instance = StandardPurchasingModule.Instance();
		instance.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
		ConfigurationBuilder configurationBuilder =ConfigurationBuilder.Instance(instance);
		configurationBuilder.Configure < IMicrosoftConfiguration >().useMockBillingSystem = true;
		configurationBuilder.AddProduct("pack1", ProductType.Consumable, new IDs { { "net.ralsaren.poco.pack1", "AppleAppStore" }, { "net.ralsaren.poco.pack1", "GooglePlay" } });
		configurationBuilder.AddProduct("pack2", ProductType.Consumable, new IDs { { "net.ralsaren.poco.pack2", "AppleAppStore" }, { "net.ralsaren.poco.pack2", "GooglePlay" } });
		configurationBuilder.AddProduct("pack3", ProductType.Consumable, new IDs { { "net.ralsaren.poco.pack3", "AppleAppStore" }, { "net.ralsaren.poco.pack3", "GooglePlay" } });
		configurationBuilder.AddProduct("remove_ads", ProductType.Consumable, new IDs { { "net.ralsaren.poco.remove_ads", "AppleAppStore" }, { "net.ralsaren.poco.remove_ads", "GooglePlay" } });

		// Initialization is asynchronous and ends in OnInitialized or OnInitializeFailed; until
		// then m_Controller is null.
		UnityPurchasing.Initialize(this, configurationBuilder);
	}

	public void RestorePurchases(OkResultAction _action)
	{
		isRestoring = true;
		this.OnOkResultAction = _action;
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
			Debug.Log("RestorePurchases started ...");
			// Restored transactions come back through ProcessPurchase, which fires the stored
			// callback once per transaction; this delegate only logs.
			m_AppleExtensions.RestoreTransactions(delegate(bool result)
			{
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		else
		{
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
			// On every other platform restoring fails at once with false and null.
			if (this.OnOkResultAction != null)
			{
				this.OnOkResultAction(false, null);
			}
		}
	}

	private void OnTransactionsRestored(bool success)
	{
		Debug.Log("Transactions restored.");
	}

	private void OnDeferred(Product item)
	{
		Debug.Log("Purchase deferred: " + item.definition.id);
	}

	public void purchaseItem( string id , OkResultAction _action)
	{
		isRestoring = false;
		// The flag is cleared before the server check, so purchases processed from now on are
		// reported as not restored.
		DBManager.checkServer( delegate(ServerResult _result)
		{
			if (_result.state && _result.json["state"].str == "done")
			{
				validateWithYetiServer = _result.json["validate"].str == "true";
				Debug.Log("server checked continue: "+ validateWithYetiServer);
				// The callback is stored only after a good reply and just before InitiatePurchase,
				// so a failed check leaves the previous callback in place.
				this.OnOkResultAction = _action;
				m_Controller.InitiatePurchase(id);
			}
			else
			{
				Debug.Log("server not respond");
				if(_action!=null)
					_action(false, new JSONObject(JSONObject.Type.OBJECT));
			}
		});
	}
}
