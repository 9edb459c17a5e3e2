/*
 * Runs the payout screen. It opens a details panel for a chosen amount, and
 * PaymentDetailsController calls back through the static Instance to post a redeem request. Awake
 * publishes Instance and loads the locally stored Player, which Start uses to roll for an
 * interstitial ad. The redeem coroutine toggles a loading overlay and fills the notification panel
 * with a message chosen by network error or HTTP status. Escape or Back returns to the MainMenu
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;
using System;
public class PaymentController : MonoBehaviour {
    [SerializeField]
    private GameObject _pannelPaymentDetail;
    [SerializeField]
    private GameObject _loading;
    [SerializeField]
    private GameObject _notification;


    /// <summary>
    /// Singleton set in Awake; the last instance to awaken wins.
    /// </summary>
    public static PaymentController Instance;

    private DataService _dataService;
    private Player _player;



    private void Awake() {
        Instance = this;
        _dataService = new DataService(StringUtils.DbName);
        // Loaded in Awake so that it exists before Start reads ratio_interstitial.
        _player = _dataService.GetPlayerInfo();
    }
    void Start() {
        // Range(0, 100) returns 0 to 99, so ratio_interstitial works as a percent. A value of 30
        // shows the ad for rolls 0 to 29; 0 never shows it, and 100 or more always does.
        if (UnityEngine.Random.Range(0, 100) < this._player.ratio_interstitial) {
            GameMasterAds.Instance.ShowInterstital();
        }

    }
    // Update is called once per frame
    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Back();
        }
    }
    /// <summary>
    /// Each payment button opens the same detail panel, preset with a fixed dollar amount.
    /// </summary>
    public void OnActionPayment5() {
        _pannelPaymentDetail.SetActive(true);
        _pannelPaymentDetail.GetComponent<PaymentDetailsController>().SetAmountPayment(5);
    }
    public void OnActionPayment10() {
        _pannelPaymentDetail.SetActive(true);
        _pannelPaymentDetail.GetComponent<PaymentDetailsController>().SetAmountPayment(10);
    }
    public void OnActionPayment20() {
        _pannelPaymentDetail.SetActive(true);
        _pannelPaymentDetail.GetComponent<PaymentDetailsController>().SetAmountPayment(20);
    }
    public void OnActionPayment50() {
        _pannelPaymentDetail.SetActive(true);
        _pannelPaymentDetail.GetComponent<PaymentDetailsController>().SetAmountPayment(50);
    }

    public void Back() {
        SceneManager.LoadScene("MainMenu", LoadSceneMode.Single);
    }

    // Gửi yêu cầu rút tiền.
    public IEnumerator RequestRedeem(string money, string email) {
        _loading.SetActive(true);

        string androidId = GetUUIDAndroid();
        WWWForm form = new WWWForm();
        form.AddField("email", email);
        form.AddField("money", money);
        form.AddField("method_id", "1");
        // method_id is always sent as 1; money is the amount string from the detail panel.
        UnityWebRequest uwr = UnityWebRequest.Post(StringUtils.PAYOUT, form);
        uwr.SetRequestHeader("H-Offer-version", "1.0");
        uwr.SetRequestHeader("H-Offer-token", androidId);

        yield return uwr.SendWebRequest();

        // Only transport failures are tested here; HTTP statuses are told apart by responseCode
        // below, since isHttpError is not checked.
        if (uwr.isNetworkError) {
            Debug.Log("Redeem Error: " + uwr.error);
            Error error = JsonUtility.FromJson<Error>(uwr.downloadHandler.text);
            _loading.SetActive(false);
            _notification.SetActive(true);
            _notification.GetComponent<NotificationController>().SetNotificationInfo("Error", "No Conntection", "Please check your connection.");
        } else if (uwr.responseCode == 400) {
            _loading.SetActive(false);
            _notification.SetActive(true);
            _notification.GetComponent<NotificationController>().SetNotificationInfo("Error", "Your payment was not processed!", "We have minimum thresholds for each payment type. You need to check your bag stars");
        } else if (uwr.responseCode == 200) {
            Debug.Log("Received: " + uwr.downloadHandler.text);
            _loading.SetActive(false);
            _notification.SetActive(true);
            _notification.GetComponent<NotificationController>().SetNotificationInfo("Congratulations", "Your payment processing!", "We pay previous month’s earnings on the 15th of the next month");
        } else {
            _loading.SetActive(false);
        }
    }

    public string GetUUIDAndroid() {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
        AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
        string androidId = secure.CallStatic<string>("getString", contentResolver, "android_id");
        return androidId;
    }
    //Gửi yêu cầu rút tiền
    public void Payout(string money, string email) {
         // Runs on this MonoBehaviour, so the request stops if this object is deactivated or the
         // scene unloads.
         StartCoroutine(RequestRedeem(money, email));
    }



}
