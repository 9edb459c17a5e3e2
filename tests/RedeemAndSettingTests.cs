/*
 * Drives the app through its payout and settings screens by tapping controller actions, then
 * checks the on-screen labels, the Account balance and the stored Row values. Each test calls
 * Launch first.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class RedeemAndSettingTests : AppTest
{
    [Fact]
    public void APayoutIsPaidWhenTheStarsCoverItAndRefusedWhenNot()
    {
        Launch();
        Account.point = 12000;
        Tap(Find<MainMenuController>().ActionPayment);
        PaymentController payment = Find<PaymentController>();
        Tap(payment.OnActionPayment10);
        Assert.Equal("10$", Label("Amount"));
        Object("Email").GetComponent<Text>().text = "me@example.com";
        Tap(Find<PaymentDetailsController>().Payment);
        Assert.False(Object("PaymentDetails").activeSelf);
        // The 10$ payout takes 12000 stars down to 2000, so it costs 10000 stars and closes the
        // details panel.
        Assert.Equal(("Congratulations", "Your payment processing!", 2000), (Label("NoticeTitle"), Label("NoticeContent"), Account.point));

        // With only 2000 stars left, the 5$ payout is refused and the balance stays unchanged.
        Tap(payment.OnActionPayment5);
        Tap(Find<PaymentDetailsController>().Payment);
        Assert.Equal(("Your payment was not processed!", 2000), (Label("NoticeContent"), Account.point));
    }

    [Fact]
    public void WithoutAConnectionAPayoutShowsTheNotice()
    {
        Launch();
        Tap(Find<MainMenuController>().ActionPayment);
        // Disposing the server before the payout tap makes the request fail, which must end in the
        // no-connection notice.
        Server.Dispose();
        Tap(Find<PaymentController>().OnActionPayment50);
        Tap(Find<PaymentDetailsController>().Payment);
        Assert.Equal("No Conntection", Label("NoticeContent"));
    }

    [Fact]
    public void AnUnpaidPurchaseRecordsNothingAndAnApprovedOneSurvivesTheNextLogin()
    {
        Launch();
        Tap(Find<MainMenuController>().Settings);
        SettingController setting = Find<SettingController>();
        Tap(setting.PurchaseNoAds);
        Tap(setting.PurchaseNoadsWithMoreStar);
        // Purchases are not approved until ApprovePurchases is set, so both flags stay 0.
        Assert.Equal((0, 0), (Row.purchase_noads, Row.purchase_noads_morestar));

        UnityPurchasing.ApprovePurchases = true;
        Tap(setting.PurchaseNoAds);
        Assert.Equal((1, 0), (Row.purchase_noads, Row.purchase_noads_morestar));
        Tap(setting.PurchaseNoadsWithMoreStar);
        Assert.Equal(1, Row.purchase_noads_morestar);

        // Back is expected to save the new balance and both purchase flags to Row together.
        Account.point = 500;
        Tap(setting.Back);
        Assert.Equal((500, 1, 1), (Row.point, Row.purchase_noads, Row.purchase_noads_morestar));
    }

    [Fact]
    public void ADuplicateTransactionCountsAsSuccess()
    {
        Launch();
        Tap(Find<MainMenuController>().Settings);
        Product product = new Product(new ProductDefinition(IAPManager.PRODUCT_NO_ADS, ProductType.Consumable));
        // A DuplicateTransaction failure must still set the no-ads flag, as a completed purchase
        // would.
        Tap(() => Find<IAPManager>().OnPurchaseFailed(product, PurchaseFailureReason.DuplicateTransaction));
        Assert.Equal(1, Row.purchase_noads);
    }
}
