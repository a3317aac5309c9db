/*
 * Offers a revive after a loss. show clears the saved game, builds or reuses the single dialog,
 * fades the board overlay to half, and after a 1 s delay fades in the tint and scales in the
 * panel. OK plays a rewarded video whose result picks the outcome; cancel or Escape picks cancel.
 * After the scale-out, onHideComplete runs the OK handlers on success, or the cancel handlers
 * followed by GameOverDialog.show, then clears the handlers and destroys the dialog.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ReviveDialog : MonoBehaviour
{
    public delegate void OkResultAction();
    public delegate void CancelResultAction();

    /// <summary>
    /// Not cleared on hide; the destroyed GameObject fails Unity's truth check, so getInstance
    /// builds a new one next time.
    /// </summary>
    static ReviveDialog m_instance;
    public Image bgrImage;
    public RectTransform insideRect;
    public Image raysImageImage;

    bool isHiding;
    bool isOkSelected;
    event OkResultAction OnOkResultAction;
    event CancelResultAction OnCancelResultAction;
    float tweenDuration = 0.3f;

    static ReviveDialog getInstance()
    {
        if (!m_instance)
        {
            var prefabObj = PrefabsCache.instance.reviveDialogPrefab;
            m_instance = ReviveDialog.Instantiate(prefabObj);
            m_instance.name = "ReviveDialog";

            var go = GameObject.Find("Canvas");
            m_instance.transform.SetParent(go.transform);
            m_instance.transform.SetAsLastSibling();
            m_instance.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            m_instance.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
            m_instance.transform.localScale = new Vector3(1, 1, 1);
            Lang.executeHierarchy(m_instance.transform, true);
        }

        return m_instance;
    }

    public static ReviveDialog show()
    {
        SavedGame.reset();
        return getInstance().showClass();
    }

    public ReviveDialog onOkSelected(OkResultAction _action)
    {
        OnOkResultAction += _action;
        return this;
    }

    public ReviveDialog onCancelSelected(CancelResultAction _action)
    {
        OnCancelResultAction += _action;
        return this;
    }

    public ReviveDialog showClass()
    {
        isHiding = false;
        // Held true while the dialog is open; onHideComplete sets it false.
        PauseMenu.isActive = true;

        GameMenu.instance.cellsFgr.gameObject.SetActive(true);
        GameMenu.instance.cellsFgr.color = new Color(GameMenu.instance.cellsFgr.color.r, GameMenu.instance.cellsFgr.color.g, GameMenu.instance.cellsFgr.color.b, 0);
        GameMenu.instance.cellsFgr.DOFade(0.5f, 0.5f);

        bgrImage.color = new Color(Common.colorTheme, Common.colorTheme, Common.colorTheme, 0);
        // Tint and panel both wait 1 s, while the board overlay fades at once.
        bgrImage.DOColor(new Color(Common.colorTheme, Common.colorTheme, Common.colorTheme, 0.5f), tweenDuration).SetDelay(1);

        insideRect.transform.localScale = Vector3.zero;
        insideRect.DOScale(1, tweenDuration).SetEase(Ease.OutBack).SetDelay(1);
        return this;
    }

    void Update()
    {
        // Rays turn 10 degrees per second about negative z, every frame, including during the
        // hide.
        raysImageImage.transform.Rotate(0, 0, -Time.deltaTime * 10);

        if (isHiding)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            cancelClicked();
        }
    }

    public void okClicked()
    {
        GameMenu.instance.clickSound.Play();
        // A failed or skipped video reaches onRewardResult with false, which leads to the cancel
        // branch and game over.
        AdManager.showRewardedVideo(onRewardResult);
    }

    public void onRewardResult(bool _state)
    {
        // Results arriving after the hide has begun are ignored.
        if (isHiding)
        {
            return;
        }

        isOkSelected = _state;
        // Sent for any video result, including false.
        AnalyticsUtil.sendData("reviveDone");
        hideClass();
    }

    public void cancelClicked()
    {
        GameMenu.instance.clickSound.Play();
        // Sent before the isHiding check, so repeated cancels during the hide are reported too.
        AnalyticsUtil.sendData("reviveCancel");
        if (isHiding)
        {
            return;
        }
        isOkSelected = false;
        hideClass();
    }

    void hideClass()
    {
        // Overlay turns off at hide start; on the cancel path GameOverDialog.showClass turns it
        // back on and fades it from zero.
        GameMenu.instance.cellsFgr.gameObject.SetActive(false);
        isHiding = true;

        bgrImage.DOColor(new Color(0, 0, 0, 0), tweenDuration);
        insideRect.DOScale(0, tweenDuration).SetEase(Ease.InBack).OnComplete(onHideComplete);
    }

    void onHideComplete()
    {
        if (isOkSelected)
        {
            if (OnOkResultAction != null)
            {
                OnOkResultAction();
            }
        }
        else
        {
            if (OnCancelResultAction != null)
            {
                OnCancelResultAction();
            }
            // Game over always follows a cancel, after the cancel handlers have run.
            GameOverDialog.show();
        }

        // Clearing handlers keeps a reused or rebuilt dialog from calling them again.
        OnOkResultAction = null;
        OnCancelResultAction = null;
        PauseMenu.isActive = false;
        Destroy(gameObject);
    }
}
