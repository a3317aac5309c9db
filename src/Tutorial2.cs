/*
 * Runs the scripted first-play tutorial from a JSON resource that lists sections, each with a
 * required action, allowed cells, a block type and rotation, and finger start and end points.
 * Gameplay code asks the static check and can methods whether an input is allowed, and all of them
 * pass once the tutorial is inactive; it calls nextSection after each step. The overlay loads the
 * tutorial board through the saved-game key and loops a finger gesture for the current section.
 * After the last section or a skip, it marks the tutorial done, records analytics and grants a
 * one-time star reward.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Tutorial2 : MonoBehaviour
{
  /// <summary>
  /// -2 means not yet read from prefs, -1 means finished or skipped, and 0 and up index
  /// json["sections"].
  /// </summary>
  static int m_section = -2;
  static JSONObject m_json;

  static Tutorial2 m_instance;

  //class members
  public Image bgrImage;
  public RectTransform parmakImage;

  bool isHiding = false;

  Tweener parmakTween;

  float tweenDuration = .3f;

  /// <summary>
  /// Stored values above 0 are reset to 0, so an interrupted tutorial restarts from its first
  /// section; for example, a saved 3 reads back as 0. A saved -1 stays done.
  /// </summary>
  public static int section
  {
    get
    {
      if (m_section == -2)
      {
        if (!SecuredPlayerPrefs.HasKey("tutorialSection"))
        {
          SecuredPlayerPrefs.SetInt("tutorialSection", 0);
        }
        m_section = SecuredPlayerPrefs.GetInt("tutorialSection");
        if (m_section > 0)
        {
          m_section = 0;
          SecuredPlayerPrefs.SetInt("tutorialSection", 0);
        }
      }
      return m_section;
    }

    set
    {
      m_section = value;
      // Stepping past the last section, for example to 5 when there are five sections, ends the
      // tutorial by setting -1.
      if (m_section >= json["sections"].Count)
      {
        m_section = -1;

        AnalyticsUtil.sendData("tutorialCompleted");

        // The key's existence guards the 20-star reward, so finishing again never pays twice.
        if (!SecuredPlayerPrefs.HasKey("tutorialCompletedStarsTaken"))
        {
          SecuredPlayerPrefs.SetInt("tutorialCompletedStarsTaken", 1);
          GameMenu.instance.owenedStars += 20;
        }
      }
      SecuredPlayerPrefs.SetInt("tutorialSection", m_section);
    }
  }

  public static JSONObject json
  {
    get
    {
      if (m_json == null)
      {
        // Parsed once from the tutorial resource and kept for the session.
        TextAsset textAsset = (TextAsset)Resources.Load("tutorial", typeof(TextAsset));
        m_json = JSONObject.Create(textAsset.text);
      }
      return m_json;
    }
  }

  public static int currentBlockId()
  {
    return json["sections"][section]["type"].i;
  }

  public static int currentBlockRotateId()
  {
    return json["sections"][section]["rotate"].i;
  }

  public static bool checkAction(string _action)
  {
    if (!isActive)
    {
      return true;
    }
    return json["sections"][section]["action"].str == _action;
  }

  public static bool checkCell(string _cellName)
  {
    Debug.Log("check cell: " + section);
    if (!isActive)
    {
      return true;
    }

    if (section >= json["sections"].Count)
    {
      return true;
    }

    // A section with no cells listed matches nothing, so every cell is rejected.
    for (int i = 0; i < json["sections"][section]["cells"].Count; i++)
    {
      if (json["sections"][section]["cells"][i].str == _cellName)
      {
        return true;
      }
    }
    return false;
  }

  public static bool canDraw()
  {
    if (!isActive)
    {
      return true;
    }

    // A substring match, so a single action string can contain both draw and drag and permit both.
    return json["sections"][section]["action"].str.IndexOf("draw") > -1;
  }

  public static bool canDrag()
  {
    if (!isActive)
    {
      return true;
    }

    return json["sections"][section]["action"].str.IndexOf("drag") > -1;
  }

  public static bool isActive
  {
    get
    {
      return section > -1;
    }
  }

  static Tutorial2 getInstance()
  {
    if (!m_instance)
    {
      GameObject canvasObj = GameObject.Find("Canvas");
      m_instance = MonoBehaviour.Instantiate(PrefabsCache.instance.tutorial2Prefab, canvasObj.transform);
      m_instance.name = "Tutorial2";
      Lang.executeHierarchy(m_instance.transform, true);
    }

    return m_instance;
  }

  public static void show()
  {
    if (section == -1)
    {
      return;
    }

    getInstance().showClass();
  }

  public static void nextSection()
  {
    if (section == -1)
    {
      return;
    }
    // Reads through the getter and writes through the setter, which handles finishing and saving.
    section++;
    // Only the finishing step hides the overlay; executeSection then returns early because section
    // is negative.
    if (section == -1 && m_instance != null)
    {
      m_instance.hideClass();
    }

    getInstance().executeSection();
  }

  public void showClass()
  {
    isHiding = false;

    //load json
    SecuredPlayerPrefs.SetString(SavedGame.savedGameKey, Tutorial2.json.ToString());
    // Reads back the tutorial JSON just written under the saved-game key, so the game loads the
    // tutorial data in place of the player's save.
    SavedGame.load();

    executeSection();

    bgrImage.transform.localScale = Vector3.zero;
    bgrImage.transform.DOScale(1f, tweenDuration).SetEase(Ease.OutBack);
  }

  void Update()
  {
    //show/hide parmak
    bool isShow = Input.GetMouseButton(0);
    // The finger is visible only while the primary button or touch is not held, so it does not
    // cover the player's gesture.
    if (!isShow)
    {
      parmakImage.GetComponent<Image>().enabled = true;
    }
    else
    {
      parmakImage.GetComponent<Image>().enabled = false;
    }
  }

  public void executeSection()
  {
    if (section < 0 || section >= json["sections"].Count)
    {
      return;
    }

    JSONObject sectionJson = json["sections"][section];

    parmakAnim(sectionJson["sx"].f, sectionJson["sy"].f, sectionJson["ex"].f, sectionJson["ey"].f);
  }

  void parmakAnim(float _sx, float _sy, float _ex, float _ey)
  {
    // Killing the running leg first keeps only one gesture loop alive when sections change.
    if (parmakTween != null)
    {
      parmakTween.Kill();
    }
    parmakImage.anchoredPosition = new Vector2(_sx, _sy);
    // Moves from start to end in 1 second, returns in 0.3 seconds, then calls itself. parmakTween
    // always holds the current leg so it can be killed.
    parmakTween = parmakImage.DOAnchorPos(new Vector2(_ex, _ey), 1).OnComplete(
        delegate () {
          parmakTween = parmakImage.DOAnchorPos(
                  new Vector2(_sx, _sy), .3f).OnComplete(
                        () => {
                          parmakAnim(_sx, _sy, _ex, _ey);
                        }
                      );
        }
      );
  }

  public void onSkipClicked()
  {
    AnalyticsUtil.sendData("tutorialSkipped");

    // Setting -1 persists the skip, so show() and nextSection do nothing afterwards.
    section = -1;
    hideClass();
  }

  void hideClass()
  {
    isHiding = true;
    // The object is destroyed only after the fade, and m_instance is cleared so a later
    // getInstance builds a new overlay.
    bgrImage.DOColor(new Color(0, 0, 0, 0), tweenDuration).OnComplete(() => {
      if (parmakTween != null) parmakTween.Kill();
      m_instance = null;
      Destroy(this.gameObject);
    });
  }
}
