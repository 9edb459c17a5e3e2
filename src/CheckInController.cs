/*
 * Draws a seven-day check-in strip from a User. Days before checkin_today are marked checked and
 * later days are dimmed. Today's item either plays an animation and becomes clickable or is shown
 * as checked. Clicking it hands the check-in to MainMenuController and hides the panel.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CheckInController : MonoBehaviour {
    private User _user;
    [SerializeField]
    private GameObject[] _itemCheckin;
    private int _counterDisable;
    private int _counter=1;
    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
    public void SetUerCheckinInfo(User user) {

        _counter = 1;
        // With checkin_today = 3, this marks indices 0 and 1 as checked and leaves _counter at 3.
        while(_counter< user.checkin_today) {
            _itemCheckin[_counter-1].GetComponent<StatusItemCheckIn>().UpdateUiItemCheckIn(1,0);
            _counter++;
        }

        _counterDisable = user.checkin_today+1;
        // The bound of 8 dims indices up to 6, so it covers the days after today through day
        // seven.
        while (_counterDisable<8) {
            _itemCheckin[_counterDisable-1].GetComponent<StatusItemCheckIn>().UpdateUiItemCheckIn(0,0);
            _counterDisable++;
        }
        foreach (GameObject item in _itemCheckin) {
            // Listeners are cleared so that repeated calls don't stack click handlers on the same
            // items.
            item.GetComponent<Button>().onClick.RemoveAllListeners();
        }
        if (user.checkin_cancheck==1) {
            _itemCheckin[user.checkin_today-1].GetComponent<Animation>().Play("CurrentCheckin");
            _itemCheckin[user.checkin_today - 1].GetComponent<Button>().onClick.AddListener(() => { OnCheckinDaily(_itemCheckin[user.checkin_today-1]); });
        } else {
            _itemCheckin[_counter-1].GetComponent<StatusItemCheckIn>().UpdateUiItemCheckIn(1, 0);
        }

    }
    private void OnCheckinDaily(GameObject itemCheckin) {
        MainMenuController.Instance.DailyCheckinUser();
        this.gameObject.SetActive(false);
    }
}
