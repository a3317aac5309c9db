/*
 * A board cell at posX,posY with a state id from CommonCellStateIds and an item id, which drive
 * its two CellVisual layers, burst effects and sounds. setCell places and sizes it. setVisual
 * changes the state; a non-forced change never leaves full, and entering full plays a delayed
 * burst. setVisualToDisabledForced turns a cell full and credits GameMenu with a star or a point
 * for its sprite plus a skip, flip or bomb for its item. While Block.instance.dragMode is on,
 * trigger callbacks mark overlapping cells forFlip, and exits reset them to empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Cell : BaseObject
{
	public CellVisual imageFull, imageSelected;
	public Image image;
	public RectTransform rect;
	public CircleCollider2D cellCollider;

	public  Text pointsText;
	public Image glowImage;

	public int posX, posY; // 0,0 -> 7,7

	private int m_currentVisual = 0; // 0:null, 1: visual, 2: disabled, disappearing
	/// <summary>
	/// 1, 2 and 3 are the skip, flip and bomb items that setVisualToDisabledForced pays out.
	/// </summary>
	public int currentItem = 0;
	public ItemTaken itemTakenPrefab;
    public GameObject bombPrefab, cellAppearPrefab, cellAppear2Prefab, patlatPrefab;
	public float startSize;

	public AudioSource pitlatAudio;
	public AudioSource lineBonusAudio;

	public bool isPreparedForAppear = false;

	/// <summary>
	/// Stagger index: patlatCoroutine waits orderCounter * 0.1 s, so a cell with counter 3 bursts
	/// 0.3 s after one with 0. It resets to 0 after the burst.
	/// </summary>
	public int orderCounter = 0;

	private void Awake()
	{
		image = GetComponent<Image>();
		rect = GetComponent<RectTransform>();
		cellCollider = GetComponent<CircleCollider2D>();
	}

	void Start () {}

	public void setCell(int _visual, int _posX, int _posY, float _x, float _y, float _size, bool _randomColors = false)
	{
		currentItem = CommonCellTypes.nothing;
		setVisual(_visual, true);

		rect.anchoredPosition = new Vector2(_x, _y);
		rect.sizeDelta = new Vector2(_size, _size);
		transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		// For size 80 the collider sits at offset (40,40) with radius 36, 4 units inside half the
		// size.
		cellCollider.offset = new Vector2(_size / 2.0f, _size / 2.0f);
        cellCollider.radius = (_size / 2.0f) - 4.0f;

		startSize = _size;
		// The state is set again here because setVisual returns early while
		// imageFull.effectOrderNo is non-zero.
		m_currentVisual = _visual; posX = _posX; posY = _posY;

		if (_randomColors) setRandomColor();
	}
	
	void Update () {}

    public void setVisualToBomb()
    {
        GameObject _bombGO = Instantiate(bombPrefab);
        _bombGO.transform.SetParent(this.transform.parent);
        _bombGO.GetComponent<RectTransform>().anchoredPosition = this.rect.anchoredPosition;
        _bombGO.GetComponent<Bomb>().cell = this;
    }

	public void setVisualToDisabled()
	{
		// A selected cell is converted and paid out. Any other cell is asked to go empty, which
		// setVisual ignores if it is already full.
		if (m_currentVisual == CommonCellStateIds.forFlip) setVisualToDisabledForced();
		else setVisual(CommonCellStateIds.empty, false);
	}

	public void setVisualToDisabledForced()
	{
		// An already full cell pays nothing and only loses its item.
		if (m_currentVisual == CommonCellStateIds.full)
		{
			currentItem = CommonCellTypes.nothing; return;
		}

		// Sprite 1 earns a star; any other sprite earns one point.
		if (imageFull.getSpriteNo() == 1)
		{
			ItemTaken _itemTaken = Instantiate(itemTakenPrefab);
			_itemTaken.letItGo(3, rect);

			GameMenu.instance.owenedStars += 1;
		}
		else
        {
            GameMenu.instance.addScore(1);
		}

		// Item Taken
		if (currentItem == 1)
		{
			ItemTaken _itemTaken = Instantiate(itemTakenPrefab);
			_itemTaken.letItGo(2, rect);

            GameMenu.instance.addSkip(1);
		}
		else if (currentItem == 2)
		{
			ItemTaken _itemTaken = Instantiate(itemTakenPrefab);
			_itemTaken.letItGo(1, rect);

            GameMenu.instance.addFlip(1);
		} else if (currentItem == 3)
        {
            // The bomb item spawns a Bomb beside the cell, as setVisualToBomb does.
            GameObject _bombGO = Instantiate(bombPrefab);
            _bombGO.transform.SetParent(this.transform.parent);
            _bombGO.GetComponent<RectTransform>().anchoredPosition = this.rect.anchoredPosition;
            _bombGO.GetComponent<Bomb>().cell = this;
		}

		currentItem = CommonCellTypes.nothing;
		// The state is not full here, so this non-forced call goes through and starts the burst,
		// unless effectOrderNo blocks it.
		setVisual(CommonCellStateIds.full, false);
	}

	public void setVisual(int _visual, bool _force = false, bool _animated = true, int _orderCounter = 0)
	{
		// While imageFull.effectOrderNo is non-zero every call is ignored, forced ones included.
		if (imageFull.effectOrderNo != 0) return;
        if(_orderCounter != 0) orderCounter = _orderCounter;

		int _olderVisual = m_currentVisual;
		// Forced calls always apply; otherwise full is sticky, so setVisual(empty) on a full cell
		// leaves it full.
		if (_force) m_currentVisual = _visual;
		else if (m_currentVisual != CommonCellStateIds.full) m_currentVisual = _visual;

		if (m_currentVisual == CommonCellStateIds.empty)
		{
			// Passive State
			imageFull.activate(true,_animated);
			imageSelected.activate(false, _animated);
		} else if (m_currentVisual == CommonCellStateIds.forFlip)
		{
			// Selected State
            imageFull.activate(true,_animated);
			imageSelected.activate(true, _animated);
		} else if (m_currentVisual == CommonCellStateIds.full)
		{
			// Disabled State
			if (m_currentVisual != _olderVisual)
			{
				StartCoroutine(patlatCoroutine(_animated));
			} else
            {
                imageFull.activate(false, _animated);
                imageSelected.activate(false, _animated);
            }

			currentItem = CommonCellTypes.nothing;
		}
	}


    public delegate void OnEffectFinishedAction();
    public void setVisualForAddLine(int _effectOrderNo)
    {
		// Sets the state directly, bypassing setVisual's effectOrderNo guard and the full lock.
		m_currentVisual = CommonCellStateIds.empty;
		imageFull.activate(true, true, _effectOrderNo, onEffectFinished);
		imageSelected.activate(false);
    }

    public void onEffectFinished()
	{
	}

	IEnumerator patlatCoroutine(bool _animated)
	{
		// Staggers the bursts of cells cleared together.
		yield return new WaitForSeconds(orderCounter * 0.1f);

        GameObject _patlat = Instantiate(patlatPrefab);
        _patlat.transform.SetParent(this.rect);
        _patlat.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 0.0f);
        _patlat.GetComponent<RectTransform>().sizeDelta = new Vector2(150.0f, 150.0f);
        _patlat.transform.localScale = Vector3.one;
		// The burst object is removed after 1 s, and the layers hide 0.1 s after it appears.
		Destroy(_patlat, 1.0f);

		pitlatAudio.Play();

		yield return new WaitForSeconds(0.1f);
		imageFull.activate(false, _animated);
        imageSelected.activate(false, _animated);
		
		orderCounter = 0;
	}

	Coroutine _lineEffectCoroutine;
    public void prepareLineEffect(float _delay, int _pointX, bool _isPreparedForAppear)
    {
		// Only true is stored; false never clears an earlier true.
		if (_isPreparedForAppear) isPreparedForAppear = _isPreparedForAppear;
        
		// A new call cancels the running sequence and its tweens and returns the glow to the cell
		// centre, so runs don't overlap.
		if (_lineEffectCoroutine != null) StopCoroutine(_lineEffectCoroutine);
		glowImage.DOKill();
		glowImage.rectTransform.DOKill();
		glowImage.rectTransform.SetParent(this.rect);
		glowImage.rectTransform.anchoredPosition = Vector2.zero;
		_lineEffectCoroutine = StartCoroutine(prepareLineEffectEnum(_delay, _pointX));
	}
    IEnumerator prepareLineEffectEnum(float _delay, int _pointX)
    {
        glowImage.gameObject.SetActive(true);
        glowImage.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		// Fades in after _delay, holds 0.1 s, then fades out over 0.6 s while flying to
		// GameMenu.instance.cupRect, and finally goes back to the cell, hidden.
		Tween t = glowImage.DOFade(1.0f, 0.3f).SetEase(Ease.InOutElastic)
			.SetDelay(_delay);
		yield return t.WaitForKill();
        
		yield return new WaitForSeconds(0.1f);
		t = glowImage.DOFade(0.0f, 0.6f);
		
        // SetParent keeps world position, so the glow starts at the cell and moves to the cup's
        // origin.
        glowImage.rectTransform.SetParent(GameMenu.instance.cupRect);
        glowImage.rectTransform.DOAnchorPos(new Vector2(0.0f, 0.0f), 0.6f);
		yield return t.WaitForKill();

        glowImage.rectTransform.SetParent(this.rect);
        glowImage.rectTransform.anchoredPosition = Vector2.zero;   
        glowImage.gameObject.SetActive(false);
    }

    public void setRandomColor()
	{
		// Range(0,100) yields 0–99, so a percentage of 20 picks the star sprite in 20 of 100
		// outcomes. Star cells also play an appear effect after 1.6 s.
		if (UnityEngine.Random.Range(0, 100) < Common.starsRandomizePercentage) { imageFull.setSprite(1); StartCoroutine(cellAppear1()); }
		else { imageFull.setSprite(0); }
	}

	IEnumerator cellAppear1()
	{
		yield return new WaitForSeconds(1.6f);

        GameObject _appearGO = Instantiate(cellAppearPrefab);
        _appearGO.transform.SetParent(this.transform);
        _appearGO.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        _appearGO.GetComponent<RectTransform>().sizeDelta = this.rect.sizeDelta;
		_appearGO.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
	}

	public int getVisual() { return m_currentVisual; }

	public int addRandomItem(int _percent, bool _noMoreBomb = false)
	{
		int _item = 0;

		// Same 0–99 roll: _percent 0 never adds an item, and 100 always does.
		if (UnityEngine.Random.Range(0, 100) < _percent)
		{
			_item = setRandomItem(_noMoreBomb);
            StartCoroutine(cellAppear2());
		}

		return _item;
	}

	IEnumerator cellAppear2()
	{
		yield return new WaitForSeconds(1.6f);

        GameObject _appearGO = Instantiate(cellAppear2Prefab);
        _appearGO.transform.SetParent(this.transform);
        _appearGO.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        _appearGO.GetComponent<RectTransform>().sizeDelta = this.rect.sizeDelta;
		_appearGO.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}

	public int setRandomItem(bool _noMoreBomb = false)
	{
        // The integer Range excludes its top, giving 1–2 with _noMoreBomb and 1–3 without it, so a
        // bomb (3) needs the flag off.
        this.currentItem = UnityEngine.Random.Range(1, _noMoreBomb ? 3 : 4);

		// Items 1, 2 and 3 show sprites 2, 3 and 4.
		if (this.currentItem == 1)
		{
			imageFull.setSprite(2);
		} else if (this.currentItem == 2)
		{
			imageFull.setSprite(3);
		}
        else if (this.currentItem == 3)
        {
            imageFull.setSprite(4);
        }

		return this.currentItem;
	}

	public void setItemType(int _type)
	{
		currentItem = _type;
		if (currentItem == CommonCellTypes.nothing)
		{
			imageFull.setSprite(0);
		} else if (currentItem == 1)
		{
			imageFull.setSprite(2);
		} else if (currentItem == 2)
		{
			imageFull.setSprite(3);
        } else if (currentItem == 3)
		{
			imageFull.setSprite(4);
		}
		imageSelected.activate(false, false);
	}


	private void OnTriggerEnter2D(Collider2D other)
	{
		// Each overlapping collider tagged "cell" is marked forFlip, and full cells stay full.
		if (Block.instance.dragMode)
		{
			if (other.gameObject.tag == "cell")
			{
				Cell _cell = other.GetComponent<Cell>();
				_cell.setVisual(CommonCellStateIds.forFlip);
			}
		}
	}

	private void OnTriggerStay2D(Collider2D other)
	{
		if (Block.instance.dragMode)
		{
			if (other.gameObject.tag == "cell")
			{
				Cell _cell = other.GetComponent<Cell>();
				_cell.setVisual(CommonCellStateIds.forFlip);
			}
		}
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		// Exit resets regardless of dragMode; setVisual still keeps full cells full.
		if (other.gameObject.tag == "cell")
		{
			Cell _cell = other.GetComponent<Cell>();
			_cell.setVisual(CommonCellStateIds.empty);
		}
	}
}
