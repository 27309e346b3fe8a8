// Stand-in for the store's billing (Unity IAP over Google Play billing): every purchase answers unpaid.
// Only test code may answer paid, by setting Billing.Store to its own IStore.
using System;

namespace UnityEngine.Purchasing
{
    public interface IStore
    {
        /// <summary>Asks the player to pay for a product; answers whether it was paid.</summary>
        void Purchase(string productId, Action<bool> paid);
    }

    public static class Billing
    {
        public static IStore Store = new Unpaid();
        static Billing() { Engine.Cleared += () => Store = new Unpaid(); }

        class Unpaid : IStore
        {
            public void Purchase(string productId, Action<bool> paid)
            {
                Debug.Log("Billing: " + productId + " not paid");
                paid(false);
            }
        }
    }
}
