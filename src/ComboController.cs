/*
 * Starts a combo display: it reports the combo, plays the animation and sound, and spawns the
 * text; animEnd resets the animator and hides it.
 */
using UnityEngine;

public class ComboController : MonoBehaviour
{
    public Animator anim;

    public void show(int _comboId)
    {
        AnalyticsUtil.sendData("combo" + _comboId);
        anim.SetInteger("comboId", _comboId);
        ComboText.show(_comboId);
        GameMenu.instance.getBombSound.Play();
    }

    public void animEnd()
    {
        anim.SetInteger("comboId", 0);
        gameObject.SetActive(false);
    }
}
