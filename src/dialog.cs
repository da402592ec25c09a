/*
 * A modal message box. view pauses the game controller's nowPlaying flag, shows the text and fades
 * the panel in. The buttons respond only after opening finishes and only once per view, passing
 * true or false to the stored callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class dialog : MonoBehaviour {
	public bool result;
	dialogCallback savedCallback;
	private gameController GC;
	private main mainConttoller;
	private CanvasGroup canvasGroup;
	private bool endOpen;
	public bool btnClick;
	private bool tempPlaying;
	public void view(dialogCallback Callback,string s) {
		GameObject go = GameObject.Find ("gameController");
		GC = go.GetComponent<gameController> ();
		endOpen = false;
		btnClick = false;
		// Saved so that closing restores the previous playing state instead of forcing it on.
		tempPlaying = GC.nowPlaying;
		GC.nowPlaying = false;
		mainConttoller = GameObject.Find ("main").GetComponent<main> ();
		mainConttoller.checkFont (transform.FindChild ("waku/comment").GetComponent<Text> ());
		transform.FindChild ("waku/comment").GetComponent<Text> ().text = s;
		openDialog ();
		savedCallback = Callback;
	}
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void clickOK(){
		// OK reports true but starts no close fade, so any closing is left to the callback.
		if (endOpen && !btnClick) {
			btnClick = true;
			GC.playSE (1);
			savedCallback (true);
		}
	}

	public void clickCancel(){
		if (endOpen && !btnClick) {
			btnClick = true;
			GC.playSE (1);
			closeDialog ();
			savedCallback (false);
		}
	}

	public void openDialog(){
		canvasGroup = gameObject.GetComponent<CanvasGroup> ();
		canvasGroup.alpha = 0;

		gameObject.SetActive (true);

		iTween.ValueTo (gameObject, iTween.Hash (
			"from", 0,
			"to", 1,
			"time", 0.2f,
			"onupdate", "UpdateHandler")
		);

		// This longer tween changes nothing on screen; when it completes after 0.4 s it sets
		// endOpen, which unlocks the buttons.
		iTween.ValueTo (gameObject, iTween.Hash (
			"from", 0,
			"to", 1,
			"time", 0.4f,
			"onupdate", "UpdateHandler2",
			"oncomplete", "openFinish",
			"oncompletetarget", gameObject)
		);

	}

	public void openFinish(){
		endOpen = true;
	}

	public void closeDialog(){
		iTween.ValueTo (gameObject, iTween.Hash (
			"from", 1,
			"to", 0,
			"time", 0.2f,
			"onupdate", "UpdateHandler",
			"oncomplete", "closeDialogueOpenFinish",
			"oncompletetarget", gameObject)
		);
	}

	/// <summary>
	/// Runs after the close fade: hides the dialog, restores nowPlaying, and clears the player's
	/// attack and moving flags.
	/// </summary>
	void closeDialogueOpenFinish(){
		gameObject.SetActive (false);
		GC.nowPlaying = tempPlaying;
		GC.playerScript.attack = false;
		GC.playerScript.nowMoving = false;
	}

	void UpdateHandler(float value) {
		canvasGroup.alpha = value;
	}
	void UpdateHandler2(float value) {
	}

	public delegate void dialogCallback(bool a);
}
