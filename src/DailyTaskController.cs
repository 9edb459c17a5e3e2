/*
 * Drives the daily task screen. On start it fetches an app list from the server, sending the
 * device's Android ID as the token header, and may show an interstitial based on the player's
 * stored ratio. Each listed package is checked against the apps that can be launched on the
 * device. If any are missing, their ids go back to the server in one comma-joined request and the
 * rows are built from that reply; otherwise the rows are built straight from the first list. Item
 * rows reach back through the static Instance to show and hide the shared loading overlay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DailyTaskController : MonoBehaviour
{
    [SerializeField]
    private GameObject _loading;
    [SerializeField]
    private GameObject _notification;
    [SerializeField]
    private GameObject _itemTask;
    [SerializeField]
    private GameObject _content;

    /// <summary>
    /// Assigned in Awake. ItemTaskController calls ShowLoading and HideLoading through it, so it
    /// must be set before any row sends a request.
    /// </summary>
    public static DailyTaskController Instance;
    private DataService _dataService;
    private Player _player;


    private void Awake()
    {
        Instance = this;
        _dataService = new DataService(StringUtils.DbName);
        // Read once here. Start uses its ratio_interstitial, so the player record must already
        // exist when this scene loads.
        _player = _dataService.GetPlayerInfo();
    }

    private void Start()
    {
        StartCoroutine(GetListApps());

        // Random.Range with ints returns 0 to 99. A ratio of 30 shows the interstitial on about 30
        // of 100 visits, 0 never shows it, and 100 or more always does.
        if (Random.Range(0,100)< _player.ratio_interstitial)
        {
            GameMasterAds.Instance.ShowInterstital();
        }
        
    }

    private void Update()
    {
        // On Android the hardware back button reports as Escape, so it also returns to the main
        // menu.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Back();
        }
    }

    public void Back()
    {
        SceneManager.LoadScene("MainMenu", LoadSceneMode.Single);
    }

    public void ShowLoading()
    {
        _loading.SetActive(true);
    }

    public void HideLoading()
    {
        _loading.SetActive(false);
    }

    public IEnumerator GetListApps()
    {
        _loading.SetActive(true);
        string androidId = GetUUIDAndroid();
        UnityWebRequest uwr = UnityWebRequest.Get(StringUtils.GET_APPS);
        uwr.SetRequestHeader("H-Offer-version", "1.0");
        uwr.SetRequestHeader("H-Offer-token", androidId);
        yield return uwr.SendWebRequest();

        // Only a network error shows the notification. A non-200 HTTP reply just hides the overlay
        // and leaves the list empty.
        if (uwr.isNetworkError)
        {
            Debug.Log("Redeem Error: " + uwr.error);
            _loading.SetActive(false);
            _notification.SetActive(true);
            _notification.GetComponent<NotificationController>().SetNotificationInfo("Error", "No Conntection", "Please check your connection.");
        }
        else
        {
            _loading.SetActive(false);
            if (uwr.responseCode == 200)
            {
                // The reply is a bare JSON array, so it is wrapped under an Items key, the shape
                // JsonHelper.FromJson is given here.
                string myJson = "{\"Items\":" + (uwr.downloadHandler.text) + "}";
                Apps[] apps = JsonHelper.FromJson<Apps>(myJson);
                InitUIApps(apps);

                Debug.Log("Received: " + uwr.downloadHandler.text);
            }

        }
    }


    private void InitUIApps(Apps[] apps)
    {
        // Collects the ids of apps that are not launchable. For example, missing ids 4 and 9 give
        // "4,9,", and the trailing comma is then removed to give "4,9".
        string temp = string.Empty;
        for (int i = 0; i < apps.Length; i++)
        {
            if (!CheckInstallParkageName(apps[i].package_name))
            {
                temp += apps[i].id.ToString() + ",";
            }
        }

        if (temp != string.Empty)
        {
            temp = temp.Remove(temp.Length - 1);
            // When any app is missing, no rows are built here; RequestUninstallUser builds them
            // from the server's reply instead.
            StartCoroutine(RequestUninstallUser(temp));
        }
        else
        {
            for (int i = 0; i < apps.Length; i++)
            {
                GameObject itemTask = Instantiate(_itemTask);
                itemTask.transform.SetParent(_content.transform);
                // SetParent keeps the world transform by default, so the local scale is reset to 1
                // to undo any scale inherited from the content.
                itemTask.transform.localScale = new Vector3(1, 1, 1);
                itemTask.GetComponent<ItemTaskController>().SetInfoApp(apps[i]);
            }
        }

        
        
        
    }

    /// <summary>
    /// Returns true only when the package manager yields a launch intent, so an installed app
    /// without a launcher entry counts as absent. An exception from the Java call is logged and
    /// also gives false.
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
    /// Reads the android_id value from Android's secure settings through JNI. Every request in this
    /// file sends it as the H-Offer-token header.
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

    /// <summary>
    /// Appends the comma-joined ids directly to the URL of a GET request, then builds the item rows
    /// from the list the server returns.
    /// </summary>
    public IEnumerator RequestUninstallUser(string listId)
    {

        Instance.ShowLoading();
        string androidId = GetUUIDAndroid();
        UnityWebRequest uwr = UnityWebRequest.Get(StringUtils.POST_REMOVE_APPS + listId);
        uwr.SetRequestHeader("H-Offer-version", "1.0");
        uwr.SetRequestHeader("H-Offer-token", androidId);
        yield return uwr.SendWebRequest();
        Instance.HideLoading();
        // On a network error or a non-200 reply, no rows are built and the list stays empty.
        if (uwr.isNetworkError)
        {
            Debug.Log("Redeem Error: " + uwr.error);

        }
        else
        {
            if (uwr.responseCode == 200)
            {
                string myJson = "{\"Items\":" + (uwr.downloadHandler.text) + "}";
                Apps[] apps = JsonHelper.FromJson<Apps>(myJson);

                Debug.Log("Received: " + uwr.downloadHandler.text);

                for (int i = 0; i < apps.Length; i++)
                {
                    GameObject itemTask = Instantiate(_itemTask);
                    itemTask.transform.SetParent(_content.transform);
                    itemTask.transform.localScale = new Vector3(1, 1, 1);
                    itemTask.GetComponent<ItemTaskController>().SetInfoApp(apps[i]);
                }
            }
        }

    }

}
