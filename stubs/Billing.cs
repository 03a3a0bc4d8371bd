// Stand-in for the store's billing service (real-money purchases), which is not rebuilt here: every
// purchase answers unpaid, unless a test's own call to SetAnswer has chosen paid or cancelled.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Billing
{
    public enum BillingAnswer { Unpaid, Paid, Cancelled }

    public class BillingResult
    {
        public string ProductId;
        public BillingAnswer Answer;
        public string PurchaseData;
        public string Signature;
        public string Error;
    }

    public static class BillingClient
    {
        private static BillingAnswer s_answer = BillingAnswer.Unpaid;

        public static void SetAnswer(BillingAnswer answer) { s_answer = answer; }

        public static void Purchase(string productId, Action<BillingResult> callback)
        {
            var result = new BillingResult { ProductId = productId, Answer = s_answer };
            if (s_answer == BillingAnswer.Paid)
            {
                result.PurchaseData = "{\"productId\":\"" + productId + "\",\"orderId\":\"" + Guid.NewGuid().ToString("N") + "\"}";
                result.Signature = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(result.PurchaseData)));
            }
            else if (s_answer == BillingAnswer.Unpaid)
            {
                result.Error = "Payment was not completed";
            }
            Debug.Log("Billing.Purchase " + productId + " -> " + s_answer);
            callback(result);
        }
    }
}
