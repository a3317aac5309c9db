/*
 * A popup for the score to beat. init scales it in, shows GameMenu.instance.pocoScore, and picks
 * the new-high-score caption when pocoFBid equals the player's own id, otherwise the
 * beat-your-friend caption. When pocoFBid is not empty, getProfilePic downloads a 256-pixel square
 * profile picture for that id and pops it in. Update slowly turns the rays. patlat sets pocoScore
 * to -1, spawns a burst, shrinks the popup's parts and destroys it after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Poco : MonoBehaviour {

	public RectTransform raysRect, maskImage, blueImage;

	public RawImage UserRawImage;
	public Text scoreText;
	public Text friendNameText;

	public GameObject patlatPrefab;

	public AudioSource pocoAudio;

	public void init()
	{
		transform.localScale = Vector3.zero;
		transform.localEulerAngles = Vector3.zero;
		gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 0.0f);
		gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(250.0f, 250.0f);
		gameObject.GetComponent<RectTransform>().DOScale(1.0f, 0.4f).SetEase(Ease.OutBack);
		// The picture stays at scale zero until a download succeeds.
		UserRawImage.transform.localScale = Vector3.zero;

		scoreText.text = GameMenu.instance.pocoScore + "";
		if (GameMenu.instance.pocoFBid == FBUtils.instance.fbid) friendNameText.text = Lang.getText("NEW_HIGH_SCORE");
		else friendNameText.text = Lang.getText("BEAT_YOUR_FRIEND");

		if(GameMenu.instance.pocoFBid != string.Empty)
		StartCoroutine(getProfilePic(GameMenu.instance.pocoFBid));

	}

	IEnumerator getProfilePic(string _fbid)
	{
		WWW www = new WWW("https://graph.facebook.com/" + _fbid + "/picture?type=square&height=256&width=256");
		Texture2D texture = new Texture2D(256, 256, TextureFormat.DXT5, false);

		yield return www;
		// On an error the picture is never shown because it keeps the zero scale from init.
		if (!string.IsNullOrEmpty(www.error))
		{
			www.Dispose();
			yield break;
		}
		www.LoadImageIntoTexture(texture);
		www.Dispose();

		UserRawImage.texture = texture;
		UserRawImage.transform.DOScale(1.0f, 0.3f).SetEase(Ease.OutBack);
	}

	void Update () {
		// Turns clockwise at 10 degrees per second.
		if(raysRect != null) raysRect.Rotate(0, 0, -Time.deltaTime * 10);
	}

	public void setBlueState(bool _state)
	{
		// true shrinks the blue layer to zero and false restores full scale, over 0.3 s.
		blueImage.DOScale(_state ? 0 : 1, 0.3f);
	}

	public void patlat()
	{
		GameMenu.instance.pocoScore = -1;

		GameObject _patlat = Instantiate(patlatPrefab);
		_patlat.transform.SetParent(this.transform);
		_patlat.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 0.0f);
		_patlat.GetComponent<RectTransform>().sizeDelta = new Vector2(250.0f, 250.0f);
		_patlat.transform.localScale = Vector3.one;

		// The one-second delay lets the shrink tweens, which end by 0.25 s, and the burst play
		// first.
		Destroy(this.gameObject, 1.0f);

		maskImage.DOScale(0.0f, 0.05f).SetDelay(0.2f);
		raysRect.DOScale(0.0f, 0.1f).SetEase(Ease.Linear);
		scoreText.transform.DOScale(0.0f, 0.2f).SetEase(Ease.Linear);
		friendNameText.transform.DOScale(0.0f, 0.2f).SetEase(Ease.Linear);
	}
}
