/*
 * Requests the store products for every distinct in-app ID in the shop table and caches them by
 * product identifier. It then buys a product for a ShopData and reports success to the caller only
 * for a purchased transaction.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using VoxelBusters.NativePlugins;
using VoxelBusters.DesignPatterns;

public class BillingManager : SingletonPattern<BillingManager>
{
	bool m_isInit = false;
	Dictionary<string, BillingProduct> m_products = new Dictionary<string, BillingProduct> ();

	public static BillingProduct GetProduct (string productID)
	{
		BillingProduct product = null;
		if (!string.IsNullOrEmpty (productID)) {
			Instance.m_products.TryGetValue (productID, out product);
		}
		return product;
	}

	public void init ()
	{
		// m_isInit is set only when the request succeeds, so after a failed request the next init
		// or BuyItem asks again.
		if (m_isInit) {
			return;
		}

		List<string> productIDs = new List<string> ();
		foreach (ShopData data in ShopTable.Datas) {
			if (!string.IsNullOrEmpty (data.InappID) && !productIDs.Contains (data.InappID)) {
				productIDs.Add (data.InappID);
			}
		}

		NPBinding.Billing.RequestForBillingProducts (productIDs.ToArray (), (BillingProduct[] products, string error) => {
			if (error != null) {
				Debug.Log ("Billing products request failed: " + error);
				return;
			}
			m_isInit = true;
			m_products.Clear ();
			foreach (BillingProduct product in products) {
				m_products [product.ProductIdentifier] = product;
			}
		});
	}

	public void BuyItem (ShopData data, Action<bool> callback)
	{
		// When the product list has not arrived yet, GetProduct below finds nothing and the
		// purchase reports false.
		init ();

		BillingProduct product = data ? GetProduct (data.InappID) : null;
		if (product == null) {
			Debug.Log ("Billing product not found: " + (data ? data.InappID : "null"));
			if (callback != null) {
				callback (false);
			}
			return;
		}

		// The loading indicator stays up until the store answers, whatever the outcome.
		CommonIndicatorManager.Show ();
		NPBinding.Billing.BuyProduct (product, (BillingTransaction transaction) => {
			CommonIndicatorManager.Hide ();

			bool success = transaction.TransactionState == eBillingTransactionState.PURCHASED;
			Debug.Log (string.Format ("Billing {0}: {1} {2}", transaction.ProductIdentifier, transaction.TransactionState, transaction.Error));
			if (callback != null) {
				callback (success);
			}
		});
	}
}
