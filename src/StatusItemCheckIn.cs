/*
 * Styles one check-in day item as done or pending by tinting its images and texts and toggling a
 * check mark.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusItemCheckIn : MonoBehaviour {
    [SerializeField]
    private Image _fram;
    [SerializeField]
    private Image _star;
    [SerializeField]
    private Image _line;
    [SerializeField]
    private Image _checked;
    [SerializeField]
    private Text _amountStar;
    [SerializeField]
    private Text _textTitle;

    public void UpdateUiItemCheckIn(int active,int amountStar) {
        Color32 color;
        // Only 1 counts as active; any other value gets alpha 50 of 255, about 20 percent opacity,
        // and hides the mark.
        if (active ==1) {
            color = new Color32(255, 255, 255, 255);
            _checked.gameObject.SetActive(true);
        }
        else {
            color = new Color32(255, 255, 255, 50);
            _checked.gameObject.SetActive(false);
        }

        _amountStar.color = color;
        _fram.color = color;
        _star.color = color;
        _line.color = color;
        _textTitle.color = color;
    }
 }
