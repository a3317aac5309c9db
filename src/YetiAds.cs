/*
 * Shows house ads on a lazily created overlay: a banner that cycles through sprites every seven
 * seconds and a full-screen interstitial that opens a link when tapped. The banner and
 * interstitial can be up together. Each close hides only its own part, and the object is destroyed
 * only when both are hidden. An optional callback passed with the interstitial runs once after it
 * closes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class YetiAds : MonoBehaviour
{
  static YetiAds m_instance;

  //class members
  public RectTransform bannerButton;
  public RectTransform intersititialPanel;
  public RectTransform intersititialButton;

  public string[] androidLinks;
  public string[] iosLinks;

  public Sprite[] petsAndPlanesBannerSprites;
  public Sprite[] hayrettinBannerSprites;
  public Sprite[] petsAndPlanesInterSprites;
  public Sprite[] hayrettinInterSprites;

  bool isHiding = false;

  /// <summary>
  /// Callback for the current interstitial; each show replaces it, and it is cleared after it runs
  /// or when the object is destroyed.
  /// </summary>
  event AdManager.IntersitialResult resultAction;

  /// <summary>
  /// Indexes the link arrays; 0 selects the first banner sprite set and any other value the second.
  /// </summary>
  int currentAd;
  int currentInterAd;

  /// <summary>
  /// Next sprite index in the banner carousel, wrapping by the length of the chosen set.
  /// </summary>
  int currentBannerSlide;
  Tweener slideBannerTweener;

  float tweenDuration = .3f;

  static YetiAds getInstance()
  {
    if (!m_instance)
    {
      m_instance = MonoBehaviour.Instantiate(PrefabsCache.instance.yetiAdsPrefab);
      m_instance.name = "YetiAds";
      m_instance.transform.SetAsLastSibling();

      // Both parts start hidden, and each show call turns on only its own part.
      m_instance.bannerButton.gameObject.SetActive(false);
      m_instance.intersititialPanel.gameObject.SetActive(false);
      m_instance.currentAd = Random.Range(1, 2);
    }

    return m_instance;
  }

  public static YetiAds showBanner()
  {
    return getInstance().showBannerClass();
  }

  public static void closeBanner()
  {
    if (m_instance == null)
    {
      return;
    }
    getInstance().closeBannerClass();
  }

  public static YetiAds showIntersitital(AdManager.IntersitialResult _action = null)
  {
    return getInstance().showIntersititalClass(_action);
  }

  public YetiAds showBannerClass()
  {
    // Stops a carousel that is already running, so showing again does not start a second timer.
    if (slideBannerTweener != null)
    {
      slideBannerTweener.Kill();
    }

    bannerButton.gameObject.SetActive(true);

    // Moves from y 150 to 0 with an overshoot ease.
    bannerButton.anchoredPosition = new Vector2(0, 150);
    bannerButton.DOAnchorPosY(0, tweenDuration).SetEase(Ease.OutBack);
    slideBannerAds();

    return this;
  }

  void slideBannerAds()
  {
    if (currentAd == 0)
    {
      bannerButton.GetComponent<Image>().sprite = petsAndPlanesBannerSprites[currentBannerSlide];
      // For example, with three sprites the index runs 0, 1, 2, 0.
      currentBannerSlide = (currentBannerSlide + 1) % petsAndPlanesBannerSprites.Length;
    }
    else
    {
      bannerButton.GetComponent<Image>().sprite = hayrettinBannerSprites[currentBannerSlide];
      currentBannerSlide = (currentBannerSlide + 1) % hayrettinBannerSprites.Length;
    }

    float _slideValue = 0f;
    // A throwaway float tween serves as a 7-second timer whose completion shows the next sprite.
    slideBannerTweener = DOTween.To(() => _slideValue, x => _slideValue = x, 1f, 7f).OnComplete(
        () =>
        {
          slideBannerAds();
        }
      );

  }

  public void closeBannerClass()
  {

    slideBannerTweener.Kill();

    bannerButton.anchoredPosition = new Vector2(0, 150);
    bannerButton.gameObject.SetActive(false);

    seekAndDestroy();
  }

  public void onBannerAdClicked()
  {
    Application.OpenURL(androidLinks[currentAd]);
  }

  void Update()
  {
    if (isHiding)
    {
      return;
    }

    // Escape closes only a visible interstitial and leaves the banner up.
    if (Input.GetKeyDown(KeyCode.Escape) && intersititialPanel.gameObject.activeSelf)
    {
      onCloseAdClicked();
    }
  }

  public YetiAds showIntersititalClass(AdManager.IntersitialResult _action)
  {
    isHiding = false;

    resultAction = _action;

    int _randomImageIndex = Random.Range(0, hayrettinInterSprites.Length);
    currentInterAd = Random.Range(1, 2);

    if (currentInterAd == 0)
    {
      intersititialButton.GetComponent<Image>().sprite = petsAndPlanesInterSprites[_randomImageIndex];
    }
    else
    {
      intersititialButton.GetComponent<Image>().sprite = hayrettinInterSprites[_randomImageIndex];
    }

    intersititialPanel.gameObject.SetActive(true);
    intersititialPanel.transform.localScale = Vector3.zero;
    intersititialPanel.transform.DOScale(1f, tweenDuration).SetEase(Ease.OutBack);

    return this;
  }

  public void onAdClicked()
  {
    Application.OpenURL(androidLinks[currentInterAd]);
    onCloseAdClicked();
  }

  public void onCloseAdClicked()
  {
    isHiding = true;

    // The callback runs after the scale-out finishes and is cleared, so it fires only once.
    intersititialPanel.transform.DOScale(0f, tweenDuration).SetEase(Ease.InBack).OnComplete(() =>
    {
      intersititialPanel.gameObject.SetActive(false);

      if (resultAction != null)
      {
        AdManager.IntersitialResult _action = resultAction;
        resultAction = null;
        _action();
      }
      seekAndDestroy();
    });
  }

  void seekAndDestroy()
  {
    // Destroys the overlay only when neither part is active, clearing the singleton and any
    // pending callback.
    if (!bannerButton.gameObject.activeSelf && !intersititialPanel.gameObject.activeSelf)
    {
      resultAction = null;
      m_instance = null;
      Destroy(this.gameObject);
    }
  }
}
