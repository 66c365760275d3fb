// Stand-in for the app store's billing service. It answers unpaid: nothing is bought or owned
// unless a test's own call says so.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class Store
    {
        private static readonly HashSet<string> paid = new HashSet<string>();
        private static readonly HashSet<string> owned = new HashSet<string>();

        /// <summary>
        /// For tests only: the user pays when asked to buy productId.
        /// </summary>
        public static void SetPaid(string productId)
        {
            paid.Add(productId);
        }

        /// <summary>
        /// For tests only: the user already owns productId.
        /// </summary>
        public static void SetOwned(string productId)
        {
            owned.Add(productId);
        }

        public static void Clear()
        {
            paid.Clear();
            owned.Clear();
        }

        public static void Initialize(Action<bool> onInitialized)
        {
            onInitialized(true);
        }

        public static void Purchase(string productId, Action<string, bool> onPurchased)
        {
            bool success = paid.Contains(productId);
            if (success)
            {
                owned.Add(productId);
            }
            onPurchased(productId, success);
        }

        // Reports each owned product as bought again.
        public static void RestorePurchases(Action<string, bool> onPurchased)
        {
            foreach (string productId in owned)
            {
                onPurchased(productId, true);
            }
        }
    }
}
