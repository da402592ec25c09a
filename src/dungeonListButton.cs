/*
 * Buttons in a dungeon list that send their stored id to the "main" object by message, either as a
 * list click or as a floor unlock.
 */
using UnityEngine;
using UnityEngine.UI;

public class dungeonListButton : MonoBehaviour {
	public int myid;
	GameObject main;
	// Use this for initialization
	void Start () {
		main = GameObject.Find ("main");
	}

	public void clickDungeonList(){
		main.SendMessage ("clickDungeonList", myid);
	}
	public void setid (int id){
		Button btn = gameObject.GetComponent<Button> ();
		// Each call adds another listener, so calling setid twice sends the message twice per
		// click.
		btn.onClick.AddListener (() => clickDungeonList());
		myid = id;
	}

	public void clickUnlockFloor(){
		main.SendMessage ("clickUnlockDungeonFloor", myid);
	}
	public void setUnlockid (int id){
		Button btn = gameObject.GetComponent<Button> ();
		btn.onClick.AddListener (() => clickUnlockFloor());
		myid = id;
	}
	// Update is called once per frame
	void Update () {
	
	}
}
