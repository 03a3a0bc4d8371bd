/*
 * Subscribes in Awake to both the purchase event and the store purchase request, sends each
 * product id to billing, and turns billing's answer into a success, cancel or failure event.
 * OnDestroy removes both handlers so a destroyed object is no longer called.
 */
using Billing;
using UnityEngine;

/// <summary>
/// Passes real-money purchase requests to the store's billing and raises its answer.
/// </summary>
public class InAppPurchaseController : MonoBehaviour
{
    void Awake()
    {
        EventManager.InAppPurchase.Purchase += HandlePurchase;
        EventManager.Store.StorePurchaseRequest += HandlePurchase;
    }

    void OnDestroy()
    {
        EventManager.InAppPurchase.Purchase -= HandlePurchase;
        EventManager.Store.StorePurchaseRequest -= HandlePurchase;
    }

    private void HandlePurchase(string productId)
    {
        BillingClient.Purchase(productId, HandleBillingResult);
    }

    private void HandleBillingResult(BillingResult result)
    {
        switch (result.Answer)
        {
            case BillingAnswer.Paid:
                EventManager.InAppPurchase.OnPurchaseSuccessful(result.ProductId, result.PurchaseData, result.Signature);
                break;
            case BillingAnswer.Cancelled:
                EventManager.InAppPurchase.OnPurchaseCancelled(result.ProductId);
                break;
            // Any answer other than Paid or Cancelled counts as a failure, carrying the result's
            // error text.
            default:
                EventManager.InAppPurchase.OnPurchaseFailed(result.ProductId, result.Error);
                break;
        }
    }
}
