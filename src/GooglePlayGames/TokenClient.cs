/*
 * Declares an internal client for Google sign-in tokens. Setter methods take request options such
 * as email, ID token, auth code, scopes and popups, and FetchTokens answers through an int
 * callback. The getters return the email, auth code and ID token strings.
 */
namespace GooglePlayGames
{
    using IJavaObject = UnityEngine.AndroidJavaObject;
    using GooglePlayGames.Native.PInvoke;

    internal interface TokenClient
    {
        string GetEmail ();

        string GetAuthCode ();

        string GetIdToken ();

        /// <summary>
        /// Takes a re-authenticate flag and delivers the code string through the callback.
        /// </summary>
        void GetAnotherServerAuthCode (bool reAuthenticateIfNeeded, System.Action<string> callback);

        void Signout ();

        void SetRequestAuthCode (bool flag, bool forceRefresh);

        void SetRequestEmail (bool flag);

        void SetRequestIdToken (bool flag);

        void SetWebClientId (string webClientId);

        void SetAccountName (string accountName);

        void AddOauthScopes (params string[] scopes);

        void SetHidePopups (bool flag);


        void FetchTokens (bool silent, System.Action<int> callback);

    }


}
