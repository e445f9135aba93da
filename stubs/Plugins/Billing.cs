// Stand-in for the store behind Unity IAP: answers unpaid unless a test's own call lets a purchase pay.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class Billing
    {
        // Every purchase pays while set (a test's own choice).
        public static bool Paying;
        static int payNext;
        // Products the store holds for this user (a test adds them); RestorePurchases hands them back.
        public static readonly List<string> Owned = new List<string>();
        // Products paid for, in order.
        public static readonly List<string> Bought = new List<string>();

        static Billing() { Host.Resetting += () => { Paying = false; payNext = 0; Owned.Clear(); Bought.Clear(); }; }

        // The next purchase pays.
        public static void PayNext() { payNext++; }

        public static void Purchase(string productId, Action<bool, string> done)
        {
            if (!Paying && payNext == 0)
            {
                done(false, "unpaid");
                return;
            }
            if (payNext > 0) payNext--;
            Bought.Add(productId);
            done(true, null);
        }

        public static void RestorePurchases(Action<string[]> done) { done(Owned.ToArray()); }
    }
}
