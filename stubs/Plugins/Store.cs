// Stand-in for the app-store billing plug-in. Every purchase answers unpaid; only a test's own call
// to SetPaidForTest makes it answer paid, with a receipt that the game then has its server check.
using System;
using UnityEngine;

namespace Billing {
	public static class Store {
		static bool paid;

		public static void SetPaidForTest(bool value) { paid = value; }

		/// <summary>Calls done(paid, receipt, json, signature).</summary>
		public static void Purchase(string productId, Action<bool, string, string, string> done) {
			Debug.Log("Store: purchase " + productId + (paid ? ": paid" : ": not paid"));
			if (!paid) {
				done(false, string.Empty, string.Empty, string.Empty);
				return;
			}
			string receipt = Guid.NewGuid().ToString("N");
			done(true, receipt, "{\"productId\":\"" + productId + "\",\"orderId\":\"" + receipt + "\"}", string.Empty);
		}
	}
}
