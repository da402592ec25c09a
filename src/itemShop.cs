/*
 * Runs a shop screen that lists the goods list as purchasable rows, with a confirm dialog for each
 * purchase. showItemShop must come first: it looks up gameController and main, pauses play while
 * remembering the previous nowPlaying, shows the current gold and builds one row per good. When
 * GM.DEBUG is set, it first regenerates the goods. Buying checks gold and inventory capacity, adds
 * a copy of the good to GM.MyData.items, drops it from goods and rebuilds the rows. closeItemshop
 * restores the play flag, destroys the rows and frees unused assets.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class itemShop : MonoBehaviour {

	private main mainRef;
	private bool nowPlaingTmp;
	private gameController GC;
	private int nowSelected;

	public List<item> goods = new List<item>();

	public void showItemShop(int shopRank){
		if (GM.DEBUG) {
			makeItems ();
		}
		GC = GameObject.Find("gameController").GetComponent<gameController>();
		mainRef = GameObject.Find("main").GetComponent<main>();
		GC.playSE (1);
		nowPlaingTmp = GC.nowPlaying;
		GC.nowPlaying = false;
		
		gameObject.SetActive (true);
		
		transform.FindChild ("Mask").GetComponent<RectTransform> ().sizeDelta = new Vector2 (960, GM.ScreenHeight - 390);
		// The list is scrolled back to its origin each time the shop opens.
		transform.FindChild ("Mask/GridGroup").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);
		setGold ();
		makeList ();
	}

	public void makeList(){
		// Content height is 230 per row plus 200; e.g. 4 goods give 1120.
		transform.FindChild ("Mask/GridGroup").GetComponent<RectTransform> ().sizeDelta = new Vector2 (900, goods.Count * 230 + 200);
		GameObject res = (GameObject)Resources.Load ("UIparts/goods");
		for (int i = 0; i < goods.Count; i++) {
			GameObject obj = (GameObject)Instantiate (res, new Vector3 (0, 0, 0), Quaternion.identity);
			obj.transform.parent = transform.FindChild ("Mask/GridGroup").gameObject.transform;
			obj.transform.localScale = new Vector3 (1, 1, 1);
			obj.name = "goods" + i;
			// The row index is passed via SendMessage to the row's initialize method, and clickBuy
			// later receives it as id.
			obj.SendMessage ("initialize", i);
			int c = 0;
			for (int j=0; j < 4; j++) {
				// Stats are packed left like the inventory panel: only those above zero are shown,
				// at x 214 + 130 per shown stat.
				if(goods[i].getParamInt(j) > 0){
					obj.transform.FindChild("st" + j).GetComponent<RectTransform>().anchoredPosition = new Vector2 (214 + (130*c),-99);
					obj.transform.FindChild("st" + j + "/Tx").GetComponent<Text>().text = goods[i].getParam(j);
					c++;
				}else{
					obj.transform.FindChild("st" + j).gameObject.SetActive(false);
				}
			}
			for (int j=1; j <= 5; j++) {
				if(j <= goods[i].rare)
					obj.transform.FindChild("star" + j).gameObject.SetActive(true);
				else
					obj.transform.FindChild("star" + j).gameObject.SetActive(false);
			}
			obj.transform.FindChild ("name").GetComponent<Text> ().text = goods[i].getName().ToString ();
			obj.transform.FindChild("buy/price").GetComponent<Text>().text = goods[i].getPrice().ToString() + "G";
			goods[i].setItemImage(obj.transform);
		}
	}

	public void clickBuy(int id){
		GC.playSE (1);
		mainRef.mainDialog.view(
			delegate(bool success){
				if(success){
					// Gold is checked before capacity; a full inventory shows message 129 and
					// closes the dialog without charging.
					if(goods[id].getPrice() <= GM.MyData.gold){
						if(GM.MyData.items.Count >= GM.MAXITEM){
							mainRef.mainMessage.view(GM.message[129]);
							mainRef.mainDialog.closeDialog();
						}else{
							GM.MyData.gold -= goods[id].getPrice();
							GC.playSE(2);
							// A new item is built from the good's fields, so the bought item is a
							// separate object from the shop entry.
							GM.MyData.items.Add(new item(goods[id].kind,goods[id].rank,goods[id].param,goods[id].rare,goods[id].option,goods[id].effect));
							goods.Remove(goods[id]);
							// Removing the good shifts later indices down, so rows are rebuilt to
							// keep row names and ids in step with goods.
							reListGoods();
							mainRef.mainDialog.closeDialog();
							mainRef.mainMessage.view(GM.message[49]);
							setGold();
						}
					}else{
						GC.playSE (7);
						mainRef.mainMessage.view(GM.message[5]);
						// With too little gold the dialog is left open and only its btnClick flag
						// is cleared.
						mainRef.mainDialog.btnClick = false;
					}
				}
			},
		
			GM.message[132] + "\n\n[ " + goods[id].getName() + " ]\n" + 
			"<color=yellow>" + goods[id].getPrice() + "G</color>"
			);
	}

	private void reListGoods(){
		deleteList ();
		Resources.UnloadUnusedAssets ();
		System.GC.Collect ();
		makeList();
	}

	private void setGold(){
		transform.FindChild ("gold").GetComponent<Text> ().text = mainRef.zeroText (GM.MyData.gold, 5);
	}

	//仮アイテム作成
	public void makeItems(){
		// Each call rebuilds the goods list from scratch: three item(0) and three item(1), then 2
		// to 4 item(2), since the int Random.Range excludes its maximum.
		goods.Clear ();
		for (int i = 0; i < 3; i++) {
			goods.Add (new item(0));
		}
		for (int i = 0; i < 3; i++) {
			goods.Add (new item(1));
		}
		for (int i = 0,m = Random.Range(2,5); i < m; i++) {
			goods.Add (new item(2));
		}
		int a = Random.Range (0, 14);
		// a starts at 0 to 13 and becomes 1 when 0, 2 when 1, else 0, so item(3) appears once with
		// chance 1/14, twice with 1/14, and otherwise not at all.
		a = (a < 2)?a+1:0;
		for (int i = 0; i < a; i++) {
			goods.Add (new item(3));
		}
	}

	public void closeItemshop(){
		mainRef.setStatus ();
		// The sound is played before GC is cleared below.
		GC.playSE (1);
		GC.nowPlaying = nowPlaingTmp;
		
		mainRef = null;
		GC = null;
		deleteList ();
		
		gameObject.SetActive (false);

		Resources.UnloadUnusedAssets ();
		System.GC.Collect ();
	}

	private void deleteList(){
		foreach(Transform child in transform.FindChild("Mask/GridGroup").gameObject.transform) {
			// Each row's sprites are cleared before the row and its children are destroyed.
			child.transform.FindChild("Image").GetComponent<Image>().sprite = null;
			child.transform.FindChild("effect").GetComponent<Image>().sprite = null;
			foreach(Transform children in child.transform) {
				Destroy(children.gameObject);
			}
			Destroy(child.gameObject);
		}
	}
}
