// Stand-in for the app store (Google Play billing, the store listing and the versions file): it lists no products, answers every purchase unpaid, restores nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PlatformServices
{
	public enum PurchaseAnswer
	{
		Paid,
		Failed,
		Cancelled
	}

	public static class StoreService
	{
		static readonly List<string> s_paidForTests = new List<string>();
		static readonly Dictionary<string, string> s_listedForTests = new Dictionary<string, string>();

		// The app version the store lists (PROGRAM_STORE_APP_VERSION), null when it lists none.
		public static string ListedAppVersion = Environment.GetEnvironmentVariable("PROGRAM_STORE_APP_VERSION");

		public static void Connect(string publicKey, Action<bool> onAnswer)
		{
			Debug.Log("Store: connected");
			onAnswer(true);
		}

		// Answers the products it sells among those asked about, with their prices: it sells none (but a test's listed ones).
		public static void RequestProducts(IList<string> productIds, Action<Dictionary<string, string>> onAnswer)
		{
			Dictionary<string, string> listed = new Dictionary<string, string>();
			foreach (string id in productIds)
				if (s_listedForTests.ContainsKey(id))
					listed[id] = s_listedForTests[id];
			Debug.Log("Store: product list asked for " + productIds.Count + " products, " + (listed.Count == 0 ? "none" : listed.Count.ToString()) + " listed");
			onAnswer(listed);
		}

		public static void Purchase(string productId, int quantity, Action<PurchaseAnswer> onAnswer)
		{
			bool paid = s_paidForTests.Remove(productId);
			Debug.Log("Store: purchase " + productId + " x" + quantity + (paid ? " paid" : " failed, not paid"));
			onAnswer(paid ? PurchaseAnswer.Paid : PurchaseAnswer.Failed);
		}

		public static void Restore(Action<IList<string>> onAnswer)
		{
			Debug.Log("Store: restore, nothing to restore");
			onAnswer(new string[0]);
		}

		public static void OpenListing(string packageName)
		{
			Debug.Log("Store: listing of " + packageName);
		}

		// Tests only: the store lists this product at this price (null: no longer).
		public static void ListForTests(string productId, string price)
		{
			if (price == null)
				s_listedForTests.Remove(productId);
			else
				s_listedForTests[productId] = price;
		}

		// Tests only: the next purchase of this product is answered paid.
		public static void AnswerPaidForTests(string productId)
		{
			s_paidForTests.Add(productId);
		}
	}
}
