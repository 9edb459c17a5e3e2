/*
 * Drives the referral-code panel. It shows the player's own code in upper case and switches
 * between an info popup and a code-entry popup. It forwards entered codes or friend-reward claims
 * to MainMenuController, then closes itself. FillYourCode must run first to fill in the shown
 * code, which CopyEndShare later copies.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftCodeController : MonoBehaviour {
    [SerializeField]
    private GameObject _popupEnterCode;
    [SerializeField]
    private GameObject _popupInfo;
    [SerializeField]
    private GameObject _buttonEnterCode;
    [SerializeField]
    private GameObject _buttonRewardedFriend;
    [SerializeField]
    private Text _textNotifiAdded;
    [SerializeField]
    private Text _textYourCode;
    [SerializeField]
    private Text _textEnterCode;

    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public void Back() {
        this.gameObject.SetActive(false);
    }

    public void BackEndterCode() {
        _popupEnterCode.SetActive(false);
        _popupInfo.SetActive(true);
    }

    public void ShowEnterCode() {
        _popupEnterCode.SetActive(true);
        _popupInfo.SetActive(false);
    }

    /// <summary>
    /// A userStatusRefer of 0 hides code entry and shows the friend-reward button with the info
    /// popup; any other value leaves buttons and popups as they are.
    /// </summary>
    public void FillYourCode(string code,int userStatusRefer) {
        _textYourCode.text = code.ToUpper();
        if (userStatusRefer == 0) {
            _buttonEnterCode.SetActive(false);
            _popupEnterCode.SetActive(false);

            _buttonRewardedFriend.SetActive(true);
            _popupInfo.SetActive(true);
        }
    }

    public void RewardedFriend() {
        MainMenuController.Instance.RewardedFriendGiftCode();
        this.gameObject.SetActive(false);
    }
    public void EnterCode() {
        // Input is upper-cased before sending, the same form in which FillYourCode displays codes.
        MainMenuController.Instance.EnterGiftCode(_textEnterCode.text.ToUpper());
        this.gameObject.SetActive(false);
    }
    public void CopyEndShare() {
        CopyToClipboard(_textYourCode.text);
        Application.OpenURL("market://details?id=com.example.makemoney");
    }
    /// <summary>
    /// TextEditor copies only its selection, so the whole text is selected before Copy puts it on
    /// the system clipboard.
    /// </summary>
    public static void CopyToClipboard(string s) {
        TextEditor te = new TextEditor();
        te.text = s;
        te.SelectAll();
        te.Copy();
    }
}
