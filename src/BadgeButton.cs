/*
 * Sizes and places a badge image and its label relative to a button's rectangle whenever
 * setAllVisuals is called, while Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BadgeButton : MonoBehaviour
{
    public RectTransform btRect;
    public RectTransform imageRect;
    public Text btText;

    // Use this for initialization
    void Start()
    {

    }

    public void setAllVisuals()
    {
        imageRect.sizeDelta = new Vector2(btRect.sizeDelta.x * 0.35f, btRect.sizeDelta.y * 0.35f);
        // For a 100x100 button the image becomes 35x35 and is offset by (32.5, 32.5), and the
        // label gets 80% of the image size.
        imageRect.anchoredPosition = new Vector2(btRect.sizeDelta.x / 2 - imageRect.sizeDelta.x / 2, btRect.sizeDelta.y / 2 - imageRect.sizeDelta.y / 2);

        btText.GetComponent<RectTransform>().sizeDelta = imageRect.sizeDelta * 0.8f;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
