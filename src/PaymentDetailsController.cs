/*
 * Holds the chosen payout amount and shows it as, for example, "10$". On Payment it sends the
 * amount as a string, with the entered email, to PaymentController before closing.
 */
using UnityEngine;
using UnityEngine.UI;
public class PaymentDetailsController : MonoBehaviour {
    private int _amount;
    [SerializeField]
    private Text _textAmount;
    [SerializeField]
    private Text _yourNameText;
    [SerializeField]
    private Text _emailPaymentText;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void SetAmountPayment(int amount) {
        _textAmount.text = amount + "$";
        _amount = amount;
    }
    public void Payment() {
        // Relies on PaymentController.Instance having been set in that controller's Awake.
        PaymentController.Instance.Payout(_amount.ToString(),_emailPaymentText.text);
        this.gameObject.SetActive(false);
    }
    public void Back() {
        this.gameObject.SetActive(false);
    }
}
