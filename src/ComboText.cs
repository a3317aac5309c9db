/*
 * Shows a floating combo label that pops in, fades out and destroys itself.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ComboText : MonoBehaviour
{
    public Text selfText;

    public static void show(int _comboId)
    {
        var _comboText = Instantiate(PrefabsCache.instance.comboTextPrefab, GameObject.Find("Canvas").transform);
        _comboText.name = "ComboText";
        // 1 shows "1X"; 3 shows "3X" with "COMBO" on a second line.
        _comboText.selfText.text = _comboId + "X" + (_comboId != 1 ? "\nCOMBO" : string.Empty);
    }

    // Start is called before the first frame update
    void Start()
    {
        transform.localScale = Vector3.zero;
        // The label scales up for 0.5 seconds, waits 0.5 seconds, then fades for 1 second, about 2
        // seconds in all.
        transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            selfText.DOFade(0f, 1f).SetDelay(0.5f).OnUpdate(()=>
            {
                // Copies the text's fading alpha to the outline so both fade together.
                selfText.GetComponent<Outline>().effectColor = new Color(selfText.GetComponent<Outline>().effectColor.r, selfText.GetComponent<Outline>().effectColor.g, selfText.GetComponent<Outline>().effectColor.b, selfText.color.a);
            }).OnComplete(() =>
            {
                Destroy(gameObject);
            });
        });
    }
}
