/*
 * A flying reward icon. letItGo shows sprites[_type - 1] on the source cell, then reparents it to
 * the flip, skip or stars counter for type 1, 2 or 3 and slides it there. A coin sound plays on
 * arrival, then it fades and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ItemTaken : MonoBehaviour
{
	public Sprite[] sprites;
	public Image image;
	public AudioSource coinAudio;
	public RectTransform rect;

	public void letItGo(int _type, RectTransform _parentRect)
	{
		// A random 0–0.3 s is added to both durations, so icons taken together don't move in
		// lockstep.
		float _randomDelay = Random.Range(0.0f, 0.3f);

		image.sprite = sprites[_type - 1];
		rect.SetParent(_parentRect);
		rect.anchoredPosition = new Vector2(0.0f, 0.0f);
		rect.sizeDelta = new Vector2(125.0f, 125.0f);
		transform.localScale = Vector3.one;

		// SetParent keeps world position, so the icon starts over the cell and animates to the
		// counter's origin.
		if (_type == 1) rect.SetParent(GameMenu.instance.btFlipRect);
		else if (_type == 2) rect.SetParent(GameMenu.instance.btSkipRect);
		else if (_type == 3) rect.SetParent(GameMenu.instance.ownedStarsRect);

		rect.DOAnchorPos(new Vector2(0.0f, 0.0f), 0.5f + _randomDelay).OnComplete(() =>
		{
			coinAudio.Play();
		});
		image.DOFade(0.0f, 1.0f + _randomDelay).SetDelay(0.3f).OnComplete(() =>
		{
			Destroy(this.gameObject);
		});
	}
}
