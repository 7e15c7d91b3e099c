using System;
using System.Collections.Generic;
using UnityEngine;
using PlatformServices;

namespace RRPlugin
{
	// In-app purchases: connects to the store, gets the product list and prices, buys and restores products.
	public class RRIAP : MonoBehaviour
	{
		public static event Action<string, int, ePurchaseSuccessReason> OnProductPurchasedEvent;
		public static event Action OnProductPurchasedFailEvent;
		public static event Action OnProductPurchasedCancelEvent;
		public static event Action<bool> OnProductRestoredEvent;
		public static event Action OnProductRestoreFailedEvent;

		private bool m_isInitialized = false;
		private Dictionary<string, string> m_prices = null;
		private readonly Dictionary<string, int> m_purchaseCounts = new Dictionary<string, int>();

		public bool HasProductList
		{
			get { return m_prices != null; }
		}

		public void Initialize()
		{
			StoreService.Connect(KEYS.BASE64_PUBLIC_KEY, connected => RRPlugins.Post(() => OnConnected(connected)));
		}

		public bool HasInitialized()
		{
			return m_isInitialized;
		}

		public void SendProductListRequest()
		{
			List<string> productKeys = new List<string>();
			foreach (ProductDefinition product in PluginDatabase.Instance.IAPProducts)
			{
				productKeys.Add(product.ProductKey);
			}
			StoreService.RequestProducts(productKeys, prices => RRPlugins.Post(() => m_prices = prices));
		}

		// The store's price of a product, empty when the store gave none.
		public string GetFormattedPrice(string aProductKey)
		{
			string price;
			return m_prices != null && m_prices.TryGetValue(aProductKey, out price) ? price : string.Empty;
		}

		public void PurchaseProduct(string aProductKey, int aQuantity = 1)
		{
			if (!m_isInitialized)
			{
				RRPlugins.Post(() => OnPurchaseAnswer(aProductKey, PurchaseAnswer.Failed));
				return;
			}
			StoreService.Purchase(aProductKey, aQuantity, answer => RRPlugins.Post(() => OnPurchaseAnswer(aProductKey, answer)));
		}

		public void RestoreIAP()
		{
			StoreService.Restore(restored => RRPlugins.Post(() => OnRestoreAnswer(restored)));
		}

		private void OnConnected(bool aIsConnected)
		{
			m_isInitialized = aIsConnected;
			if (aIsConnected)
			{
				SendProductListRequest();
			}
		}

		private void OnPurchaseAnswer(string aProductKey, PurchaseAnswer aAnswer)
		{
			if (aAnswer == PurchaseAnswer.Paid)
			{
				int count;
				m_purchaseCounts.TryGetValue(aProductKey, out count);
				m_purchaseCounts[aProductKey] = ++count;
				if (OnProductPurchasedEvent != null)
					OnProductPurchasedEvent(aProductKey, count, ePurchaseSuccessReason.Success);
			}
			else if (aAnswer == PurchaseAnswer.Cancelled)
			{
				if (OnProductPurchasedCancelEvent != null)
					OnProductPurchasedCancelEvent();
			}
			else if (OnProductPurchasedFailEvent != null)
			{
				OnProductPurchasedFailEvent();
			}
		}

		// aRestored is null when the restore failed.
		private void OnRestoreAnswer(IList<string> aRestored)
		{
			if (aRestored == null)
			{
				if (OnProductRestoreFailedEvent != null)
					OnProductRestoreFailedEvent();
				return;
			}
			foreach (string productKey in aRestored)
			{
				if (OnProductPurchasedEvent != null)
					OnProductPurchasedEvent(productKey, 1, ePurchaseSuccessReason.Restored);
			}
			if (OnProductRestoredEvent != null)
				OnProductRestoredEvent(aRestored.Count > 0);
		}

		// The layer lets go of its listeners when it shuts down.
		void OnDestroy()
		{
			OnProductPurchasedEvent = null;
			OnProductPurchasedFailEvent = null;
			OnProductPurchasedCancelEvent = null;
			OnProductRestoredEvent = null;
			OnProductRestoreFailedEvent = null;
		}
	}
}
