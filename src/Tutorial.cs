/*
 * Shows a single overlay on the main Canvas that dims the screen, pops in an info box and a
 * bouncing finger, and teaches one of three things: the next step of a three-step first-play
 * walkthrough, a one-time bomb hint, or a one-time renewing-lines hint. Progress is kept in
 * SecuredPlayerPrefs. The static show methods read it, and it is written as soon as a hint is
 * displayed, so each step or hint appears once even if the game closes. Any tap or Escape plays
 * the hide tweens, after which the object is destroyed and the singleton slot is cleared for the
 * next show call.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Tutorial : MonoBehaviour
{
  /// <summary>
  /// Next walkthrough step to show, from 0 to 2; it becomes -1 once all three steps have been
  /// shown.
  /// </summary>
  public static int state;
  public static bool isBombShown;
  public static bool isLineShown;

  /// <summary>
  /// The live overlay, or null whenever none is on screen; show() relies on this to avoid stacking
  /// steps.
  /// </summary>
  static Tutorial m_instance;
  /// <summary>
  /// True from showClass until the hide tweens finish.
  /// </summary>
  public static bool isActive;

  //class members
  public Image bgrImage;
  public RectTransform parmakImage;
  public RectTransform infoRect;
  public Text infoText;

  /// <summary>
  /// Set once hiding starts, so repeated taps or Escape presses do not restart the hide tweens.
  /// </summary>
  bool isHiding = false;

  float tweenDuration = .3f;

  /// <summary>
  /// Creates the overlay lazily under the object named Canvas, as its last child so it draws over
  /// the game, and resets its rect to zero offset and size so it fills its anchors.
  /// </summary>
  static Tutorial getInstance()
  {
    if (!m_instance)
    {
      m_instance = MonoBehaviour.Instantiate(PrefabsCache.instance.tutorialPrefab);
      m_instance.name = "Tutorial";

      GameObject canvasObj = GameObject.Find("Canvas");
      m_instance.transform.SetParent(canvasObj.transform);
      m_instance.transform.SetAsLastSibling();

      m_instance.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
      m_instance.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
      m_instance.transform.localScale = new Vector3(1, 1, 1);
    }

    return m_instance;
  }

  public static void show()
  {
    // A missing key is treated as step 0, meaning a first run.
    if (!SecuredPlayerPrefs.HasKey("tutorialState"))
    {
      SecuredPlayerPrefs.SetInt("tutorialState", 0);
    }
    state = SecuredPlayerPrefs.GetInt("tutorialState");

    // An overlay already on screen blocks a new walkthrough step, so steps never stack.
    if (m_instance != null)
    {
      return;
    }
    if (state == -1 || PauseMenu.isActive)
    {
      return;
    }
    getInstance().showClass(0);
  }

  public static void showBomb(Transform _parentTransform)
  {
    if (!SecuredPlayerPrefs.HasKey("tutorialBombShown"))
    {
      SecuredPlayerPrefs.SetInt("tutorialBombShown", 0);
    }
    isBombShown = SecuredPlayerPrefs.GetInt("tutorialBombShown") == 1;
    if (isBombShown || PauseMenu.isActive || m_instance != null)
    {
      return;
    }
    getInstance().showClass(1, _parentTransform);
  }

  public static void showLine()
  {
    if (!SecuredPlayerPrefs.HasKey("tutorialLineShown"))
    {
      SecuredPlayerPrefs.SetInt("tutorialLineShown", 0);
    }
    isLineShown = SecuredPlayerPrefs.GetInt("tutorialLineShown") == 1;
    if (isLineShown || PauseMenu.isActive || m_instance != null)
    {
      return;
    }
    getInstance().showClass(2);
  }

  /// <summary>
  /// A _type of 0 runs the walkthrough, 1 the bomb hint, and any other value the line hint; only
  /// the bomb hint uses _parentTransform.
  /// </summary>
  public void showClass(int _type, Transform _parentTransform = null)
  {
    isHiding = false;
    isActive = true;
    // The background fades from transparent to 30% opacity in the theme grey while the info box
    // and finger scale up from zero.
    bgrImage.color = new Color(Common.colorTheme, Common.colorTheme, Common.colorTheme, 0);
    bgrImage.DOColor(new Color(Common.colorTheme, Common.colorTheme, Common.colorTheme, .3f), tweenDuration);

    infoRect.transform.localScale = Vector3.zero;
    infoRect.transform.DOScale(1f, tweenDuration).SetEase(Ease.OutBack);

    parmakImage.transform.localScale = Vector3.zero;
    parmakImage.transform.DOScale(1f, tweenDuration).SetEase(Ease.OutBack);

    if (_type == 0)
    {
      executeState();
    }
    else if (_type == 1)
    {
      executeBomb(_parentTransform);
    }
    else
    {
      executeLine();
    }
  }

  void executeBomb(Transform _parentTransform)
  {
    isBombShown = true;
    infoRect.anchoredPosition = new Vector2(0, 700);

    // The finger is parented to the target only long enough to set its offset there. SetParent
    // keeps world position by default, so moving it back leaves it at that spot relative to the
    // target.
    Transform parentItem = parmakImage.transform.parent;
    parmakImage.transform.SetParent(_parentTransform);
    parmakImage.anchoredPosition = new Vector2(260, -290);
    parmakImage.transform.SetParent(parentItem);
    // Bounces 310 units down and back each second; 1000 yoyo loops keep it moving for the life of
    // the overlay.
    parmakImage.DOAnchorPos(new Vector2(260, -600), 1).SetLoops(1000, LoopType.Yoyo);

    infoText.text = Lang.getText("WHILE_BOMB_COUNTDOWNS");

    // Saved immediately, so the hint counts as seen even if it is dismissed at once.
    SecuredPlayerPrefs.SetInt("tutorialBombShown", isBombShown ? 1 : 0);
  }

  void executeLine()
  {
    isLineShown = true;
    infoRect.anchoredPosition = new Vector2(0, 700);

    // This hint has no gesture to demonstrate, so the finger is hidden.
    parmakImage.gameObject.SetActive(false);

    infoText.text = Lang.getText("RANDOM_POCOS_ON_RENEWING_LINES");

    SecuredPlayerPrefs.SetInt("tutorialLineShown", isLineShown ? 1 : 0);
  }

  void executeState()
  {
    infoRect.anchoredPosition = new Vector2(0, -700);

    if (state == 0)
    {
      parmakImage.anchoredPosition = new Vector2(225, 150);
      parmakImage.DOAnchorPos(new Vector2(225, -450), 1).SetLoops(1000, LoopType.Yoyo);
      infoText.text = Lang.getText("DRAG_AND_DROP_POCOS");
    }
    else if (state == 1)
    {
      parmakImage.anchoredPosition = new Vector2(-200, -400);
      parmakImage.DOAnchorPos(new Vector2(200, -400), 1).SetLoops(1000, LoopType.Yoyo);
      infoText.text = Lang.getText("YOU_CAN_ALSO_DRAW_SHAPES");
    }
    else if (state == 2)
    {
      parmakImage.anchoredPosition = new Vector2(-150, -70);
      parmakImage.DOAnchorPos(new Vector2(650, -70), 1).SetLoops(1000, LoopType.Yoyo).SetEase(Ease.Linear);
      infoText.text = Lang.getText("YOU_CAN_ROTATE_OR_SKIP_SHAPES");
    }

    // Advances and saves before the player acts. For example, after step 2 is shown, state becomes
    // 3 and is stored as -1, so show() never opens the walkthrough again.
    state++;
    if (state >= 3)
    {
      state = -1;
    }

    SecuredPlayerPrefs.SetInt("tutorialState", state);
  }

  void Update()
  {
    // A tap anywhere dismisses the overlay; no button is needed.
    if (Input.GetMouseButtonDown(0))
    {
      if (!isHiding)
      {
        hideClass();
      }
    }

    if (isHiding)
    {
      return;
    }

    if (Input.GetKeyDown(KeyCode.Escape))
    {
      hideClass();
    }
  }

  void hideClass()
  {
    isHiding = true;
    bgrImage.DOColor(new Color(0, 0, 0, 0), tweenDuration);
    parmakImage.transform.DOScale(0f, tweenDuration).SetEase(Ease.InBack);
    infoRect.transform.DOScale(0f, tweenDuration).SetEase(Ease.InBack).OnComplete(onHideComplete);
  }

  /// <summary>
  /// Runs once the info box has shrunk; clearing m_instance lets the next show call build a fresh
  /// overlay.
  /// </summary>
  void onHideComplete()
  {
    isActive = false;
    m_instance = null;
    Destroy(this.gameObject);
  }
}
