/*
 * Renders one offer row for an app and handles its button. SetInfoApp downloads the icon, picks
 * the button state from install_status and whether the package can be launched on the device, and
 * registers the click handler. A click opens the Play Store page, asks the server to confirm the
 * install, or claims the reward. Successful replies move the local status from -1 to 0 (PENDING)
 * after the install check and from 0 to 1 (DONE) after the claim. Both requests show and hide the
 * shared overlay through DailyTaskController.Instance.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ItemTaskController : MonoBehaviour
{
    [SerializeField]
    private Image _bannerApp;
    [SerializeField]
    private Text _keepDayText;
    [SerializeField]
    private Text _textButtonStatus;
    [SerializeField]
    private GameObject _loading;
    [SerializeField]
    private GameObject _buttonStatus;

    [SerializeField]
    private Sprite _get;
    [SerializeField]
    private Sprite _taken;
    [SerializeField]
    private Sprite _pending;

    private Apps _apps;

    // Start is called before the first frame update

    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {
    }

    private IEnumerator LoadBanner(string url, Image img)
    {
        WWW www = new WWW(url);
        yield return www;
        // Builds a sprite covering the whole downloaded texture, with its pivot at the bottom-left
        // corner (0,0).
        img.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
        www.Dispose();
    }

    public void SetInfoApp(Apps apps)
    {
        _apps = apps;
        StartCoroutine(LoadBanner(_apps.icon, _bannerApp));
        // For example, num_day 3 gives "Keep Application 3 days".
        _keepDayText.text = "Keep Application " + _apps.num_day + " days";
        // Status -1 shows INSTALL, or CHECK if the package is already launchable; 0 shows GET or
        // PENDING; any other value shows DONE.
        if (_apps.install_status == -1)
        {
            _loading.SetActive(false);
            _buttonStatus.GetComponent<Image>().sprite = _pending;
            _textButtonStatus.text = "INSTALL";
            if (CheckInstallParkageName(_apps.package_name))
            {
                _textButtonStatus.text = "CHECK";
            }
        }
        else if (_apps.install_status == 0)
        {
            
            if (CheckInstallParkageName(_apps.package_name))
            {
                // Both sides are Unix seconds. With time_can_get 1000, a current time of 1001
                // gives GET, while 1000 or earlier gives PENDING.
                if(System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() > _apps.time_can_get)
                {
                    _buttonStatus.GetComponent<Image>().sprite = _get;
                    _textButtonStatus.text = "GET";
                    _loading.SetActive(false);
                }
                else
                {
                    _buttonStatus.GetComponent<Image>().sprite = _pending;
                    // The row's own loading indicator stays visible while the reward is pending.
                    _loading.SetActive(true);
                    _textButtonStatus.text = "PENDING";
                }
            }
            else
            {
                
                _loading.SetActive(false);
                _buttonStatus.GetComponent<Image>().sprite = _pending;
                _textButtonStatus.text = "INSTALL";
            }

        }
        else
        {
            _buttonStatus.GetComponent<Image>().sprite = _taken;
            _textButtonStatus.text = "DONE";
            _loading.SetActive(false);
        }
        // Each call adds another listener, so calling SetInfoApp twice on one row would run the
        // handler twice. The lambda reads _apps at click time, so later clicks see status changes
        // made by the requests.
        _buttonStatus.GetComponent<Button>().onClick.AddListener(() =>
        {
            OnClickItemTask(_apps);
        });
    }

    private void OnClickItemTask(Apps apps)
    {
        // Status -1 asks the server to check the install if the package is launchable, and
        // otherwise opens the store page.
        if (apps.install_status == -1)
        {
            if (CheckInstallParkageName(apps.package_name))
            {
                StartCoroutine(RequestCheckInstall(apps.id + string.Empty));
                
            }
            else
            {
                Application.OpenURL("market://details?id=" + apps.package_name);
            }
            
        }
        else if (apps.install_status == 0 &&_textButtonStatus.text== "GET")
        {
            // Status 0 can show PENDING, so only the GET label allows a claim. The claim uses
            // install_id rather than id, and every other case, DONE included, opens the store
            // page.
            StartCoroutine(RequestRewardTask(apps.install_id+string.Empty));
        }
        else
        {
            Application.OpenURL("market://details?id=" + apps.package_name);
        }
    }

    /// <summary>
    /// Same launch-intent check as in DailyTaskController: false on a null intent or on a caught
    /// Java exception.
    /// </summary>
    public bool CheckInstallParkageName(string bundleID)
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        Debug.Log(" ********LaunchOtherApp ");
        AndroidJavaObject launchIntent = null;
        try
        {
            launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
        }
        catch (System.Exception e)
        {
            Debug.Log("exception" + e.Message);
        }
        if (launchIntent == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Posts app_id. On a 200 reply it switches the row to PENDING locally without refetching; any
    /// other outcome leaves the row unchanged.
    /// </summary>
    public IEnumerator RequestCheckInstall(string appId)
    {
        DailyTaskController.Instance.ShowLoading();
        string androidId = GetUUIDAndroid();
        WWWForm form = new WWWForm();
        form.AddField("app_id", appId);
        UnityWebRequest uwr = UnityWebRequest.Post(StringUtils.POST_CHECKINSTALLED, form);
        uwr.SetRequestHeader("H-Offer-version", "1.0");
        uwr.SetRequestHeader("H-Offer-token", androidId);
        yield return uwr.SendWebRequest();
        DailyTaskController.Instance.HideLoading();
        if (uwr.isNetworkError)
        {
            Debug.Log("Redeem Error: " + uwr.error);
            
        }
        else
        {
            if (uwr.responseCode == 200)
            {
                Debug.Log("Received: " + uwr.downloadHandler.text);
                _buttonStatus.GetComponent<Image>().sprite = _pending;
                _textButtonStatus.text = "PENDING";
                _loading.SetActive(true);
                // Updating the local copy sends the next click down the status 0 branch.
                _apps.install_status = 0;
            }
        }
        uwr.Dispose();
        
       
    }

    /// <summary>
    /// Reads the android_id value from Android's secure settings; it is sent as the H-Offer-token
    /// header.
    /// </summary>
    public string GetUUIDAndroid()
    {

        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
        AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
        string android_id = secure.CallStatic<string>("getString", contentResolver, "android_id");
        return android_id;



    }

    public IEnumerator RequestRewardTask(string appId)
    {
        DailyTaskController.Instance.ShowLoading();
        string androidId = GetUUIDAndroid();
        WWWForm form = new WWWForm();
        // The _method=put field is the common method-override convention, sent with a POST to the
        // reward URL with the install id appended.
        form.AddField("_method", "put");
        UnityWebRequest uwr = UnityWebRequest.Post(StringUtils.POST_REWARD_TASK + appId, form);
        uwr.SetRequestHeader("H-Offer-version", "1.0");
        uwr.SetRequestHeader("H-Offer-token", androidId);
        yield return uwr.SendWebRequest();
        DailyTaskController.Instance.HideLoading();
        if (uwr.isNetworkError)
        {
            Debug.Log("Redeem Error: " + uwr.error);
            
        }
        else
        {
            if (uwr.responseCode == 200)
            {
                _buttonStatus.GetComponent<Image>().sprite = _taken;
                _textButtonStatus.text = "DONE";
                _loading.SetActive(false);
                // Status 1 sends any later click to the store page.
                _apps.install_status = 1;
            }
        }
        uwr.Dispose();

    }
}
