/*
 * Shows a modal message with OK and an optional cancel button. The static show builds the single
 * instance on the Canvas if needed and scales it in; callers chain onOkSelected and
 * onCancelSelected to attach handlers. OK, cancel or Escape records the choice and starts the
 * scale-out, and only when that tween finishes are the matching handlers run. Handlers and the
 * static reference are then cleared and the object destroyed, so the next show builds a fresh
 * dialog.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MessageDialog : MonoBehaviour
{
    public delegate void OkResultAction();
    public delegate void CancelResultAction();

    static MessageDialog m_instance;
    public Image bgrImage;
    public RectTransform insideRect;
    public Text messageText;

    public GameObject cancelGameboject;

    bool isHiding;
    bool isOkSelected;
    /// <summary>
    /// Handlers accumulate with +=, so every one chained before the hide finishes is run.
    /// </summary>
    event OkResultAction OnOkResultAction;
    event CancelResultAction OnCancelResultAction;
    float tweenDuration = 0.3f;

    static MessageDialog getInstance()
    {
        if (!m_instance)
        {
            var prefabObj = PrefabsCache.instance.messageDialogPrefab;
            m_instance = MessageDialog.Instantiate(prefabObj);
            m_instance.name = "MessageDialog";

            var go = GameObject.Find("Canvas");
            m_instance.transform.SetParent(go.transform);
            m_instance.transform.SetAsLastSibling();
            m_instance.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            m_instance.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
            m_instance.transform.localScale = new Vector3(1, 1, 1);
        }

        return m_instance;
    }

    /// <summary>
    /// Calling show while a dialog is still open reuses it: text and cancel visibility change, and
    /// handlers added earlier stay attached.
    /// </summary>
    public static MessageDialog show(string _msgText, bool _hasCancel = true)
    {
        return getInstance().showClass(_msgText, _hasCancel);
    }

    public MessageDialog onOkSelected(OkResultAction _action)
    {
        OnOkResultAction += _action;
        return this;
    }

    public MessageDialog onCancelSelected(CancelResultAction _action)
    {
        OnCancelResultAction += _action;
        return this;
    }

    void Update()
    {
        if (isHiding)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape counts as cancel when the cancel button is shown, otherwise as OK, so a
            // one-button message closes with the OK result.
            if (cancelGameboject.activeSelf) cancelClicked();
            else okClicked();
        }
    }

    public MessageDialog showClass(string _msgText, bool _hasCancel)
    {
        isHiding = false;
        this.messageText.text = _msgText;
        cancelGameboject.SetActive(_hasCancel);

        this.bgrImage.color = new Color(Common.colorTheme, Common.colorTheme, Common.colorTheme, 0);
        this.bgrImage.DOColor(new Color(Common.colorTheme, Common.colorTheme, Common.colorTheme, 0.5f), tweenDuration);

        // Panel pops from scale 0 to 1 with overshoot.
        this.insideRect.transform.localScale = Vector3.zero;
        this.insideRect.DOScale(1, tweenDuration).SetEase(Ease.OutBack);

        return this;
    }

    public void okClicked()
    {
        GameMenu.instance.clickSound.Play();
        // The sound still plays, but a second click during the hide cannot change the recorded
        // choice.
        if (isHiding)
        {
            return;
        }

        isOkSelected = true;
        hideClass();
    }

    public void cancelClicked()
    {
        GameMenu.instance.clickSound.Play();
        if (isHiding)
        {
            return;
        }

        isOkSelected = false;
        hideClass();
    }

    void hideClass()
    {
        isHiding = true;

        bgrImage.DOColor(new Color(0, 0, 0, 0), tweenDuration);
        // Handlers wait for this tween's completion rather than running on the click.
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
        }

        // Clearing both events and the static reference means the next show starts with no
        // handlers and a new instance.
        OnOkResultAction = null;
        OnCancelResultAction = null;
        m_instance = null;
        Destroy(gameObject);
    }
}
