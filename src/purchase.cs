/*
 * Shows one of two product lists as buttons and turns a paid store purchase into gold or a badge
 * flag. makeButtons rebuilds the button column and records the shown list in badgeMode.
 * clickPurchase captures that mode before the store answers, and checkPurchase sends the receipt,
 * applies the result to GM.MyData, saves it and refreshes main's status.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using MsgPack;

/// <summary>
/// The gold and badge shop panel (purchacePanel). It lays out one purchaseButton per product; a
/// paid purchase is checked by the server (Users/purchase) and granted only when
/// purchaseClass.checkPurchase passes: gold, or badge n in config slot 5+n.
/// </summary>
public class purchase : MonoBehaviour {
	private string[] goldProducts = new string[] {"gold500", "gold1200", "gold3000"};
	/// <summary>
	/// Pairs by index with goldProducts: button 1 of the gold list shows "1200G" and asks for 1200
	/// gold.
	/// </summary>
	private int[] goldAmounts = new int[] {500, 1200, 3000};
	private string[] badgeProducts = new string[] {"badge1", "badge2", "badge3", "badge4", "badge5"};
	private bool badgeMode;

	public void showPurchaseGold() {
		badgeMode = false;
		makeButtons(goldProducts);
	}

	public void showPurchaseBadge() {
		badgeMode = true;
		makeButtons(badgeProducts);
	}

	private void makeButtons(string[] products) {
		Transform buttons = transform.FindChild("buttonsMask/buttons");
		// Destroy takes effect at the end of the frame, so for the rest of this frame the old
		// buttons sit beside the new ones.
		foreach (Transform child in buttons) {
			Destroy(child.gameObject);
		}
		GameObject buttonPrefab = (GameObject)Resources.Load("UIparts/purchaseButton");
		for (int i1 = 0; i1 < products.Length; i1++) {
			GameObject g = (GameObject)Instantiate(buttonPrefab, new Vector3(0, 0, 0), Quaternion.identity);
			g.name = "button" + i1;
			g.transform.parent = buttons;
			// Buttons stack downward 200 units apart, so the third button (i1 = 2) sits at y =
			// -400.
			g.transform.localPosition = new Vector3(0, -200 * i1, 0);
			g.transform.FindChild("Text").GetComponent<Text>().text = badgeMode ? products[i1] : goldAmounts[i1] + "G";
			g.GetComponent<purchaseButton>().initialize(i1, this, products[i1]);
		}
		gameObject.SetActive(true);
	}

	public void clickPurchase(int id, string productId) {
		// The store answers later, so the mode is copied now; otherwise a list switched in between
		// would make id index the wrong list.
		bool badge = badgeMode;
		Billing.Store.Purchase(productId, (bool paid, string receipt, string json, string signature) => {
			if (paid) {
				StartCoroutine(checkPurchase(id, badge, receipt, json, signature));
			}
		});
	}

	private IEnumerator checkPurchase(int id, bool badge, string receipt, string json, string signature) {
		purchaseClass request = new purchaseClass();
		request.receipt = receipt;
		request.json = json;
		request.signature = signature;
		request.gold = badge ? 0 : goldAmounts[id];

		IEnumerator _request = GM.request.POST(GM.CHECK_PURCHASE, request);
		yield return StartCoroutine(_request);
		purchaseClass result = new ObjectPacker().Unpack<purchaseClass>((byte[])_request.Current);

		if (result.checkPurchase()) {
			if (badge) {
				// Button index id is badge id+1, so badge3 (id 2) sets slot 8.
				GM.MyData.setConfig(id + 6, 1);
			} else {
				// The amount added is the one the server returns, not goldAmounts.
				GM.MyData.gold += result.gold;
			}
			GM.MyData.save();
			GameObject.Find("main").GetComponent<main>().setStatus();
		}
	}

	public void closePurchase() {
		gameObject.SetActive(false);
	}
}
