using UnityEngine;
using UnityEngine.UI;

public class dungeontGroupButton : MonoBehaviour {
	public dungeonGroupList myid;
	GameObject main;
	// Use this for initialization
	void Start () {
		main = GameObject.Find ("main");
		Button btn = gameObject.GetComponent<Button> ();
		btn.onClick.AddListener (() => click());
	}

	public void click(){
		// Sends whatever myid holds at click time, so setid may run before or after Start.
		main.SendMessage ("clickDungeonGroup", myid);
	}
	public void setid (dungeonGroupList id){
		myid = id;
	}

	// Update is called once per frame
	void Update () {
	
	}
}
