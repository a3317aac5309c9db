/*
 * Drives a bomb that sits on a board cell, counts down and then explodes. Start sizes the bomb
 * from Common.cellRadius, attaches a fuse child, starts the ticking sound and plays a 3-2-1
 * countdown. Each frame, Update glides the bomb toward cellToGo, eases the image scale by the
 * selection state and burns down bombTime. When the timer runs out, Update hides the visuals and
 * spawns an explosion child. setFromCell moves the bomb to a new cell until it has exploded. The
 * explosion child's onMaximumSpread passes this bomb's cell to Board.checkBoardWithBomb.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Bomb : MonoBehaviour
{
    /// <summary>
    /// Seconds left before detonation, matching the three countdown digits; the tutorial sets it to
    /// -1 to force an immediate explosion.
    /// </summary>
    float bombTime = 3;
    public RectTransform rect;
    public RectTransform bombImageRect;
    public Text counterText;
    public CircleCollider2D cellCollider;
    public GameObject fitilPrefab;
    public GameObject explosionPrefab;
    GameObject fitil;
    GameObject explosion;
    bool hasExploded;
    public AudioSource bombAudio;
    public AudioSource tickingAudio;
    public Cell cell;
    /// <summary>
    /// Target anchored position that Update moves toward. It starts at the bomb's own spot, so the
    /// bomb stays put until setFromCell gives it a cell.
    /// </summary>
    Vector2 cellToGo;
    public bool isSelected;
    // Use this for initialization
    IEnumerator Start()
    {
        isSelected = false;
        rect.sizeDelta = new Vector2(Common.cellRadius, Common.cellRadius);

        // The offset and radius are both half a cell, so the circle is one cellRadius across.
        cellCollider.offset = new Vector2(Common.cellRadius / 2, Common.cellRadius / 2);
        cellCollider.radius = Common.cellRadius / 2;

        fitil = Instantiate(fitilPrefab);
        fitil.name = "fitil";
        fitil.transform.SetParent(transform);
        fitil.GetComponent<RectTransform>().anchoredPosition = new Vector2(Common.cellRadius / 2.5f, Common.cellRadius / 2.5f);
        fitil.GetComponent<RectTransform>().sizeDelta = new Vector2(Common.cellRadius, Common.cellRadius);
        tickingAudio.Play();
        cellToGo = rect.anchoredPosition;
        transform.localScale = new Vector3(1, 1, 1);
        counterText.transform.localScale = Vector3.zero;
        yield return new WaitForFixedUpdate();
        // Shows 3, 2 and 1. Each digit scales from 0 to 1.5 over 1 s and starts fading at 0.5 s
        // for 0.45 s. The loop waits until the scale tween is killed, then resets the scale and
        // opaque white colour for the next digit.
        for (int i = 3; i > 0; i--)
        {
            counterText.text = i + "";
            Tween _tween = counterText.transform.DOScale(1.5f, 1f);
            counterText.DOFade(0, 0.45f).SetDelay(0.5f);
            yield return _tween.WaitForKill();
            counterText.transform.localScale = Vector3.zero;
            counterText.color = Color.white;
        }
    }
    // Update is called once per frame
    void Update()
    {
        // Each axis is stepped toward cellToGo every frame through HelperFuncs.linearClose, with a
        // rate argument of twenty cell radii.
        rect.anchoredPosition = new Vector2(HelperFuncs.linearClose(rect.anchoredPosition.x, cellToGo.x, Time.deltaTime, Common.cellRadius * 20), HelperFuncs.linearClose(rect.anchoredPosition.y, cellToGo.y, Time.deltaTime, Common.cellRadius * 20));
        if (fitil != null)
        {
            // Before the tutorial reaches its moveBomb step, the fuse drifts down and left by 5
            // and 4 units per second.
            if (Tutorial2.isActive && !Tutorial2.checkAction("moveBomb"))
            {
                fitil.GetComponent<RectTransform>().anchoredPosition = new Vector2(fitil.GetComponent<RectTransform>().anchoredPosition.x - Time.deltaTime * 5, fitil.GetComponent<RectTransform>().anchoredPosition.y - Time.deltaTime * 4);
            }
        }
        // A selected bomb eases its image toward 1.3x scale, otherwise back to 1x, with the same
        // smoothing values on every axis.
        if (isSelected)
        {
            bombImageRect.localScale = new Vector3(
                HelperFuncs.smoothClose(bombImageRect.localScale.x, 1.3f, Time.deltaTime, 10, 0.01f),
                HelperFuncs.smoothClose(bombImageRect.localScale.y, 1.3f, Time.deltaTime, 10, 0.01f),
                HelperFuncs.smoothClose(bombImageRect.localScale.z, 1.3f, Time.deltaTime, 10, 0.01f));
        }
        else
        {
            bombImageRect.localScale = new Vector3(
                HelperFuncs.smoothClose(bombImageRect.localScale.x, 1, Time.deltaTime, 10, 0.01f),
                HelperFuncs.smoothClose(bombImageRect.localScale.y, 1, Time.deltaTime, 10, 0.01f),
                HelperFuncs.smoothClose(bombImageRect.localScale.z, 1, Time.deltaTime, 10, 0.01f));
        }
        if (!hasExploded)
        {
            // During the tutorial's moveBomb step the timer is frozen. The bomb explodes only when
            // the mouse is released while it sits on the cell the tutorial expects, and the
            // tutorial then advances.
            if (Tutorial2.isActive && Tutorial2.checkAction("moveBomb"))
            {
                if (Tutorial2.checkCell(cell.name))
                {
                    if (Input.GetMouseButtonUp(0))
                    {
                        bombTime = -1;
                        Tutorial2.nextSection();
                    }
                }
            }
            else
            {
                bombTime -= Time.deltaTime;
            }
            // This runs once, because hasExploded blocks both the timer and this branch
            // afterwards.
            if (bombTime < 0)
            {
                bombImageRect.GetComponent<Image>().enabled = false;
                isSelected = false;
                hasExploded = true;
                Destroy(fitil);
                GetComponent<Image>().enabled = false;
                // The explosion is centred on the bomb and sized four cell radii square.
                explosion = Instantiate(explosionPrefab);
                explosion.name = "BombExplosion";
                explosion.transform.SetParent(transform);
                tickingAudio.Stop();
                bombAudio.Play();
                explosion.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                explosion.GetComponent<RectTransform>().sizeDelta = new Vector2(Common.cellRadius * 4, Common.cellRadius * 4);
                explosion.transform.localScale = new Vector3(1, 1, 1);
            }
        }
    }

    /// <summary>
    /// Ignored after the explosion, so cell stays the one the explosion reports to the board.
    /// </summary>
    public void setFromCell(Cell _cell)
    {
        if (!hasExploded)
        {
            cell = _cell;
            cellToGo = cell.rect.anchoredPosition;
        }
    }

}
