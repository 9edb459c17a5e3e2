/*
 * Drives the main menu screen: buttons open panels or load other scenes, while a MenuPresenter,
 * given this object as its view, runs the server calls as coroutines and answers through the On...
 * callbacks. Start reads the stored player from the local database, then logs in and fetches
 * settings. Login and reward replies replace _user, write the user back through DataService and
 * refresh the point labels. Watched videos, check-ins and gift codes reach UpdateUIRewarded, which
 * queues an animation that flies the star sprites to the bag and counts the labels up from the
 * last shown amount.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

public class MainMenuController : MonoBehaviour, IAdsWatchEnd, MenuContract.IView
{
    [SerializeField]
    GameObject _dailyLoginPanel, _giftCodePannel, _pannelLoading, _pannelNotification, _pannelNotificationAccount;
    [SerializeField]
    Transform[] _stars;

    [SerializeField]
    Text _amountStarText, _amountTotalStar, _textErrorEnterCodeFailue, _textBonusAnimation,_amountRefer;

    /// <summary>
    /// Set in Awake, so it points at the most recently awakened menu.
    /// </summary>
    public static MainMenuController Instance;
    MenuPresenter _menuPresenter;

    private DataService _dataService;
    /// <summary>
    /// Index of the next star sprite to animate, shared by every run of MoveStarToBag.
    /// </summary>
    int _startNext;
    bool _animation;
    Player _player;
    User _user;
    /// <summary>
    /// _previousCoinsAmount is the figure the label shows now and _currentStarAmount the target of
    /// the next count-up; they are equal when no animation is pending.
    /// </summary>
    int _currentStarAmount, _previousCoinsAmount;

    public void DailyLogin()
    {
        _dailyLoginPanel.SetActive(true);
        // _user stays null until the first login or reward reply arrives, so this and GiftCode
        // depend on that reply having come in.
        _dailyLoginPanel.GetComponent<CheckInController>().SetUerCheckinInfo(_user);
    }

    public void CloseDailyLogin()
    {
        _dailyLoginPanel.SetActive(false);
    }

    public void ActionEarnReward()
    {
        GameMasterAds.Instance.ShowRewardedVideo();
    }

    public void GameMini()
    {
        SceneManager.LoadScene("GameMini");
    }

    public void Settings()
    {
        SceneManager.LoadScene("Setting");
    }

    public void ActionPayment()
    {
        SceneManager.LoadScene("Redeem");
    }

    public void DailyTask()
    {
        SceneManager.LoadScene("DailyTask");
    }

    public void ActionRatingApp()
    {
        Application.OpenURL("market://details?id=com.gold.makemoney");
    }

    public void EggBreakGame()
    {
        _pannelNotification.SetActive(true);
        _pannelNotification.GetComponent<NotificationController>().SetNotificationInfo("Notification", "This feature available in next version", "Please using automatic update new version");
    }

    public void GiftCode()
    {
        _giftCodePannel.SetActive(true);
        _giftCodePannel.GetComponent<GiftCodeController>().FillYourCode(_user.code, _user.status_refer);
    }

    void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        _dataService = new DataService(StringUtils.DbName);
        _player = _dataService.GetPlayerInfo();
        // Both amounts start equal so no count-up runs until a reward changes the target.
        _currentStarAmount = _previousCoinsAmount = _player.point;
        _amountStarText.text = _player.point + string.Empty;
        LoginAccount();
        // Registers this object with the ad system as the listener whose OnRewared and
        // OnCloseVideo are called.
        GameMasterAds.Instance.SetListenerWatchEnd(this);
    }

    private void LoginAccount()
    {
        _menuPresenter = new MenuPresenter();
        // The view is set before the coroutines start because their results come back through this
        // object.
        _menuPresenter.SetView(this);
        StartCoroutine(_menuPresenter.LoginAccountServer(StringUtils.LOGIN_URL));
        StartCoroutine(_menuPresenter.GetSettingApps(StringUtils.SETTINGS));
    }

    IEnumerator MoveStarToBag(string type)
    {
        // Wraps a leftover index so the run starts on a valid star.
        if (_startNext >= _stars.Length)
        {
            _startNext = 0;
        }
        // A type matching none of the three branches moves no star but still advances the index.
        if(type == StringUtils.TYPE_WATCHVIDEO)
        {
            _stars[_startNext].GetComponent<StarRewardController>().MoveStar();
        }
        else if (type == StringUtils.TYPE_CHECKIN)
        {
            _stars[_startNext].GetComponent<StarRewardController>().MoveCheckin();
        }
        else if (type == StringUtils.TYPE_PREFERCODE)
        {
            _stars[_startNext].GetComponent<StarRewardController>().MoveGiftCode();
        }
        _startNext++;       
        yield return new WaitForSeconds(0.01f);
        // Each step schedules the next after 0.01 s, so with 5 stars they launch as a cascade over
        // about 0.05 s, after which the index resets to 0.
        if (_startNext < _stars.Length)
        {
            StartCoroutine(MoveStarToBag(type));
        }
        else
        {
            _startNext = 0;
        }
    }

    public void OnRewared()
    {
        RequestUIThread();
    }

    public void RequestUIThread()
    {
        // Queues the request through the main-thread dispatcher so the coroutine and its UI
        // updates run on Unity's main thread, whatever thread the ad callback came on.
        UnityMainThreadDispatcher.Instance().Enqueue(RequestAPIThread());
    }

    IEnumerator RequestAPIThread()
    {
        StartCoroutine(_menuPresenter.OnRewardedWithType(StringUtils.REWARDED_WATCH, StringUtils.TYPE_WATCHVIDEO));
        yield return null;
    }

    public void OnCloseVideo()
    {
        
    }

    public void ShowLoading()
    {
        _pannelLoading.SetActive(true);
    }

    public void HideLoading()
    {
        _pannelLoading.SetActive(false);
    }

    public void OnLoginAccountSuccess(User user)
    {
        // Status 2 and 1 raise the locked or terminated notice; the account data below is still
        // loaded in every case.
        if(user.status_account == 2)
        {
            _pannelNotificationAccount.SetActive(true);
            _pannelNotificationAccount.GetComponent<NotificationAccount>().SetNotificationInfo("Account Locked", user.msg);       
        }
        else if(user.status_account == 1)
        {
            _pannelNotificationAccount.SetActive(true);
            _pannelNotificationAccount.GetComponent<NotificationAccount>().SetNotificationInfo("Account has been terminated.", user.msg);
        }

        _user = user; 
        _player = _dataService.UpdatePlayer(user);
        // Resetting both amounts shows the server value at once without a count-up.
        _currentStarAmount = _previousCoinsAmount = user.point;
        _amountStarText.text = user.point + string.Empty;
        _amountTotalStar.text = user.tt_point + string.Empty;

        // A zero leaves the referral label as it was.
        if(user.point_ref != 0)
        {
            _amountRefer.text = user.point_ref.ToString();
        }
    }

    public void OnRewardSuccess(User user, string type)
    {
        // The bonus is measured against _player before it is replaced below, e.g. stored 100 and
        // reply 150 shows "+50"; doing the update first would always show "+0".
        _textBonusAnimation.text =  "+" + (user.point - _player.point);
        _textBonusAnimation.GetComponent<Animation>().Play("TextAmountBonusAnimation");
        _user = user;
        _player = _dataService.UpdatePlayer(user);
        UpdateUIRewarded(user, type);
    }

    public void OnEnterCodeSuccess(User user)
    {
        // A reply with unchanged points counts as no reward: the gift code panel stays open and
        // nothing is animated.
        if(_user.point != user.point)
        {
            _amountRefer.text = string.Empty;
            _textBonusAnimation.text = "+" + (user.point - _player.point);
            _textBonusAnimation.GetComponent<Animation>().Play("TextAmountBonusAnimation");
            _user = user;
            _player = _dataService.UpdatePlayer(user);
            _giftCodePannel.SetActive(false);
            UpdateUIRewarded(user, StringUtils.TYPE_PREFERCODE);
        }
    }

    public void OnEnterCodeFailue(Error error)
    {
        _textErrorEnterCodeFailue.text = error.error_message.ToString();
    }

    public void OnSettingsSuccess(Config[] configs)
    {
        Debug.Log("config :" + configs.Length);
        // An empty array stores nothing; each config is otherwise passed to DataService to insert
        // or replace.
        if(configs.Length > 0)
        {
            for(int i = 0; i < configs.Length; i++)
            {
                _dataService.InsertOrReplace(configs[i]);
            }
        }
    }

    public void UpdateUIRewarded(User user, string type)
    {
        UnityMainThreadDispatcher.Instance().Enqueue(UpdateUI(user,type));
    }

    public IEnumerator UpdateUI(User user,string type)
    {
        // Only the target changes here; _previousCoinsAmount keeps the old figure so the count-up
        // starts from what the label shows.
        _currentStarAmount = user.point;
        StartCoroutine(MoveStarToBag(type));
        StartCoroutine(UpdateCoinsAmount());
        yield return null;
    }

    IEnumerator UpdateCoinsAmount()
    {
        // The labels start counting one second after the stars begin to move.
        yield return new WaitForSeconds(1.0f);
        float elapsedTime = 0;
        while (elapsedTime < 0.5f)
        {
            // Both labels count up by the bonus over 0.5 s, e.g. the points from 100 to 150 show
            // 112 at the quarter mark, and the total keeps its lead over the points.
            _amountStarText.text = (Mathf.Floor(Mathf.Lerp(_previousCoinsAmount, _currentStarAmount, (elapsedTime / 0.5f)))).ToString();
            _amountTotalStar.text = (Mathf.Floor(Mathf.Lerp(_previousCoinsAmount, _currentStarAmount, (elapsedTime / 0.5f))) + _user.tt_point - _user.point).ToString();
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        // The loop ends on elapsed time and can stop short of the target, so the exact values are
        // written at the end, and the shown amount becomes the start point for the next reward.
        _amountStarText.text = _currentStarAmount.ToString();
        _amountTotalStar.text = _user.tt_point.ToString();
        _previousCoinsAmount = _currentStarAmount;
    }

    public void DailyCheckinUser()
    {
        // Check-in sends the same reward constant as a watched video, told apart only by the type
        // argument; like every request here it needs the presenter created in LoginAccount.
        StartCoroutine(_menuPresenter.OnRewardedWithType(StringUtils.REWARDED_WATCH, StringUtils.TYPE_CHECKIN));
    }

    public void EnterGiftCode(string code)
    {
        StartCoroutine(_menuPresenter.EnterGiftCode(code));
    }

    public void RewardedFriendGiftCode()
    {
        StartCoroutine(_menuPresenter.GetRewardedFriendGiftCode());
    }
}
