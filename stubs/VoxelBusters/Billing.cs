// Stand-in for VoxelBusters billing (the app store): its own product list; every purchase is refused unless a test set PayNextPurchase.
using System;
using System.Collections.Generic;

namespace VoxelBusters.NativePlugins
{
    public class BillingProduct
    {
        public string ProductIdentifier { get; set; }
        public string Name { get; set; }
        public float Price { get; set; }
        public string LocalizedPrice { get; set; }
        public string CurrencyCode { get; set; }
    }

    public enum eBillingTransactionState { PURCHASED, FAILED }

    public class BillingTransaction
    {
        public string ProductIdentifier { get; set; }
        public eBillingTransactionState TransactionState { get; set; }
        public string TransactionIdentifier { get; set; }
        public string TransactionReceipt { get; set; }
        public string Error { get; set; }
    }

    public class Billing
    {
        /// <summary>Only tests set this: the next purchase is paid (then it goes back to false).</summary>
        public bool PayNextPurchase { get; set; }
        /// <summary>Every purchase asked for, paid or not.</summary>
        public List<BillingTransaction> Transactions { get; } = new List<BillingTransaction>();
        /// <summary>The store's catalogue (ids from the game's Shop data).</summary>
        public List<BillingProduct> Products { get; } = new List<BillingProduct>
        {
            Product("mr.dia.100", "100 Diamonds", 0.99f),
            Product("mr.dia.550", "550 Diamonds", 4.99f),
            Product("mr.dia.1200", "1200 Diamonds", 9.99f),
            Product("mr.pkg.starter", "Starter Package", 4.99f),
            Product("mr.pkg.tier10", "Hypercar Package", 9.99f),
            Product("mr.pkg.rare", "Rare Racer Package", 9.99f),
            Product("mr.pkg.daily", "Daily Package", 1.99f),
        };

        static BillingProduct Product(string id, string name, float price) => new BillingProduct
        {
            ProductIdentifier = id, Name = name, Price = price, CurrencyCode = "USD",
            LocalizedPrice = "$" + price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)
        };

        /// <summary>Answers with the catalogue's products among the ids asked for.</summary>
        public void RequestForBillingProducts(string[] productIDs, Action<BillingProduct[], string> onCompletion)
        {
            List<BillingProduct> found = Products.FindAll(p => Array.IndexOf(productIDs, p.ProductIdentifier) >= 0);
            Console.WriteLine("[Billing] products: " + found.Count + " of " + productIDs.Length);
            if (onCompletion != null) onCompletion(found.ToArray(), null);
        }

        public void BuyProduct(BillingProduct product, Action<BillingTransaction> onCompletion)
        {
            // Only a purchase made after PayNextPurchase is set, for a product in this list,
            // succeeds here, and the flag is cleared either way; the real billing plugin asks the
            // player to pay through the app store instead.
            bool paid = PayNextPurchase && product != null && Products.Exists(p => p.ProductIdentifier == product.ProductIdentifier);
            PayNextPurchase = false;
            BillingTransaction transaction = new BillingTransaction
            {
                ProductIdentifier = product == null ? null : product.ProductIdentifier,
                TransactionState = paid ? eBillingTransactionState.PURCHASED : eBillingTransactionState.FAILED,
                TransactionIdentifier = "stub-" + (Transactions.Count + 1),
                TransactionReceipt = paid ? "stub-receipt-" + (Transactions.Count + 1) : null,
                Error = paid ? null : "Payment not made (billing stand-in).",
            };
            Transactions.Add(transaction);
            Console.WriteLine("[Billing] buy " + transaction.ProductIdentifier + ": " + transaction.TransactionState);
            if (onCompletion != null) onCompletion(transaction);
        }
    }
}
