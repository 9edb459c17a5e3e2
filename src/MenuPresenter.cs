/*
 * Implements the menu presenter as coroutines that POST or GET to the server with UnityWebRequest.
 * They identify the device by its Android ID and parse JSON replies with JsonUtility. Each call
 * shows the view's loading state and yields until the request finishes. It then passes a User,
 * Error or Config array to the matching view callback and disposes the request. SetView must be
 * called before starting any coroutine, since every path reports through _view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.Networking;

public class MenuPresenter : MenuContract.IPresenter {
	/// <summary>
	/// Set only by SetView; null until then.
	/// </summary>
	private MenuContract.IView _view;
   
	public void SetView(MenuContract.IView view) {
		_view = view;
	}

	/// <summary>
	/// Login sends the Android ID as a form field rather than as the token header that the other
	/// calls use.
	/// </summary>
	public IEnumerator LoginAccountServer(string url) {
			_view.ShowLoading();
			string androidId = GetUUIDAndroid();
        WWWForm form = new WWWForm();
        form.AddField("uuid", androidId);
        form.AddField("timezone", "Asia/Almaty");
        UnityWebRequest uwr = UnityWebRequest.Post(url, form);
        uwr.SetRequestHeader("H-Offer-version", "1.0");

        yield return uwr.SendWebRequest();

        // Transport failures and HTTP error statuses end here; only a success reply is parsed as a User.
        if (uwr.isNetworkError || uwr.isHttpError) {
            _view.HideLoading();
            Debug.Log("Error Login: " + uwr.error);
        } else {
            Debug.Log("Received: " + uwr.downloadHandler.text);
            // JsonUtility fills only fields named like the JSON keys; absent keys leave those User
            // fields at their defaults.
            User user = JsonUtility.FromJson<User>(uwr.downloadHandler.text);
            // On success the view callback runs before HideLoading, so the view gets the new User
            // while the loading state is still shown.
            _view.OnLoginAccountSuccess(user);
            _view.HideLoading();
        }
        uwr.Dispose();
    }

	/// <summary>
	/// The reward type string is sent in the form and passed back to OnRewardSuccess, so the view
	/// knows which reward the reply belongs to.
	/// </summary>
	public IEnumerator OnRewardedWithType(string url, string type) {
        _view.ShowLoading();
        string androidId = GetUUIDAndroid();
        WWWForm form = new WWWForm();
        form.AddField("type", type);

        UnityWebRequest uwr = UnityWebRequest.Post(url, form);
        uwr.SetRequestHeader("H-Offer-version", "1.0");
        uwr.SetRequestHeader("H-Offer-token", androidId);

        yield return uwr.SendWebRequest();

        if (uwr.isNetworkError || uwr.isHttpError) {
            _view.HideLoading();
            Debug.Log("Error Point: " + uwr.error);
        } else {
            Debug.Log("Received: " + uwr.downloadHandler.text);
            User user = JsonUtility.FromJson<User>(uwr.downloadHandler.text);
            _view.OnRewardSuccess(user,type);
            _view.HideLoading();
        }
        uwr.Dispose();

    }

	public IEnumerator LoginAccountPlayfab() {
        
		return null;

	}
    public IEnumerator EnterGiftCode(string code) {
        _view.ShowLoading();

        string androidId = GetUUIDAndroid();
        WWWForm form = new WWWForm();
        form.AddField("code",code);


        UnityWebRequest uwr = UnityWebRequest.Post(StringUtils.ADD_REFERCODE, form);
        uwr.SetRequestHeader("H-Offer-version", "1.0");
        uwr.SetRequestHeader("H-Offer-token", androidId);
        
        yield return uwr.SendWebRequest();

        // On this branch the body is parsed as an Error.
        if (uwr.isNetworkError || uwr.isHttpError) {
            _view.HideLoading();
            Debug.Log("Error add referCode: " + uwr.error);
            Error error = JsonUtility.FromJson<Error>(uwr.downloadHandler.text);
            _view.OnEnterCodeFailue(error);
        } else {
            Debug.Log("Received: " + uwr.downloadHandler.text);
            User user = JsonUtility.FromJson<User>(uwr.downloadHandler.text);
            _view.OnEnterCodeSuccess(user);
            _view.HideLoading();
        }
        uwr.Dispose();
    }

    public IEnumerator GetRewardedFriendGiftCode() {
        _view.ShowLoading();

        string androidId = GetUUIDAndroid();
        // Plain GET with no body; the server gets the player only from the token header.
        UnityWebRequest uwr = UnityWebRequest.Get(StringUtils.GET_REFERCODE_FRIEND);
        uwr.SetRequestHeader("H-Offer-version", "1.0");
        uwr.SetRequestHeader("H-Offer-token", androidId);

        yield return uwr.SendWebRequest();

        if (uwr.isNetworkError || uwr.isHttpError) {
            _view.HideLoading();
            Debug.Log("Error add referCode: " + uwr.error);
            Error error = JsonUtility.FromJson<Error>(uwr.downloadHandler.text);
            // Friend-reward results reuse the gift-code callbacks, so the view handles both
            // outcomes the same way.
            _view.OnEnterCodeFailue(error);
        } else {
            Debug.Log("Received: " + uwr.downloadHandler.text);
            User user = JsonUtility.FromJson<User>(uwr.downloadHandler.text);
            _view.OnEnterCodeSuccess(user);
            _view.HideLoading();
        }
        uwr.Dispose();
    }

    /// <summary>
    /// Reads Settings.Secure ANDROID_ID through JNI: it fetches the current activity from
    /// UnityPlayer, takes its content resolver, and calls the static getString. AndroidJavaClass
    /// only works in an Android player.
    /// </summary>
    public string GetUUIDAndroid() {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
        AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
        string androidId = secure.CallStatic<string>("getString", contentResolver, "android_id");
        return androidId;
    }
    /// <summary>
    /// Fetches remote configs. It is not part of IPresenter, so callers need the concrete
    /// MenuPresenter. On success it delivers the parsed config array to OnSettingsSuccess.
    /// </summary>
    public IEnumerator GetSettingApps(string url) {
       
        UnityWebRequest uwr = UnityWebRequest.Get(url);
        uwr.SetRequestHeader("H-Offer-version", "1.0");

        yield return uwr.SendWebRequest();

        if (uwr.isNetworkError || uwr.isHttpError) {
            Debug.Log("Error add referCode: " + uwr.error);
            Error error = JsonUtility.FromJson<Error>(uwr.downloadHandler.text);
            _view.OnEnterCodeFailue(error);
        } else {
            Debug.Log("Received: " + uwr.downloadHandler.text);
            ConfigsAPI configs = JsonUtility.FromJson<ConfigsAPI>(uwr.downloadHandler.text);
            
            _view.OnSettingsSuccess(configs.config);
            _view.HideLoading();
        }
        uwr.Dispose();
    }
}
