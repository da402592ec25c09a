using UnityEngine;

/// <summary>
/// Hero purchases from the hero menu. A hero paid for in the store is handed to
/// main.changeOwnedHero; an unpaid one changes nothing.
/// </summary>
public class purchaseHeros : MonoBehaviour {
	public bool purchaseActive;
	private bool nowPurchasing;

	public void initPurchase() {
		purchaseActive = true;
	}

	public void endPurchase() {
		nowPurchasing = false;
	}

	public void clickPurchase(int id) {
		if (!purchaseActive || nowPurchasing) {
			return;
		}
		nowPurchasing = true;
		Billing.Store.Purchase("hero" + id, (bool paid, string receipt, string json, string signature) => {
			nowPurchasing = false;
			if (paid) {
				GameObject.Find("main").GetComponent<main>().changeOwnedHero(id);
			}
		});
	}
}
