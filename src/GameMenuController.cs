/*
 * Drives the mini-game menu and serves as a static instance that other scripts call for the
 * loading overlay and player updates. On start it reads the stored player, fetches the wheel and
 * knife-hit countdowns from the server, and shows the player's points. Update ticks both
 * countdowns down each frame, while coroutines redraw their text and fill images every 0.2 s. A
 * server countdown of zero means the game is available, which GameWheel requires before opening
 * the wheel panel. After a reward, UpdatePlayer stores the new player and re-fetches the timers.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameMenuController : MonoBehaviour
{
    public static GameMenuController Instance;
    [SerializeField] private GameObject _gameWheelLucky;
    [SerializeField] private GameObject _loading;
    [SerializeField] private Text _timerTextWheel;
    [SerializeField] private Text _timerTextKnifeHit;
    [SerializeField] private Text _bagStarText;
    [SerializeField] private Image _timerImgWheel;
    [SerializeField] private Image _timerImgKnifehit;
    private float _timeLeftWheel;
    private float _timeTotalWheel;
    private float _minutesWheel;
    private float _secondsWheel;
    private bool _stopWheel = true;
    private float _timeLeftKnifehit;
    private float _timeTotalKnifehit;
    private float _minutesKnifehit;
    private float _secondsKnifehit;
    private bool _stopKnifehit = true;

    private DataService _dataService;
    private Player _player;
    [SerializeField] private Button _gameWheel;
    [SerializeField] private Button _gameKnifehit;

    private void Awake()
    {
        // Set in Awake so FortuneWheelManager can reach ShowLoading, HideLoading and UpdatePlayer;
        // a later instance overwrites an earlier one.
        Instance = this;
        _dataService = new DataService(StringUtils.DbName);
        _player = _dataService.GetPlayerInfo();
    }

    private void Start()
    {
        StartCoroutine(GetTimerGameInfo());
        _bagStarText.text = _player.point + string.Empty;
        // ratio_interstitial acts as a percentage: with 30, the draws 0–29 out of 0–99 show the
        // ad.
        if (Random.Range(0, 100) < _player.ratio_interstitial)
        {
            GameMasterAds.Instance.ShowInterstital();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // In Unity the Android back key also arrives as Escape, so it returns to the main menu.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Back();
        }
        if (!_stopWheel)
        {
            _timeLeftWheel -= Time.deltaTime;
            // For 125.4 s left, minutes = 2 and seconds = 5.4, which is drawn as "2:05".
            _minutesWheel = Mathf.Floor(_timeLeftWheel / 60);
            _secondsWheel = _timeLeftWheel % 60;
            // Seconds between 59 and 60 would round to "60" in the {1:00} format, so they are held
            // at 59.
            if (_secondsWheel > 59)
            {
                _secondsWheel = 59;
            }
            // Once time left drops below zero, Floor gives -1. The countdown then stops and its
            // text is cleared, which leaves the game available.
            if (_minutesWheel < 0)
            {
                _stopWheel = true;
                _minutesWheel = 0;
                _secondsWheel = 0;
                _timerTextWheel.text = string.Empty;
            }
        }
        if (!_stopKnifehit)
        {
            _timeLeftKnifehit -= Time.deltaTime;
            _minutesKnifehit = Mathf.Floor(_timeLeftKnifehit / 60);
            _secondsKnifehit = _timeLeftKnifehit % 60;
            if (_secondsKnifehit > 59)
            {
                _secondsKnifehit = 59;
            }
            if (_minutesKnifehit < 0)
            {
                _stopKnifehit = true;
                _minutesKnifehit = 0;
                _secondsKnifehit = 0;
                _timerTextKnifeHit.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Redraws the wheel countdown until it stops, then keeps redrawing the knife-hit countdown
    /// while that one runs.
    /// </summary>
    private IEnumerator updateCoroutine()
    {
        while (!_stopWheel)
        {
            _timerTextWheel.text = string.Format("{0:0}:{1:00}", _minutesWheel, _secondsWheel);
            // The fill shows the fraction of time remaining; for example, 150 of 600 seconds gives
            // 0.25.
            _timerImgWheel.fillAmount = _timeLeftWheel / _timeTotalWheel;
            yield return new WaitForSeconds(.2f);
        }

        while (!_stopKnifehit)
        {
            _timerTextKnifeHit.text = string.Format("{0:0}:{1:00}", _minutesKnifehit, _secondsKnifehit);
            _timerImgKnifehit.fillAmount = _timeLeftKnifehit / _timeTotalKnifehit;
            yield return new WaitForSeconds(.2f);
        }

    }

    private IEnumerator updateUICoroutineKnifehit()
    {
        while (!_stopKnifehit)
        {
            _timerTextKnifeHit.text = string.Format("{0:0}:{1:00}", _minutesKnifehit, _secondsKnifehit);
            _timerImgKnifehit.fillAmount = _timeLeftKnifehit / _timeTotalKnifehit;
            yield return new WaitForSeconds(.2f);
        }
    }

    public void Back()
    {
        SceneManager.LoadScene("MainMenu", LoadSceneMode.Single);
    }

    /// <summary>
    /// Opens the wheel only after its countdown has ended or the server reported none, and seeds it
    /// with the stored point total.
    /// </summary>
    public void GameWheel()
    {
        if (_stopWheel)
        {
            _gameWheelLucky.SetActive(true);
            _gameWheelLucky.GetComponent<FortuneWheelManager>().SetCurrentBagStar(_player.point);
        }

    }

    public void CloseGameWheel()
    {
        _gameWheelLucky.SetActive(false);
    }

    public void GameKnifeHit()
    {
        if(_stopKnifehit)
        {
            
        }
        
    }

    /// <summary>
    /// Shows the loading overlay during the request, and the Android id is sent as the token
    /// header. A 200 reply is parsed into GameInfo and applied by UpdateUI; any other outcome
    /// leaves the timers as they were.
    /// </summary>
    public IEnumerator GetTimerGameInfo()
    {
        _loading.SetActive(true);
        string androidId = GetUUIDAndroid();
        UnityWebRequest uwr = UnityWebRequest.Get(StringUtils.TIME_GAMEMINI);
        uwr.SetRequestHeader("H-Offer-version", "1.0");
        uwr.SetRequestHeader("H-Offer-token", androidId);
        yield return uwr.SendWebRequest();
        _loading.SetActive(false);
        if (uwr.isNetworkError)
        {
            Debug.Log("Redeem Error: " + uwr.error);
        }
        else
        {
            if (uwr.responseCode == 200)
            {
                Debug.Log("Received: " + uwr.downloadHandler.text);
                GameInfo game = JsonUtility.FromJson<GameInfo>(uwr.downloadHandler.text);
                UpdateUI(game);
            }

        }
        uwr.Dispose();
    }

    public string GetUUIDAndroid()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
        AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
        
        string android_id = secure.CallStatic<string>("getString", contentResolver, "android_id");
        return android_id;
    }

    private void UpdateUI(GameInfo game)
    {
        // A zero countdown marks the game as ready, so its text and fill are cleared and the timer
        // stays stopped. Otherwise the remaining and full durations start a countdown and its
        // redraw coroutine.
        if (game.time_countdown_knifehit == 0)
        {
            _timerTextKnifeHit.text = string.Empty;
            _timerImgKnifehit.fillAmount = 0;
            _stopKnifehit = true;
        }
        else
        {
            _timeLeftKnifehit = game.time_countdown_knifehit;
            _timeTotalKnifehit = game.time_full_knifehit;
            _stopKnifehit = false;
            StartCoroutine(updateUICoroutineKnifehit());
        }

        if (game.time_countdown_wheel == 0)
        {
            _timerTextWheel.text = string.Empty;
            _timerImgWheel.fillAmount = 0;
            _stopWheel = true;
        }
        else
        {
            _timeLeftWheel = game.time_countdown_wheel;
            _timeTotalWheel = game.time_full_wheel;
            _stopWheel = false;
            StartCoroutine(updateCoroutine());
        }
        // Each successful timer fetch rolls the interstitial chance again, as Start does.
        if (Random.Range(0, 100) < _player.ratio_interstitial)
        {
            GameMasterAds.Instance.ShowInterstital();
        }
        
    }

    public void ShowLoading()
    {
        _loading.SetActive(true);
    }

    public void HideLoading()
    {
        _loading.SetActive(false);
    }

    public void UpdatePlayer(User user)
    {
        // The DataService result replaces the cached player, so the next GameWheel call passes the
        // updated point total.
        _player = _dataService.UpdatePlayer(user);
        StartCoroutine(GetTimerGameInfoAgain());
    }

    /// <summary>
    /// Sends the same request as GetTimerGameInfo but without toggling the loading overlay;
    /// UpdatePlayer calls it after a reward.
    /// </summary>
    public IEnumerator GetTimerGameInfoAgain()
    {
        string androidId = GetUUIDAndroid();
        UnityWebRequest uwr = UnityWebRequest.Get(StringUtils.TIME_GAMEMINI);
        uwr.SetRequestHeader("H-Offer-version", "1.0");
        uwr.SetRequestHeader("H-Offer-token", androidId);
        yield return uwr.SendWebRequest();
        if (uwr.isNetworkError)
        {
            Debug.Log("Redeem Error: " + uwr.error);
        }
        else
        {
            if (uwr.responseCode == 200)
            {
                Debug.Log("Received: " + uwr.downloadHandler.text);
                GameInfo game = JsonUtility.FromJson<GameInfo>(uwr.downloadHandler.text);
                UpdateUI(game);
            }

        }
        uwr.Dispose();
    }
}
