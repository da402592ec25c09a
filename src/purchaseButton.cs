/*
 * Buy button that stores an id, a purchase object and a product id. A click passes the id and
 * product id to purchase.clickPurchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class purchaseButton : MonoBehaviour {

	public int myid;
	private purchase PurchaseObj;
	private string ProductId;

	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// Must be called before any click, because clickBuy uses PurchaseObj.
	/// </summary>
	public void initialize (int id,purchase P,string ProductId) {
		this.ProductId = ProductId;
		this.PurchaseObj = P;
		myid = id;
		
		
		Button btn = gameObject.GetComponent<Button>();
		btn.onClick.AddListener(() =>
		                        {
			clickBuy();
		});
	}

	public void clickBuy(){
		PurchaseObj.clickPurchase(myid,ProductId);
	}

}
