/*
 * Lists reward offers fetched from the server and grants stars when one is completed. show builds
 * the single dialog on the Canvas, stores a result callback, and refreshList shows a spinner while
 * DBManager.offers runs. On success old rows are removed, an OfferItem is made for each offer that
 * passes its filter and the panel scales in; on failure a message dialog closes it. A row that
 * opens an external link is recorded in validateOfferItem, and when the app resumes
 * OnApplicationPause credits it, directly or after server validation.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class OfferDialog : MonoBehaviour
{
    public delegate void ResultAction();

    static OfferDialog m_instance;
    public ResultAction resultAction;
    public RectTransform insideBgr;
    public RectTransform contentsRoot;

    public OfferItem offerItemPrefab;
    public GameObject debugResetTestButton;

    /// <summary>
    /// Last successful offers response; stays null until refreshList succeeds, and onResetTextClick
    /// reads it.
    /// </summary>
    JSONObject json;
    /// <summary>
    /// Offer waiting for credit when the app returns to the foreground; OfferItem.onClick sets it
    /// and the resume handler clears it.
    /// </summary>
    public OfferItem validateOfferItem;

    static OfferDialog getInstance()
    {
        if (m_instance == null)
        {
            m_instance = GameObject.Instantiate(PrefabsCache.instance.offerDialogPrefab, GameObject.Find("Canvas").transform);
            m_instance.name = "OfferDialog";
            Lang.executeHierarchy(m_instance.transform, true);
        }

        return m_instance;
    }

    public static void show(ResultAction _resultAction)
    {
        getInstance().showClass(_resultAction);
    }

    public void showClass(ResultAction _resultAction)
    {
        debugResetTestButton.SetActive(false);
        resultAction = _resultAction;
        // Scale zero keeps the panel hidden until the list has loaded.
        insideBgr.transform.localScale = Vector3.zero;
        refreshList();
    }

    void refreshList()
    {
        ActivityIndicator.show();

        DBManager.offers((ServerResult _result) =>
        {
            ActivityIndicator.hide();
            if (_result.state)
            {
                json = _result.json;
                // Destroy is deferred to the end of the frame, so DetachChildren also removes the
                // old rows from contentsRoot at once and the new rows are not laid out among them.
                for (int i = 0; i < contentsRoot.childCount; i++)
                {
                    GameObject.Destroy(contentsRoot.GetChild(i).gameObject);
                }
                contentsRoot.DetachChildren();

                for (int i = 0; i < _result.json["offers"].Count; i++)
                {
                    var js = _result.json["offers"].list[i];

                    // Filter: googleAd rows appear only when a rewarded video is ready, tutorial
                    // rows only while tutorialCompletedStarsTaken is unset, any other link always.
                    // With a googleAd offer and no video ready, a tutorial offer with the key
                    // unset, and a URL offer, two rows are made.
                    if (js["android_offer_link"].str == "googleAd")
                    {
                        if (AdManager.checkRewardedVideo())
                        {
                            GameObject.Instantiate(offerItemPrefab, contentsRoot).init(js, this);
                        }
                    }
                    else if (js["android_offer_link"].str == "tutorial")
                    {
                        if (!SecuredPlayerPrefs.HasKey("tutorialCompletedStarsTaken"))
                        {
                            GameObject.Instantiate(offerItemPrefab, contentsRoot).init(js, this);
                        }
                    }
                    else
                    {
                        GameObject.Instantiate(offerItemPrefab, contentsRoot).init(js, this);
                    }
                }

                insideBgr.DOScale(1, 0.3f).SetEase(Ease.OutBack).OnComplete(() =>
                {
                    // After the scale-in the list is scrolled to the top; the ScrollRect is looked
                    // up two parents above contentsRoot.
                    contentsRoot.parent.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
                });
            }
            else
            {
                // On failure the panel stays at scale zero, and OK on the message closes this
                // dialog.
                MessageDialog.show(Lang.getText("CHECK_INTERNET"), false).onOkSelected(() =>
                {
                    hideClass();
                });
            }
        });
    }

    public void onOkClick()
    {
        hideClass();
    }

    public void onResetTextClick()
    {
        // Deletes each offer's stored completion key and reloads, so every row shows as unclaimed;
        // needs json from an earlier successful load.
        for (int i = 0; i < json["offers"].Count; i++)
        {
            SecuredPlayerPrefs.DeleteKey(json["offers"].list[i]["offer_tag"].str);
        }
        refreshList();
    }

    public void hideClass()
    {
        insideBgr.DOScale(0, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            // The callback runs at most once and may be null.
            if (resultAction != null)
            {
                resultAction();
                resultAction = null;
            }
            GameObject.Destroy(gameObject);
        });
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Acts only on resume and only when a row is waiting for credit.
        if (pauseStatus == false && validateOfferItem != null)
        {
            // An empty validate_link credits at once: tag stored, stars added, row switched to its
            // claimed look.
            if (validateOfferItem.json["validate_link"].str == string.Empty)
            {
                SecuredPlayerPrefs.SetInt(validateOfferItem.json["offer_tag"].str, 1);
                GameMenu.instance.owenedStars += validateOfferItem.star;
                validateOfferItem.state = 1;
                validateOfferItem.setState();
                validateOfferItem = null;
                MessageDialog.show(Lang.getText("OFFER_SUCCEED"), false);
            }
            else
            {
                ActivityIndicator.show();
                DBManager.validateOffer(validateOfferItem.json["validate_link"].str, (ServerResult _result) =>
                {
                    bool state = false;
                    // Credit requires both a successful request and a validated field equal to the
                    // string "true"; anything else shows the failure message. The pending row is
                    // cleared either way.
                    if (_result.state && _result.json["validated"].str == "true")
                    {
                        SecuredPlayerPrefs.SetInt(validateOfferItem.json["offer_tag"].str, 1);
                        GameMenu.instance.owenedStars += validateOfferItem.star;
                        validateOfferItem.state = 1;
                        validateOfferItem.setState();
                        state = true;
                    }
                    if (state)
                    {
                        MessageDialog.show(Lang.getText("OFFER_SUCCEED"), false);
                    }
                    else
                    {
                        MessageDialog.show(Lang.getText("OFFER_FAIL"), false);
                    }
                    validateOfferItem = null;
                    ActivityIndicator.hide();
                });
            }
        }
    }
}
