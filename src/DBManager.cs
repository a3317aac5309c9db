/*
 * Sends requests to the game server and applies rewards from the replies. Each static entry point
 * creates one hidden instance on first use and checks that the network is reachable. The request
 * builds a JSON object of device fields plus its own fields, encrypts it into a single form field
 * and posts it from a coroutine. The reply is decrypted and unescaped, and any send_stars field
 * changes the ad-removal flag or the star count before the caller's callback runs. The shared
 * sessionAdd value reaches the server as 1 only on the first request built in a run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class DBManager : MonoBehaviour {

    /// <summary>
    /// Relative endpoint names such as "login.php" are appended to this root, while a target
    /// containing "://" is posted unchanged.
    /// </summary>
    public static string siteRoot = "https://game-server.example/game/";

    /// <summary>
    /// Goes out with every request; prepareJsonToSend resets it to 0, so only the first request
    /// built reports 1.
    /// </summary>
    public static int sessionAdd = 1;

    public delegate void ResultAction(ServerResult _result);

    private static DBManager mInstance = null;

    public DBManager() { }

    /// <summary>
    /// Created on first use by adding the component to a new GameObject, because StartCoroutine
    /// needs a MonoBehaviour; every request then runs on this one instance.
    /// </summary>
    private static DBManager getInstance() {
        if (mInstance == null) {
            GameObject DBManagerObject = new GameObject("DBManager");
            DontDestroyOnLoad(DBManagerObject);
            mInstance = DBManagerObject.AddComponent<DBManager>();
        }
        return mInstance;
    }

    /// <summary>
    /// Each static wrapper follows the same pattern: when offline, the callback gets a failed
    /// "no_internet" result at once and nothing is sent.
    /// </summary>
    public static void loadMyScore(ResultAction _action)
    {
        if (getInstance().checkInternet(_action))
            getInstance().sendLoadMyScore(_action);
    }

    public static void sendScore(int _score, ResultAction _action)
    {
        if (getInstance().checkInternet(_action))
            getInstance().sendSendScore(_score, _action);
    }

    public static void requestLeaderboard(ResultAction _action,List<string> friendsList = null)
    {
        if (getInstance().checkInternet(_action))
            getInstance().sendRequestLeaderboard(_action,friendsList);
    }

    /// <summary>
    /// Unlike the other entry points, this skips the reachability check and passes no callback, so
    /// its reply matters only through any send_stars field.
    /// </summary>
    public static void login()
    {
        getInstance().loginClass();
    }

    public static void offers(ResultAction _action)
    {
        if (getInstance().checkInternet(_action))
            getInstance().offersClass(_action);
    }

    public static void validateOffer(string _validateLink, ResultAction _action)
    {
        if (getInstance().checkInternet(_action))
            getInstance().validateOfferClass(_validateLink, _action);
    }

    public static void checkServer(ResultAction _action)
    {
       if (getInstance().checkInternet(_action))
            getInstance().checkServerClass(_action);
    }

    public static void validatePurchase(JSONObject _extraData, ResultAction _action)
    {
        if (getInstance().checkInternet(_action))
            getInstance().validatePurchaseClass(_extraData, _action);
    }

    /// <summary>
    /// sessionAdd is read before it is zeroed, so the first call sends 1 and every later call sends
    /// 0.
    /// </summary>
    private JSONObject prepareJsonToSend() {
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        json.AddField("deviceId", SystemInfo.deviceUniqueIdentifier);
        json.AddField("platform", Application.platform.ToString());
        json.AddField("appVersion", Application.version);
        json.AddField("deviceName", SystemInfo.deviceName);
        json.AddField("sessionAdd", sessionAdd);
        sessionAdd = 0;

        return json;
    }

    public void sendLoadMyScore(ResultAction _action)
    {
        var json = prepareJsonToSend();

        json.AddField("fbid", FBUtils.instance.fbid);

        StartCoroutine(sendDataToServer("loadMyScore.php", encryptedForm(json), _action));
    }

    public void sendSendScore(int _score, ResultAction _action)
    {
        var json = prepareJsonToSend();

        json.AddField("fbid", FBUtils.instance.fbid);
        json.AddField("first_name", FBUtils.instance.firstnameFB);
        json.AddField("last_name", FBUtils.instance.lastnameFB);
        json.AddField("email", FBUtils.instance.emailFB);

        json.AddField("score", _score);

        StartCoroutine(sendDataToServer("sendScore.php", encryptedForm(json), _action));
    }

    public void sendRequestLeaderboard(ResultAction _action,List<string> friendsList)
    {
        var json = prepareJsonToSend();

        JSONObject j = new JSONObject(JSONObject.Type.OBJECT);
        // The null test sits in the loop condition, so a null friendsList sends an empty friends
        // value instead of throwing.
        for (int i = 0; friendsList != null && i < friendsList.Count; i++)
        {
            j.Add(friendsList[i]);
        }
        json.AddField("friends", j);
        StartCoroutine(sendDataToServer("leaderboard.php", encryptedForm(json), _action));
    }

    public void loginClass()
    {
        var json = prepareJsonToSend();

        StartCoroutine(sendDataToServer("login.php", encryptedForm(json), null));
    }

    public void offersClass(ResultAction _action)
    {
        var json = prepareJsonToSend();

        StartCoroutine(sendDataToServer("offers.php", encryptedForm(json), _action));
    }

    /// <summary>
    /// _validateLink may be a full URL, which sendDataToServer posts as is, or a file name resolved
    /// under siteRoot.
    /// </summary>
    public void validateOfferClass(string _validateLink, ResultAction _action)
    {
        var json = prepareJsonToSend();

        StartCoroutine(sendDataToServer(_validateLink, encryptedForm(json), _action));
    }

    public void checkServerClass(ResultAction _action)
    {
        var json = prepareJsonToSend();

        StartCoroutine(sendDataToServer("checkServer.php", encryptedForm(json), _action));
    }

    public void validatePurchaseClass(JSONObject _extraData, ResultAction _action)
    {
        var json = prepareJsonToSend();

        // The purchase data is merged into the device object so that both travel in the one
        // encrypted field.
        json.Merge(_extraData);

        Debug.Log("formJson: " + json);

        StartCoroutine(sendDataToServer("validatePurchase.php", encryptedForm(json), _action));
    }

    /// <summary>
    /// The whole JSON is serialized, encrypted and sent as the single POST field "data", so no
    /// other form fields reach the server.
    /// </summary>
    public WWWForm encryptedForm(JSONObject _json)
    {
        WWWForm form = new WWWForm();
        form.AddField("data", Encryption.Encrypt(_json.ToString()));

        return form;
    }

    /// <summary>
    /// _action is called without a null check, so callers must pass a callback here.
    /// </summary>
    public bool checkInternet(ResultAction _action)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            _action(new ServerResult(false, "no_internet"));
            return false;
        }
        return true;
    }

    private IEnumerator sendDataToServer(string _phpFile, WWWForm _form, ResultAction _action)
    {
        // For example, "offers.php" becomes siteRoot + "offers.php", while a link containing "://"
        // is used unchanged.
        WWW www = new WWW((_phpFile.IndexOf("://") != -1) ? _phpFile : (siteRoot + _phpFile), _form);
        yield return www;

        // Transport or HTTP errors reach the callback as a failed result carrying the error text.
        if (!System.String.IsNullOrEmpty(www.error))
        {
            if (_action != null)
            {
                _action(new ServerResult(false, www.error));
            }
        }
        else
        {
            string str = Regex.Unescape(Encryption.Decrypt(www.text));
            // A literal "null" or an empty reply counts as a failure, reported with the text "{}".
            if (str == "null" || str == string.Empty)
            {
                if (_action != null)
                {
                    _action(new ServerResult(false, "{}"));
                }
            }
            else
            {
                ServerResult result = new ServerResult(true, str);
                // send_stars is applied before the callback, so callbacks already see the new
                // state. One exact value sets removeAdsPurchased, its negation clears it, and any
                // other integer is added to owenedStars: 5 adds five stars, -3 removes three.
                if (result.json.HasField("send_stars"))
                {
                    if (result.json["send_stars"].i == 18811938)
                    {
                        AdManager.removeAdsPurchased = true;
                        Debug.Log("kaltı");
                    }
                    else if (result.json["send_stars"].i == -18811938)
                    {
                        AdManager.removeAdsPurchased = false;
                        Debug.Log("indi");
                    }
                    else
                    {
                        GameMenu.instance.owenedStars += result.json["send_stars"].i;
                    }
                }
                // With a null callback, as in login, the reward above still applies.
                if (_action != null)
                {
                    _action(result);
                }
            }
        }
    }
}
