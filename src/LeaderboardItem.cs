/*
 * Fills a leaderboard row from a FriendData and pops it in with a 0.3 s scale tween; when an fbid
 * is set, the pop waits for a coroutine that downloads a 256-pixel profile picture, applied only
 * if the request reported no error.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardItem : MonoBehaviour
{
	public RawImage userRawImage;
	public Text scoreText;
	public Text nameText;
    string fbid = string.Empty;

    public void init(FriendData _friendData)
    {
        scoreText.text =_friendData.score+string.Empty;
        nameText.text = _friendData.username;
        fbid = _friendData.fbid;

        // Scale zero keeps the row hidden until one of the DOScale calls runs.
        this.transform.localScale = Vector3.zero;
        if (fbid != string.Empty)
        {
            StartCoroutine(getProfilePic(fbid));
        }
        else
        {
            this.transform.DOScale(1,0.3f).SetEase(Ease.OutBack);
        }
    }

    IEnumerator getProfilePic(string _fbid)
    {
        WWW www = new WWW("https://graph.facebook.com/" + _fbid + "/picture?type=square&height=256&width=256");
        Texture2D texture = new Texture2D(256, 256, TextureFormat.DXT5, false);
        yield return www;
        www.LoadImageIntoTexture(texture);
        if (string.IsNullOrEmpty(www.error)) userRawImage.texture = texture;
        www.Dispose();
        // The pop-in runs after the download whether it succeeded or not.
        this.transform.DOScale(1,0.3f).SetEase(Ease.OutBack);
    }

}
