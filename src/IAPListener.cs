/*
 * Callback contract that IAPManager calls with a product id when a purchase succeeds.
 */
using UnityEngine;

public interface IAPListener 
{
    void OnPurchaseSuccess(string productId);

    void OnPurchaseFailue(string productId);
}
