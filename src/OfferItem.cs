/*
 * One row of the offer list. init reads the title, star count and claimed state from the offer
 * JSON, starts an icon download and sets which buy object shows. onClick branches on
 * android_offer_link: a rewarded video adds stars on success and closes the owner, tutorial starts
 * the game and closes the owner, and any other value opens that link, marking the row in the owner
 * for credit on resume if it is unclaimed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class OfferItem : MonoBehaviour
{
    OfferDialog owner;
    public GameObject[] buyObjects;

    public RawImage iconImage;
    public Text titleText;
    public Text starText;

    public int star;
    public int state;
    public JSONObject json;

    public void init(JSONObject _json, OfferDialog _owner)
    {
        owner = _owner;
        json = _json;
        // The title field holds JSON in single quotes; swapping them for double quotes lets it
        // parse, then the entry keyed by Lang.suffix is taken. With {'en':'Hi'} and suffix en, the
        // text is Hi.
        titleText.text = JSONObject.Create(_json["title"].str.Replace("'", "\""))[Lang.suffix].str;
        star = _json["stars"].str.toInt();

        starText.text = star.ToString();

        // Claimed when a key named by offer_tag already exists.
        if (SecuredPlayerPrefs.HasKey(json["offer_tag"].str))
        {
            state = 1;
        }
        else
        {
            state = 0;
        }

        iconImage.gameObject.SetActive(false);
        StartCoroutine(loadPngImage(json["image_link"].str));
        setState();
    }

    IEnumerator loadPngImage(string _url)
    {
        // Reads the URL from json again; init passes the same value as _url.
        var www = new WWW(json["image_link"].str);

        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("eror: " + www.error);
        }
        else
        {
            var tmp_texture = new Texture2D(0, 0, Common.preferedFormat, false);
            www.LoadImageIntoTexture(tmp_texture);
            DestroyImmediate(www.texture);

            iconImage.texture = tmp_texture;
            iconImage.gameObject.SetActive(true);
        }
        www.Dispose();
    }

    public void setState()
    {
        // buyObjects[0] shows while unclaimed and [1] once claimed, so the array needs at least
        // two entries.
        if (state == 0)
        {
            buyObjects[0].SetActive(true);
            buyObjects[1].SetActive(false);
        }
        else
        {
            buyObjects[0].SetActive(false);
            buyObjects[1].SetActive(true);
        }
    }

    public void onClick()
    {
        GameMenu.instance.clickSound.Play();
        if (json["android_offer_link"].str == "googleAd")
        {
            AdManager.showRewardedVideo((bool _result) =>
            {
                if (_result)
                {
                    GameMenu.instance.owenedStars += star;
                    owner.hideClass();
                }
            });
        }
        else if (json["android_offer_link"].str == "tutorial")
        {
            Tutorial2.section = 0;
            PauseMenu.hide();
            HomeMenu.instance.onStartClicked();
            owner.hideClass();
        }
        else
        {
            // A claimed row clears the pending entry so returning from the link grants nothing
            // again.
            if (state == 0)
            {
                owner.validateOfferItem = this;
            }
            else
            {
                owner.validateOfferItem = null;
            }
            Application.OpenURL(json["android_offer_link"].str);
        }
    }
}
