/*
 * Shows a pause overlay that is created lazily from a prefab under the Canvas and destroyed again
 * after it slides out. The static show and hide are the entry points; show is skipped while the
 * tutorial runs. The button handlers resume, go home, restart, toggle sound and colour theme, or
 * open store and offer dialogs. isHiding blocks further actions once an exit tween has started.
 * The static isActive flag reports whether the overlay is up.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PauseMenu : MonoBehaviour
{
    /// <summary>
    /// After onHideComplete destroys the object, this reference tests false, so the next
    /// getInstance builds a fresh menu.
    /// </summary>
    private static PauseMenu m_instance;
    public Image bgrImage;
    public RectTransform insideRect;
    bool isHiding;
    public Sprite[] colorSprites;
    public Image colorImage;
    public Sprite[] soundSprites;
    public Image soundSettingsImage;

    private static PauseMenu getInstance()
    {
        if (!m_instance)
        {
            m_instance = Instantiate(PrefabsCache.instance.pauseMenuPrefab);
            m_instance.name = "PauseMenu";
            GameObject Canvas = GameObject.Find("Canvas");
            m_instance.transform.SetParent(Canvas.transform);
            // Last sibling draws the menu above everything else on the Canvas.
            m_instance.transform.SetAsLastSibling();
            m_instance.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            m_instance.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
            m_instance.transform.localScale = new Vector3(1, 1, 1);
        }
        return m_instance;
    }
    /// <summary>
    /// Set true by showClass and cleared only when the hide tween completes.
    /// </summary>
    public static bool isActive = true;

    public static void show()
    {
        if (Tutorial2.isActive)
        {
            return;
        }
        getInstance().showClass();
    }

    public static void hide()
    {
        if (m_instance != null)
        {
            m_instance.hideClass();
        }
    }

    void Update()
    {
        // Escape is ignored while an exit tween runs, so the hide is not restarted.
        if (isHiding)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            hideClass();
        }
    }

    public PauseMenu showClass()
    {
        // The volume rounds to 0 or 1 to pick the sprite, so soundSprites needs two entries.
        soundSettingsImage.sprite = soundSprites[Mathf.RoundToInt(AudioListener.volume)];
        colorImage.sprite = colorSprites[Common.colorTheme];
        isActive = true;
        isHiding = false;

        // colorTheme is 0 or 1 and serves as the grey level, so theme 0 gives a black overlay and
        // theme 1 a white one. Its alpha tweens from 0 to 0.7.
        bgrImage.color = new Color(Common.colorTheme, Common.colorTheme, Common.colorTheme, 0);
        bgrImage.DOColor(new Color(Common.colorTheme, Common.colorTheme, Common.colorTheme, 0.7f), tweenDuration);

        // The panel starts 2000 units above and drops in with an overshoot.
        insideRect.anchoredPosition = new Vector2(0, 2000);
        insideRect.DOAnchorPosY(0, tweenDuration).SetEase(Ease.OutBack);
        return this;
    }

    public void onResumeClick()
    {
        GameMenu.instance.clickSound.Play();
        // The click sound plays even when the click is then ignored.
        if (isHiding)
        {
            return;
        }

        hideClass();
    }

    public void onHomeClick()
    {
        GameMenu.instance.clickSound.Play();
        if (isHiding)
        {
            return;
        }
        isHiding = true;
        AnalyticsUtil.sendData("gameCancel");
        bgrImage.DOColor(new Color(0, 0, 0, 1f), tweenDuration);
        // Fades to opaque black and slides out, and only then clears the saved game and reloads
        // the scene.
        insideRect.DOAnchorPosY(-2000, tweenDuration).SetEase(Ease.InBack).OnComplete(() =>
        {
            SavedGame.reset();
            Common.loadGameScene(true);
        });
    }

    public void onRestartClick()
    {
        GameMenu.instance.clickSound.Play();
        if (isHiding)
        {
            return;
        }
        isHiding = true;
        // Restart clears the save at once and sets HomeMenu.autoStart before the reload.
        SavedGame.reset();
        AnalyticsUtil.sendData("gameCancel");
        HomeMenu.autoStart = true;
        bgrImage.DOColor(new Color(0, 0, 0, 1f), tweenDuration);
        insideRect.DOAnchorPosY(-2000, tweenDuration).SetEase(Ease.InBack).OnComplete(() =>
        {
            Common.loadGameScene(true);
        });
    }

    public void onSoundClick()
    {
        // The volume flips between 0 and 1; a fractional 0.3 would become 0.7, which rounds to 1.
        AudioListener.volume = 1f - AudioListener.volume;
        SecuredPlayerPrefs.SetInt("soundState", Mathf.RoundToInt(AudioListener.volume));
        soundSettingsImage.sprite = soundSprites[Mathf.RoundToInt(AudioListener.volume)];
        GameMenu.instance.clickSound.Play();
    }

    public void onColorClick()
    {
        GameMenu.instance.clickSound.Play();
        // Flips the theme between 0 and 1 and stores it. pnBgr turns white for 1 and black for 0,
        // while the overlay keeps its current alpha.
        Common.colorTheme = 1 - Common.colorTheme;
        SecuredPlayerPrefs.SetInt("colorTheme", Common.colorTheme);
        Image bgr = GameObject.Find("pnBgr").GetComponent<Image>();
        bgr.color = Common.colorTheme != 0 ? Color.white : Color.black;
        bgrImage.color = new Color(Common.colorTheme, Common.colorTheme, Common.colorTheme, bgrImage.color.a);
        colorImage.sprite = colorSprites[Common.colorTheme];
    }

    public void onStoreClicked()
    {
        StoreDialog.show();
    }

    public void onOfferClick()
    {
        OfferDialog.show(null);

    }

    void hideClass()
    {
        // The board foreground is hidden before the panel slides out.
        GameMenu.instance.cellsFgr.gameObject.SetActive(false);
        isHiding = true;
        bgrImage.DOColor(new Color(0, 0, 0, 0f), tweenDuration);
        insideRect.DOAnchorPosY(-2000, tweenDuration).SetEase(Ease.InBack).OnComplete(onHideComplete);
    }

    void onHideComplete()
    {
        isActive = false;
        Destroy(gameObject);
    }

    /// <summary>
    /// All show and hide tweens use this duration in seconds.
    /// </summary>
    float tweenDuration = 0.3f;

}
