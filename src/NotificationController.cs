using UnityEngine;
using UnityEngine.UI;
public class NotificationController : MonoBehaviour {
    [SerializeField]
    private Text _title;
    [SerializeField]
    private Text _content;
    [SerializeField]
    private Text _note;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// Appending an empty string keeps a null argument from reaching Text.text.
    /// </summary>
    public void SetNotificationInfo(string title,string content,string note) {
        _title.text = title+"";
        _content.text = content+"";
        _note.text = note+"";
    }
    public void Close() {
        this.gameObject.SetActive(false);
    }
}
