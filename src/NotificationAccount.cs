using UnityEngine;
using UnityEngine.UI;

public class NotificationAccount : MonoBehaviour {
    [SerializeField]
    private Text _title;
    [SerializeField]
    private Text _content;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Appending an empty string turns a null argument into empty text.
    /// </summary>
    public void SetNotificationInfo(string title, string content) {
        _title.text = title+"";
        _content.text = content + "";
    }

    /// <summary>
    /// Closing this notice quits the app rather than just hiding the panel.
    /// </summary>
    public void Close() {
        Application.Quit();
    }
}
