using UnityEngine;
using UnityEngine.UI;

public class messageView : MonoBehaviour {
	
	//呼び出し元のキャンバスグループ
	private CanvasGroup canvasGroup;
	private gameController GC;
	private main mainConttoller;
	private bool btnClick;
	private bool tempPlaying;
	
	// Use this for initialization
	void Start () {
		GameObject go = GameObject.Find ("gameController");
		GC = go.GetComponent<gameController> ();
	}
	
	/// <summary>
	/// Pauses play while the message is shown. The previous nowPlaying value is kept in
	/// tempPlaying and restored on close.
	/// </summary>
	public void view(string s){
		btnClick= false;	
		GameObject go = GameObject.Find ("gameController");
		GC = go.GetComponent<gameController> ();

		// Called again while the dialog is open or closing, tempPlaying keeps the value from before
		// it opened.
		if (!gameObject.active) { tempPlaying = GC.nowPlaying; }
		GC.nowPlaying = false;
		mainConttoller = GameObject.Find ("main").GetComponent<main> ();
		mainConttoller.checkFont(transform.FindChild("waku/comment").GetComponent<Text> ());
		transform.FindChild("waku/comment").GetComponent<Text> ().text = s;
		openDialog ();
	}
	
	public void clickMe(){
		// btnClick stops a second tap from starting another close tween while the first is still
		// running.
		if (!btnClick) {		
			GC.playSE(1);
			closeDialog();		
			btnClick=true;
		}
	}
	
	public void openDialog(){		
		canvasGroup = gameObject.GetComponent<CanvasGroup> ();
		canvasGroup.alpha = 0;
		gameObject.SetActive (true);
	
		// The frame scales back to 1 here because closeDialog shrinks it to 0.3.
		iTween.ScaleTo(transform.FindChild ("waku").gameObject,iTween.Hash("x", 1.0f, "y", 1.0f, "easeType", "easeOutQuad", "time", 0.2));

		iTween.ValueTo (gameObject, iTween.Hash ("from", 0.0f, "to", 1.0f, "time", 0.2f, "onupdate", "UpdateHandler"));

	}
	
	public void closeDialog(){
		iTween.ScaleTo(transform.FindChild ("waku").gameObject,iTween.Hash("x", 0.3f, "y", 0.3f, "easeType", "easeOutQuad", "time", 0.2, "oncompletetarget", gameObject));
		//閉じる時の処理
		iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", 0.2f, "onupdate", "UpdateHandler", "oncomplete", "closeDialogueOpenFinish", "oncompletetarget", gameObject));
		
	}
	
	//ダイアログが完全に閉じたら、非表示にする
	private void closeDialogueOpenFinish(){
		gameObject.SetActive (false);
		// The player's attack and move flags are cleared so input that arrived during the dialog
		// does not carry over.
		GC.nowPlaying = tempPlaying;
		GC.playerScript.attack=false;
		GC.playerScript.nowMoving = false;
		
	}
	
	//フェードイン、アウト処理
	void UpdateHandler (float value){
		canvasGroup.alpha = value;
	}
	
}
