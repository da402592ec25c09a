/*
 * Shows the player's items as a grid of MAXITEM slots, with a detail panel for the selected one
 * and a confirm-to-sell flow. showInventory must run first: it looks up gameController and main,
 * pauses play while saving the previous nowPlaying, and builds the grid. closeInventory restores
 * that flag and tears everything down. Selecting a slot also writes GM.MyData.equipedItem, and 999
 * stands for no selection throughout. Selling and closing rebuild or destroy the slot objects,
 * then ask Unity to unload unused assets and collect garbage.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class inventory : MonoBehaviour {

	private main mainRef;
	private bool nowPlaingTmp;
	private gameController GC;
	private int nowSelected;
	private GameObject detailPanel;

	public void showInventory(){
		GC = GameObject.Find("gameController").GetComponent<gameController>();
		mainRef = GameObject.Find("main").GetComponent<main>();
		detailPanel = transform.FindChild("detailPanel").gameObject;

		GC.playSE (1);
		nowPlaingTmp = GC.nowPlaying;
		GC.nowPlaying = false;
		
		gameObject.SetActive (true);
		
		transform.FindChild ("Mask").GetComponent<RectTransform> ().sizeDelta = new Vector2 (960, GM.ScreenHeight - 390);
		
		setSelectedItem (GM.MyData.equipedItem);
		nowSelected = GM.MyData.equipedItem;
		makeList ();
	}

	public void makeList(){

		GameObject res = (GameObject)Resources.Load ("UIparts/itembox");
		// Every slot is created even when empty; only indices below the item count get an image
		// and, if equipped, the marker.
		for (int i = 0; i < GM.MAXITEM; i++) {
			GameObject obj = (GameObject)Instantiate (res, new Vector3 (0, 0, 0), Quaternion.identity);
			obj.transform.parent = transform.FindChild ("Mask/GridGroup").gameObject.transform;
			obj.transform.localScale = new Vector3 (1, 1, 1);
			obj.name = "itembox" + i;
			if(i < GM.MyData.items.Count){
				GM.MyData.items[i].setItemImage(obj.transform);
				if(GM.MyData.equipedItem == i){
					obj.transform.FindChild("selectEquip").gameObject.SetActive(true);
				}
			}
			// The slot index is passed via SendMessage to the slot's initialize method.
			obj.SendMessage("initialize", i);
		}
	}

	public void clickItem(int id){
		GC.playSE (3);
		// 999 means no slot is marked, so there is no earlier marker to hide.
		if(nowSelected != 999){
			transform.FindChild("Mask/GridGroup/itembox" + nowSelected + "/selectEquip").gameObject.SetActive(false);
		}
		nowSelected = id;
		transform.FindChild("Mask/GridGroup/itembox" + nowSelected + "/selectEquip").gameObject.SetActive(true);
		setSelectedItem(id);
		// By now setSelectedItem has written the new equipped index, so the player's effects are
		// re-checked against it.
		GC.playerScript.checkEffect();
	}

	public void setSelectedItem(int id){
		if (id < GM.MyData.items.Count) {
			int c = 0;
			// Only stats with an integer value above zero are shown, packed left 130 units apart;
			// e.g. if only st0 and st2 are positive they land at x 208 and 338.
			for (int i=0; i < 4; i++) {
				if(GM.MyData.items[id].getParamInt(i) > 0){
					detailPanel.transform.FindChild("detail/st" + i).gameObject.SetActive(true);
					detailPanel.transform.FindChild("detail/st" + i).GetComponent<RectTransform>().anchoredPosition = new Vector2 (208 + (130*c),-90);
					detailPanel.transform.FindChild("detail/st" + i + "/Tx").GetComponent<Text>().text = GM.MyData.items[id].getParam(i);
					c++;
				}else{
					detailPanel.transform.FindChild("detail/st" + i).gameObject.SetActive(false);
				}
			}
			// Stars 1 to 5 are lit up to the item's rare value, so rare 3 lights star1 to star3.
			for (int i=1; i <= 5; i++) {
				if(i <= GM.MyData.items[id].rare)
					detailPanel.transform.FindChild("detail/star" + i).gameObject.SetActive(true);
				else
					detailPanel.transform.FindChild("detail/star" + i).gameObject.SetActive(false);
			}
			detailPanel.transform.FindChild("detail/name").GetComponent<Text>().text = GM.MyData.items[id].getName();
			
			detailPanel.transform.FindChild("detail/sell/Text").GetComponent<Text>().text = "SELL\n" + GM.MyData.items[id].getSellPrice().ToString() + "G" ;
			
			GM.MyData.items[id].setItemImage(detailPanel.transform.FindChild("detail").transform);
			
			detailPanel.transform.FindChild("detail").gameObject.SetActive(true);
			GM.MyData.equipedItem = id;
		} else {
			// Any id at or past the item count, including 999, hides the panel and clears the
			// equipped index.
			detailPanel.transform.FindChild("detail").gameObject.SetActive(false);
			GM.MyData.equipedItem = 999;
		}
	}

	public void clickSell(){
		GC.playSE (1);
		mainRef.mainDialog.view(
			delegate(bool success){
				if(success){

					// Removing an item shifts later ones down by one, so an equipped index above
					// the sold one is decremented; e.g. equipped 5, sold 2 gives 4. Selling the
					// equipped item itself sets it to 999.
					if(GM.MyData.equipedItem != 999){
						if(nowSelected == GM.MyData.equipedItem){
							GM.MyData.equipedItem = 999;
						}else if(nowSelected < GM.MyData.equipedItem){
							GM.MyData.equipedItem --;
						}
						GC.playSE (2);
					}
					GM.MyData.gold += GM.MyData.items[nowSelected].getSellPrice();
					GM.MyData.items.Remove(GM.MyData.items[nowSelected]);
					
					nowSelected = 999;
					
					reListItems();
					// With 999 this hides the detail panel and sets equipedItem to 999.
					setSelectedItem(nowSelected);
					
					mainRef.mainDialog.closeDialog();
				}else{
					GC.playSE (1);
				}
			},
			GM.message[128] + "\n\n" +
			"<color=yellow>" + GM.MyData.items[nowSelected].getName().ToString() + "\n" + "</color>" +
			"<color=red>" +  GM.MyData.items[nowSelected].getSellPrice().ToString() + " GOLD" + "</color>"
			);
	}

	private void reListItems(){
		// The grid is destroyed and rebuilt so slot names and indices match the shortened item
		// list.
		deleteList ();
		Resources.UnloadUnusedAssets ();
		System.GC.Collect ();
		makeList();
	}

	public void closeInventory(){
		mainRef.setStatus ();
		GC.nowPlaying = nowPlaingTmp;
		
		// GC stays set until after the sound below, which needs it.
		detailPanel = null;
		mainRef = null;
		
		GC.playSE (1);
		GC = null;
		deleteList ();
		
		gameObject.SetActive (false);

		Resources.UnloadUnusedAssets ();
		System.GC.Collect ();
	}

	private void deleteList(){
		foreach(Transform child in transform.FindChild("Mask/GridGroup").gameObject.transform) {
			// Each slot's sprites are cleared before the slot and its children are destroyed.
			child.transform.FindChild("Image").GetComponent<Image>().sprite = null;
			child.transform.FindChild("effect").GetComponent<Image>().sprite = null;
			foreach(Transform children in child.transform) {
				Destroy(children.gameObject);
			}
			Destroy(child.gameObject);
		}
	}
}
