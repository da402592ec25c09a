using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Review prompt driven by PlayerPrefs counters. Once the player rates or chooses "no answer", the
/// prompt is never opened again.
/// </summary>
public class dialog_review : MonoBehaviour {
	private main mainRef;
	private CanvasGroup canvasGroup;

	private gameController GC;

	private string keyCount = "pleaseReviewCount";
	private string keyAnswered = "reviewAnswered";
	private string keyNoAnswer = "reviewNoAnswer";
	private string keyDialogViewed = "reviewDialogViewed";

	private int reviewViewCount = 10;	

	void Start () {
		GameObject go = GameObject.Find ("gameController");
		GC = go.GetComponent<gameController> ();
	}
	
	public void clickOK(){
		GC.playSE(1);
		closeDialog();
		linkReviewPage();
	}

	
	public void clickCancel(){
		GC.playSE(1);
		closeDialog();
	}
	
	public void clickCancel2(){
		GC.playSE(1);
		closeDialog();		
		setNoAnswer();
	}

	/// <summary>
	/// Call once per countable event. Clearing the viewed flag lets the next pleaseReview call open
	/// the dialog again.
	/// </summary>
	public void addPleaseReview(){
		int count = PlayerPrefs.GetInt(keyCount,0);
		count++;
		PlayerPrefs.SetInt(keyCount,count);
		PlayerPrefs.SetInt(keyDialogViewed,0);
	}

	public void pleaseReview(){
		int alreadyAnswered = PlayerPrefs.GetInt (keyAnswered,0);
		int alreadyNoAnswer = PlayerPrefs.GetInt (keyNoAnswer,0);
		int alreadyDialogViewed = PlayerPrefs.GetInt (keyDialogViewed,0);
		if( alreadyAnswered == 1 ){
			//if already answered, never show dialog.
			PlayerPrefs.SetInt(keyCount,0);
			return;
		}
		if( alreadyNoAnswer == 1 ){
			//user selected "no answer", reset counter.
			PlayerPrefs.SetInt(keyCount,0);
			return;
		}
		if( alreadyDialogViewed == 1 ){
			//if dialog has been appeared on this game, not show again.
			return;
		}
		//open or not open, it will be determined by click count haven't reach beyond "reviewViewCount"
		int count = PlayerPrefs.GetInt(keyCount,0);
		if( count != 0 ){
			//if count == reviewViewCount , dialog open.
           	if (count==reviewViewCount || count % (reviewViewCount*2) == 0 )
			{
				//must to set "view" true, because current dialog haven't answerd yet.
				//if not set, this will continue to appear every time click is occurs.
				PlayerPrefs.SetInt(keyDialogViewed,1);
				openDialog();

				//if already viewed, reset to reviewCount
				if( count % (reviewViewCount*2) == 0){
					// Setting the count back to 20 here means the next increment gives 21, so the
					// next opening comes at 40.
					PlayerPrefs.SetInt(keyCount,reviewViewCount*2);
				}
			}
		}
	}
	
	public void linkReviewPage(){
		// The answered flag is stored before the store page opens, so the prompt is treated as
		// answered even if the page fails to load.
		PlayerPrefs.SetInt (keyAnswered, 1);
		Application.OpenURL ("market://details?id=com.example.blockQuest");
	}

	public void setNoAnswer(){
		PlayerPrefs.SetInt (keyNoAnswer, 1);
	}
	

	public void openDialog(){
		//開く処理
		mainRef = GameObject.Find ("main").GetComponent<main> ();
		canvasGroup = gameObject.GetComponent<CanvasGroup> ();
		canvasGroup.alpha = 0;
		gameObject.SetActive (true);

			// checkFont runs on each label before its text is assigned from GM.message; GM.message
			// must be loaded by this point.
			mainRef.checkFont(transform.FindChild("OK/Text").GetComponent<Text>());
			transform.FindChild("OK/Text").GetComponent<Text>().text= GM.message[46];
			mainRef.checkFont(transform.FindChild("CANCEL/Text").GetComponent<Text>());
			transform.FindChild("CANCEL/Text").GetComponent<Text>().text= GM.message[47];
			mainRef.checkFont(transform.FindChild("CANCEL2/Text").GetComponent<Text>());
			transform.FindChild("CANCEL2/Text").GetComponent<Text>().text= GM.message[48];

			mainRef.checkFont(transform.FindChild("waku/comment").GetComponent<Text>());
			transform.FindChild("waku/comment").GetComponent<Text>().text= GM.message[34];

		// Alpha starts at 0 and is faded up through UpdateHandler, so canvasGroup must be assigned
		// before the tween begins.
		iTween.ValueTo (gameObject, iTween.Hash ("from", 0.0f, "to", 1.0f, "time", 0.2f, "onupdate", "UpdateHandler"));
		
	}
	
	public void closeDialog(){
		//閉じる時の処理

		iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", 0.2f, "onupdate", "UpdateHandler", "oncomplete", "closeDialogueOpenFinish", "oncompletetarget", gameObject));

	}
	
	//ダイアログが完全に閉じたら、非表示にする
	private void closeDialogueOpenFinish(){
		gameObject.SetActive (false);
	}
	
	//フェードイン、アウト処理
	void UpdateHandler (float value){
		//不透明度をかえる
		canvasGroup.alpha = value;
	}
	
}
