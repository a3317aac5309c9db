/*
 * A full-screen busy overlay kept as one lazily created instance. show() builds it from a cached
 * prefab under the scene object named "Canvas" and fades in a dimmed background and an icon, which
 * Update spins. hide() fades both out and destroys the overlay when the icon fade ends. Without
 * hide(), a 7-second coroutine removes it anyway. Clearing m_instance on removal lets the next
 * show() create a fresh one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ActivityIndicator : MonoBehaviour {

	/// <summary>
	/// The live overlay. Unity's bool test in getInstance treats a destroyed object as missing, and
	/// onHideComplete sets this back to null.
	/// </summary>
	private static ActivityIndicator m_instance;
	public Image bgrImage;
	public RectTransform indicatorRect;
	/// <summary>
	/// Guards the fade-in, so calling showClass again on the same instance only starts another
	/// timeout.
	/// </summary>
	bool hasStarted = false;

    float tweenDuration = 0.3f;

	private static ActivityIndicator getInstance() {
		if (!m_instance)
		{
			// Needs PrefabsCache.instance and a GameObject named "Canvas". Position, size delta
			// and scale are reset after SetParent because reparenting keeps world placement and
			// changes these local values.
			m_instance = Instantiate(PrefabsCache.instance.activityIndicatorPrefab);
			m_instance.name = "ActivityIndicator";

			GameObject canvas = GameObject.Find("Canvas");
			m_instance.transform.SetParent(canvas.transform);
			// As the last sibling it draws over the canvas's other children.
			m_instance.transform.SetAsLastSibling();
			m_instance.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 0.0f);
			m_instance.GetComponent<RectTransform>().sizeDelta = new Vector2(0.0f, 0.0f);
			m_instance.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
		return m_instance;
	}

	public static void show() {
		
		// Calling show while an overlay exists does nothing, so calls don't stack.
		if (m_instance != null) return;

		getInstance().showClass();
	}

	public static void hide() {

        if (m_instance == null) return;
        
		getInstance().hideClass();
	
  
	}

	public void showClass()
    {
		if (!hasStarted)
        {
            hasStarted = true;

            bgrImage.color = new Color(Common.colorTheme, Common.colorTheme, Common.colorTheme, 0.0f);
            bgrImage.DOColor(new Color(Common.colorTheme, Common.colorTheme, Common.colorTheme, 0.5f), tweenDuration);

            indicatorRect.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            indicatorRect.GetComponent<Image>().DOColor(new Color(1.0f, 1.0f, 1.0f, 1.0f), tweenDuration);
        }

        StartCoroutine(startCounter());
	}

    IEnumerator startCounter()
    {
        // The overlay removes itself after 7 seconds even if hide() is never called.
        yield return new WaitForSeconds(7.0f);
        onHideComplete();
    }

	void Update () {
		// Spins clockwise at 200 degrees per second.
		indicatorRect.Rotate(-Vector3.forward * Time.deltaTime * 200.0f);
	}

	private void hideClass()
    {
        bgrImage.DOColor(new Color(0.0f, 0.0f, 0.0f, 0.0f), tweenDuration);

        // Only the icon fade triggers removal; both fades last tweenDuration, so they end
        // together.
        indicatorRect.GetComponent<Image>().DOColor(new Color(1.0f, 1.0f, 1.0f, 0.0f), tweenDuration).OnComplete(onHideComplete);
	}

	private void onHideComplete()
	{
		m_instance = null;
		Destroy(this.gameObject);
	}
}
