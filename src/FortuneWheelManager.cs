/*
 * Runs a twelve-sector prize wheel. TurnWheel picks a sector and a target angle, Update eases the
 * Circle transform toward it over four seconds, and GiveAwardByAngle maps the resting angle to a
 * point value. That value is posted to the server by RequestRewardedWheel. On a 200 reply the
 * returned user goes to GameMenuController, the star sprites animate one after another, and the
 * counter counts from the old total to the new one. SetCurrentBagStar is expected before a spin so
 * both totals start from the player's points.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class FortuneWheelManager : MonoBehaviour
{
    private bool _isStarted = false;
    private float[] _sectorsAngles;
    private float _finalAngle = 0;
    private float _startAngle = 0;
    private float _currentLerpRotationTime;
    public GameObject Circle;
    private int _randomReward;
    private int _currentStarAmount;
    private int _previousCoinsAmount;
    private int _startNext = 0;
    private bool _allowWheel = true;
    [SerializeField] private Transform[] _stars;
    [SerializeField] private Text _starAmount;
    [SerializeField] private GameObject _turnButton;
    [SerializeField] private Sprite _spriteDisable;

    private void Awake()
    {
        // Sector angles in 30-degree steps; TurnWheel picks one by index, and its negated value
        // modulo 360 later selects the reward case.
        _sectorsAngles = new float[] {30,60,90,120,150,180,210,240,270,300,330,360};
    }

    public void TurnWheel()
    {
        // This is cleared on the first accepted spin and this class never sets it true again, so
        // later calls do nothing.
        if (_allowWheel)
        {
            _allowWheel = false;
            _currentLerpRotationTime = 0f;
            //Add rotation
            int k = 5;
            // The last index (360, the 1000-point case) gets one redraw, so it lands with a chance
            // of 1/12 × 1/12 = 1/144 instead of 1/12.
            _randomReward = Random.Range(0, _sectorsAngles.Length);
            if (_randomReward == _sectorsAngles.Length - 1)
            {
                _randomReward = Random.Range(0, _sectorsAngles.Length);
            }
            float value = _sectorsAngles[_randomReward];
            // Five full turns plus the sector angle, negated; for index 2 (90), 5*360+90 = 1890,
            // so the target is -1890.
            _finalAngle = -(k * 360 + value);
            _isStarted = true;
            Debug.Log("_finalAngle :" + _finalAngle);
            _turnButton.GetComponent<Image>().sprite = _spriteDisable;
        }

    }

    public void SetCurrentBagStar(int stars)
    {
        _currentStarAmount = _previousCoinsAmount = stars;
    }

    private void Update()
    {
        if(!_isStarted)
        {
            return;
        }

        float maxLerpRotationTime = 4f;

        _currentLerpRotationTime += Time.deltaTime;
        if (_currentLerpRotationTime > maxLerpRotationTime || Circle.transform.eulerAngles.z == _finalAngle)
        {
            _currentLerpRotationTime = maxLerpRotationTime;
            _isStarted = false;
            // The float remainder keeps the dividend's sign, so -1890 % 360 = -90. That value is
            // both the reward key and the start of the next spin, which matches the wheel's shown
            // orientation.
            _startAngle = _finalAngle % 360;
            GiveAwardByAngle();
        }

        //Smooth data
        float t = _currentLerpRotationTime / maxLerpRotationTime;
        // Smootherstep 6t^5 - 15t^4 + 10t^3 starts and ends with zero speed, and t = 0.5 maps to
        // 0.5.
        t = t * t * t * (t * (6f * t - 15f) + 10f);

        // On the finishing frame t is clamped to 1, so the wheel lands exactly on _finalAngle just
        // after the reward is requested.
        float angle = Mathf.Lerp(_startAngle, _finalAngle, t);
        Circle.transform.eulerAngles = new Vector3(0, 0, angle);
        
    }

    public void GiveAwardByAngle()
    {
        int value = 0;
        // The cast truncates the remainder, and any angle not listed leaves value at 0.
        switch ((int)_startAngle)
        {
            case 0:
                value = 1000;
                break;
            case -330:
                value = 50;
                break;
            case -300:
                value = 5;
                break;
            case -270:
                value = 15;
                break;
            case -240:
                value = 100;
                break;
            case -210:
                value = 50;
                break;
            case -180:
                value = 5;
                break;
            case -150:
                value = 15;
                break;
            case -120:
                value = 100;
                break;
            case -90:
                value = 50;
                break;
            case -60:
                value = 5;
                break;
            case -30:
                value = 15;
                break;
        }
        // The old total is saved first so UpdateCoinsAmount can count up from it.
        _previousCoinsAmount = _currentStarAmount;
        _currentStarAmount = _currentStarAmount + value;
        StartCoroutine(RequestRewardedWheel(value + string.Empty, "8")); // call api update server
    }


    //Co-routine to update star amount
    private IEnumerator UpdateCoinsAmount()
    {
        yield return new WaitForSeconds(1); // delay give little time to run reward star
        // Counts from the previous to the new total over half a second, then writes the exact
        // total because the loop's last frame may stop short of it.
        float elapsedTime = 0f, totalTime = 0.5f;
        while (elapsedTime < totalTime)
        {
            _starAmount.text = Mathf.Floor((Mathf.Lerp(_previousCoinsAmount, _currentStarAmount, elapsedTime / totalTime))).ToString();
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        _starAmount.text = _currentStarAmount.ToString();
    }

    private IEnumerator MoveStarToBag()
    {
        // Starts one star's animation and, 0.01 s later, a fresh coroutine for the next star.
        // _stars needs at least one element, and _startNext returns to 0 after the last star so
        // the next reward replays them all.
        _stars[_startNext].GetComponent<StarRewardDailyTask>().PlayAnimation();
        _startNext++;
        yield return new WaitForSeconds(.01f);
        if (_startNext < _stars.Length)
        {
            StartCoroutine(MoveStarToBag());
        }
        else
        {
            _startNext = 0;
        }
    }

    public IEnumerator RequestRewardedWheel(string money, string type)
    {
        GameMenuController.Instance.ShowLoading();
        string androidId = GetUUIDAndroid();
        WWWForm form = new WWWForm();
        form.AddField("type", type);
        form.AddField("point", money);
        UnityWebRequest uwr = UnityWebRequest.Post(StringUtils.REWARDED_GAME, form);
        uwr.SetRequestHeader("H-Offer-version", "1.0");
        uwr.SetRequestHeader("H-Offer-token", androidId);
        yield return uwr.SendWebRequest();
        GameMenuController.Instance.HideLoading();
        // A reply other than 200 only hides the loading overlay, because stars and counter animate
        // only on success.
        if (uwr.isNetworkError)
        {
            Debug.Log("Redeem Error: " + uwr.error);
        }
        else
        {
            if (uwr.responseCode == 200)
            {
                Debug.Log("Received: " + uwr.downloadHandler.text);
                User user = JsonUtility.FromJson<User>(uwr.downloadHandler.text);
                // Hands the server's user record to the menu, which stores it and re-fetches the
                // game timers.
                GameMenuController.Instance.UpdatePlayer(user);
                StartCoroutine(MoveStarToBag());
                StartCoroutine(UpdateCoinsAmount());
            }
        }
    }

    public string GetUUIDAndroid()
    {
        // Reads Settings.Secure android_id from the current activity's content resolver through
        // Unity's JNI bridge, which relies on the Android player.
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
        AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");

        string android_id = secure.CallStatic<string>("getString", contentResolver, "android_id");
        return android_id;
    }
}
