/*
 * Drives the settings screen: it registers for purchase results, loads the player record and may
 * show an interstitial. Buy buttons hand off to IAPManager, and a reported success sets the
 * matching player flag and saves it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SettingController : MonoBehaviour, IAPListener
{
    private DataService _dataService;
    private Player _player;

    // Start is called before the first frame update
    void Start()
    {
        // IAPManager.Instance must already be set by its Awake, or this throws; it also replaces
        // any earlier listener.
        IAPManager.Instance.IapListener = this;

        _dataService = new DataService(StringUtils.DbName);
        _player = _dataService.GetPlayerInfo();

        // Range(0,100) yields 0 to 99, so a ratio of 30 shows the ad 30% of the time, 0 never, and
        // 100 or more always.
        if(UnityEngine.Random.Range(0,100) < _player.ratio_interstitial)
        {
            GameMasterAds.Instance.ShowInterstital();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Back();
        }
    }

    public void Back()
    {
        SceneManager.LoadScene("MainMenu", LoadSceneMode.Single);
    }

    public void PurchaseNoAds()
    {
        IAPManager.Instance.BuyWithNoAds();
    }

    public void PurchaseNoadsWithMoreStar()
    {
        IAPManager.Instance.BuyWithNoAdsAndMoreStar();
    }

    public void OnPurchaseSuccess(string productId)
    {
        if(productId == IAPManager.PRODUCT_NO_ADS)
        {
            _player.purchase_noads = 1;
            _dataService.UpdatePlayerNormal(_player);
        }
        else if(productId == IAPManager.PRODUCT_NO_ADS_MORE_STAR)
        {
            _player.purchase_noads_morestar = 1;
            _dataService.UpdatePlayerNormal(_player);
        }
    }

    public void OnPurchaseFailue(string productId)
    {
        
    }
}
