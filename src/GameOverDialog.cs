/*
 * Shows the end-of-game panel. show clears the saved game, then builds or reuses the single dialog
 * on the Canvas and fills in the current and stored high scores. showClass marks the game as
 * ended, fades in the board overlay and a tint, and slides the panel in from above after a
 * one-second delay. Holding the see-board button moves the panel out of view until release. Home
 * or Escape starts the hide tweens and loads the game scene when the slide finishes, with isHiding
 * blocking repeats.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameOverDialog : MonoBehaviour
{
    /// <summary>
    /// getInstance tests this with Unity's object truth check, so once the dialog's GameObject is
    /// destroyed the next call builds a fresh one from the prefab.
    /// </summary>
    static GameOverDialog m_instance;
    public Image bgrImage;
    public RectTransform insideRect;
    public Text scoreText;
    public Text hiScoreText;
    bool isHiding;
    /// <summary>
    /// Seconds used by the tint and panel tweens.
    /// </summary>
    float tweenDuration = 0.3f;

    static GameOverDialog getInstance()
    {
        if (!m_instance)
        {
            var prefabObj = PrefabsCache.instance.gameOverDialogPrefab;
            m_instance = GameOverDialog.Instantiate(prefabObj);
            m_instance.name = "GameOverDialog";

            var go = GameObject.Find("Canvas");
            m_instance.transform.SetParent(go.transform);
            // Last sibling draws the dialog above the other Canvas children.
            m_instance.transform.SetAsLastSibling();
            m_instance.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            m_instance.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
            // SetParent keeps world placement by default, so position, size delta and scale are
            // reset afterwards to sit the dialog on the Canvas as the prefab laid it out.
            m_instance.transform.localScale = new Vector3(1, 1, 1);
            Lang.executeHierarchy(m_instance.transform, true);
        }

        return m_instance;
    }

    public static GameOverDialog show()
    {
        SavedGame.reset();
        return getInstance().showClass();
    }

    void Update()
    {
        // After hiding starts, Escape is ignored so the exit tweens and scene load are not started
        // a second time.
        if (isHiding)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            onHomeClick();
        }
    }

    public GameOverDialog showClass()
    {
        AnalyticsUtil.sendData("gameOver");
        GameMenu.instance.gameHasEnded = true;
        // Adds zero points, so the score is unchanged; it runs before both score texts are read.
        GameMenu.instance.addScore(0, true);
        scoreText.text = GameMenu.instance.score + string.Empty;
        hiScoreText.text = SecuredPlayerPrefs.GetInt("myScore") + string.Empty;
        PauseMenu.isActive = true;
        isHiding = false;

        GameMenu.instance.cellsFgr.gameObject.SetActive(true);
        // Alpha is zeroed with RGB kept so DOFade runs from transparent to 0.5 over half a second.
        GameMenu.instance.cellsFgr.color = new Color(GameMenu.instance.cellsFgr.color.r, GameMenu.instance.cellsFgr.color.g, GameMenu.instance.cellsFgr.color.b, 0);
        GameMenu.instance.cellsFgr.DOFade(0.5f, 0.5f);

        // Common.colorTheme fills all three channels, giving a grey that fades from alpha 0 to 0.7
        // over 0.3 s.
        bgrImage.color = new Color(Common.colorTheme, Common.colorTheme, Common.colorTheme, 0);
        bgrImage.DOColor(new Color(Common.colorTheme, Common.colorTheme, Common.colorTheme, 0.7f), tweenDuration);

        // The panel starts 2000 units above and slides to 0 with overshoot after a 1 s delay, so
        // the board shows first.
        insideRect.anchoredPosition = new Vector2(0, 2000);
        insideRect.DOAnchorPosY(0, tweenDuration).SetEase(Ease.OutBack).SetDelay(1);

        return this;
    }

    public void onSeeBoardPointerDown()
    {
        GameMenu.instance.clickSound.Play();
        // While pressed, the tint is hidden and the panel is pushed 2000 units right so the board
        // is visible; pointer-up puts both back.
        bgrImage.enabled = false;
        insideRect.anchoredPosition = new Vector2(2000, 0);
    }

    public void onSeeBoardPointerUp()
    {
        bgrImage.enabled = true;
        insideRect.anchoredPosition = new Vector2(0, 0);
    }

    public void onHomeClick()
    {
        // The click sound plays even when a hide is already in progress.
        GameMenu.instance.clickSound.Play();
        if (isHiding)
        {
            return;
        }

        isHiding = true;

        // Tint goes to opaque black while the panel drops below; the scene loads only when the
        // drop completes.
        bgrImage.DOColor(new Color(0, 0, 0, 1), tweenDuration);
        insideRect.DOAnchorPosY(-2000, tweenDuration).SetEase(Ease.InBack).OnComplete(() =>
        {
            Common.loadGameScene(true);
        });
    }

    void hideClass()
    {
        // Turns off the board overlay, fades the tint out, and destroys the dialog once the panel
        // has dropped away.
        GameMenu.instance.cellsFgr.gameObject.SetActive(false);
        isHiding = true;

        bgrImage.DOColor(new Color(0, 0, 0, 0), tweenDuration);
        insideRect.DOAnchorPosY(-2000, tweenDuration).SetEase(Ease.InBack).OnComplete(onHideComplete);
    }

    void onHideComplete()
    {
        PauseMenu.isActive = true;
        Destroy(gameObject);
    }
}
