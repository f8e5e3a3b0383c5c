// Stands in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security). No store signs
// receipts here: Validate throws IAPSecurityException for every receipt except one the store
// stand-in issued for a purchase a test approved (StoreStandIn.ApproveNextPurchaseForTest).
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; }
        public DateTime purchaseDate { get; }
        public string transactionID { get; }

        internal GooglePlayReceipt(string productID, string transactionID)
        {
            this.productID = productID;
            this.transactionID = transactionID;
            // The date is stamped when the receipt is issued, whereas a store receipt carries the
            // store's own purchase date.
            purchaseDate = DateTime.UtcNow;
        }
    }

    public static class GooglePlayTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    public static class AppleTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    public class CrossPlatformValidator
    {
        static readonly Dictionary<string, GooglePlayReceipt> issued = new Dictionary<string, GooglePlayReceipt>();

        /// <summary>
        /// All three arguments are ignored here, whereas Unity IAP's validator checks receipt
        /// signatures with the given key and certificate and checks the bundle id.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

        internal static string IssueTestReceipt(Product product)
        {
            string receipt = "{\"Store\":\"GooglePlay\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"test\"}";
            issued[receipt] = new GooglePlayReceipt(product.definition.id, product.transactionID);
            return receipt;
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            if (unityIAPReceipt != null && issued.TryGetValue(unityIAPReceipt, out GooglePlayReceipt r))
            {
                return new IPurchaseReceipt[] { r };
            }
            throw new IAPSecurityException("Receipt is not signed by the store");
        }
    }
}
