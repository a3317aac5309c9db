/*
 * The star store: three star packs and ad removal, each with its store price. A buy goes through
 * IAPUtils; a paid pack adds its stars and a paid ad removal stops the ads, while a failed one
 * shows a message.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only one dialog exists at a time. show creates it under the scene's Canvas, and it is destroyed
/// when its closing tween ends.
/// </summary>
public class StoreDialog : MonoBehaviour
{
	static StoreDialog m_instance;

	public RectTransform insideRect;
	public Text[] priceTexts;
	/// <summary>
	/// These indexes match the click handlers and priceTexts: 0 to 2 are the star packs and 3 is ad
	/// removal. showClass reads productIds for every price text, so priceTexts must not be longer
	/// than this array.
	/// </summary>
	public string[] productIds = { "pack1", "pack2", "pack3", "remove_ads" };
	/// <summary>
	/// Only indexes below this length add stars, and buy treats any higher index as ad removal. For
	/// example, buy(1) adds 150 stars and buy(3) removes ads.
	/// </summary>
	public int[] packStars = { 50, 150, 500 };

	/// <summary>
	/// Set while the closing tween runs, so that Escape cannot start a second hide.
	/// </summary>
	bool isHiding;
	float tweenDuration = 0.3f;

	public static void show()
	{
		if (!m_instance)
		{
			m_instance = Instantiate(PrefabsCache.instance.storeDialogPrefab, GameObject.Find("Canvas").transform);
			m_instance.name = "StoreDialog";
			// Last sibling means the dialog draws above everything else on the Canvas.
			m_instance.transform.SetAsLastSibling();
			Lang.executeHierarchy(m_instance.transform, true);
		}
		// Calling show while the dialog is open only refreshes the prices and replays the opening
		// tween.
		m_instance.showClass();
	}

	void showClass()
	{
		isHiding = false;
		for (int i = 0; i < priceTexts.Length; i++)
		{
			priceTexts[i].text = IAPUtils.instance.getProductLocalizedString(productIds[i]);
		}
		insideRect.localScale = Vector3.zero;
		insideRect.DOScale(1, tweenDuration).SetEase(Ease.OutBack);
	}

	void Update()
	{
		if (!isHiding && Input.GetKeyDown(KeyCode.Escape))
		{
			hideClass();
		}
	}

	public void onPack1Click() { buy(0); }
	public void onPack2Click() { buy(1); }
	public void onPack3Click() { buy(2); }
	public void onRemoveAdsClick() { buy(3); }
	public void onCloseClick() { hideClass(); }

	void buy(int _index)
	{
		GameMenu.instance.clickSound.Play();
		// The indicator stays up until the store answers, and every answer hides it again.
		ActivityIndicator.show();
		IAPUtils.instance.purchaseItem(productIds[_index], (bool _result, JSONObject _data) =>
		{
			ActivityIndicator.hide();
			if (!_result)
			{
				MessageDialog.show(Lang.getText("PURCHASE_FAIL"), false);
			}
			else if (_index < packStars.Length)
			{
				GameMenu.instance.owenedStars += packStars[_index];
			}
			else
			{
				// The stored flag stops later AdManager banners and interstitials. Only the house
				// banner already on screen is closed here.
				AdManager.removeAdsPurchased = true;
				YetiAds.closeBanner();
			}
		});
	}

	public void hideClass()
	{
		GameMenu.instance.clickSound.Play();
		isHiding = true;
		insideRect.DOScale(0, tweenDuration).SetEase(Ease.InBack).OnComplete(() =>
		{
			// Cleared before Destroy so that the next show builds a new dialog.
			m_instance = null;
			Destroy(gameObject);
		});
	}
}
