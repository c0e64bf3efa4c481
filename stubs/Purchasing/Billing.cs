// Stand-in for the app store's billing (UnityEngine.Purchasing): every purchase answers unpaid,
// unless a test called PayNextPurchase(); then that one purchase pays.
using System;

namespace UnityEngine.Purchasing
{
    public static class Billing
    {
        private static bool payNext;

        public static void Purchase(string productId, Action<string> onPaid, Action<string> onFailed)
        {
            if (payNext)
            {
                payNext = false;
                onPaid?.Invoke(Guid.NewGuid().ToString("N"));
                return;
            }
            Debug.Log("Purchase " + productId + ": unpaid");
            onFailed?.Invoke("unpaid");
        }

        public static void PayNextPurchase() { payNext = true; }
    }
}
