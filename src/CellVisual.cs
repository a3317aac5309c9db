/*
 * One image layer of a cell. activate shows or hides its Image, scaling it when animated; with an
 * effect order number it plays a delayed appear in that order, then clears the number and calls
 * back, and Cell ignores new states until then. setSprite picks the sprite by number.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CellVisual : MonoBehaviour
{
	public Sprite[] sprites;
	public int effectOrderNo = 0;

	private int m_spriteNo = 0;
	private bool m_active = true;

	public void activate(bool _active, bool _animated = true, int _effectOrderNo = 0, Cell.OnEffectFinishedAction _onEffectFinished = null)
	{
		Image _image = GetComponent<Image>();
		m_active = _active;
		effectOrderNo = _effectOrderNo;

		if (_effectOrderNo != 0)
		{
			_image.enabled = true;
			transform.localScale = Vector3.zero;
			transform.DOScale(1f, 0.3f).SetDelay(_effectOrderNo * 0.05f).SetEase(Ease.OutBack).OnComplete(() =>
			{
				effectOrderNo = 0;
				if (_onEffectFinished != null) _onEffectFinished();
			});
		}
		else if (!_animated)
		{
			_image.enabled = _active;
			transform.localScale = Vector3.one;
		}
		else if (_active)
		{
			_image.enabled = true;
			transform.DOScale(1f, 0.2f);
		}
		else
		{
			transform.DOScale(0f, 0.2f).OnComplete(() => _image.enabled = m_active);
		}
	}

	public void setSprite(int _spriteNo)
	{
		m_spriteNo = _spriteNo;
		if (sprites != null && _spriteNo < sprites.Length) GetComponent<Image>().sprite = sprites[_spriteNo];
	}

	public int getSpriteNo()
	{
		return m_spriteNo;
	}
}
