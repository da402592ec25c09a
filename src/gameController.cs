/*
 * Runs one dungeon session from loading to the result screens, and handles its HUD, map events,
 * pause and capture panels, lighting and ads. startDungeon shows a loading panel, resets the
 * lights and adds a fresh dungeonController that is initialized with the dungeon data; startGame
 * then wires up the HUD, starts timer events and begins play. During play, Update drains the blood
 * timer and expires combos, while actionEvent dispatches map events by action number, reading and
 * writing newdungeon.dungeonFlag and chaining further events through one-based eventTableData
 * indices held in option slots. Dialogues, tips and the pause and capture panels stop the game by
 * saving Time.timeScale and setting it to zero, so their open and close callbacks have to run in
 * pairs. A run ends through gameOver, gameClear or gameClearHero, each leading through its own
 * result panels, and resetGame followed by Destroy(newdungeon) tears the run down before main is
 * told to go back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Analytics;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;

public class gameController : MonoBehaviour {

	private float inten1 = 0.85f;
	/// <summary>
	/// Baseline intensity of the main directional light; lightInitialize and clickTombEnd restore
	/// it, and gameClearHero fades the light down from this value to zero.
	/// </summary>
	public float mainDirectionalLightValue = 0.85f;

	private float inten2 = 3.0f;
	/// <summary>
	/// Baseline intensity of the player's light, which lightInitialize restores at the start of
	/// each run and on every reset.
	/// </summary>
	public float playelLightValue = 3.0f;

	public GameObject dialoguePanel;
	public GameObject gameCanvas;
	public GameObject damagePanel;
	public GameObject gameOverPanel;
	public GameObject itemPanel_arrowTx;
	public GameObject itemPanel_bomTx;
	public GameObject itemPanel_potionTx;
	public GameObject itemPanel;
	public GameObject clearPanel;
	public GameObject clearPanel2;
	public GameObject clearPanel3;
	public GameObject capturePanel;
	public GameObject flash;
	public GameObject viewButton;
	public GameObject clearTombPanel;
	public GameObject tipsPanel;
	public GameObject HUD;
	public GameObject treasureBoard;
	public GameObject pausePanel;
	public GameObject shortMessagePanel;
	public GameObject loadingPanel;
	/// <summary>
	/// Floating-number prefab used when makeNumberPos is called with outline set; damageN below is
	/// used in every other case and by makeNumber and makeNumberPosITEM.
	/// </summary>
	public GameObject damageW;
	public GameObject damageN;
	public GameObject treasureCoinNum;
	public GameObject comboTextObj;
	public GameObject cameraCanvas;
	public GameObject UI3DCanvas;
	public GameObject virtualPad;
	public GameObject everyPlayObj;

	public Light mainDirectionalLight;
	public Light playelLight;

	public GameObject itemArrow;
	/// <summary>
	/// itemBomball, bloodChip, goldChip and itemGetText are loaded from Resources in Start, so
	/// nothing that spawns them may run before Start.
	/// </summary>
	private GameObject itemBomball;
	private GameObject bloodChip;
	private GameObject goldChip;
	public GameObject itemShell;
	private GameObject itemGetText;

	/// <summary>
	/// Holds the per-run dungeon state (map, flags, timer, score, gold, keys). startDungeon adds a
	/// new component each time, and the retry, quit, clear and tomb paths destroy the old one
	/// before going on.
	/// </summary>
	[HideInInspector]
	public dungeonController newdungeon;

	// Sound Effects
	public AudioClip[] SE;

	// AdMob AD
	public BannerView RectBannerView;

	/// <summary>
	/// The "main" scene object, used both through SendMessage calls and through its main component
	/// in mainConttoller.
	/// </summary>
	GameObject main;
	public main mainConttoller;

	GameObject timeleft;
	Animator timeleftAnimator;

	// templete
	private dungeonList dungeonData;

	// data
	[HideInInspector]
	public Text panel_score;
	[HideInInspector]
	public Text panel_gold;
	private Text bloodtext;
	private Text keyNumber;
	private GameObject panel_blood;
	private GameObject panel_hp;

	[HideInInspector]
	public playerController playerScript;
	[HideInInspector]
	public GameObject player;

	/// <summary>
	/// Tracks whether the red blood overlay is currently faded in, so setBloodScreen starts a fade
	/// only when the requested state differs from this one.
	/// </summary>
	bool bloodSCSW = false;
	CanvasGroup bloodScreenCanvas;

	GameObject expPanel;
	/// <summary>
	/// True only for group ID -1. Together with nowStartDungeon it turns off death by timer, HUD
	/// bar updates and the recorder start.
	/// </summary>
	bool nowheroTomb = false;
	/// <summary>
	/// True only for group ID -2. In that mode the HUD stays hidden, score and blood pickups are
	/// ignored and chest gold goes straight to saved gold.
	/// </summary>
	public bool nowStartDungeon = false;

	// その他
	public bool dialogueON;
	[HideInInspector]
	public bool panelActive;
	[HideInInspector]
	public bool nowPlaying;
	/// <summary>
	/// Time scale saved by pauseGame(true). pauseGame(false), closeTips and closeAnimeStart write
	/// it back.
	/// </summary>
	private float timescale;
	[HideInInspector]
	public bool pause;
	AudioSource audioSource;
	/// <summary>
	/// Event whose dialogue is open. closeDialogue, closeDialogueCancel and
	/// closeDialogueCloseFinish read its option slots 0 to 5, so every event passed to viewDialogue
	/// needs at least six options.
	/// </summary>
	private eventAction nowProsessingEvent;
	/// <summary>
	/// While true and time is stopped, Update polls for the screenshot file and then loads the
	/// thumbnail into the pause or capture panel.
	/// </summary>
	private bool pauseScreenShot = false;
	/// <summary>
	/// Counts paused frames in which the screenshot file exists; the thumbnail is loaded once the
	/// count passes 12.
	/// </summary>
	private int tempCountPause;
	/// <summary>
	/// 0 marks the opening, -1 a hero tomb run and -2 the start dungeon. The value is also saved
	/// into new ownedDungeon records in clickClearPanel2End.
	/// </summary>
	private int nowDungeonGroupID = 0;
	/// <summary>
	/// Ring buffer of coroutine handles for the current run. coroutinesCounter yields 1 to 100 and
	/// then 0, so every index fits the 101 slots, and stopGameCouroutines stops each non-null slot.
	/// </summary>
	private int coroutinesCount = 0;
	private Coroutine[] coroutines = new Coroutine[101];

	/// <summary>
	/// True from the moment a short message starts sliding in until its slide-out callback clears
	/// it.
	/// </summary>
	private bool nowViewShortMessage = false;

	[HideInInspector]
	public bonusTreasure bonus;

	/// <summary>
	/// Monster kills in the current combo; Update resets it after 1.5 seconds without a further
	/// kill.
	/// </summary>
	private int comboCount = 0;
	private float comboTimer = 0;
	string[] comboText = {"COMBO!", "WOW!!", "GREAT!", "EXCELLENT!", "WONDERFUL!", "MARVELOUS!", "AMAZING!"};
	/// <summary>
	/// Eight slots, of which Start fills the first seven, one per combo word.
	/// </summary>
	Color[] comboColor = new Color[8];

	/// <summary>
	/// Set when a stairs event opens its confirmation dialogue. It stops the blood timer in Update
	/// until the dialogue is cancelled.
	/// </summary>
	private bool nowTryingDownFloor = false;
	/// <summary>
	/// Set by closeDialogue for code 100 and cleared for codes 99 and 999; clickClearPanel2End uses
	/// it to pick the last-floor version of clearPanel3.
	/// </summary>
	private bool lastFloor = false;

	public InterstitialAd interstitial;
	/// <summary>
	/// AdmobAdCount counts calls to AdmobShowInterstitial, and an interstitial is due once the
	/// count reaches AdmobAdNext.
	/// </summary>
	public int AdmobAdCount;
	public int AdmobAdNext;

	private string screenShotPath;

	public bool opening = true;

	private bool captureScreenShot = false;

	/// <summary>
	/// Tile index where the reward coins from a watched ad are placed, kept here because the ad
	/// result arrives later in a callback.
	/// </summary>
	private int admonXY = 0;

	/// <summary>
	/// Time.time when startGame ran; gameOver compares against it to find deaths within one second
	/// of the start.
	/// </summary>
	private float gametimeFromStart = 30f;
	/// <summary>
	/// Counts frames while time is stopped; garbage collection is forced every 31 such frames.
	/// </summary>
	private int pauseCount = 0;

	/// <summary>
	/// lastDungeonTime holds the whole seconds left at the previous setStatus call, so the
	/// countdown effects fire once per second change and not once per frame.
	/// </summary>
	private int lastDungeonTime;
	private int secondsLeft;

	/// <summary>
	/// Handle of the pending endShortMessage timer, stopped when a newer short message replaces the
	/// current one or when messages are cleared.
	/// </summary>
	Coroutine coroutine;
	/// <summary>
	/// Becomes true only after a tip has finished opening and the game is paused; closeTips ignores
	/// clicks until then.
	/// </summary>
	bool tipsanime = false;
	CanvasGroup canvasGroupTips;

	/// <summary>
	/// Position of bonus.getDungeon in main's dungeon list, shown as a "B" floor number in the
	/// stairs dialogue title and on clearPanel3.
	/// </summary>
	int nextFloorText;
	/// <summary>
	/// Option slot read after a dialogue closes: 2 after OK and 4 after cancel. The event in that
	/// slot runs next.
	/// </summary>
	int nextEventID = 0;

	private bool openingFirstTime = true;

	public List<jobLibrary> jobLibraryData = new List<jobLibrary>();
	/// <summary>
	/// pids of tips already shown this run. startDungeon clears the list, and a tip whose option[1]
	/// is 0 is added so it is not shown again.
	/// </summary>
	public List<int> tipsCheck = new List<int>();

	/// <summary>
	/// The single CanvasGroup that UpdateHandler fades. Each panel fade reassigns it first, so two
	/// overlapping UpdateHandler fades would both drive the most recently assigned panel.
	/// </summary>
	CanvasGroup canvasGroup;
	private bool getnew;
	/// <summary>
	/// One free silver key granted per clear. clickTreasure spends it before any of the player's
	/// saved keys.
	/// </summary>
	private int tempSilverkey = 0;
	/// <summary>
	/// Clear total kept from clearTimerEvent for the recorder metadata set in clearPanel3start.
	/// </summary>
	private int tempScore = 0;

	/// <summary>
	/// Lever debounce: while true, action 35 does nothing. movetempEnd clears it 0.5 seconds after
	/// a lever moves.
	/// </summary>
	bool movetemp = false;
	private bool boxexis;
	private float plAngle;

	void Awake(){
		bonus = new bonusTreasure();
	}

	/// <summary>
	/// Start loads prefabs, finds HUD parts and prepares ads and combo colours. It has to run
	/// before any run starts, because startGame and the spawn methods use everything set here.
	/// </summary>
	void Start () {
		Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID");

		// Same file that setScreenShot asks Application.CaptureScreenshot to write. Update, the
		// thumbnail loaders and screenShotFiledelete all look for it at this path.
		screenShotPath = Application.persistentDataPath + "/ScreenShot.png";

		// With a count of 0 and a threshold of 2, the first interstitial shows on the second
		// AdmobShowInterstitial call. The ad is requested now so it can load in the meantime.
		AdmobAdCount = 0;
		AdmobAdNext = 2;
		AdmobRequestInterstitial();

		openingFirstTime = true;
		nowPlaying = false;
		main = GameObject.Find ("main");
		mainConttoller = main.GetComponent<main> ();

		itemArrow = (GameObject)Resources.Load("effects/arrow");
		itemBomball = (GameObject)Resources.Load("effects/bomball");
		itemShell = (GameObject)Resources.Load("effects/shell");
		bloodChip = (GameObject)Resources.Load ("effects2D/bloodChip");
		goldChip = (GameObject)Resources.Load ("effects2D/goldChip");
		itemGetText = (GameObject)Resources.Load ("UIparts/itemGetText");

		// Spreads the combo colours from pink to yellow. temp runs from 0 to 6/7: i=0 gives (1,
		// 0.41, 0.57), and i=6 gives about (0.946, 0.916, 0.081).
		for(int i=0;i<comboText.Length;i++){
			float temp = (float)i / comboText.Length;
			comboColor[i] = new Color(1-(0.063f*temp),
			                          0.41f+(0.59f*temp), 
			                          0.57f-(0.57f*temp));
		}

		// HUD child lookups by name, so renaming these objects in the scene breaks Start.
		bloodScreenCanvas = HUD.transform.FindChild("bloodscreen").gameObject.GetComponent<CanvasGroup>();
		timeleft = HUD.transform.FindChild ("timeleft").gameObject;
		timeleftAnimator = timeleft.GetComponent<Animator>();
		UI3DCanvas = GameObject.Find ("UI3DCanvas");

		expPanel = clearPanel.transform.FindChild ("expPanel").gameObject;

		audioSource = gameObject.GetComponent<AudioSource> ();

		// The virtual pad and view button stay hidden until startGame shows them for non-opening
		// runs.
		virtualPad.SetActive (false);
		viewButton.SetActive (false);
	}

	/// <summary>
	/// Counts calls and shows a loaded interstitial once the count reaches the threshold. The
	/// threshold then grows by one up to 3 and the count resets even if no ad was loaded. Example:
	/// ads fall due on the 2nd call, then after 3 more calls, then every 3 calls.
	/// </summary>
	public void AdmobShowInterstitial(){
		AdmobAdCount++;
		if(AdmobAdCount >= AdmobAdNext){
			if (interstitial.IsLoaded()) { // IsLoadedで広告の読み込み確認
				interstitial.Show(); // Showで広告動画を再生する
			}

			AdmobAdNext++;
			if(AdmobAdNext > 3){
				AdmobAdNext=3;
			}
			AdmobAdCount = 0;
		}

	}
	/// <summary>
	/// Close handler: the used interstitial is destroyed and a new one requested, so a fresh ad is
	/// ready for the next threshold.
	/// </summary>
	public void AdmobAdClosed(object sender, System.EventArgs args) {
		// 広告を使い終わったら開放する
		interstitial.Destroy();
		AdmobRequestInterstitial();
	}

	/// <summary>
	/// Each call builds a new InterstitialAd and subscribes AdmobAdClosed to it, so every instance
	/// reloads itself when closed.
	/// </summary>
	public void AdmobRequestInterstitial() {
		// 広告ユニットIDを記入してください
		string unitId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";

		// 広告の作成
		interstitial = new InterstitialAd(unitId);

		// 広告のロード
		AdRequest request = new AdRequest.Builder().Build();
		interstitial.LoadAd(request);

		// 広告を使い終わったら開放するイベント
		interstitial.AdClosed += AdmobAdClosed;
	}

	public void setAchievement(string id, int n){
		mainConttoller.setAchievement (id, n);
	}

	/// <summary>
	/// Destroys any existing banner first so only one rectangle banner exists, then loads and shows
	/// a 300 by 250 banner at the top in portrait (GM.Landscape 0) or top left otherwise.
	/// pauseBannerHide destroys it again.
	/// </summary>
	private void RequestRectangleBanner() {
		string adUnitId = "YOUR_ADMOB_BANNER_UNIT_ID";

		// 広告削除
		if (RectBannerView != null) {
			RectBannerView.Destroy ();
		}
			
		// 作成
		AdSize adSize = new AdSize (300, 250);
		if(GM.Landscape == 0){
			RectBannerView = new BannerView (adUnitId, adSize, AdPosition.Top);
		} else {
			RectBannerView = new BannerView (adUnitId, adSize, AdPosition.TopLeft);
		}

		// リクエストを作成
		AdRequest request = new AdRequest.Builder().Build();

		// 広告ロード
		RectBannerView.LoadAd(request);

		RectBannerView.Show();
	}

	public void playSE(int id){
		audioSource.PlayOneShot (SE [id]);
	}

	/// <summary>
	/// Shows the default Unity Ads placement with pause enabled when an ad is ready; the result is
	/// not used.
	/// </summary>
	public void ShowAds(){
		if(Advertisement.isReady()) {
			var options = new ShowOptions();
			options.pause = true;
			options.resultCallback = result => {
			};
			Advertisement.Show(null, options);
		}
	}

	/// <summary>
	/// The first call, while GM.admon is false, asks for consent with a two-button dialogue whose
	/// option[5] is 101; confirming it in closeDialogue saves GM.admon and starts adViewStart.
	/// Later calls go straight to the ad.
	/// </summary>
	public void ShowAdsMonster(int xy){
		admonXY = xy;
		if(!GM.admon){
			eventAction ea = new eventAction();
			ea.addOtion (0);
			ea.addOtion (0);
			ea.addOtion (0);
			ea.addOtion (0);
			ea.addOtion (0);
			ea.addOtion (101);
			ea.addMessage (GM.message[25]);
			ea.addMessage (string.Empty);
			ea.addMessage (string.Empty);
			viewDialogue(ea, 1);
		} else {
			StartCoroutine(adViewStart());
		}
	}

	/// <summary>
	/// After 0.5 seconds, and only if an ad is ready, pauses the game and the recording, shows the
	/// ad and grants coins on the result: 100 for Finished, 20 for Skipped and 1 for anything else.
	/// The coins appear at admonXY 0.7 seconds later.
	/// </summary>
	private IEnumerator adViewStart(){
		yield return new WaitForSeconds (0.5f);
		if(Advertisement.isReady()) {
			pauseGame(true);
			if (Everyplay.IsRecording ()) {
				Everyplay.PauseRecording ();
			}
			var options = new ShowOptions();
			options.pause = true;
			options.resultCallback = result => {
				pauseGame(false);
				if (Everyplay.IsPaused ()) {
					Everyplay.ResumeRecording ();
				}
				int getItem=0;
				// Compares the result enum by its name, so the case labels must match ShowResult
				// member names exactly.
				switch(result.ToString()){
				case "Skipped":
					getItem = 20;
					break;
				case "Finished":
					getItem = 100;
					break;
				default:
					getItem = 1;
					break;
				}
				StartCoroutine(adViewCoins(getItem, admonXY));
			};
			Advertisement.Show(null, options);
		}
	}

	/// <summary>
	/// Adds a gold pickup event (code 999, the same code actionEvent handles as a gold pile) at
	/// tile xy holding getCoins gold.
	/// </summary>
	private IEnumerator adViewCoins(int getCoins, int xy){
		yield return new WaitForSeconds (0.7f);
		newdungeon.addEventTable (999, xy, getCoins);
	}

	/// <summary>
	/// Quits the application; neither argument is read.
	/// </summary>
	public void UnityAdsVideoCompleted (string rewardItemKey, bool skipped) {
		Application.Quit();
	}

	public void loadMydata(){

	}
     
	/// <summary>
	/// Sets the mode flags from the group ID: 0 means opening, -1 hero tomb, -2 start dungeon, and
	/// any other value a normal dungeon. It then runs the shared setup below.
	/// </summary>
	public void startDungeon(dungeonList dl, List<jobLibrary> jobLibraryData, int nowDungeonGroupID){
		tipsCheck.Clear ();
		if (nowDungeonGroupID == 0) {
			opening = true;
		} else {
			opening = false;
		}

		if(nowDungeonGroupID == -1){
			nowheroTomb = true;
		} else {
			nowheroTomb = false;
		}

		if(nowDungeonGroupID == -2){
			nowStartDungeon = true;
		} else {
			nowStartDungeon = false;
		}

		this.jobLibraryData = jobLibraryData;
		this.nowDungeonGroupID = nowDungeonGroupID;
		startDungeon(dl);
	}

	/// <summary>
	/// Shows the loading panel, resets the player, camera target and lights, and adds a new
	/// dungeonController initialized with dl. nowPlaying stays false here; play only begins once
	/// startGame runs.
	/// </summary>
	public void startDungeon(dungeonList dl){
		gameCanvas.SetActive (true);
		string[] message = {"Blood blood...", "I should have turned around",
			"I don't know if these are good!","If I play the game more.","it helps...",
			"Time is money and blood.","No jumping on the dead.","Feed the dungeon.",
			"The key is the key.","See you next time.","A-maze-ing try.","Treasure is for the living.",
			"Kill, kill, kill.","If I only had more time.","Jump, jump!","I’m such a block head."};
		loadingPanel.transform.FindChild("percent").gameObject.GetComponent<Text>().text = "connect...";
		// One load in three shows the blood picture, the others the bone picture.
		if(Random.Range(0, 3) == 0){
			loadingPanel.transform.FindChild ("blood").gameObject.active = true;
			loadingPanel.transform.FindChild ("bone").gameObject.active = false;
		} else {
			loadingPanel.transform.FindChild ("bone").gameObject.active = true;
			loadingPanel.transform.FindChild ("blood").gameObject.active = false;
		}
		// Hides all seven parts images and then shows one at random; the integer Random.Range
		// excludes its upper bound, so the index is 0 to 6.
		for(var i=0;i<7;i++){
			loadingPanel.transform.FindChild ("parts"+i).gameObject.active = false;
		}
		loadingPanel.transform.FindChild ("parts"+Random.Range (0, 7)).gameObject.active = true;
		loadingPanel.transform.FindChild ("dieingMessage").GetComponent<Text>().text = message[Random.Range (0, message.Length)];
		loadingPanel.SetActive (true);
		message = null;

		player= GameObject.Find ("playerController");
		playerScript = player.GetComponent<playerController>();
		// Resets the camera target to a fixed start offset and the player to the origin, so each
		// run starts from the same view.
		GameObject.Find ("cameraTarget").transform.position = new Vector3(-0.4970485f, 0.0f, 0.99409f);
		player.transform.position = new Vector3(0, 0, 0);

		lightInitialize ();

		panelActive = false;
		nowPlaying = false;

		// A new controller per call; retryClick destroys the previous one before it calls this
		// method again.
		newdungeon = gameObject.AddComponent<dungeonController>();
		dungeonData = dl;
		newdungeon.initialize (dungeonData);
	}

	/// <summary>
	/// Second half of run setup. It lays out panels for the orientation, applies fonts, resets
	/// per-run flags and then takes one of three paths: normal dungeon, start dungeon, or the
	/// opening, where only the first start sends the login and orientation messages to main.
	/// </summary>
	public void startGame(){
		// setRatio runs first so panel positions match the orientation before any panel is shown.
		setRatio ();

		GM.viewMode = false;


		mainConttoller.checkFont (shortMessagePanel.transform.FindChild("TextArea").GetComponent<Text>());
		mainConttoller.checkFont (tipsPanel.transform.FindChild("tips/TextArea").GetComponent<Text>());

		mainConttoller.checkFont (dialoguePanel.transform.FindChild("TextArea").GetComponent<Text>());
		mainConttoller.checkFont (dialoguePanel.transform.FindChild("OK/Text").GetComponent<Text>());
		mainConttoller.checkFont (dialoguePanel.transform.FindChild("CANCEL/Text").GetComponent<Text>());

		mainConttoller.checkFont (clearPanel3.transform.FindChild("clearMessage/clearMessageSub").GetComponent<Text>());
		mainConttoller.checkFont (dialoguePanel.transform.FindChild("title/titletx").GetComponent<Text>());

		lastFloor = false;
		gametimeFromStart = Time.time;
		nowTryingDownFloor = false;
		// Restarts the coroutine ring at slot 1 for the new run.
		coroutinesCount = 0;

		GameObject.FindWithTag ("MainCamera").SendMessage ("initialize");
		gameCanvas.SetActive (true);
		loadingPanel.SetActive (false);;
		nowViewShortMessage = false;
		dialogueON = false;
		pauseScreenShot = false;
		// Removes any screenshot left from a previous run, so the thumbnail code cannot pick up an
		// old image.
		screenShotFiledelete ();

		// Only non-opening runs get the interface canvas, virtual pad and view button; the pad
		// follows the GM.virtualPad setting.
		if (!opening) {
			mainConttoller.interfaceCanvas.SetActive(true);
			if(GM.virtualPad){
				virtualPad.SetActive (true);
			} else {
				virtualPad.SetActive (false);
			}
			viewButton.SetActive (true);

			gameCanvas.transform.FindChild("shortMessageMask").gameObject.active = true;
			if(!nowStartDungeon){
				movetemp = false;
				bloodScreenCanvas.alpha = 0;
				bloodSCSW = false;
				// HUD must be active before the GameObject.Find calls below, because Find returns
				// only active objects.
				HUD.SetActive (true);
				var temp = GameObject.Find("panel_score");
				panel_score = temp.GetComponent<Text>();
				temp = GameObject.Find("panel_gold");
				panel_gold = temp.GetComponent<Text>();
				temp = GameObject.Find("bloodtx");
				bloodtext = temp.GetComponent<Text>();
				temp = GameObject.Find("panel_score");
				panel_score = temp.GetComponent<Text>();
				panel_hp = GameObject.Find("panel_hp");
				panel_blood = GameObject.Find("panel_blood");
				temp = GameObject.Find("keynumber");
				keyNumber = temp.GetComponent<Text>();

				// Resets the scale of both counters and ends any pulse in its rest colour, so a
				// tween cut off in the last run leaves no trace.
				bloodtext.gameObject.transform.localScale = new Vector3(1, 1, 1);
				panel_gold.gameObject.transform.localScale = new Vector3(1, 1, 1);
				goldAnimeEnd();
				bloodanimeend();

				// An equippedItem of 999 means nothing is equipped, and the equip slot is hidden.
				if(GM.MyData.equipedItem != 999){
					itemPanel.transform.FindChild ("equip").gameObject.SetActive(true);
					GM.MyData.items [GM.MyData.equipedItem].setItemImage (itemPanel.transform.FindChild ("equip").transform);
				} else {
					itemPanel.transform.FindChild ("equip").gameObject.SetActive(false);
				}

				// addScore(0) only refreshes the score text with six-digit padding.
				addScore (0);
				setStatus();
				setItemsText ();
				comboCount = 0;

				nowPlaying = true;
				checkActiveEvents ();
				StartCoroutine (LateStart (0.6f));

				// Each start timer event waits option[0]/10 seconds, so 25 waits 2.5 seconds. The
				// handles go into the ring so stopGameCouroutines can cancel them.
				foreach(eventAction ea in newdungeon.startTimerEvent){
					coroutines[coroutinesCounter()] = StartCoroutine (timerEvent(ea.option[0]/10.0f, ea));
				}

				// Starts video recording only when this is neither a tomb nor a start-dungeon run.
				if(!nowheroTomb && !nowStartDungeon){
					everyPlayObj.SendMessage ("startRecording");
				}

			} else {
				// Start-dungeon path: the HUD stays hidden and score and blood are not set up, but
				// delayed start effects and timer events still run.
				playerScript.checkPosition ();
				mainConttoller.startDungeonOK ();
				mainConttoller.menuPanel.SetActive (true);
				HUD.SetActive (false);

				StartCoroutine (LateStart (0.6f));

				foreach(eventAction ea in newdungeon.startTimerEvent){
					coroutines[coroutinesCounter()] = StartCoroutine (timerEvent(ea.option[0]/10.0f, ea));
				}

			}
		} else if (openingFirstTime) {
			// Only the first opening start logs in and sets orientation; openingFirstTime blocks
			// later repeats.
			main.SendMessage("playGameAutoLogin");

			openingFirstTime = false;
			main.SendMessage("initializeOrien");

		}
	}

	/// <summary>
	/// Runs 0.6 seconds after startGame. It shows the start message as a one-button dialogue if its
	/// action is 3, and applies starting damage by setting hp to a percentage of maxhp, rounded up.
	/// Example: maxhp 120 with startDamage 33 gives ceil(39.6) = 40 hp.
	/// </summary>
	IEnumerator LateStart(float time)
	{
		yield return new WaitForSeconds(time);

		if (newdungeon.startMessage.action == 3) {
			viewDialogue (newdungeon.startMessage, 0);
		}

		if (newdungeon.startDamage != 0) {
			playerScript.status.hp = Mathf.CeilToInt(playerScript.status.maxhp *(newdungeon.startDamage/100.0f));
			shakeCamera (new Vector3 (0.15f, 0.15f, 0.25f));
			playSE (17);
		}
	}

	/// <summary>
	/// Two jobs: while time is stopped it polls for the screenshot and forces collection now and
	/// then; while playing with no dialogue open it refreshes the HUD, drains the blood timer and
	/// ends stale combos. Update runs every frame even at time scale 0, which is what the pause
	/// branch relies on.
	/// </summary>
	void Update(){
		if(Time.timeScale==0)
		{
			if(pauseScreenShot)
			{
				// Application.CaptureScreenshot writes its file later, so the thumbnail loads only
				// after the file exists and 13 paused frames with the file present have passed.
				// captureScreenShot picks the capture panel or the pause panel as target.
				if(System.IO.File.Exists(screenShotPath))
				{
					tempCountPause++;
					if(tempCountPause>12)
					{
						if(captureScreenShot){
							setScreenShotThumbCapture();
						} else {
							setScreenShotThumb(pausePanel);
						}
						pauseScreenShot = false;
					}
				}
			}

			// Runs System.GC.Collect on every 31st frame while time is stopped.
			if(pauseCount>30){
				pauseCount=0;
				System.GC.Collect();
			} else {
				pauseCount++;
			}
		}

		if (nowPlaying && !dialogueON) {
			setStatus ();

			// The timer drains only while the player is alive, the dungeon is not cleared and no
			// stairs dialogue is pending. It uses scaled deltaTime, so it also stops whenever time
			// scale is 0.
			if (playerScript.status.hp > 0 && !newdungeon.dungeonClear && !nowTryingDownFloor) {
				newdungeon.dungeonTime -= Time.deltaTime;
				if (newdungeon.dungeonTime < 0 && playerScript.status.hp > 0) {
					// Tomb and start-dungeon runs never die from the timer; there dungeonTime
					// keeps falling below zero.
					if (!(nowheroTomb || nowStartDungeon)) {

						newdungeon.dungeonTime = 0;
						playerScript.dead ();
						setStatus ();
					}
				}
			}

			// A combo ends 1.5 seconds after its last counted kill; addScoreMonster sets
			// comboTimer back to 0 on each kill after the first.
			if (comboCount > 0) {
				comboTimer += Time.deltaTime;
				if (comboTimer > 1.5f) {
					comboCount = 0;
					comboTimer = 0;
				}
			}
		}


	}

	/// <summary>
	/// makeNumber and the three methods after it spawn floating text under damagePanel and leave
	/// placement to the UInumber component.
	/// </summary>
	public void makeNumber(Transform tgt, string tx, Color c){
		GameObject nm = Instantiate (damageN, new Vector3(0,0.1f,0), Quaternion.identity) as GameObject;
		nm.transform.parent = damagePanel.transform;
		nm.GetComponent<UInumber>().setPosition(tgt, tx, c);
	}

	public void makeComboNumber(Transform tgt, string tx, Color c){
		GameObject nm = Instantiate (comboTextObj, new Vector3(0,0.1f,0), Quaternion.identity) as GameObject;
		nm.transform.parent = damagePanel.transform;
		nm.GetComponent<UInumber>().setPosition(tgt, tx, c);
	}

	public void makeNumberPos(Vector3 tgt, string tx, Color c, bool outline){
		GameObject nm;
		if (outline) {
			nm = Instantiate (damageW, new Vector3 (0, 0.1f, 0), Quaternion.identity)as GameObject;
		} else {
			nm = Instantiate (damageN, new Vector3 (0, 0.1f, 0), Quaternion.identity) as GameObject;
		}
		nm.transform.parent = damagePanel.transform;
		nm.GetComponent<UInumber>().setPosition(tgt, tx, c);
	}

	public void makeNumberPosITEM(Vector3 tgt, string tx, Color c){
		GameObject nm = Instantiate (damageN, new Vector3(0,0.1f,0), Quaternion.identity) as GameObject;
		nm.transform.parent = damagePanel.transform;
		nm.GetComponent<UInumber>().setPosition(tgt, tx, c);
	}

	/// <summary>
	/// Adds num to one counter, with itemkind 0 for arrows, 1 bombs, 2 potions, 3 keys and 4 big
	/// coins, then clamps at zero so negative grants can take items away: num -3 with 1 arrow
	/// leaves 0. Big coins ignore num and go up by one.
	/// </summary>
	public void makeGetItem(Vector3 tgt, int num, int itemkind){
		switch(itemkind){
		case 0:
			playerScript.status.itemArrow += num;
			if(playerScript.status.itemArrow<0)playerScript.status.itemArrow=0;
			break;
		case 1:
			playerScript.status.itemBom += num;
			if(playerScript.status.itemBom<0)playerScript.status.itemBom=0;
			break;
		case 2:
			playerScript.status.itemPotion += num;
			if(playerScript.status.itemPotion<0)playerScript.status.itemPotion=0;
			break;
		case 3:
			newdungeon.key += num;
			if(newdungeon.key<0)newdungeon.key=0;
			break;
		case 4:
			newdungeon.bigcoin ++ ;
			if(newdungeon.bigcoin<0)newdungeon.bigcoin=0;
			break;
		}
		setItemsText ();

		GameObject nm = Instantiate (itemGetText, new Vector3(0,0.1f,0), Quaternion.identity) as GameObject;
		nm.transform.parent = damagePanel.transform;
		// The popup shows num as given, even for big coins, where the counter only goes up by one.
		nm.GetComponent<UIitemGet>().setPosition(tgt, (num).ToString(), itemkind);
	}

	/// <summary>
	/// Adds the points scaled by correctionScore percent and truncated: 150 at 120 gives 180, and 5
	/// at 90 gives 4. The score never goes below 0 and is shown padded to six digits. The start
	/// dungeon ignores score.
	/// </summary>
	public void addScore(int scr){
		if (!nowStartDungeon) {
			newdungeon.score += (int)(scr*(playerScript.status.correctionScore/100.0f));

			if (newdungeon.score < 0) {
				newdungeon.score = 0;
			}

			panel_score.text = zeroText (newdungeon.score, 6);
		}
	}

	/// <summary>
	/// Each kill raises comboCount. From the second kill inside the 1.5-second window, points get a
	/// multiplier of 1 + (comboCount-1)/10 before correctionScore: the third kill worth 100 adds
	/// 120. scoreMonster always gets the raw points, since it drives the experience reward.
	/// </summary>
	public void addScoreMonster(int scr, Transform t){
		comboCount++;
		newdungeon.scoreMonster += scr;

		if (comboCount > 1) {
			comboTimer = 0;
			addScore((int)(scr*((comboCount-1.0f)/10.0f+1.0f)));
			// comboId is comboCount-2 capped at 6, so the second kill shows "COMBO!" and the
			// eighth and later ones show "AMAZING!".
			int comboId = comboCount-2 < comboText.Length ? comboCount-2: comboText.Length-1;
			makeComboNumber (t, comboText [comboId], comboColor[comboId]);

			setAchievement("CgkI1N-I1MECEAIQGQ", 1);  // wow

			if(comboId==6){
				setAchievement("CgkI1N-I1MECEAIQGg", 100);  // Amazeing
			}
		} else {
			addScore (scr);
		}
	}

	/// <summary>
	/// Updates the HP and blood bars and the countdown effects; it skips tomb and start-dungeon
	/// runs, whose HUD lookups are never done.
	/// </summary>
	public void setStatus(){
		if(!(nowStartDungeon || nowheroTomb)){
			panel_hp.transform.localScale = new Vector3 ((float)playerScript.status.hp / playerScript.status.maxhp, 1, 1);

			// Bar width is the remaining fraction of 820 pixels: 30 of 60 seconds gives 410.
			panel_blood.GetComponent<RectTransform> ().sizeDelta = new Vector2 ((newdungeon.dungeonTime / newdungeon.dungeonTimeMax) * 820, 10);
			// Shows tenths of a second rounded up: 7.34 seconds shows 74.
			bloodtext.text = Mathf.CeilToInt (newdungeon.dungeonTime*10).ToString ();

			// Rounds up to whole seconds; comparing with lastDungeonTime lets the tick sound and
			// countdown pulse fire once per second rather than every frame.
			secondsLeft = (int)Mathf.Ceil (newdungeon.dungeonTime);
			if (lastDungeonTime != secondsLeft) {


				// At 10 seconds or less, each new second plays a tick, shows the number, fades in
				// the blood overlay and starts the pulse animation, which counte10 turns off
				// again.
				if (secondsLeft <= 10) {
					playSE (28);
					setBloodScreen (true);
					timeleft.GetComponent<Text>().text = secondsLeft.ToString ();
					timeleft.SetActive(true);
					timeleftAnimator.SetBool("start", true);
					StartCoroutine (counte10());

				} else {
					setBloodScreen (false);
				}


			}

			lastDungeonTime = secondsLeft;

		}
	}

	/// <summary>
	/// Clears the animator's start flag half a second later so the pulse can fire again on the next
	/// second.
	/// </summary>
	private IEnumerator counte10(){
		yield return new WaitForSeconds (0.5f);
		timeleftAnimator.SetBool ("start", false);

	}

	/// <summary>
	/// Fades the overlay alpha over 0.3 seconds, and only when sw differs from the current state.
	/// </summary>
	public void setBloodScreen(bool sw){
		if (sw && !bloodSCSW) {
			bloodSCSW = true;
			LeanTween.value(gameObject, 0, 1, 0.3f).setOnUpdate((float val) => {setBloodScreenAnime(val);});
		}
		else if (!sw && bloodSCSW){
			bloodSCSW = false;
			LeanTween.value(gameObject, 1, 0, 0.3f).setOnUpdate((float val) => {setBloodScreenAnime(val);});
		}
	}
	private void setBloodScreenAnime(float value){
		bloodScreenCanvas.alpha = value;
	}


	/// <summary>
	/// Refreshes the item, key and gold counters and disables any item button whose count is 0.
	/// </summary>
	public void setItemsText(){
		itemPanel_arrowTx.transform.FindChild("Text").GetComponent<Text>().text = playerScript.status.itemArrow.ToString ();
		itemPanel_bomTx.transform.FindChild("Text").GetComponent<Text>().text = playerScript.status.itemBom.ToString ();
		itemPanel_potionTx.transform.FindChild("Text").GetComponent<Text>().text = playerScript.status.itemPotion.ToString ();
		if (playerScript.status.itemArrow == 0) {
			itemPanel_arrowTx.GetComponent<Button>().interactable = false;
		} else {
			itemPanel_arrowTx.GetComponent<Button>().interactable = true;
		}

        if (playerScript.status.itemBom == 0) {
			itemPanel_bomTx.GetComponent<Button>().interactable = false;
		} else {
			itemPanel_bomTx.GetComponent<Button>().interactable = true;
		}

		if (playerScript.status.itemPotion == 0) {
			itemPanel_potionTx.GetComponent<Button>().interactable = false;
		} else {
			itemPanel_potionTx.GetComponent<Button>().interactable = true;
		}

		keyNumber.text = newdungeon.key.ToString ();
		panel_gold.text = newdungeon.gold.ToString ();

		// Shows one icon per big coin held: with 2 coins, bigcoin1 and bigcoin2 are on and
		// bigcoin3 is off.
		for(int i=0;i<3;i++){
			if(i<newdungeon.bigcoin){
				itemPanel.transform.FindChild("bigcoin"+(i+1)).gameObject.active=true;
			} else {
				itemPanel.transform.FindChild("bigcoin"+(i+1)).gameObject.active=false;
			}
		}

	}

	/// <summary>
	/// Blood is credited 0.8 seconds later by bloodGet. Meanwhile up to 30 chips fly from trans,
	/// one per 4 blood: 50 blood gives 12 chips and 200 gives 30. Chips get the "event" tag so
	/// clickClearPanel2End removes any left over.
	/// </summary>
	public void addBlood(int blood, Transform trans){
		if (!nowStartDungeon) {
			coroutines[coroutinesCounter()] = StartCoroutine(bloodGet(0.8f, blood));
			GameObject nm;
			for (int i = 0; i < (blood / 4 > 30 ? 30 : blood / 4); i++) {
				nm = Instantiate (bloodChip, new Vector3 (0, 0, 0), Quaternion.identity)as GameObject;
				nm.transform.parent = damagePanel.transform;
				nm.tag = "event";
				nm.SendMessage ("setPosition", trans);
				nm.SendMessage ("initialize", 1);
				nm = null;
			}
		}
	}

	/// <summary>
	/// Each blood point is a tenth of a second, capped at the maximum: 50 blood adds 5 seconds.
	/// Going over 10 seconds hides the countdown.
	/// </summary>
	IEnumerator bloodGet(float time, int blood){
		yield return new WaitForSeconds(time);
		animationBoolText();
		newdungeon.dungeonTime = newdungeon.dungeonTime + blood/10.0f > newdungeon.dungeonTimeMax ? 
			newdungeon.dungeonTimeMax : newdungeon.dungeonTime + blood/10.0f;

		if (newdungeon.dungeonTime > 10) {
			timeleft.SetActive (false);
		}

		makeNumberPos(new Vector3(-420, 520, 0), blood.ToString(), new Color(1,0,0), true);
	}
	/// <summary>
	/// Briefly turns the blood counter pale and scales it to 1.8 over 0.04 seconds; bloodanimeend
	/// then brings back the red colour and normal size.
	/// </summary>
	public void animationBoolText(){
		bloodtext.color = new Color(1,0.8f,0.8f);
		LeanTween.scale(bloodtext.gameObject, new Vector3(1.8f, 1.8f, 0), 0.04f).setEase(LeanTweenType.easeOutQuad).setOnComplete(bloodanimeend);
	}
	private void bloodanimeend(){
		bloodtext.color = new Color(1,0,0);
		LeanTween.scale(bloodtext.gameObject, new Vector3(1, 1, 1), 0.1f).setEase(LeanTweenType.easeInQuad);
	}

	/// <summary>
	/// Spawns one chip per gold up to 30, and credits the gold 0.8 seconds later through goldGet.
	/// </summary>
	private void getGold(int gold){
		for(int i=0;i<(gold<30?gold:30);i++){
			GameObject nm = Instantiate (goldChip, new Vector3(0,0,0), Quaternion.identity)as GameObject;
			nm.transform.parent = damagePanel.transform;
			nm.tag = "event";
			nm.SendMessage("initialize", 2);
			nm=null;
		}

		coroutines[coroutinesCounter()] = StartCoroutine (goldGet(0.8f, gold));
	}

	/// <summary>
	/// Gold is scaled by correctionCoin percent and truncated: 50 gold at 110 gives 55.
	/// </summary>
	IEnumerator goldGet(float time, int gold){
		yield return new WaitForSeconds(time);
		newdungeon.gold += (int)(gold * (playerScript.status.correctionCoin/100.0f));
		panel_gold.text = newdungeon.gold.ToString ();
		goldAnimeStart ();
	}

	public void goldAnimeStart(){
		panel_gold.color = new Color(1,0.8f,0);
		LeanTween.scale(panel_gold.gameObject, new Vector3(1.8f, 1.8f, 0), 0.04f).setEase(LeanTweenType.easeOutQuad).setOnComplete(goldAnimeEnd);
	}
	private void goldAnimeEnd(){
		panel_gold.color = new Color(1,1,1);
		LeanTween.scale(panel_gold.gameObject, new Vector3(1, 1, 1), 0.1f).setEase(LeanTweenType.easeInQuad);
	}

	/// <summary>
	/// When no message is showing, sets the text, slides the panel to y 0 and plans a slide-out
	/// after 3 seconds. When one is showing, it cancels that timer, slides the old one out and
	/// shows the new text from endShortMessageAnimeAndView. iTween finds these callbacks by method
	/// name on gameObject, so renaming them stops the calls without any error.
	/// </summary>
	public void viewShortMessage(eventAction ea){
		if (!nowViewShortMessage) {
			nowViewShortMessage = true;
			shortMessagePanel.transform.FindChild("TextArea").GetComponent<Text>().text = ea.message[0];
			iTween.MoveTo(shortMessagePanel, iTween.Hash("y", 0, "easeType", "easeOutCubic", "islocal", true, "time", 0.7f));
			coroutine = StartCoroutine(endShortMessage(3.0f));
		} else {
			StopCoroutine (coroutine);
			iTween.MoveTo(shortMessagePanel, iTween.Hash("y", 201, "easeType", "easeOutCubic", "islocal", true, "time", 0.7f ,
			                                             "oncomplete","endShortMessageAnimeAndView", "oncompleteparams", ea.message[0],"oncompletetarget", gameObject));

		}

	}

	/// <summary>
	/// After the wait, slides the panel back to y 201 and then clears nowViewShortMessage.
	/// </summary>
	IEnumerator endShortMessage(float time){
		yield return new WaitForSeconds(time);
		iTween.MoveTo(shortMessagePanel, iTween.Hash("y", 201, "easeType", "linear", "islocal", true, "time", 0.4f, "oncomplete","endShortMessageAnime", "oncompletetarget", gameObject));
	}

	public void endShortMessageAnime(){
		nowViewShortMessage = false;
	}

	/// <summary>
	/// Completion callback of the replace path: shows the queued text and plans its own 3-second
	/// slide-out.
	/// </summary>
	public void endShortMessageAnimeAndView(string tx){
		nowViewShortMessage = true;
		shortMessagePanel.transform.FindChild("TextArea").GetComponent<Text>().text = tx;
		iTween.MoveTo(shortMessagePanel, iTween.Hash("y", 0, "easeType", "linear", "islocal", true, "time", 0.4f));
		coroutine = StartCoroutine(endShortMessage(3.0f));
	}

	/// <summary>
	/// Fast 0.1-second slide-out, used before dialogues, tips and clears; it does nothing when no
	/// message is showing.
	/// </summary>
	public void quitShortMessage(){
		if (nowViewShortMessage) {
			StopCoroutine (coroutine);
			iTween.MoveTo(shortMessagePanel, iTween.Hash("y", 201, "easeType", "linear", "islocal", true, "time", 0.1f, 
			                                             "oncomplete","endShortMessageAnime", "oncompletetarget", gameObject));							             
		}
	}


	//ワンポイントアドバイス
	public void viewTips(eventAction ea){
		// Tip flow: the panel scales from 0.3 to 1 over 0.2 seconds; TipsOpenFinish fades in the
		// chosen finger hint or just waits; shortWaitTips then pauses and sets tipsanime;
		// closeTips scales the panel out and closeTipsCloseFinish unpauses.
		tipsanime = false;

		quitShortMessage ();
		dialogueON = true;


		tipsPanel.transform.localScale = new Vector3(0.3f, 0.3f, 1);

		tipsPanel.transform.FindChild ("tips/TextArea").GetComponent<Text>().text = ea.message[0];
		// All 14 finger hints are hidden first. option[0] picks one of them to carry message[1],
		// and 0 means no hint, so message[1] is read only when option[0] is non-zero.
		for(int i=1;i<=14;i++){
			tipsPanel.transform.FindChild ("finger"+i).gameObject.SetActive (false);
		}
		if (ea.option [0] != 0) {
			mainConttoller.checkFont (tipsPanel.transform.FindChild ("finger" + ea.option [0] + "/TextArea").GetComponent<Text>());
			tipsPanel.transform.FindChild ("finger" + ea.option [0] + "/TextArea").GetComponent<Text> ().text = ea.message [1];
		}

		tipsPanel.active = true;
		iTween.ScaleTo(tipsPanel, iTween.Hash("x", 1, "y", 1, 
		                                      "easeType", "easeOutQuad", "time", 0.2f, 
		                                      "oncomplete", "TipsOpenFinish", "oncompleteparams", ea.option[0], "oncompletetarget", gameObject));
	}

	/// <summary>
	/// Receives option[0] through oncompleteparams. A non-zero value fades that finger hint in over
	/// 0.15 seconds before the pause; zero waits 0.1 seconds instead.
	/// </summary>
	private void TipsOpenFinish(int option){
		if (option != 0) {
			canvasGroupTips = tipsPanel.transform.FindChild ("finger" + option).GetComponent<CanvasGroup> ();
			canvasGroupTips.alpha = 0;

			tipsPanel.transform.FindChild ("finger" + option).gameObject.SetActive (true);

			LeanTween.value (gameObject, 0, 1, 0.15f).setOnUpdate ((float val) => {
				UpdateHandlerTips (val);
			}
			).setOnComplete (tipsGrapchicFinish);
		} else {
			StartCoroutine (shortWaitTips (0.1f));
		}

	}

	private void tipsGrapchicFinish(){
		StartCoroutine (shortWaitTips (0.2f));
	}

	/// <summary>
	/// The pause comes only after the open animation, because time scale 0 would hold the
	/// time-scaled tweens and the WaitForSeconds delays partway through.
	/// </summary>
	IEnumerator shortWaitTips(float time){
		yield return new WaitForSeconds(time);
		pauseGame (true);
		tipsanime = true;
	}

	/// <summary>
	/// Puts the saved time scale back before the scale-out, since that iTween runs on scaled time;
	/// closeTipsCloseFinish then clears the pause flags.
	/// </summary>
	public void closeTips(){
		if (tipsanime) {
			Time.timeScale = timescale;
			iTween.ScaleTo(tipsPanel, iTween.Hash("x", 0.3f, "y", 0.3f, 
			                                      "easeType", "easeInQuad", "time", 0.2f, 
			                                      "oncomplete", "closeTipsCloseFinish", "oncompleteparams", "Complete", "oncompletetarget", gameObject));
		}
	}

	private void closeTipsCloseFinish(string message){
		pauseGame(false);
		dialogueON = false;
		tipsPanel.active = false;

		tipsanime = false;
	}

	private void UpdateHandlerTips(float value){
		canvasGroupTips.alpha = value;
	}

	/// <summary>
	/// Sets pause right away, so capture and pause clicks are refused during the 0.2-second wait
	/// before the dialogue opens.
	/// </summary>
	IEnumerator viewDialogueWait(eventAction ea, int kind){
		pause = true;
		yield return new WaitForSeconds(0.2f);
		viewDialogue (ea, kind);
	}

	/// <summary>
	/// kind 0 shows one button labelled message[1], or "OK" if that is empty. kind 1 adds a cancel
	/// button labelled message[2], or "CANCEL" if empty. ea therefore needs two or three messages,
	/// and six options because option[5] is read here and on close.
	/// </summary>
	public void viewDialogue(eventAction ea, int kind)
	{
		quitShortMessage ();
		dialogueON = true;
		nowProsessingEvent = ea;
		pause = true;
		dialoguePanel.transform.localScale = new Vector3(0.3f, 0.3f, 1);
		dialoguePanel.transform.FindChild ("TextArea").GetComponent<Text>().text = ea.message[0];
		switch (kind) {
		case 0:
			string mtx = ea.message [1];
			if (mtx == string.Empty) {
				mtx = "OK";
			}
			dialoguePanel.transform.FindChild ("OK/Text").GetComponent<Text> ().text = mtx;
			dialoguePanel.transform.FindChild ("CANCEL").gameObject.active = false;
			break;
		case 1:
			mtx = ea.message [1];
			string mtx2 = ea.message [2];
			if (mtx == string.Empty) {
				mtx = "OK";
			}

			if (mtx2 == string.Empty) {
				mtx2 = "CANCEL";
			}

			dialoguePanel.transform.FindChild ("OK/Text").GetComponent<Text> ().text = mtx;
			dialoguePanel.transform.FindChild ("CANCEL/Text").GetComponent<Text> ().text = mtx2;
			dialoguePanel.transform.FindChild ("CANCEL").gameObject.active = true;
			break;
		}

		// Code 99 marks a next-floor dialogue: the title shows "B" plus the index of the bonus
		// dungeon in main's list, so a match at the third entry gives "B2". Without a match the
		// index equals the list length.
		if(nowProsessingEvent.option[5] == 99) {

			nextFloorText = 0;
			foreach(dungeonList dl in main.GetComponent<main>().dungeonlistData){
				if (bonus.getDungeon == dl.id) {
					break;
				}
				nextFloorText++;
			}

			dialoguePanel.transform.FindChild ("title/titletx").GetComponent<Text>().text = "B"+nextFloorText+GM.message[1];
			dialoguePanel.transform.FindChild ("title").gameObject.SetActive(true);
		}

		dialoguePanel.active = true;

		// The game is paused only in closeDialogueOpenFinish, after the 0.2-second open animation.
		iTween.ScaleTo(dialoguePanel, iTween.Hash("x", 1, "y", 1, 
		                                          "easeType", "easeOutQuad", "time", 0.2f, 
		                                          "oncomplete", "closeDialogueOpenFinish", "oncompleteparams", "Complete", "oncompletetarget", gameObject));
	}

	private void closeDialogueOpenFinish(string message){
		pauseGame(true);
	}
	/// <summary>
	/// OK handler. option[5] chooses the outcome: 99 clears to the next floor, 100 clears the last
	/// floor, 101 accepts the ad prompt and 999 finishes a hero tomb with option[4] as its tile.
	/// The flag in option[0] is then set to option[1], and slot 2 gives the event to run after the
	/// close.
	/// </summary>
	public void closeDialogue()
	{

		if (nowProsessingEvent.option [5] == 99) {
			lastFloor = false;
			playSE (27);
			playerScript.player.SetActive (false);
			gameClear (0, "CLEAR!!");


		} else if (nowProsessingEvent.option [5] == 100) {
			playSE (47);
			lastFloor = true;
			playerScript.player.SetActive (false);
			gameClear (0, "CLEAR!!");


		}else if (nowProsessingEvent.option [5] == 101) {
			GM.admon = true;
			PlayerPrefs.SetInt ("admon", (GM.admon ? 1 : 0));

			StartCoroutine (adViewStart ());

		} else if (nowProsessingEvent.option [5] == 999) {
			lastFloor = false;
			gameClearHero (nowProsessingEvent.option [4]);
		}

		if(nowProsessingEvent.option[0] != 0){
			newdungeon.dungeonFlag[nowProsessingEvent.option[0]]=nowProsessingEvent.option[1];
		}
		nextEventID = 2;
		closeAnimeStart ();

	}
	/// <summary>
	/// Cancel handler: the flag in option[0] is set to option[3] and slot 4 gives the next event.
	/// Clearing nowTryingDownFloor lets the blood timer run again after a refused stairs dialogue.
	/// </summary>
	public void closeDialogueCancel()
	{
		if(nowProsessingEvent.option[0] != 0){
			newdungeon.dungeonFlag[nowProsessingEvent.option[0]]=nowProsessingEvent.option[3];
		}
		nextEventID = 4;
		closeAnimeStart ();
		nowTryingDownFloor = false;
	}

	/// <summary>
	/// Puts the saved time scale back before the scale-out so the time-scaled tween can play.
	/// </summary>
	public void closeAnimeStart(){
		Time.timeScale = timescale;
		iTween.ScaleTo(dialoguePanel, iTween.Hash("x", 0.3f, "y", 0.3f, 
		                                          "easeType", "easeInQuad", "time", 0.2f, 
		                                          "oncomplete", "closeDialogueCloseFinish", "oncompleteparams", "Complete", "oncompletetarget", gameObject));
	}

	/// <summary>
	/// After the close, runs the chosen follow-up event (its option value minus one indexes
	/// eventTableData) and re-checks active events. This happens only for codes below 99, since 99
	/// and above lead to clears or ads.
	/// </summary>
	private void closeDialogueCloseFinish(string message){
		pauseGame (false);
		dialogueON = false;
		dialoguePanel.active = false;
		dialoguePanel.transform.FindChild ("title").gameObject.SetActive(false);

		if (nowProsessingEvent.option[5] < 99) {
			if (nowProsessingEvent.option [nextEventID] != 0) {
				actionEvent (newdungeon.eventTableData [nowProsessingEvent.option [nextEventID] - 1].getEventNum ());
			}

			checkActiveEvents ();
		}

		Debug.Log(pause + " "+playerScript.attack);
	}

	/// <summary>
	/// Disables the interface, reports achievements and analytics, stops tracked coroutines and
	/// tweens, and opens the game-over panel after viewinterval seconds.
	/// </summary>
	public void gameOver(float viewinterval){
		mainConttoller.interfaceCanvas.SetActive (false);

		// A death within one second of startGame earns its own achievement.
		if (Time.time - gametimeFromStart <= 1f) {
			setAchievement("CgkI1N-I1MECEAIQBA", 100);
		}

		setAchievement("CgkI1N-I1MECEAIQKA", 1);
		setAchievement("CgkI1N-I1MECEAIQKQ", 1);

		playSE (32);

		var dic = new Dictionary<string, object>();
		dic.Add("dungeonID", dungeonData.id);
		dic.Add("dungeonName", dungeonData.name);
		dic.Add("score", newdungeon.score);
		dic.Add("bigcoin", newdungeon.bigcoin);
		dic.Add("time", newdungeon.dungeonTime);
		dic.Add("x", playerScript.x);
		dic.Add("y", playerScript.y);

		Analytics.CustomEvent("gameOver", dic);

		quitShortMessage ();
		nowPlaying = false;
		// Besides the stored coroutines, this cancels iTween and LeanTween work on this object and
		// on the two HUD counters.
		stopGameCouroutines ();

		playSE (42);

		StartCoroutine (gameOverView (viewinterval));
	}

	/// <summary>
	/// The screenshot is taken after the delay, so it shows the scene at that moment. The dungeon
	/// must already be listed in GM.MyData.myDungeons, because the index from FindIndex is used
	/// directly.
	/// </summary>
	private IEnumerator gameOverView(float time){
		yield return new WaitForSeconds (time);
		setScreenShot ();

		int listID;
		listID = GM.MyData.myDungeons.FindIndex (x => x.id == newdungeon.dungeonData.id);
		if (GM.MyData.myDungeons [listID].highScore < newdungeon.score) {
			GM.MyData.myDungeons [listID].highScore = newdungeon.score;
			// The high-score hero is saved as selectedHero plus one.
			GM.MyData.myDungeons [listID].highScoreHero = GM.MyData.selectedHero+1;
			gameOverPanel.transform.FindChild ("newrecord").gameObject.active = true;
		} else {
			gameOverPanel.transform.FindChild ("newrecord").gameObject.active = false;
		}

		// Play count goes up on every game over, and count achievements fire at 10 and at 100.
		GM.MyData.myDungeons [listID].count = GM.MyData.myDungeons [listID].count + 1;
		if (GM.MyData.myDungeons [listID].count >= 10) {
			setAchievement("CgkI1N-I1MECEAIQDQ", 100);
		}
		if (GM.MyData.myDungeons [listID].count >= 100) {
			setAchievement("CgkI1N-I1MECEAIQDg", 100);
		}

		gameOverPanel.active = true;
		gameOverPanel.transform.FindChild ("score").gameObject.GetComponent<Text> ().text = "SCORE " + zeroText (newdungeon.score, 5);
		canvasGroup = gameOverPanel.GetComponent<CanvasGroup> ();
		canvasGroup.alpha = 0;

		LeanTween.value (gameObject, 0, 1, 0.3f).setOnUpdate ((float val) => {
			UpdateHandler (val);
		}
		);
		// The buttons stay hidden until gameOverView2 shows them 1.4 seconds later.
		gameOverPanel.transform.FindChild ("RetryButton").gameObject.SetActive (false);
		gameOverPanel.transform.FindChild ("QuitButton").gameObject.SetActive (false);
		gameOverPanel.transform.FindChild ("Replay").gameObject.SetActive (false);
		gameOverPanel.transform.FindChild ("showEvery").gameObject.SetActive (false);
		gameOverPanel.transform.FindChild ("shareButton").gameObject.SetActive (false);

		StartCoroutine (gameOverView2 ());
	}

	/// <summary>
	/// Shows the buttons, stops the recorder and sets its metadata. The replay thumbnail is shown
	/// only when recording is on and allowed. In portrait the thumbnail is turned 270 degrees and
	/// its width follows the screen height: a height of 1704 gives 319.5.
	/// </summary>
	private IEnumerator gameOverView2(){
		yield return new WaitForSeconds (1.4f);
		gameOverPanel.transform.FindChild ("RetryButton").gameObject.SetActive (true);
		gameOverPanel.transform.FindChild ("QuitButton").gameObject.SetActive (true);
		gameOverPanel.transform.FindChild ("showEvery").gameObject.SetActive (true);

		everyPlayObj.SendMessage ("stopRecording");
		everyPlayObj.GetComponent<evryPlayController>().setMeta (newdungeon.score, dungeonData);

		if (everyPlayObj.GetComponent<evryPlayController> ().everyPlayON && GM.recVideo) {
			gameOverPanel.transform.FindChild("Replay").gameObject.SetActive(true);
			if(GM.Landscape == 0){
				gameOverPanel.transform.FindChild ("Replay/thumbMask/thumbnail").localRotation = Quaternion.Euler (0f, 0f, 270f);
				gameOverPanel.transform.FindChild ("Replay/thumbMask/thumbnail").GetComponent<RectTransform> ().sizeDelta = new Vector2 (GM.ScreenHeight / 960.0f * 180f, 180f);
				gameOverPanel.transform.FindChild ("shareButton").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-280f, 648f);
			} else {
				gameOverPanel.transform.FindChild ("Replay/thumbMask/thumbnail").localRotation = Quaternion.Euler (0f, 0f, 0f);
				gameOverPanel.transform.FindChild ("Replay/thumbMask/thumbnail").GetComponent<RectTransform> ().sizeDelta = new Vector2 (GM.ScreenWidth / 960.0f * 180f, 180f);
			}
			gameOverPanel.transform.FindChild("Replay/thumbMask/thumbnail").GetComponent<RawImage>().texture = (Texture)everyPlayObj.gameObject.GetComponent<EveryplayThumbnailPool>().thumbnailTextures[0];

		} else {
			gameOverPanel.transform.FindChild("Replay").gameObject.SetActive(false);
			if(GM.Landscape == 0){
				gameOverPanel.transform.FindChild ("shareButton").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-484f, 648f);
			}
		}

		// Loads the screenshot as the share thumbnail if the file exists by now; the share button
		// appears in either case.
		setScreenShotThumb (gameOverPanel);
	}

	/// <summary>
	/// Ends a hero tomb run: it marks the dungeon cleared so the timer stops, plays a resurrect
	/// effect at tile xy, fades the main light out over 0.1 seconds and opens the tomb panel 5
	/// seconds later.
	/// </summary>
	public void gameClearHero(int xy){
		quitShortMessage ();
		mainConttoller.interfaceCanvas.SetActive (false);
		newdungeon.dungeonClear = true;
		nowPlaying = false;

		// A tile index becomes world space as column xy % xsize and row xy / xsize, with z
		// negated: xsize 10 and xy 23 give (3 * datasizei, 0, -2 * datasizei).
		GameObject efc = (GameObject)Instantiate (Resources.Load ("effects/resurrect"), new Vector3 (xy % newdungeon.map.xsize * GM.datasizei, 0, xy / newdungeon.map.xsize * -1 * GM.datasizei), Quaternion.Euler (0, 0, 0));
		LeanTween.value (gameObject, mainDirectionalLightValue, 0, 0.1f).setOnUpdate ((float val) => {
			mainlightTween (val);
		}
		);
		playSE (40);

		StartCoroutine (tombPanelView ());
	}

	/// <summary>
	/// The hero image is loaded and cached on first use, otherwise taken from jobLibraryData; the
	/// panel fades in before tombPanelView2 runs.
	/// </summary>
	private IEnumerator tombPanelView(){
		yield return new WaitForSeconds (5.0f);
		canvasGroup = clearTombPanel.GetComponent<CanvasGroup> ();
		canvasGroup.alpha = 0;

		Debug.Log (bonus.inheroID);
		if(jobLibraryData [bonus.inheroID].imageTexture == null){
			StartCoroutine(loadTextureJob(jobLibraryData[bonus.inheroID].image, clearTombPanel.transform.FindChild("heropanel/heroImage").gameObject, bonus.inheroID));
		} else {
			clearTombPanel.transform.FindChild("heropanel/heroImage").gameObject.GetComponent<RawImage> ().texture = jobLibraryData[bonus.inheroID].imageTexture;
		}
		clearTombPanel.transform.FindChild ("OK").gameObject.SetActive (false);
		clearTombPanel.transform.FindChild ("heropanel").gameObject.SetActive (false);
		clearTombPanel.transform.FindChild ("message").gameObject.SetActive (false);
		clearTombPanel.SetActive (true);


		LeanTween.value (gameObject, 0, 1, 0.5f).setOnUpdate ((float val) => {
			UpdateHandler (val);
		}
		).setOnComplete (tombPanelView2);
	}

	/// <summary>
	/// The hero card drops from above the screen to y 71 while turning 1440 degrees, four full
	/// turns, over 3 seconds. addHero's result decides the message, and a duplicate hero gives the
	/// player a saved silver key instead.
	/// </summary>
	private void tombPanelView2(){
		playSE (30);
		clearTombPanel.transform.FindChild ("heropanel").transform.localPosition = new Vector3 (0, GM.ScreenHeight + 200, 0);
		clearTombPanel.transform.FindChild ("heropanel").gameObject.SetActive (true);

		getnew = GM.MyData.addHero (bonus.inheroID);
		GM.MyData.save ();

		playSE (29);

		iTween.MoveTo (clearTombPanel.transform.FindChild ("heropanel").gameObject, iTween.Hash ("y", 71f, "easeType", "linear", "islocal", true, "time", 3));
		iTween.RotateAdd (clearTombPanel.transform.FindChild ("heropanel").gameObject, iTween.Hash ("y", 1440f, "easeType", "linear", "islocal", true, "time", 3, 
		                                                                                            "oncomplete", "tombPanelView3", "oncompletetarget", gameObject));
		if (getnew) {
			clearTombPanel.transform.FindChild ("message/tx").GetComponent<Text> ().text = GM.message [7];
			setAchievement("CgkI1N-I1MECEAIQFg", 1);
			setAchievement("CgkI1N-I1MECEAIQFw", 1);
			setAchievement("CgkI1N-I1MECEAIQGA", 1);
		} else {
			GM.MyData.key++;
			clearTombPanel.transform.FindChild ("message/tx").GetComponent<Text> ().text = GM.message [8];
		}

		playSE (29);
	}

	private void tombPanelView3(){
		StartCoroutine (tombPanelView4 ());
	}

	/// <summary>
	/// Half a second after the spin, plays the matching sound and shows the message and OK button.
	/// </summary>
	private IEnumerator tombPanelView4(){
		yield return new WaitForSeconds (0.5f);
		if (getnew) {
			playSE (5);
		} else {
			playSE (38);
		}
		clearTombPanel.transform.FindChild ("message").gameObject.SetActive (true);
		clearTombPanel.transform.FindChild ("OK").gameObject.SetActive (true);

	}

	/// <summary>
	/// Tears the tomb run down and sends main back. The main light gets its baseline back here
	/// because gameClearHero faded it to zero.
	/// </summary>
	public void clickTombEnd(){
		playSE (1);

		clearTombPanel.SetActive (false);
		resetGame ();
		Destroy (newdungeon);
		System.GC.Collect ();
		clearPanel2.SetActive (false);
		treasureBoard.SetActive (false);

		main.SendMessage ("backFromTomb");

		mainDirectionalLight.intensity = mainDirectionalLightValue;
	}

	/// <summary>
	/// Setting dungeonClear stops the blood timer at once; the score screen follows after tm
	/// seconds.
	/// </summary>
	public void gameClear(float tm, string msg){
		quitShortMessage ();
        newdungeon.dungeonClear = true;

		StartCoroutine (clearTimerEvent(tm, msg));
		mainConttoller.reviewDialog.addPleaseReview ();
		mainConttoller.interfaceCanvas.SetActive (false);
		var dic = new Dictionary<string, object>();
		dic.Add("dungeonID", dungeonData.id);
		dic.Add("dungeonName", dungeonData.name);
		dic.Add("score", newdungeon.score);
		dic.Add("bigcoin", newdungeon.bigcoin);
		dic.Add("time", newdungeon.dungeonTime);

		Analytics.CustomEvent("clear", dic);
	}

	/// <summary>
	/// Builds the clear score and updates the saved dungeon record. The total adds the run score,
	/// ten points per whole second left, 100 per five kills plus 10 per kill, and 100 per big coin.
	/// Example: score 1500, 12 kills, 2 coins and 37.8 seconds give 1500 + 320 + 200 + 370 = 2390.
	/// </summary>
	private IEnumerator clearTimerEvent(float time, string msg){
		yield return new WaitForSeconds (time);

		setAchievement("CgkI1N-I1MECEAIQJg", 1);
		setAchievement("CgkI1N-I1MECEAIQJw", 1);

		Debug.Log (newdungeon.clearSetConfigID);
		// A clearSetConfigID of -1 means the clear changes no config.
		if (newdungeon.clearSetConfigID != -1) {
			GM.MyData.setConfig (newdungeon.clearSetConfigID, newdungeon.clearSetConfigParam);
		}

		playSE (45);

		clearPanel.transform.FindChild ("OK").gameObject.active=false;

		RectTransform rt = clearPanel.transform.FindChild ("scores").gameObject.GetComponent<RectTransform>();
		// The score list starts at height 0; viewScores then opens it row by row.
		rt.sizeDelta = new Vector2(960f, 0);

		panelActive=true;
		clearPanel.active = true;
		canvasGroup = clearPanel.GetComponent<CanvasGroup> ();
		canvasGroup.alpha = 0;
		clearPanel.transform.FindChild ("clearMessage").gameObject.GetComponent<Text> ().text = msg;

		int dtm = (int)(newdungeon.dungeonTime) * 10;
		int defeated = (newdungeon.defeated / 5) * 100 + newdungeon.defeated * 10;
		int bonuscoin = newdungeon.bigcoin * 100;
		int total = newdungeon.score + defeated + bonuscoin + dtm;

		tempSilverkey = 1;

		// Gold found in the dungeon is added to saved gold here.
		GM.MyData.gold = GM.MyData.gold + newdungeon.gold;

		int listID;
		listID = GM.MyData.myDungeons.FindIndex (x => x.id == newdungeon.dungeonData.id);

		tempScore = total;

		// Unlike the game-over record, the clear record compares the full total rather than the
		// raw run score.
		if (GM.MyData.myDungeons [listID].highScore < total) {
			GM.MyData.myDungeons [listID].highScore = total;
			GM.MyData.myDungeons [listID].highScoreHero = GM.MyData.selectedHero+1;

			clearPanel.transform.FindChild ("scores/newrecord").gameObject.active = true;
		} else {
			clearPanel.transform.FindChild ("scores/newrecord").gameObject.active = false;
		}

		GM.MyData.myDungeons [listID].count = GM.MyData.myDungeons [listID].count + 1;

		// Keeps the best big-coin count reached in this dungeon.
		if (GM.MyData.myDungeons [listID].bigcoin < newdungeon.bigcoin) {
			GM.MyData.myDungeons [listID].bigcoin = newdungeon.bigcoin;
		}
		GM.MyData.myDungeons [listID].cleared = true;

		clearPanel.transform.FindChild ("scores/score").gameObject.GetComponent<Text> ().text = zeroText (newdungeon.score, 5);
		clearPanel.transform.FindChild ("scores/defeatedCount").gameObject.GetComponent<Text> ().text = zeroText ((newdungeon.defeated), 3);
		clearPanel.transform.FindChild ("scores/defeated").gameObject.GetComponent<Text> ().text = zeroText (defeated, 5);
		clearPanel.transform.FindChild ("scores/blood").gameObject.GetComponent<Text> ().text = zeroText (dtm, 5);
		clearPanel.transform.FindChild ("scores/bonus").gameObject.GetComponent<Text> ().text = zeroText (bonuscoin, 5);
		clearPanel.transform.FindChild ("scores/total").gameObject.GetComponent<Text> ().text = zeroText (total, 6);
		clearPanel.transform.FindChild ("scores/gold").gameObject.GetComponent<Text> ().text = (newdungeon.gold).ToString ();
		clearPanel.transform.FindChild ("scores/silverkey").gameObject.GetComponent<Text> ().text = (tempSilverkey).ToString ();

		// Shows the image for 0 to 3 big coins; any other count leaves all four hidden.
		clearPanel.transform.FindChild ("scores/bigcoin0").gameObject.active = false;
		clearPanel.transform.FindChild ("scores/bigcoin1").gameObject.active = false;
		clearPanel.transform.FindChild ("scores/bigcoin2").gameObject.active = false;
		clearPanel.transform.FindChild ("scores/bigcoin3").gameObject.active = false;
		if (newdungeon.bigcoin>=0 && newdungeon.bigcoin<=3) {
			clearPanel.transform.FindChild ("scores/bigcoin" + newdungeon.bigcoin).gameObject.active = true;
		}

		setExpView ();

		// Fades clearPanel in through UpdateHandler, which needs canvasGroup to have been set to
		// clearPanel above.
		iTween.ValueTo (gameObject, iTween.Hash ("from", 0, "to", 1, "time", 0.5, 
		                                         "onupdate", "UpdateHandler", 
		                                         "oncomplete", "startScoreView", "oncompletetarget", gameObject));
	}

	/// <summary>
	/// Gained experience is scoreMonster divided by 100 in integers, so 2350 gives 23. The bar
	/// starts at the hero's current exp over GM.MAXEXP.
	/// </summary>
	private void setExpView(){
		GM.MAXEXP = mainConttoller.setMaxEXP ();
		expPanel.transform.FindChild ("gotexp").GetComponent<Text> ().text = zeroText (newdungeon.scoreMonster / 100, 3);
		expPanel.transform.FindChild ("exp").transform.localScale = new Vector2 (mainConttoller.nowHero.exp / GM.MAXEXP, 1);
		expPanel.transform.FindChild ("level").GetComponent<Text> ().text = mainConttoller.nowHero.level.ToString();

		expPanel.transform.FindChild ("heroImage").GetComponent<RawImage> ().texture = jobLibraryData [mainConttoller.nowHero.id].imageTexture;
	}

	void UpdateHandler(float value){
		canvasGroup.alpha = value;
	}

	public void startScoreView(){
		StartCoroutine (viewScores (0.6f, 0));
	}

	/// <summary>
	/// Opens the score list to the next height in ypoint: the first step after 0.6 seconds, then
	/// one every 0.25 seconds. After the seventh step the experience is added and animated, or the
	/// OK button appears at once if there is none. The big-coin achievements are reported on each
	/// step.
	/// </summary>
	IEnumerator viewScores(float time , int count){
		yield return new WaitForSeconds(time);
		playSE (38);
		RectTransform rt = clearPanel.transform.FindChild ("scores").gameObject.GetComponent<RectTransform>();
		int[] ypoint = {250, 391, 446, 509, 578, 635, 740};
		rt.sizeDelta = new Vector2(960f, ypoint[count]);

		count++;
		if (count < 7) {
			StartCoroutine (viewScores (0.25f, count));
		} else if(newdungeon.scoreMonster > 0){
			mainConttoller.nowHero.exp += (newdungeon.scoreMonster / 100);
			heroGainedExp();
		} else {
			expAnimeEnd();
		}
		if (newdungeon.bigcoin == 3) {
			setAchievement("CgkI1N-I1MECEAIQCw", 100);
		}
		if (newdungeon.bigcoin > 0) {
			setAchievement("CgkI1N-I1MECEAIQDw", 1);
		}
	}

	/// <summary>
	/// Gives the next ring slot: after 100 it wraps to 0, then counts 1, 2 and so on, reusing older
	/// slots.
	/// </summary>
	public int coroutinesCounter(){
		coroutinesCount = coroutinesCount<100 ? coroutinesCount+1:0;
		return coroutinesCount;
	}

	/// <summary>
	/// Below the maximum level, the bar animates to exp/MAXEXP, or to full and then expAnime100
	/// when exp reaches MAXEXP. At the maximum level exp is set to 0.
	/// </summary>
	private void heroGainedExp(){
		if (mainConttoller.nowHero.level < GM.MAXLEVEL) {
			playSE (4);
			if (mainConttoller.nowHero.exp < GM.MAXEXP) {
				iTween.ScaleTo (expPanel.transform.FindChild ("exp").gameObject, iTween.Hash ("x", mainConttoller.nowHero.exp / GM.MAXEXP, "easeType", "linear", "time", 0.6f, "islocal", true, 
				                                                                              "oncomplete", "expAnimeEnd", "oncompletetarget", gameObject));
			} else {
				iTween.ScaleTo (expPanel.transform.FindChild ("exp").gameObject, iTween.Hash ("x", 1, "easeType", "linear", "time", 0.6f, "islocal", true,
				                                                                              "oncomplete", "expAnime100", "oncompletetarget", gameObject));
			}
		} else {
			mainConttoller.nowHero.exp = 0;
			expAnimeEnd();
		}
	}

	/// <summary>
	/// Level up: the bar resets, the level rises and the excess carries over. With MAXEXP 100 and
	/// exp 130 the hero gains a level and keeps 30.
	/// </summary>
	public void expAnime100(){
		playSE (5);
		playSE (43);
		
		expPanel.transform.FindChild ("exp").transform.localScale = new Vector3 (0, 1, 1);
		mainConttoller.nowHero.level++;
		if (mainConttoller.nowHero.level < GM.MAXLEVEL) {
			mainConttoller.nowHero.exp -= (int)(GM.MAXEXP);
		} else {
			mainConttoller.nowHero.exp = 0;
		}
		expPanel.transform.FindChild ("level").GetComponent<Text> ().text = mainConttoller.nowHero.level.ToString();

		GameObject p = (GameObject)Resources.Load ("UIparts/levelUp");
		GameObject nm = Instantiate (p, new Vector3 (0, 0.1f, 0), Quaternion.identity)as GameObject;
		nm.transform.parent = clearPanel.transform;
		nm.GetComponent<levelUP> ().setPosition (new Vector3 (0, GM.ScreenHeight / 2.0f * -1, 0), "LEVEL UP!", 100);

		float value = mainConttoller.nowHero.exp / GM.MAXEXP;
		if (value > 1f) {
			value = 1f;
		}


		if (mainConttoller.nowHero.level < GM.MAXLEVEL) {
			iTween.ScaleTo (expPanel.transform.FindChild ("exp").gameObject, iTween.Hash ("x", value, "easeType", "linear", "time", 0.6f, "islocal", true, 
			                                                                              "oncomplete", "expAnimeEnd", "oncompletetarget", gameObject));
		} else {
			mainConttoller.nowHero.exp = 0;
			expAnimeEnd ();
		}
	}

	/// <summary>
	/// Recomputes MAXEXP for the new level and goes back to heroGainedExp while exp still reaches
	/// it, so several level-ups can follow each other before the OK button appears.
	/// </summary>
	public void expAnimeEnd(){
		GM.MAXEXP = mainConttoller.setMaxEXP ();
		if (mainConttoller.nowHero.exp >= GM.MAXEXP) {
			heroGainedExp ();
		} else {
			clearPanel.transform.FindChild ("OK").gameObject.active=true;
		}
	}


	/// <summary>
	/// Fades in the treasure panel. The key count shown includes the free silver key from this
	/// clear.
	/// </summary>
	public void clickClearNEXT(){
		playSE (1);

		canvasGroup = clearPanel2.GetComponent<CanvasGroup> ();
		canvasGroup.alpha = 0;
		clearPanel2.SetActive (true);
		clearPanel2.GetComponent<Image> ().enabled = true;

		iTween.ValueTo (gameObject, iTween.Hash ("from", 0, "to", 1, "time", 0.8, "easeType", "easeOutQuad", 
		                                         "onupdate", "UpdateHandler", "oncomplete", "clearPanel2start", "oncompletetarget", gameObject));

		clearPanel2.transform.FindChild ("silverkey").gameObject.GetComponent<Text> ().text = zeroText ((GM.MyData.key + tempSilverkey), 4);
		clearPanel2.transform.FindChild ("OK").gameObject.active = false;
	}

	/// <summary>
	/// Removes the dungeon objects, places the treasure camera for the orientation and drops three
	/// chests one after another. Their names "0", "1" and "2" are what clickTreasure parses as
	/// chest indices.
	/// </summary>
	public void clearPanel2start(){
		HUD.SetActive (false);
		clearPanel.SetActive (false);
		newdungeon.destroyAll ();

		canvasGroup.alpha=1;
		if(GM.Landscape == 0){
			treasureBoard.transform.FindChild ("CameraClear").GetComponent<Camera> ().orthographicSize = 7.0f;
			treasureBoard.transform.FindChild ("CameraClear").transform.localPosition = new Vector3 (-1.220385f, 26.04461f, -32.18298f);
		} else {
			treasureBoard.transform.FindChild ("CameraClear").GetComponent<Camera> ().orthographicSize = 4.5f;
			treasureBoard.transform.FindChild ("CameraClear").transform.localPosition = new Vector3 (-1.220385f, 27f, -32.18298f);
		}

		treasureBoard.SetActive (true);
		playSE (46);

		GameObject treasure0 = (GameObject)Instantiate (Resources.Load ("UIparts/bonusTreasure"), new Vector3 (0, 0, 0), Quaternion.Euler (0, 30, 0));
		treasure0.transform.parent = treasureBoard.transform;
		treasure0.transform.localPosition = new Vector3(-3.5f, 32, -18);
		treasure0.name = "0";
		iTween.MoveTo (treasure0, iTween.Hash("y", 21, "easeType", "easeOutBounce", "time", 2, "islocal", true));

		playSE (46);

		GameObject treasure1 = (GameObject)Instantiate (Resources.Load ("UIparts/bonusTreasure"), new Vector3 (0, 0, 0), Quaternion.Euler (0, 30, 0));
		treasure1.transform.parent = treasureBoard.transform;
		treasure1.transform.localPosition = new Vector3(-1.1f, 32, -18);
		treasure1.name = "1";
		iTween.MoveTo (treasure1, iTween.Hash("y", 21, "easeType", "easeOutBounce", "time", 2, "islocal", true, "delay", 0.3));

		GameObject treasure2 = (GameObject)Instantiate (Resources.Load ("UIparts/bonusTreasure"), new Vector3 (0, 0, 0), Quaternion.Euler (0, 30, 0));
		treasure2.transform.parent = treasureBoard.transform;
		treasure2.transform.localPosition = new Vector3(1.2f, 32, -18);
		treasure2.name = "2";
		iTween.MoveTo (treasure2, iTween.Hash("y", 21, "easeType", "easeOutBounce", "time", 2, "islocal", true, "delay", 0.6, 
		                              "oncomplete", "treasuaAnimeEnd", "oncompletetarget", gameObject));							         

		clearPanel2.GetComponent<Image> ().enabled = false;
		// An inheroID of -99 means no hero is among the treasures.
		if (bonus.inheroID != -99) {
			if(jobLibraryData [bonus.inheroID].imageTexture == null){
				StartCoroutine(loadTextureJob(jobLibraryData[bonus.inheroID].image, clearPanel2.transform.FindChild("heroImage").gameObject, bonus.inheroID));
			} else {
				clearPanel2.transform.FindChild("heroImage").gameObject.GetComponent<RawImage> ().texture = jobLibraryData[bonus.inheroID].imageTexture;
			}
		}
	}
	/// <summary>
	/// Runs the image request as a nested coroutine and takes its last yielded value as the
	/// texture, which is shown on toObj and cached in jobLibraryData.
	/// </summary>
	private IEnumerator loadTextureJob(string url, GameObject toObj, int id){
		

		IEnumerator tempImageLoad = GM.request.getImageTexture (GM.IMAGE_JOB + url, "img/job/" + url);
		yield return StartCoroutine (tempImageLoad);
		
		Texture2D tempTexture = (Texture2D)tempImageLoad.Current;
		toObj.GetComponent<RawImage> ().texture = tempTexture;
		jobLibraryData [id].imageTexture = tempTexture;
	}
	public void treasuaAnimeEnd(){

	}

	/// <summary>
	/// A chest opens only if it is unopened and a key is available; the free key is spent before
	/// saved keys. A bonus gold value of -999 means the chest holds the hero; any other value is
	/// added to saved gold.
	/// </summary>
	public void clickTreasure(GameObject Obj){
		int xy = int.Parse (Obj.name);
		clearPanel2.transform.FindChild ("OK").gameObject.active=true;

		if (!bonus.checkOpend (xy) && GM.MyData.key + tempSilverkey > 0) {
			playSE (23);
			if (tempSilverkey > 0) {
				tempSilverkey = 0;
			} else {
				GM.MyData.key--;
			}
			// Screen x positions for the popups above chests 0, 1 and 2.
			int[] px = {-237, 23, 283};

			if (bonus.getGold (int.Parse (Obj.name)) != -999) {
				GameObject cn = Instantiate (Resources.Load ("effects/goldParticle"), Obj.transform.position, Quaternion.Euler (-90, 0, 0)) as GameObject;
				// Particle emission rate is the gold amount plus one.
				cn.GetComponent<ParticleSystem> ().emissionRate = bonus.getGold (xy) + 1;
				GM.MyData.gold += bonus.getGold (xy);
				makeCoinNumber (new Vector3 (px [xy], 120.1f, 0), bonus.getGold (int.Parse (Obj.name)).ToString (), new Color (1, 1, 0));
			} else {
				playSE (30);
				clearPanel2.transform.FindChild ("heroImage").gameObject.SetActive (true);
				clearPanel2.transform.FindChild ("heroImage").transform.localPosition = new Vector3 (px [xy], 200, 0);

				bool getnew = GM.MyData.addHero (bonus.inheroID);
				iTween.MoveTo (clearPanel2.transform.FindChild ("heroImage").gameObject, iTween.Hash ("y", 1000, "easeType", "linear", "islocal", true, "time", 1.2));
				iTween.RotateTo (clearPanel2.transform.FindChild ("heroImage").gameObject, iTween.Hash ("y", 1080, "easeType", "linear", "islocal", true, "time", 1.2, 
				                                                                                        "oncomplete", "getHeroAnimeEnd", "oncompletetarget", gameObject));
				if (getnew) {
					GameObject p = (GameObject)Resources.Load ("UIparts/levelUp");
					GameObject nm = Instantiate (p, new Vector3 (0, 100, 0), Quaternion.identity)as GameObject;
					nm.transform.parent = clearPanel2.transform;
					nm.GetComponent<levelUP> ().setPosition (new Vector3 (0, 100, 0), "NEW HERO!", 600);

					setAchievement("CgkI1N-I1MECEAIQFg", 1);
					setAchievement("CgkI1N-I1MECEAIQFw", 1);
					setAchievement("CgkI1N-I1MECEAIQGA", 1);

				}
			}
			clearPanel2.transform.FindChild ("silverkey").gameObject.GetComponent<Text> ().text = zeroText ((GM.MyData.key), 4);
			Animator anim = Obj.transform.FindChild ("cap").GetComponent<Animator> ();
			anim.SetBool ("open", true);
		}
	}

	/// <summary>
	/// After the spin, the hero image reappears at the centre top and grows from zero to full size
	/// over 0.4 seconds.
	/// </summary>
	public void getHeroAnimeEnd(){
		clearPanel2.transform.FindChild ("heroImage").transform.localScale = new Vector3 (0, 0, 0);
		clearPanel2.transform.FindChild ("heroImage").transform.localPosition = new Vector3 (0, 450, 0);
		iTween.ScaleTo (clearPanel2.transform.FindChild ("heroImage").gameObject, iTween.Hash ("x", 1, "y", 1, "z", 1, "easeType", "easeInQuad", "islocal", true, "time", 0.4));
	}

	public void makeCoinNumber(Vector3 tgt, string tx, Color c){
		GameObject nm = Instantiate (treasureCoinNum, new Vector3(0,0.1f,0), Quaternion.identity) as GameObject;
		nm.transform.parent = clearPanel2.transform;
		nm.GetComponent<UInumber>().setPosition(tgt, tx, c);
	}

	/// <summary>
	/// Adds the unlocked dungeon to the saved list if it is not there yet, reports difficulty
	/// achievements for levels 5 to 10, destroys leftover chips tagged "event" and opens the final
	/// panel.
	/// </summary>
	public void clickClearPanel2End(){
		playSE (1);

		if(bonus.getDungeon != 0){
			int listID = GM.MyData.myDungeons.FindIndex (x => x.id == bonus.getDungeon);
			if(listID == -1){
				GM.MyData.myDungeons.Add (new ownedDungeon (bonus.getDungeon, 0, 0, 0, false, nowDungeonGroupID));
			}
		}

		clearPanel2.transform.FindChild ("heroImage").gameObject.SetActive (false);

		switch ( dungeonData.difficulty) {
		case 5:
			setAchievement("CgkI1N-I1MECEAIQGw", 100);
			break;
		case 6:
			setAchievement("CgkI1N-I1MECEAIQHA", 100);
			break;
		case 7:
			setAchievement("CgkI1N-I1MECEAIQHQ", 100);
			break;
		case 8:
			setAchievement("CgkI1N-I1MECEAIQHg", 100);
			break;
		case 9:
			setAchievement("CgkI1N-I1MECEAIQHw", 100);
			break;
		case 10:
			setAchievement("CgkI1N-I1MECEAIQIA", 100);
			break;
		}

		GameObject[] gms = GameObject.FindGameObjectsWithTag ("event");
		foreach (GameObject g in gms) {
			Destroy (g);
		}

		clearPanel2.SetActive (false);
		treasureBoard.SetActive (false);

		if (lastFloor) {
			clearPanel3start (true);
		} else {
			clearPanel3start (false);
		}
	}

	/// <summary>
	/// townpotal picks the last-floor text and icon; otherwise the panel names the next floor "B"
	/// plus nextFloorText. The group total is shown only when the group has a leaderboard ID, with
	/// a rank button when logged in and another prompt otherwise.
	/// </summary>
	public void clearPanel3start(bool townpotal){
		everyPlayObj.SendMessage ("stopRecording");
		everyPlayObj.GetComponent<evryPlayController>().setMeta (tempScore, dungeonData);

		mainConttoller.setDungeonGroupHighscore ();

		if(mainConttoller.nowDungeonGroup.leaderboardID != string.Empty){
			clearPanel3.transform.FindChild("PanelBack/total").gameObject.SetActive(true);
			if(GM.playGameLogin){
				clearPanel3.transform.FindChild("PanelBack/total/btnRank").gameObject.active = true;
				clearPanel3.transform.FindChild("PanelBack/total/miniPlay").gameObject.active = false;
			} else {
				clearPanel3.transform.FindChild("PanelBack/total/btnRank").gameObject.active = false;
				clearPanel3.transform.FindChild("PanelBack/total/miniPlay").gameObject.active = true;
			}
		} else {
			clearPanel3.transform.FindChild("PanelBack/total").gameObject.SetActive(false);
		}

		if (everyPlayObj.GetComponent<evryPlayController> ().everyPlayON && GM.recVideo) {
			clearPanel3.transform.FindChild("Replay").gameObject.SetActive(true);
			if(GM.Landscape == 0){
				clearPanel3.transform.FindChild ("Replay/thumbMask/thumbnail").localRotation = Quaternion.Euler (0f, 0f, 270f);
				clearPanel3.transform.FindChild ("Replay/thumbMask/thumbnail").GetComponent<RectTransform> ().sizeDelta = new Vector2 (GM.ScreenHeight / 960.0f * 180f, 180f);

			} else {
				clearPanel3.transform.FindChild ("Replay/thumbMask/thumbnail").localRotation = Quaternion.Euler (0f, 0f, 0f);
				clearPanel3.transform.FindChild ("Replay/thumbMask/thumbnail").GetComponent<RectTransform> ().sizeDelta = new Vector2 (GM.ScreenWidth / 960.0f * 180f, 180f);
			}
			clearPanel3.transform.FindChild("Replay/thumbMask/thumbnail").GetComponent<RawImage>().texture = (Texture)everyPlayObj.gameObject.GetComponent<EveryplayThumbnailPool>().thumbnailTextures[0];

		} else {
			if(GM.Landscape == 1){
				clearPanel3.transform.FindChild ("shareButton").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (373f, 85f);
				clearPanel3.transform.FindChild ("showEvery").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (373f, -104f);
			} else {
				clearPanel3.transform.FindChild ("shareButton").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-3f, -203f);
			}
			clearPanel3.transform.FindChild("Replay").gameObject.SetActive(false);
		}

		setScreenShotThumb (clearPanel3);
		clearPanel3.transform.FindChild ("PanelBack/dungeonImage").gameObject.GetComponent<RawImage> ().texture = mainConttoller.nowDungeonGroup.imageTexture;
		mainConttoller.checkFont (clearPanel3.transform.FindChild ("PanelBack/dungeonname").GetComponent<Text> ());
		clearPanel3.transform.FindChild ("PanelBack/dungeonname").GetComponent<Text> ().text = mainConttoller.nowDungeonGroup.name;


		if (townpotal) {
			clearPanel3.transform.FindChild("icon").gameObject.SetActive(true);
			clearPanel3.transform.FindChild("icon2").gameObject.SetActive(false);
			clearPanel3.transform.FindChild ("clearMessage").GetComponent<Text> ().text = GM.message [17];
			clearPanel3.transform.FindChild ("clearMessage/clearMessageSub").GetComponent<Text> ().text = GM.message [12];
		} else {
			clearPanel3.transform.FindChild("icon").gameObject.SetActive(false);
			clearPanel3.transform.FindChild("icon2").gameObject.SetActive(true);
			clearPanel3.transform.FindChild ("clearMessage").GetComponent<Text> ().text = "B" + nextFloorText + " " + GM.message [16];
			clearPanel3.transform.FindChild ("clearMessage/clearMessageSub").GetComponent<Text> ().text = GM.message [15];
		}

		clearPanel3.transform.FindChild ("PanelBack/total").gameObject.GetComponent<Text> ().text = zeroText (mainConttoller.nowDungeonGroup.highScore, 7);

		canvasGroup = clearPanel3.GetComponent<CanvasGroup> ();
		canvasGroup.alpha = 0;
		clearPanel3.SetActive (true);
		clearPanel3.GetComponent<Image> ().enabled = true;

		LeanTween.value (gameObject, 0, 1, 0.8f).setOnUpdate ((float val) => {
			UpdateHandler (val);
		}
		);
	}

	/// <summary>
	/// Tears the run down, may show an interstitial, and sends main back to the menu.
	/// </summary>
	public void clickClearPanel3OK(){
		treasureBoard.SetActive (true);
		resetGame ();
		Destroy (newdungeon);
		clearPanel3.SetActive (false);
		System.GC.Collect ();
		AdmobShowInterstitial ();



		treasureBoard.SetActive (false);
		main.SendMessage ("backFromGame");



	}

	/// <summary>
	/// Refused while paused, cleared, dead or falling into a pit. pause is set at once, but time
	/// stops only when the flash and fade finish and pauseActive runs, and only then can Update
	/// poll for the file and load the capture thumbnail.
	/// </summary>
	public void captureClick(){
		if (!pause && !newdungeon.dungeonClear && playerScript.status.hp > 0 && !playerScript.pitfall) {
			pause = true;
			capturePanel.transform.FindChild ("shareButton").gameObject.SetActive (false);
			capturePanel.transform.FindChild ("closeButton").gameObject.SetActive (false);
			capturePanel.transform.FindChild ("thumbnail").gameObject.SetActive (false);
			capturePanel.transform.FindChild ("thumbBorder").gameObject.SetActive (false);
			playSE (39);
			setScreenShot ();
			pauseScreenShot = true;
			captureScreenShot = true;
			tempCountPause = 0;
			pauseCount = 0;
			capturePanel.active = true;
			canvasGroup = capturePanel.GetComponent<CanvasGroup> ();
			canvasGroup.alpha = 0;
			nowPlaying = false;
			flash.SetActive (true);
			flash.GetComponent<CanvasGroup> ().alpha = 0;
			iTween.ValueTo (gameObject, iTween.Hash ("from", 0, "to", 1, "time", 0.3, 
			                                         "onupdate", "flashAnime", "ignoretimescale", true, 
			                                         "oncomplete", "flashEnd", "oncompletetarget", gameObject));
		}
	}

	/// <summary>
	/// Once val reaches 0.1 the flash alpha goes from 1.0 down to 0.1 as val rises to 1.
	/// </summary>
	private void flashAnime(float val){
		if (val >= 0.1f) {
			flash.GetComponent<CanvasGroup>().alpha = 1.1f - val;
		}
	}

	/// <summary>
	/// Fades the capture panel in through UpdateHandler, whose canvasGroup captureClick set to the
	/// capture panel.
	/// </summary>
	private void flashEnd(){
		flash.SetActive (false);
		iTween.ValueTo (gameObject, iTween.Hash ("from", 0, "to", 1, "time", 0.3, 
		                                         "onupdate", "UpdateHandler", "ignoretimescale", true,
		                                         "oncomplete", "pauseActive", "oncompletetarget", gameObject));
	}



	/// <summary>
	/// The fade-out ignores time scale because the game is still paused; captureEnd unpauses only
	/// after it ends.
	/// </summary>
	public void captureClose(){
		if (pause) {
			screenShotFiledelete ();
			canvasGroup = capturePanel.GetComponent<CanvasGroup> ();
			mainConttoller.BottomBannerShow (false);
			iTween.ValueTo (gameObject, iTween.Hash ("from", 1, "to", 0, "time", 0.3, 
			                                         "onupdate", "UpdateHandler", 
			                                         "oncomplete", "captureEnd", "oncompletetarget", gameObject, "ignoretimescale", true));

		}
	}

	public void captureEnd(){
		pauseGame (false);
		capturePanel.active = false;
	}

	/// <summary>
	/// Same guard as captureClick. It takes a screenshot for the share thumbnail, shows a rectangle
	/// banner and fades the pause panel in on unscaled time before stopping time.
	/// </summary>
	public void pauseClick(){
		if (!pause && !newdungeon.dungeonClear && playerScript.status.hp > 0 && !playerScript.pitfall) {
			pause = true;
			setScreenShot ();
			pauseScreenShot = true;
			captureScreenShot = false;
			tempCountPause = 0;
			pauseCount = 0;
			pausePanel.transform.FindChild ("shareButton").gameObject.SetActive (false);
			if(GM.Landscape == 0 ){
				RequestRectangleBanner ();
			} else {
				RequestRectangleBanner ();
			}
			pausePanel.transform.FindChild ("DescripText").GetComponent<Text> ().text = GM.message [10];
			// Hero tomb runs get no retry or quit buttons on the pause panel.
			if (nowDungeonGroupID == -1) {
				pausePanel.transform.FindChild ("RetryButton").gameObject.SetActive (false);
				pausePanel.transform.FindChild ("QuitButton").gameObject.SetActive (false);
			} else {
				pausePanel.transform.FindChild ("RetryButton").gameObject.SetActive (true);
				pausePanel.transform.FindChild ("QuitButton").gameObject.SetActive (true);
			}
			pausePanel.active = true;
			nowPlaying = false;
			canvasGroup = pausePanel.GetComponent<CanvasGroup> ();
			canvasGroup.alpha = 0;
			iTween.ValueTo (gameObject, iTween.Hash ("from", 0, "to", 1, "time", 0.3, 
			                                         "onupdate", "UpdateHandler", "ignoretimescale", true,
			                                         "oncomplete", "pauseActive", "oncompletetarget", gameObject));
		}
	}

	public void pauseActive(){
		pauseGame (true);
	}

	public void pauseBannerHide(){
		if (GM.Landscape == 0) {
			RectBannerView.Destroy ();
		} else {
			RectBannerView.Destroy ();
		}
	}

	public void clickShare(){
		shareAction (GM.message [33]);
	}

	/// <summary>
	/// The fade-out here runs on scaled time; pauseGame(false) right after it brings time back so
	/// the fade can play while the retry starts.
	/// </summary>
	public void pauseRetryClick(){
		screenShotFiledelete ();
		pauseBannerHide ();
		everyPlayObj.SendMessage ("stopRecording");
		canvasGroup = pausePanel.GetComponent<CanvasGroup> ();
		iTween.ValueTo (gameObject, iTween.Hash ("from", 1, "to", 0, "time", 0.3, "onupdate", "UpdateHandler", "oncomplete", "pausePanelFalse", "oncompletetarget", gameObject));
		pauseGame (false);
		retryClick ();
	}
	public void pausePanelFalse(){
		pausePanel.active = false;
	}

	public void pauseQuitClick(){
		screenShotFiledelete ();
		pauseBannerHide ();
		canvasGroup = pausePanel.GetComponent<CanvasGroup> ();
		iTween.ValueTo (gameObject, iTween.Hash ("from", 1, "to", 0, "time", 0.3, "onupdate", "UpdateHandler", "oncomplete", "pausePanelFalse", "oncompletetarget", gameObject));
		pauseGame (false);
		quitClick ();
	}

	public void resumeClick()
	{
		// Ignored unless paused; the panel fades out on unscaled time and resumeStart unpauses at
		// the end.
		if (pause) {
			screenShotFiledelete ();
			pauseBannerHide ();
			canvasGroup = pausePanel.GetComponent<CanvasGroup> ();
			iTween.ValueTo (gameObject, iTween.Hash ("from", 1, "to", 0, "time", 0.3, 
			                                         "onupdate", "UpdateHandler", 
			                                         "oncomplete", "resumeStart", "oncompletetarget", gameObject, "ignoretimescale", true));

		}
	}

	public void resumeStart(){
		pauseGame (false);
		pausePanel.active = false;
	}

	/// <summary>
	/// Sends analytics, tears the run down, cancels all LeanTweens, unloads unused assets and
	/// starts the same dungeon data again.
	/// </summary>
	public void retryClick()
	{
		var dic = new Dictionary<string, object>();
		dic.Add("dungeonID", dungeonData.id);
		dic.Add("dungeonName", dungeonData.name);
		dic.Add("score", newdungeon.score);
		dic.Add("bigcoin", newdungeon.bigcoin);
		dic.Add("time", newdungeon.dungeonTime);
		dic.Add("x", playerScript.x);
		dic.Add("y", playerScript.y);

		Analytics.CustomEvent("retry", dic);
		screenShotFiledelete ();
		everyPlayObj.SendMessage ("stopRecording");
		gameCanvas.SetActive (false);
		resetGame ();
		Destroy (newdungeon);
		LeanTween.cancelAll (false);
		Resources.UnloadUnusedAssets();
		System.GC.Collect ();
		startDungeon (dungeonData);
	}

	public void quitClick()
	{
		var dic = new Dictionary<string, object>();
		dic.Add("dungeonID", dungeonData.id);
		dic.Add("dungeonName", dungeonData.name);
		dic.Add("score", newdungeon.score);
		dic.Add("bigcoin", newdungeon.bigcoin);
		dic.Add("time", newdungeon.dungeonTime);
		dic.Add("x", playerScript.x);
		dic.Add("y", playerScript.y);

		Analytics.CustomEvent("quit", dic);
		screenShotFiledelete ();
		everyPlayObj.SendMessage ("stopRecording");
		resetGame ();
		Destroy (newdungeon);

		AdmobShowInterstitial ();
		System.GC.Collect ();

		// Hero tomb runs go back through backFromTomb, all others through backFromGame.
		if(nowDungeonGroupID != -1){
			main.SendMessage ("backFromGame");
		} else {
			main.SendMessage ("backFromTomb");
		}



	}


	public void resetOpening(){
		newdungeon.destroyAll ();
		Destroy (newdungeon);
		System.GC.Collect ();
	}

	/// <summary>
	/// Only handles stored in the ring are stopped; coroutines started without storing, such as
	/// LateStart, the dialogue waits and the result screens, keep running.
	/// </summary>
	public void stopGameCouroutines(){
		int i;
		for(i=0;i<coroutines.Length;i++){
			if(coroutines[i]!=null){
				StopCoroutine (coroutines[i]);
			}
		}

		if (bloodtext != null) {
			iTween.Stop (bloodtext.gameObject);
		}
		if (panel_gold != null) {
			iTween.Stop (panel_gold.gameObject);
		}

		iTween.Stop (gameObject);

		if (bloodtext != null) {
			LeanTween.cancel (bloodtext.gameObject);
		}
		if (panel_gold != null) {
			LeanTween.cancel (panel_gold.gameObject);
		}
		LeanTween.cancel (gameObject);
	}

	/// <summary>
	/// Clears messages, coroutines, tweens, lights and panels, then removes the dungeon's objects.
	/// Callers destroy the controller component afterwards.
	/// </summary>
	public void resetGame(){
		quitShortMessage ();
		stopGameCouroutines ();
		lightInitialize();

		if (nowViewShortMessage) {
			StopCoroutine (coroutine);
			shortMessagePanel.transform.localPosition = new Vector3(0, -200, 0);
			nowViewShortMessage = false;
		}

		clearPanel.transform.FindChild ("OK").gameObject.active=false;
		clearPanel.active = false;
		gameOverPanel.active = false;
		pausePanel.active = false;
		nowPlaying = false;

		timeleft.SetActive(false);

		gameCanvas.transform.FindChild("shortMessageMask").gameObject.active=false;

		newdungeon.destroyAll ();
	}

	/// <summary>
	/// pauseGame(true) saves the current time scale and sets 0, and false writes the saved value
	/// back. Two pauses without an unpause between them would save 0 as the value to restore.
	/// </summary>
	public void pauseGame(bool sw){
		if (sw) {
			nowPlaying = false;
			pause = true;
			timescale = Time.timeScale;
			Time.timeScale = 0;


		} else {
				nowPlaying = true;
				pause = false;
				Time.timeScale = timescale;
		}
	}

	/// <summary>
	/// The three item buttons act only while playing with a stock above 0, then spend one and
	/// refresh the counters.
	/// </summary>
	public void itemArrowClick()
	{
		if (playerScript.status.itemArrow > 0 && nowPlaying) {
			setAchievement("CgkI1N-I1MECEAIQCg", 100);
			setAchievement("CgkI1N-I1MECEAIQLw", 1);
			GameObject shot = Instantiate (itemArrow, player.transform.position, Quaternion.identity)as GameObject;
			shot.SendMessage ("initialize", (int)playerScript.direction);
			playerScript.status.itemArrow--;
			setItemsText ();
			playSE (9);
		}
	}

	public void itemBomClick()
	{
		if (playerScript.status.itemBom > 0 && nowPlaying) {
			setAchievement("CgkI1N-I1MECEAIQBg", 100);
			setAchievement("CgkI1N-I1MECEAIQEA", 1);
			GameObject shot = Instantiate (itemBomball, player.transform.position, Quaternion.identity)as GameObject;
			// A bomb is given the player's tile index, x + y * xsize.
			shot.SendMessage ("initialize", playerScript.x + playerScript.y * newdungeon.map.xsize);
			playerScript.status.itemBom--;
			setItemsText ();
			playSE(7);
		}
	}

	public void itemPotionClick()
	{
		if (playerScript.status.itemPotion > 0 && nowPlaying) {
			setAchievement("CgkI1N-I1MECEAIQCQ", 100);
			setAchievement("CgkI1N-I1MECEAIQLg", 1);
			makeNumberPos(new Vector3(-420, 520, 0), "+50", new Color(0,0.45f,1f), true);
			playerScript.cure (50);
			playerScript.status.itemPotion--;
			setItemsText ();
			playSE(11);
		}
	}

	/// <summary>
	/// Runs one map event by its action number. option slots holding event references are one-based
	/// into eventTableData, with 0 meaning none, so chains recurse through this method. Every call,
	/// nested ones too, ends with checkActiveEvents.
	/// </summary>
	public void actionEvent(eventAction ea){
		switch (ea.action) {
		// Message event: opens a one-button dialogue when option[3] is 0 or the flag in option[3]
		// equals option[4].
		case 3:
			if (!newdungeon.dungeonClear) {
				if (ea.option [3] == 0 || newdungeon.dungeonFlag [ea.option [3]] == ea.option [4]) {
					playSE(25);
					viewDialogue (ea, 0);
				}
			}
			break;


		case 4:
			if(!newdungeon.dungeonClear){
				viewDialogue(ea, 1);
				playSE(25);
			}
			break;

		// Active treasure: pays option[0] × 100 points, so 4 gives 400, and the popup shows the
		// value after correctionScore. An inactive treasure on a blocked tile moves to the
		// player's tile and becomes 3 to 5 score items, since the integer Random.Range excludes 6.
		case 5:
			if(ea.active){
				Destroy(ea.eventObj);
				newdungeon.map.events[ea.xy] = 0;
				ea.option[0]=ea.option[0]*100;
				
				
				addScore(ea.option[0]);
				playSE(12);
				makeNumberPos(new Vector3(0,-10,0), ((int)(ea.option[0] * (playerScript.status.correctionScore/100.0f))).ToString(), new Color(1,1,1), false);
			} else if(!newdungeon.map.walkable[ea.xy]){
				playSE(36);
				Destroy(ea.eventObj);
				newdungeon.map.events[playerScript.x + playerScript.y * newdungeon.map.xsize] = newdungeon.map.events[ea.xy];
				newdungeon.map.events[ea.xy] = 0;
				ea.xy = playerScript.x + playerScript.y * newdungeon.map.xsize;
				ea.eventObj = (GameObject)Instantiate (Resources.Load("treasure/kirakira"), 
				                                       new Vector3 (playerScript.x*GM.datasizei, 0.5f, playerScript.y*GM.datasizei*-1), Quaternion.Euler (0, 0, 0));
				System.Array.Resize(ref ea.option, 1);
				ea.option[0] = UnityEngine.Random.Range(3,6);
				makeScoreItem(ea);
				ea.active = true;
			}
			break;
		//FLAG
		case 7:
			if(ea.option[0]!=0){
				if(ea.option[2]!=0){
					newdungeon.dungeonFlag[ea.option[0]] += ea.option[2];

				} else {
					newdungeon.dungeonFlag[ea.option[0]]=ea.option[1];

				}
			}

			if(ea.option[3]!=0){
				actionEvent(newdungeon.eventTableData[ea.option[3]-1].getEventNum());
			}
			break;

		//IF
		case 8:
			// Conditional: the flag in option[0] is compared with option[2] as checkIF's option[1]
			// says, and option[3] runs on true and option[4] on false.
			bool ifflag = checkIF(ea.option[0], ea.option[1], ea.option[2]);
			if(ifflag){
				if(ea.option[3]!=0){
					actionEvent(newdungeon.eventTableData[ea.option[3]-1].getEventNum());
				}
			} else {
				if(ea.option[4]!=0){
					actionEvent(newdungeon.eventTableData[ea.option[4]-1].getEventNum());
				}
			}
			break;

		// Door event: while the door is inactive, touching it runs the event in option[4]; opening
		// itself is handled by checkActiveEvents.
		case 9:
			if(ea.option[4] != 0 && !ea.active){
				actionEvent(newdungeon.eventTableData[ea.option[4]-1].getEventNum());
			}
			break;
		
		// Config-locked double door: opens when config option[0]+6 is 1; otherwise it shows short
		// message 61 through a made-up action 44 event.
		case 10:
			if(GM.MyData.getConfig(ea.option[0]+6, 0) == 1){
				Animator doorAnim = ea.eventObj.transform.FindChild ("door1").GetComponent<Animator> ();
				doorAnim.SetBool ("open", true);
				doorAnim = ea.eventObj.transform.FindChild ("door2").GetComponent<Animator>();
				doorAnim.SetBool ("open", true);
				
				playSE(31);
				newdungeon.map.walkable[ea.xy] = true;
				newdungeon.map.events[ea.xy] = 0;
				shakeCamera (new Vector3(0.15f, 0.15f, 0.25f));
				
			} else {
				eventAction mEv = new eventAction();
				mEv.action = 44;
				mEv.addOtion(0);
				mEv.addMessage(GM.message[61]);
				actionEvent(mEv);
			}
			
			break;

		// Chest: opens once. An option[0] of 1 to 5 gives the item kind option[0]-1 through
		// makeGetItem and 6 gives option[1] gold. option[4] chains an event and option[2] names a
		// flag set to option[3].
		case 14:
			if(!ea.active){
				playSE(31);
				Animator capAnim = ea.eventObj.transform.FindChild ("cap").GetComponent<Animator>();

				ea.active = true;
				capAnim.SetBool("open",true);
				shakeCamera (new Vector3(0.15f, 0.15f, 0.25f));
				if(ea.option[0]!=0){
					addScore(100);
					if( ea.option[0]==6){
						// In the start dungeon chest gold goes straight to saved gold with its own
						// popup, since no run gold is tracked there.
						if (nowStartDungeon) {
							GM.MyData.gold += ea.option [1];
							playSE (24);
							GameObject p = (GameObject)Resources.Load ("UIparts/buyGolds");
							GameObject nm = Instantiate (p, new Vector3 (0, 0, 0), Quaternion.identity)as GameObject;
							nm.transform.localScale = new Vector3 (1, 1, 1);
							nm.transform.parent = gameCanvas.transform;
							nm.GetComponent<buyGolds> ().setPositionTownmap ("+" + ea.option [1] + "G");
							mainConttoller.setStatus ();
						} else {
							getGold (ea.option [1]);
						}
					} else {
						makeGetItem(new Vector3(0,0,0), ea.option[1], ea.option[0]-1);
					}
				}
				if(ea.option[4]!=0){
					actionEvent(newdungeon.eventTableData[ea.option[4]-1].getEventNum());				
				}
				if(ea.option[2]!=0){
					newdungeon.dungeonFlag[ea.option[2]]=ea.option[3];
				}

			}

			break;

		// Stairs to the last floor: takes a screenshot, prepares the bonus treasure and, after 0.2
		// seconds, asks with a two-button dialogue marked 100. nowTryingDownFloor holds the timer
		// until the answer.
		case 16:
			setScreenShot();
			bonus.setTresure (ea.option [1], ea.option [2], ea.message [1], ea.option [0]);

			nowTryingDownFloor = true;

			eventAction ea2 = new eventAction();
			ea2.addOtion(0);
			ea2.addOtion(0);
			ea2.addOtion(0);
			ea2.addOtion(0);
			ea2.addOtion(0);
			ea2.addOtion(100);
			ea2.addMessage(ea.message[0]);
			ea2.addMessage(string.Empty);
			ea2.addMessage(string.Empty);
			StartCoroutine(viewDialogueWait(ea2, 1));


			break;
		// Blood pickup: 100 points plus option[0] blood, after which the pickup object and its
		// tile entry are removed.
		case 31:
			addScore(100);
			newdungeon.map.events[ea.xy] = 0;
			addBlood(ea.option[0], ea.eventObj.transform);
			Destroy(ea.eventObj);
			playSE(15);
			break;

		// Switch: an option[5] of 99 marks a switch with no animation or sound. When inactive it
		// adds option[4] to the flag in option[0], or sets it to option[1]. When active and
		// option[3] is 1, pressing it again undoes that with option[2]. option[6] chains on both
		// changes.
		case 34:
			Animator anim = new Animator();

			if (ea.option [5] != 99) {
				playSE (37);
				anim = ea.eventObj.transform.FindChild ("switch").GetComponent<Animator> (); 
			}

			if (!ea.active) {
				if (ea.option [4] != 0) {
					newdungeon.dungeonFlag [ea.option [0]] += ea.option [4];
				} else {
					newdungeon.dungeonFlag [ea.option [0]] = ea.option [1];
				}

				if (ea.option [5] != 99) {
					anim.SetBool ("onswitch", true);
				}

				ea.active = true;
				if (ea.option [6] != 0) {
					actionEvent (newdungeon.eventTableData [ea.option [6] - 1].getEventNum ());
				}
			} else if (ea.option [3] == 1) {
				ea.active = false;

				if (ea.option [4] != 0) {
					newdungeon.dungeonFlag [ea.option [0]] -= ea.option [4];
				} else {
					newdungeon.dungeonFlag [ea.option [0]] = ea.option [2];
				}

				if (ea.option [5] != 99) {
					anim.SetBool ("onswitch", false);
				}

				if (ea.option [6] != 0) {
					actionEvent (newdungeon.eventTableData [ea.option [6] - 1].getEventNum ());
				}
			}
			break;

		// Lever: every lever sharing this originalEventID flips with it and sets its own flag.
		// Only the first lever with a chained event starts it, 0.6 seconds later, and movetemp
		// ignores further presses for 0.5 seconds.
		case 35:
			if (!movetemp) {
				bool evtFLG = false;			
				playSE (37);

			//leverSwitch
				for (int i = 0; i < newdungeon.leverSwitch.Count; i++) {
					if (ea.originalEventID == newdungeon.leverSwitch [i].originalEventID) {
						anim = newdungeon.leverSwitch [i].eventObj.transform.FindChild ("lever").GetComponent<Animator> (); 
						if (!newdungeon.leverSwitch [i].active) {
							movetemp = true;
							coroutines [coroutinesCounter ()] = StartCoroutine (movetempEnd ());

							anim.SetBool ("onswitch", true);
							newdungeon.leverSwitch [i].active = true;
							newdungeon.dungeonFlag [newdungeon.leverSwitch [i].option [0]] = newdungeon.leverSwitch [i].option [1];

							if (newdungeon.leverSwitch [i].option [3] != 0 && !evtFLG) {
								coroutines [coroutinesCounter ()] = StartCoroutine (lateEvent (0.6f, newdungeon.eventTableData [newdungeon.leverSwitch [i].option [3] - 1].getEventNum ()));
								evtFLG = true;
							}
						} else {
							movetemp = true;
							coroutines [coroutinesCounter ()] = StartCoroutine (movetempEnd ());

							newdungeon.leverSwitch [i].active = false;
							anim.SetBool ("onswitch", false);
							newdungeon.dungeonFlag [newdungeon.leverSwitch [i].option [0]] = newdungeon.leverSwitch [i].option [2];

							if (newdungeon.leverSwitch [i].option [4] != 0 && !evtFLG) {
								coroutines [coroutinesCounter ()] = StartCoroutine (lateEvent (0.6f, newdungeon.eventTableData [newdungeon.leverSwitch [i].option [4] - 1].getEventNum ()));
								evtFLG = true;
							}
						}
					}
				}
			}
			break;

		// Cases 37 to 40 pick up option[0] bombs, arrows, potions or keys, worth 50 points each
		// time, and remove the pickup.
		case 37:
			addScore (50);
			makeGetItem (new Vector3 (0, 0, 0), ea.option [0], 1);
			Destroy (ea.eventObj);
			newdungeon.map.events [ea.xy] = 0;
			playSE (26);
			break;

		case 38:
			addScore (50);
			makeGetItem (new Vector3 (0, 0, 0), ea.option [0], 0);
			Destroy (ea.eventObj);
			newdungeon.map.events [ea.xy] = 0;
			playSE (26);
			break;

		case 39:
			addScore (50);
			makeGetItem (new Vector3 (0, 0, 0), ea.option [0], 2);
			Destroy (ea.eventObj);
			newdungeon.map.events [ea.xy] = 0;
			playSE (26);
			break;

		case 40:
			addScore (50);
			makeGetItem (new Vector3 (0, 0, 0), ea.option [0], 3);
			Destroy (ea.eventObj);
			newdungeon.map.events [ea.xy] = 0;
			playSE (26);
			break;
		// Locked door: spends one key, opens the door and runs option[1] after 0.6 seconds.
		// Without a key it runs option[0] instead, and an opened door does nothing more.
		case 41:
			if (!ea.active) {
				if (newdungeon.key > 0) {
					playSE(31);
					newdungeon.map.walkable [ea.xy] = true;
					ea.active = true;
					Animator anim1 = ea.eventObj.transform.FindChild ("door1").GetComponent<Animator> ();
					anim1.SetBool ("open", true);
					anim1 = ea.eventObj.transform.FindChild ("door2").GetComponent<Animator> ();
					anim1.SetBool ("open", true);
					newdungeon.key--;
					setItemsText ();
					makeNumberPosITEM (new Vector3 (0, 0, 0), "USE KEY", new Color (1, 1, 1));
					newdungeon.map.events [ea.xy] = 0;
					if (ea.option [1] != 0) {
						coroutines [coroutinesCounter ()] = StartCoroutine (lateEvent (0.6f, newdungeon.eventTableData [ea.option [1] - 1].getEventNum ()));
					}
				} else {
					if(ea.option[0] !=0){
						actionEvent (newdungeon.eventTableData[ea.option[0]-1].getEventNum ());
					}
				}
			}
			break;
						
		case 42:
			ea.eventObj.SendMessage("playerOn");
			break;

		// Big coin: 200 points and one coin.
		case 43:
			addScore (200);
			playSE (13);
			makeGetItem (new Vector3 (0, 0, 0), 1, 4);
			Destroy (ea.eventObj);
			newdungeon.map.events [ea.xy] = 0;
			break;

		// Short message that can also set the flag in option[0] to option[1]; nothing happens
		// after a clear.
		case 44:
			if (!newdungeon.dungeonClear) {
				viewShortMessage (ea);
				if (ea.option [0] != 0) {
					newdungeon.dungeonFlag [ea.option [0]] = ea.option [1];
				}
			}
			break;

		// Timer: if the event is active, timerEvent runs after option[0]/10 seconds. The event is
		// then active if option[5] is non-zero, so a zero there makes it a one-shot.
		case 46:

			Debug.Log (ea.active);
			if (ea.active) {
				coroutines [coroutinesCounter ()] = StartCoroutine (timerEvent (ea.option [0] / 10.0f, ea));
			}

			if (ea.option [5] == 0) {
				ea.active = false;
			} else {
				ea.active = true;
			}
			break;

		// Stairs to the next floor; the same flow as case 16 with dialogue code 99.
		case 49:
			setScreenShot();
			bonus.setTresure (ea.option [1], ea.option [2], ea.message [1], ea.option [0]);

			nowTryingDownFloor = true;

			eventAction ea3 = new eventAction();
			ea3.addOtion(0);
			ea3.addOtion(0);
			ea3.addOtion(0);
			ea3.addOtion(0);
			ea3.addOtion(0);
			ea3.addOtion(99);
			ea3.addMessage(ea.message[0]);
			ea3.addMessage(string.Empty);
			ea3.addMessage(string.Empty);
			StartCoroutine(viewDialogueWait(ea3, 1));
			break;

		// Barrel: it breaks, the tile becomes walkable and option[0] picks the drop, with amount
		// option[1]: 1 arrows, 2 bombs, 3 potions, 4 keys, 5 big coin, 6 gold, 7 a treasure pile.
		// Any other value clears the tile. option[2] chains an event.
		case 52:
			Destroy (ea.eventObj);
			addScore (3);
			newdungeon.map.walkable [ea.xy] = true;
			playSE (14);
			Instantiate (Resources.Load ("effects/barrelBomb"), new Vector3 (ea.xy % newdungeon.map.xsize * GM.datasizei, 1.2f, ea.xy / newdungeon.map.xsize * GM.datasizei * -1), Quaternion.Euler (-90, 0, 0));
			ea.active = false;

			switch (ea.option [0]) {
			case 4:
				newdungeon.addEventTable (40, ea.xy, ea.option [1]);
				break;
			case 1:
				newdungeon.addEventTable (38, ea.xy, ea.option [1]);
				break;
			case 2:
				newdungeon.addEventTable (37, ea.xy, ea.option [1]);
				break;
			case 3:
				newdungeon.addEventTable (39, ea.xy, ea.option [1]);
				break;
			case 5:
				newdungeon.addEventTable (43, ea.xy, ea.option [1]);
				break;

			case 6:
				newdungeon.addEventTable (999, ea.xy, ea.option [1]);
				break;
			// Turns the barrel into an active treasure (action 5) holding 3 to 5 score items.
			case 7:
				ea.eventObj = (GameObject)Instantiate (Resources.Load("treasure/kirakira"), 
				                                       new Vector3 (ea.xy % newdungeon.map.xsize * GM.datasizei, 0.5f, ea.xy / newdungeon.map.xsize * GM.datasizei * -1), Quaternion.Euler (0, 0, 0));

				ea.option[0] = UnityEngine.Random.Range(3,6);
				ea.action = 5;
				makeScoreItem(ea);
				ea.active = true;
				break;
			default:
				newdungeon.map.events [ea.xy] = 0;
				break;
			}


			if (ea.option [2] != 0) {
				actionEvent (newdungeon.eventTableData [ea.option [2] - 1].getEventNum ());
			}
			break;
		case 53:
			setAchievement (ea.message [0], ea.option [0]);
			break;

		// Tip: shown once per pid when option[1] is 0, otherwise every time. A tip at tile 0
		// clears its map entry.
		case 54:
			if (!tipsCheck.Contains (ea.pid)) {
					playSE (25);
				viewTips (ea);

				if (ea.option [1] == 0) {
					ea.active = true;
					tipsCheck.Add (ea.pid);
				}
				if (ea.xy == 0) {
					newdungeon.map.events [ea.xy] = 0;
				}

			}

			break;

		// Hero tomb: asks with a two-button dialogue marked 999 that carries the tile in
		// option[4], so closeDialogue can place the resurrect effect.
		case 55:
			bonus.setTresure(0, 0, ea.message[0], 0);

			eventAction ea5 = new eventAction();
			ea5.addOtion(0);
			ea5.addOtion(0);
			ea5.addOtion(0);
			ea5.addOtion(0);
			ea5.addOtion(ea.xy);
			ea5.addOtion(999);
			ea5.addMessage(GM.message[6]);
			ea5.addMessage(string.Empty);
			ea5.addMessage(string.Empty);

			viewDialogue(ea5, 1);

			break;

		// Effects: sound id option[0], shake lasting option[1]/10 seconds, flag option[2] set to
		// option[3], event option[4], and a mark over the player when option[5] is set; each zero
		// skips its part.
		case 57:
			//条件成立でSE・tremor・flag変化・他のイベント発動→action
			if (ea.option [0] != 0) {
				playSE (ea.option [0]);
			}

			if (ea.option [1] != 0) {
				shakeCamera (new Vector3 (0.15f, 0.15f, ea.option [1] / 10.0f));
			}

			if (ea.option [2] != 0) {
				newdungeon.dungeonFlag [ea.option [2]] = ea.option [3];
			}

			if (ea.option [4] != 0) {
				actionEvent (newdungeon.eventTableData [ea.option [4] - 1].getEventNum ());
			}

			if (ea.option [5] != 0) {
				GameObject nm = Instantiate (Resources.Load ("UIparts/exclamation"), new Vector3 (0, 0.1f, 0), Quaternion.identity) as GameObject;
				nm.transform.parent = UI3DCanvas.transform;
				nm.SendMessage ("initializePlayer", player);
			}
			break;

			// case 58 モンスターの覚醒
		case 58:
			// Passes option[0] to every monster's hibernation check, skipping null entries, and
			// plays sound option[1] if set.
			for (int i = 0; i < newdungeon.monster.Count; i++) {
				if(newdungeon.monster[i] != null){
					newdungeon.monster [i].CheckHibernation (ea.option [0]);
				}
			}
			if (ea.option [1] != 0) {
				playSE (ea.option [1]);
			}
			break;
		// Compares a game value with option[2] and branches like case 8. option[0] picks it: 0 hp
		// percent, 1 blood percent, 2 arrows, 3 bombs, 4 potions, 5 keys, 6 gold, 7 big coins, 8
		// hero level, 9 score. Example: 45 of 60 hp gives 75. Any other selector compares -1.
		case 59:
			int paramValue = -1;
			switch(ea.option[0]){
			case 0:
				paramValue = (int)((float)playerScript.status.hp / playerScript.status.maxhp *100f);
				break;
			case 1:
				paramValue = (int)(newdungeon.dungeonTime / newdungeon.dungeonTimeMax *100f);
				break;
			case 2:
				paramValue = playerScript.status.itemArrow;
				break;
			case 3:
				paramValue = playerScript.status.itemBom;
				break;
			case 4:
				paramValue = playerScript.status.itemPotion;
				break;
			case 5:
				paramValue = newdungeon.key;
				break;
			case 6:
				paramValue = newdungeon.gold;
				break;
			case 7:
				paramValue = newdungeon.bigcoin;
				break;
			case 8:
				paramValue = main.GetComponent<main> ().nowHero.level;
				break;
			case 9:
				paramValue = newdungeon.score;
				break;
			}


			ifflag = checkIFparam(paramValue, ea.option[1], ea.option[2]);
			if(ifflag){
				if(ea.option[3]!=0){
					actionEvent(newdungeon.eventTableData[ea.option[3]-1].getEventNum());
				}
			} else {
				if(ea.option[4]!=0){
					actionEvent(newdungeon.eventTableData[ea.option[4]-1].getEventNum());
				}
			}
			
			break;

		// Runs up to seven events from option[0] to option[6] in order, stopping at the first
		// zero.
		case 62:
			for(int k=0;k<=6;k++){
				if (ea.option [k] != 0) {
					actionEvent (newdungeon.eventTableData [ea.option [k] - 1].getEventNum ());
				} else {
					break;
				}
			}

			break;

		// option[0] sets hp to that percentage of maxhp, truncated, and option[1] deals that much
		// monster damage; both shake the camera.
		case 64:
			if (ea.option [0] != 0) {
				playerScript.status.hp = (int)(playerScript.status.maxhp * (ea.option [0] / 100.0f));
				shakeCamera (new Vector3 (0.15f, 0.15f, 0.25f));
				playSE (17);
			}
			if (ea.option [1] != 0) {
				newdungeon.playerScript.attackedFromMonster (ea.option [1]);
				shakeCamera (new Vector3 (0.15f, 0.15f, 0.25f));
				playSE (17);
			}
			break;

		case 66:
			Debug.Log ("即ゲームオーバー");
			playerScript.dead ();
			break;

		// Lighting change: intensities are in hundredths and range and time in tenths, as
		// changeLight divides them.
		case 67:
			changeLight (ea.option [0], ea.message [0], ea.option [1], ea.message [1], ea.option [2], ea.option [3], ea.option [4]);
			break;

		// Grants or takes items through makeGetItem's clamping; gold is changed directly and
		// clamped at 0, and score is added with a popup of the raw amount.
		case 69:
			switch (ea.option [0]) {
			case 0://薬草
				makeGetItem (new Vector3 (0, 0, 0), ea.option [1], 0);
				break;
			case 1://爆弾
				makeGetItem (new Vector3 (0, 0, 0), ea.option [1], 1);
				break;
			case 2://ポーション
				makeGetItem (new Vector3 (0, 0, 0), ea.option [1], 2);
				break;
			case 3://カギ
				makeGetItem (new Vector3 (0, 0, 0), ea.option [1], 3);
				break;
			case 4://お金
				newdungeon.gold += ea.option [1];
				if (newdungeon.gold < 0) {
					newdungeon.gold = 0;
				}
				setStatus ();
				break;
			case 5://コイン
				makeGetItem (new Vector3 (0, 0, 0), ea.option [1], 4);
				break;
			case 6://スコア
				addScore (ea.option [1]);
				makeNumberPos (new Vector3 (0, -10, 0), ea.option [1].ToString (), new Color (1, 1, 1), false);
				break;
			}

			break;
		// Score pickup worth 100, 200 or 300 before correction; a non-zero option[1] names a flag
		// that is raised by one.
		case 70:
			Destroy (ea.eventObj);
			newdungeon.map.events [ea.xy] = 0;
			int score = 100 + UnityEngine.Random.Range (0, 3) * 100;
			addScore (score);
			playSE (12);
			makeNumberPos (new Vector3 (0, -10, 0), ((int)(score * (playerScript.status.correctionScore / 100.0f))).ToString (), new Color (1, 1, 1), false);

			if (ea.option [1] != 0) {
				newdungeon.dungeonFlag [ea.option [1]] ++;
			}
			break;
		case 71:
			break;
		case 72:
			quitShortMessage ();
			mainConttoller.enterDungeon (ea.option [0]);
			break;

		case 73:
			GM.MyData.setConfig (ea.option [0], ea.option [1]);
			break;
		// Like case 59, but reads saved config option[0], with option[5] as the default.
		case 74 :
			ifflag = checkIFparam (GM.MyData.getConfig (ea.option [0], ea.option [5]), ea.option [1], ea.option [2]);
			if (ifflag) {
				if (ea.option [3] != 0) {
					actionEvent (newdungeon.eventTableData [ea.option [3] - 1].getEventNum ());
				}
			} else {
				if (ea.option [4] != 0) {
					actionEvent (newdungeon.eventTableData [ea.option [4] - 1].getEventNum ());
				}
			}

			break;

		// Menu shortcuts used in the start dungeon, chosen by option[0]; option 5 grants
		// experience only when no experience animation is running.
		case 75:
			switch (ea.option [0]) {
			case 0://havelist
				mainConttoller.clickGetSilverKey ();
				break;
			case 1://tour
				mainConttoller.clickHeroTomb ();
				break;
			case 2://badge
				mainConttoller.menuCanvas.transform.FindChild ("purchacePanel").GetComponent<purchase> ().showPurchaseBadge ();
				break;
			case 3://purchace
				mainConttoller.menuCanvas.transform.FindChild ("purchacePanel").GetComponent<purchase> ().showPurchaseGold ();
				break;
			case 4://shop
				mainConttoller.menuCanvas.transform.FindChild ("itemShop").GetComponent<itemShop> ().showItemShop (ea.option [1]);
				break;
			case 5://rank
				if (!mainConttoller.expanime) {
					mainConttoller.get100EXP ();
				}
				break;
			}

			break;

		case 78:
			playerScript.warpTo (ea.option [0], ea.option [1], ea.option [2]);
			playSE (15);
			break;

		// The warpXY entry at this tile holds the index of the destination entry in its z
		// component.
		case 79:
			playerScript.warpToID (newdungeon.warpXY [(int)newdungeon.warpXY [ea.xy].z], ea.option [1]);
			playSE (15);
			break;

		case 82:
			Application.OpenURL(ea.message[0]);
			break;
		// Gold pile, also spawned by ad rewards and barrels: removes it and pays option[0] gold.
		case 999:
			Destroy (ea.eventObj);
			playSE (24);
			newdungeon.map.events [ea.xy] = 0;
			getGold (ea.option [0]);
			break;
		}
		// Re-evaluates the persistent events after every action, since most actions change flags.
		checkActiveEvents ();

	}


	/// <summary>
	/// Reduced dispatcher: 15 is a conditional like case 8, 18 a flag change like case 7, and 43 a
	/// big coin.
	/// </summary>
	public void raftActionEvent(eventAction ea){
		switch (ea.action) {

		case 15:
			bool ifflag = checkIF(ea.option[0], ea.option[1], ea.option[2]);
			if(ifflag){
				if(ea.option[3]!=0){
					actionEvent(newdungeon.eventTableData[ea.option[3]-1].getEventNum());
				}
			} else {
				if(ea.option[4]!=0){
					actionEvent(newdungeon.eventTableData[ea.option[4]-1].getEventNum());
				}
			}
			break;

			//FLAG
		case 18:
			if(ea.option[0]!=0){
				if(ea.option[2]!=0){
					newdungeon.dungeonFlag[ea.option[0]] += ea.option[2];
					
				} else {
					newdungeon.dungeonFlag[ea.option[0]]=ea.option[1];
					
				}
			}
			
			if(ea.option[3]!=0){
				actionEvent(newdungeon.eventTableData[ea.option[3]-1].getEventNum());
			}
			break;

		case 43:
			addScore (200);
			playSE (13);
			makeGetItem (new Vector3 (0, 0, 0), 1, 4);
			Destroy (ea.eventObj);
			newdungeon.map.events [ea.xy] = 0;
			break;

		}
		checkActiveEvents ();
	}

	IEnumerator movetempEnd(){
		yield return new WaitForSeconds(0.5f);
		movetemp = false;
	}

	IEnumerator lateEvent(float time, eventAction ea){
		yield return new WaitForSeconds (time);
		actionEvent (ea);
	}

	/// <summary>
	/// After the delay, the flag in option[2] is set to option[3] if that is non-zero, then raised
	/// by option[4] if that is non-zero, so both together set and then add. option[1] chains an
	/// event.
	/// </summary>
	IEnumerator timerEvent(float time, eventAction ea){
		yield return new WaitForSeconds (time);
		if (ea.option [3] != 0) {
			newdungeon.dungeonFlag[ea.option [2]] = ea.option [3];
		}

		if(ea.option[4] !=0 ){
			newdungeon.dungeonFlag[ea.option[2]] += ea.option[4];
		}

		if (ea.option [1] != 0) {
			actionEvent (newdungeon.eventTableData [ea.option [1] - 1].getEventNum ());
		}
	}

	/// <summary>
	/// Brings every persistent event into line with the current flags; each one compares flag
	/// option[0] with option[2] using condition option[1].
	/// </summary>
	public void checkActiveEvents(){
		bool ifflag;
		Animator anim;
		for (int i = 0; i < newdungeon.activeEvents.Count; i++) {
			switch (newdungeon.activeEvents [i].action) {
			// Door: opens when the condition holds. It closes again only when the condition fails
			// and barrierCheck finds nothing on the tile. option[5] 0 adds sound and shake.
			case 9:
				ifflag = checkIF (newdungeon.activeEvents [i].option [0], newdungeon.activeEvents [i].option [1], newdungeon.activeEvents [i].option [2]);
				if (ifflag && !newdungeon.activeEvents [i].active) {
					anim = newdungeon.activeEvents [i].eventObj.transform.FindChild ("door").GetComponent<Animator> ();
					newdungeon.activeEvents [i].active = true;
					newdungeon.map.walkable [newdungeon.activeEvents [i].xy] = true;
					anim.SetBool ("open", true);

					if (newdungeon.activeEvents [i].option [5] == 0) {
						playSE (31);
						shakeCamera (new Vector3 (0.15f, 0.15f, 0.25f));
					}

				} else if (!ifflag && newdungeon.activeEvents [i].active && !barrierCheck(newdungeon.activeEvents[i].xy)) {
					anim = newdungeon.activeEvents [i].eventObj.transform.FindChild ("door").GetComponent<Animator> ();
					newdungeon.activeEvents [i].active = false;
					newdungeon.map.walkable [newdungeon.activeEvents [i].xy] = false;
					anim.SetBool ("open", false);
					if (newdungeon.activeEvents [i].option [5] == 0) {
						playSE (31);
						shakeCamera (new Vector3 (0.15f, 0.15f, 0.25f));
					}
				}
				break;

			// Floor that rises while the condition holds and sinks when it fails. option[4] and
			// option[5] chain events 0.6 seconds after each change.
			case 17:
				ifflag = checkIF (newdungeon.activeEvents [i].option [0], newdungeon.activeEvents [i].option [1], newdungeon.activeEvents [i].option [2]);
				if (ifflag) {
					if (!newdungeon.activeEvents [i].active) {
						newdungeon.activeEvents [i].eventObj.SendMessage ("upFloor");
						newdungeon.activeEvents [i].active = true;
						if (newdungeon.activeEvents [i].option [4] != 0) {
							coroutines [coroutinesCounter()] = StartCoroutine (lateEvent (0.6f, newdungeon.eventTableData [newdungeon.activeEvents [i].option [4] - 1].getEventNum ()));
						}
					}
				} else if (newdungeon.activeEvents [i].active) {
					newdungeon.activeEvents [i].eventObj.SendMessage ("downFloor");
					newdungeon.activeEvents [i].active = false;
					if (newdungeon.activeEvents [i].option [5] != 0) {
						coroutines [coroutinesCounter()] = StartCoroutine (lateEvent (0.6f, newdungeon.eventTableData [newdungeon.activeEvents [i].option [5] - 1].getEventNum ()));
					}
				}

				break;

			// The reverse floor: it sinks while the condition holds.
			case 30:
				ifflag = checkIF (newdungeon.activeEvents [i].option [0], newdungeon.activeEvents [i].option [1], newdungeon.activeEvents [i].option [2]);
				if (ifflag) {
					if (!newdungeon.activeEvents [i].active) {
						newdungeon.activeEvents [i].eventObj.SendMessage ("downFloor");
						newdungeon.activeEvents [i].active = true;
						if (newdungeon.activeEvents [i].option [4] != 0) {
							coroutines [coroutinesCounter()] = StartCoroutine (lateEvent (0.6f, newdungeon.eventTableData [newdungeon.activeEvents [i].option [4] - 1].getEventNum ()));
						}
					}
				} else if (newdungeon.activeEvents [i].active) {
					newdungeon.activeEvents [i].eventObj.SendMessage ("upFloor");
					newdungeon.activeEvents [i].active = false;
					if (newdungeon.activeEvents [i].option [5] != 0) {
						coroutines [coroutinesCounter()] = StartCoroutine (lateEvent (0.6f, newdungeon.eventTableData [newdungeon.activeEvents [i].option [5] - 1].getEventNum ()));
					}
				}

				break;

			case 26:
				// 影
				if (newdungeon.activeEvents [i].option [0] != 0) {
					ifflag = checkIF (newdungeon.activeEvents [i].option [0], newdungeon.activeEvents [i].option [1], newdungeon.activeEvents [i].option [2]);
					if (ifflag) {
						newdungeon.activeEvents [i].eventObj.SendMessage ("setON");
					} else {
						newdungeon.activeEvents [i].eventObj.SendMessage ("setOFF");
					}
				}

				break;

			case 48:
				// ＞ノーイベント条件のワンウェイ
				if (newdungeon.activeEvents [i].option [0] != 0) {
					ifflag = checkIF (newdungeon.activeEvents [i].option [0], newdungeon.activeEvents [i].option [1], newdungeon.activeEvents [i].option [2]);
					if (ifflag) {
						newdungeon.activeEvents [i].eventObj.SendMessage ("setON");
					} else {
						newdungeon.activeEvents [i].eventObj.SendMessage ("setOFF");
					}
				}

				break;

			// On or off by the flag in option[3] equalling option[4].
			case 51:
				if (newdungeon.dungeonFlag [newdungeon.activeEvents [i].option [3]] == newdungeon.activeEvents [i].option [4]) {
					newdungeon.activeEvents [i].eventObj.SendMessage ("setOnOff", true);
				} else {
					newdungeon.activeEvents [i].eventObj.SendMessage ("setOnOff", false);
				}
				break;

			// One-shot trigger: the first time the condition holds it goes inactive and runs
			// option[3].
			case 61:
				if (newdungeon.activeEvents [i].active) {
					ifflag = checkIF (newdungeon.activeEvents [i].option [0], newdungeon.activeEvents [i].option [1], newdungeon.activeEvents [i].option [2]);
					if (ifflag && newdungeon.activeEvents [i].option [3] != 0) {
						newdungeon.activeEvents [i].active = false;
						actionEvent (newdungeon.eventTableData [newdungeon.activeEvents [i].option [3] - 1].getEventNum ());
					}
				}
				break;
			}
		}
		checkActiveEventsAfter ();
	}

	/// <summary>
	/// Rechecks only doors, and skips the checkNext pass of checkActiveEvents.
	/// </summary>
	public void checkActiveEvents_ball(){
		bool ifflag;
		Animator anim;
		for (int i = 0; i < newdungeon.activeEvents.Count; i++) {
			switch (newdungeon.activeEvents [i].action) {
			case 9:
				ifflag = checkIF (newdungeon.activeEvents [i].option [0], newdungeon.activeEvents [i].option [1], newdungeon.activeEvents[i].option [2]);
				if (ifflag && !newdungeon.activeEvents [i].active) {
					anim = newdungeon.activeEvents [i].eventObj.transform.FindChild ("door").GetComponent<Animator> ();
					newdungeon.activeEvents [i].active = true;
					newdungeon.map.walkable [newdungeon.activeEvents [i].xy] = true;
					anim.SetBool ("open", true);
					if (newdungeon.activeEvents [i].option [5] == 0) {
						playSE (31);
						shakeCamera (new Vector3 (0.15f, 0.15f, 0.25f));
					}
				} else if (!ifflag && newdungeon.activeEvents [i].active && !barrierCheck(newdungeon.activeEvents[i].xy)) {
					anim = newdungeon.activeEvents [i].eventObj.transform.FindChild ("door").GetComponent<Animator> ();
					newdungeon.activeEvents [i].active = false;
					newdungeon.map.walkable [newdungeon.activeEvents [i].xy] = false;
					anim.SetBool ("open", false);
					if (newdungeon.activeEvents [i].option [5] == 0) {
						playSE (31);
						shakeCamera (new Vector3 (0.15f, 0.15f, 0.25f));
					}

				}
				break;
			}
		}
	}

	/// <summary>
	/// Tells every action-13 event object to check its next step after the event state changes.
	/// </summary>
	public void checkActiveEventsAfter(){
		for (int i = 0; i < newdungeon.activeEvents.Count; i++) {
			switch (newdungeon.activeEvents [i].action) {

			case 13:
				newdungeon.activeEvents [i].eventObj.SendMessage ("checkNext");
				break;
				
			}
		}
	}

	/// <summary>
	/// True when the player, a box, a monster or a ball is on tile xy. A door on such a tile stays
	/// open.
	/// </summary>
	public bool barrierCheck(int xy){
		if (playerScript.x + playerScript.y * newdungeon.map.xsize == xy) {
			return true;
		}

		for (int i = 0; i < newdungeon.boxes.Count; i++) {
			if (newdungeon.boxes[i].x + newdungeon.boxes[i].y * newdungeon.map.xsize == xy) {
				return true;
			}
		}


		if(newdungeon.map.monsterXY[xy] != -1) {
			return true;
		}

		for (int i = 0; i < newdungeon.activeEvents.Count; i++) {
			switch (newdungeon.activeEvents [i].action) {

			case 13:
				if (newdungeon.activeEvents [i].eventObj.GetComponent<ball>().x + newdungeon.activeEvents [i].eventObj.GetComponent<ball>().y * newdungeon.map.xsize == xy) {
					return true;
				}
				break;
				
			}
		}

		return false;
	}

	/// <summary>
	/// Every box runs its pit check. If none reports true, the player and any monster on tile xy
	/// run theirs instead.
	/// </summary>
	public void pitfallCheck(int xy){
		boxexis = false;
		for (int i = 0; i < newdungeon.boxes.Count; i++) {
			if(newdungeon.boxes[i].pitaFallCheck()){
				boxexis = true;
			}
		}

		if (!boxexis) {
			newdungeon.playerScript.pitaFallCheck ();
			if(newdungeon.map.monsterXY[xy] != -1) {
				newdungeon.monster [newdungeon.map.monsterXY[xy]].pitaFallCheck ();
			}
		}

		checkActiveEventsAfter ();
	}

	/// <summary>
	/// Follow-up after something on the map changes: doors and floors are rechecked, an inactive
	/// treasure turns into 3 to 5 score items, and a switch with option[3] of 2 lets go once it is
	/// active.
	/// </summary>
	public void checkAfterEvents(eventAction ea){
		switch (ea.action) {
		case 9:
			checkActiveEvents ();
			break;
		
		case 5://money
			if(!ea.active){
				System.Array.Resize(ref ea.option, 1);
				ea.option[0] = UnityEngine.Random.Range(3,6);
				makeScoreItem(ea);
				ea.active = true;
				playSE(36);
			}
			break;

		case 34:
			Animator anim = new Animator();
			if (ea.option [5] != 99) {
				anim = ea.eventObj.transform.FindChild ("switch").GetComponent<Animator> ();
			} 
			if (ea.active && ea.option[3] == 2) {
					ea.active = false;
					if (ea.option [4] != 0) {
						newdungeon.dungeonFlag [ea.option [0]] -= ea.option [4];
					} else {
						newdungeon.dungeonFlag [ea.option [0]] = ea.option [2];
					}

					if (ea.option [5] != 99) {
						playSE (37);
						anim.SetBool ("onswitch", false);
					}
					
					if (ea.option [6] != 0) {
						actionEvent (newdungeon.eventTableData [ea.option [6] - 1].getEventNum ());
					}
			}

			checkActiveEvents ();
			break;

		case 17:
		case 30:
			checkActiveEvents ();
			break;
		}
	}

	/// <summary>
	/// Spawns option[0] score pieces under the event object. Each has a random model from
	/// scoreItem0 to scoreItem9 and a random turn, shares one scale, rises 2.2 to 2.5 units and
	/// bounces to the ground over 0.55 to 0.7 seconds.
	/// </summary>
	private void makeScoreItem(eventAction ea){
		rnsize = Random.Range (1.5f, 1.6f);
		for (int i = 0; i < ea.option[0]; i++) {
			GameObject n = (GameObject)Instantiate (Resources.Load ("treasure/scoreItem" + Random.Range (0, 10).ToString ()), new Vector3 (0, 0, 0), Quaternion.Euler (0, Random.Range (-90f, 90f), 0));
			n.transform.parent = ea.eventObj.transform;
			n.transform.localPosition += ea.eventObj.transform.localPosition;
			n.transform.localScale = new Vector3 (rnsize, rnsize, rnsize);
			n.transform.localPosition = new Vector3 (Random.Range (-0.5f, 0.5f), Random.Range (1.2f, 1.4f), Random.Range (-0.5f, 0.5f));

			Vector3[] path = new Vector3[2];
			path[0] = new Vector3(n.transform.position.x, Random.Range(2.2f, 2.5f), n.transform.position.z);
			path[1] = new Vector3(n.transform.position.x, 0, n.transform.position.z);

			iTween.MoveTo (n, iTween.Hash ("delay", Random.Range(0, 0.2f)-0.1f, "path", path, "easeType", "easeOutBounce", "time", Random.Range(0.55f, 0.7f), "islocal", false));
		}
	}

	/// <summary>
	/// x and y are shake strength and z its duration in seconds.
	/// </summary>
	public void shakeCamera(Vector3 sk){
		GameObject camtgt = GameObject.Find("cameraTarget");
		iTween.ShakePosition (camtgt, iTween.Hash("x", sk.x, "y", sk.y, "time", sk.z));
	}

	/// <summary>
	/// Shakes only when the player is closer to pos than distance.
	/// </summary>
	public void shakeCamera(Vector3 sk, Vector3 pos, int distance){
		if (Vector3.Distance (player.transform.position, pos) < distance) {
			GameObject camtgt = GameObject.Find ("cameraTarget");
			iTween.ShakePosition (camtgt, iTween.Hash ("x", sk.x, "y", sk.y, "time", sk.z));
		}
	}

	/// <summary>
	/// Empty colours default to white and a light grey-blue. Intensities are hundredths, so 85
	/// gives 0.85; range is tenths of a unit and tm tenths of a second. iTween calls the tween
	/// methods by name. inten1, inten2 and plAngle store the values from before the tweens.
	/// </summary>
	public void changeLight(float intensity, string col, float intensityPl, string colPl, float tm ,float range, int angle){
		if (col == string.Empty) {
			col = "#FFFFFF";
		}
		if (colPl == string.Empty) {
			colPl = "#C8C7D2";
		}
		iTween.ValueTo (gameObject, iTween.Hash ("from", mainDirectionalLight.intensity, "to", intensity/100,"time", tm/10.0f, "onupdate","mainlightTween" ));
		iTween.ValueTo (gameObject, iTween.Hash ("from", playelLight.intensity, "to", intensityPl/100,"time", tm/10.0f, "onupdate","playerlightTween" ));
		iTween.ValueTo (gameObject, iTween.Hash ("from", playelLight.range, "to", range/10.0f, "time", tm/10.0f, "onupdate","playerlightRangeTween" ));
		iTween.ValueTo (gameObject, iTween.Hash ("from", playelLight.spotAngle, "to", (float)angle,"time", tm/10.0f, "onupdate","playerlightAngleTween" ));
		

		iTween.ValueTo (gameObject, iTween.Hash ("from", mainDirectionalLight.color, "to", hexToColor(col),"time", tm/10.0f, "onupdate","lightColTween" ));
		iTween.ValueTo (gameObject, iTween.Hash ("from", playelLight.color, "to", hexToColor(colPl),"time", tm/10.0f, "onupdate","playerlightColTween" ));

		inten1 = mainDirectionalLight.intensity;
		inten2 = playelLight.intensity;
		plAngle = playelLight.spotAngle;
	}

	public void darkLight(){
		mainDirectionalLight.intensity = 0f;
		playelLight.intensity = 4.5f;
		playelLight.spotAngle = 27f;
	}

	public void normalLight(){
		mainDirectionalLight.intensity = 0.85f;
		playelLight.intensity = 3f;
		playelLight.spotAngle = 179f;
	}

	/// <summary>
	/// Unpacks RRGGBBAA from the high byte down: 0xFF000080 gives red 1, green 0, blue 0 and alpha
	/// about 0.502.
	/// </summary>
	public static Color ToRGBA(uint val)
	{
		// Normalizing number
		const float inv255f = (1.0f / 255.0f);

		// Pre-allocate unity color
		Color result = Color.black;
		result.r = inv255f * ((val >> 24) & 0xFF);
		result.g = inv255f * ((val >> 16) & 0xFF);
		result.b = inv255f * ((val >> 8)  & 0xFF);
		result.a = inv255f *  (val  & 0xFF);
		return result;
	}

	/// <summary>
	/// Puts both lights back to their baselines: range 20, angle 179 and the default colours.
	/// </summary>
	private void lightInitialize(){
		mainDirectionalLight.intensity = mainDirectionalLightValue;
		playelLight.intensity = playelLightValue;
		playelLight.range = 20f;
		playelLight.spotAngle = 179f;
		mainDirectionalLight.color = hexToColor ("#FFFFFF");
		playelLight.color = hexToColor ("#C8C7D2");
	}

	void mainlightTween(float value){
		mainDirectionalLight.intensity = value;
	}

	void playerlightTween(float value){
		playelLight.intensity = value;
	}

	void playerlightRangeTween(float value){
		playelLight.range = value;
	}

	void playerlightAngleTween(float value){
		playelLight.spotAngle = value;
	}

	void lightColTween(Color value){
		mainDirectionalLight.color = value;
	}

	void playerlightColTween(Color value){
		playelLight.color = value;
	}

	/// <summary>
	/// Strips "0x" and "#" and reads the first three hex pairs as red, green and blue with full
	/// alpha: "#FF8000" gives 255, 128, 0. Fewer than six digits throw.
	/// </summary>
	public static Color hexToColor(string hex)
	{
		hex = hex.Replace ("0x", "");
		hex = hex.Replace ("#", "");//16進数の#を外す

		byte red = byte.Parse (hex.Substring(0,2) ,System.Globalization.NumberStyles.HexNumber);
		byte green = byte.Parse (hex.Substring(2,2) ,System.Globalization.NumberStyles.HexNumber);
		byte blue = byte.Parse (hex.Substring(4,2) ,System.Globalization.NumberStyles.HexNumber);
		return new Color32(red, green, blue, 255);
	}
	
	//フラグを見て真偽を返す
	public bool checkIF(int a, int condition, int b){
		switch (condition) {
		case 0:
			if(newdungeon.dungeonFlag[a] == b){
				return true;
			}
			break;
		case 1:
			if(newdungeon.dungeonFlag[a] > b){
				return true;
			}
			break;
		case 2:
			if(newdungeon.dungeonFlag[a] < b){
				return true;
			}
			break;
		}
		return false;
	}

	//フラグと数値を受けて、条件で分岐
	public bool checkIFparam(int a, int condition, int b){
		switch (condition) {
		case 0:
			if(a == b){
				return true;
			}
			break;
		case 1:
			if(a > b){
				return true;
			}
			break;
		case 2:
			if(a < b){
				return true;
			}
			break;
		}

		return false;
	}

	/// <summary>
	/// Scale shared by every piece of one makeScoreItem call, drawn once per call between 1.5 and
	/// 1.6.
	/// </summary>
	private float rnsize;

	/// <summary>
	/// Pads num with leading zeros to keta digits: 42 with 5 gives "00042". Longer numbers come
	/// back unchanged.
	/// </summary>
	public string zeroText(int num, int keta){
		string tx = string.Empty;

		int length = num.ToString ().Length;
		for (int i = length; i < keta; i++) {
			tx = tx + "0";
		}
		return tx + num.ToString ();
	}

	/// <summary>
	/// The file is written later, so readers check that it exists first.
	/// </summary>
	public void setScreenShot(){
		Application.CaptureScreenshot ("ScreenShot.png");
	}

	/// <summary>
	/// In portrait the thumbnail is 180 wide and its height follows the screen height: 1920 gives
	/// 360. The share button is shown even when no file exists.
	/// </summary>
	private void setScreenShotThumb(GameObject Obj){
		if (System.IO.File.Exists (screenShotPath)) {
			byte[] pngBytes = System.IO.File.ReadAllBytes (screenShotPath);
			Texture2D texture = new Texture2D (0,0);
			texture.LoadImage (pngBytes);
			if (GM.Landscape == 0) {
				Obj.transform.FindChild ("shareButton/thumbMask/thumbnail").GetComponent<RectTransform> ().sizeDelta = new Vector2 (180f, GM.ScreenHeight / 960.0f * 180f);
			} else {
				Obj.transform.FindChild ("shareButton/thumbMask/thumbnail").GetComponent<RectTransform> ().sizeDelta = new Vector2 (GM.ScreenWidth / 960.0f * 180f, 180f);
			}
			Obj.transform.FindChild ("shareButton/thumbMask/thumbnail").GetComponent<RawImage> ().texture = (Texture)texture;
		}
		Obj.transform.FindChild ("shareButton").gameObject.SetActive (true);
	}

	/// <summary>
	/// Same loading as setScreenShotThumb for the larger capture view, and it also shows the bottom
	/// banner and the capture controls.
	/// </summary>
	private void setScreenShotThumbCapture(){
		if (System.IO.File.Exists (screenShotPath)) {
			byte[] pngBytes = System.IO.File.ReadAllBytes (screenShotPath);
			Texture2D texture = new Texture2D (0,0);
			texture.LoadImage (pngBytes);
			if (GM.Landscape == 0) {
				capturePanel.transform.FindChild ("thumbnail").GetComponent<RectTransform> ().sizeDelta = new Vector2 (450f, GM.ScreenHeight / 960.0f * 450f);
				capturePanel.transform.FindChild ("thumbBorder").GetComponent<RectTransform> ().sizeDelta = new Vector2 (460f, GM.ScreenHeight / 960.0f * 460f);
				capturePanel.transform.FindChild ("shareButton").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, GM.ScreenHeight / 960.0f * 460f / 2 * -1);
			} else {
				capturePanel.transform.FindChild ("thumbnail").GetComponent<RectTransform> ().sizeDelta = new Vector2 (GM.ScreenWidth / 960.0f * 450f, 450f);
				capturePanel.transform.FindChild ("thumbBorder").GetComponent<RectTransform> ().sizeDelta = new Vector2 (GM.ScreenWidth / 960.0f * 460f, 460f);
				capturePanel.transform.FindChild ("shareButton").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, -240f);
			}
			capturePanel.transform.FindChild ("thumbnail").GetComponent<RawImage> ().texture = (Texture)texture;
		}
		mainConttoller.BottomBannerShow (true);
		capturePanel.transform.FindChild ("shareButton").gameObject.SetActive (true);
		capturePanel.transform.FindChild ("closeButton").gameObject.SetActive (true);
		capturePanel.transform.FindChild ("thumbnail").gameObject.SetActive (true);
		capturePanel.transform.FindChild ("thumbBorder").gameObject.SetActive (true);
		flash.SetActive (false);
	}

	private void screenShotFiledelete(){
		if (System.IO.File.Exists(screenShotPath))
		{
			System.IO.File.Delete(screenShotPath);
		}
	}

	/// <summary>
	/// Shares the message together with the screenshot saved at the path setScreenShot writes to.
	/// </summary>
	public void shareAction(string message){
		SocialConnector.Share (message + " | BlockQuest", "http://game.example/", Application.persistentDataPath + "/ScreenShot.png");
	}

	/// <summary>
	/// GM.Landscape 1 gets the landscape layout and anything else the portrait one. The short
	/// message mask sits at y -401 + 80 × Landscape, or at -649 - 200 × Landscape in the start
	/// dungeon.
	/// </summary>
	public void setRatio(){
		if (GM.Landscape == 1) {
			//Dialog
			dialoguePanel.transform.FindChild ("black").GetComponent<RectTransform> ().sizeDelta = new Vector2 (1200f, 750f);
			dialoguePanel.transform.FindChild ("title").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (1f, 428f);
			dialoguePanel.transform.FindChild ("OK").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (275f, -295f);
			dialoguePanel.transform.FindChild ("OK").GetComponent<RectTransform> ().sizeDelta = new Vector2 (500f, 100f);
			dialoguePanel.transform.FindChild ("CANCEL").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-278f, -295f);
			dialoguePanel.transform.FindChild ("CANCEL").GetComponent<RectTransform> ().sizeDelta = new Vector2 (500f, 100f);
			dialoguePanel.transform.FindChild ("TextArea").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (6.3f, 44f);
			dialoguePanel.transform.FindChild ("TextArea").GetComponent<RectTransform> ().sizeDelta = new Vector2 (1020f, 495f);
			//HUD
			HUD.transform.FindChild ("bloodBar").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (3f, 3f);
			HUD.transform.FindChild ("panel_score").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-193f, -125f);

			gameOverPanel.transform.FindChild ("Replay").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-230f, 648f);
			gameOverPanel.transform.FindChild ("showEvery").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-230f, 490f);
			gameOverPanel.transform.FindChild ("shareButton").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-230f, 306f);

			//clearPanel
			clearPanel.transform.FindChild ("scores").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-359f, 326f);
			clearPanel.transform.FindChild ("expPanel").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-363f, 376f);
			clearPanel.transform.FindChild ("OK/OK_btn").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (353f, -152f);
			clearPanel.transform.FindChild ("clearMessage").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (368f, 45f);
			clearPanel.transform.FindChild ("Panel").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-359f, -79f);

			//clearPanel3
			clearPanel3.transform.FindChild ("icon").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-442f, 364f);
			clearPanel3.transform.FindChild ("icon2").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-442f, 364f);

			clearPanel3.transform.FindChild ("clearMessage").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (172f, 303f);
			clearPanel3.transform.FindChild ("clearMessage").GetComponent<Text> ().alignment = TextAnchor.UpperLeft;
			clearPanel3.transform.FindChild ("clearMessage/clearMessageSub").GetComponent<Text> ().alignment = TextAnchor.MiddleLeft;
			clearPanel3.transform.FindChild ("PanelBack").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-202f, 44f);
			clearPanel3.transform.FindChild ("shareButton").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (370f, 127f);
			clearPanel3.transform.FindChild ("Replay").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (373f, -99f);
			clearPanel3.transform.FindChild ("showEvery").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (372f, -251f);
			clearPanel3.transform.FindChild ("OK").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, -367f);


		} else {
			//portrait
			//Dialog
			dialoguePanel.transform.FindChild ("black").GetComponent<RectTransform> ().sizeDelta = new Vector2 (800f, 1150f);
			dialoguePanel.transform.FindChild ("title").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (1f, 621f);
			dialoguePanel.transform.FindChild ("OK").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-5f, -373f);
			dialoguePanel.transform.FindChild ("OK").GetComponent<RectTransform> ().sizeDelta = new Vector2 (700f, 100f);
			dialoguePanel.transform.FindChild ("CANCEL").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-5f, -494f);
			dialoguePanel.transform.FindChild ("CANCEL").GetComponent<RectTransform> ().sizeDelta = new Vector2 (700f, 100f);
			dialoguePanel.transform.FindChild ("TextArea").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (6.3f, 99f);
			dialoguePanel.transform.FindChild ("TextArea").GetComponent<RectTransform> ().sizeDelta = new Vector2 (689f, 809f);
			//HUD
			HUD.transform.FindChild ("bloodBar").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (3f, -60f);
			HUD.transform.FindChild ("panel_score").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-698f, -49f);

			gameOverPanel.transform.FindChild ("Replay").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-669f, 648f);
			gameOverPanel.transform.FindChild ("showEvery").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-482f, 490f);
			gameOverPanel.transform.FindChild ("shareButton").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-280f, 648f);


			//clearPanel
			clearPanel.transform.FindChild ("scores").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, 313f);
			clearPanel.transform.FindChild ("expPanel").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-3f, 365f);
			clearPanel.transform.FindChild ("OK/OK_btn").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, -524f);
			clearPanel.transform.FindChild ("clearMessage").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (8f, 504f);
			clearPanel.transform.FindChild ("Panel").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, -79f);

			//clearPanel3
			clearPanel3.transform.FindChild ("icon").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, 633f);
			clearPanel3.transform.FindChild ("icon2").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, 633f);

			clearPanel3.transform.FindChild ("clearMessage").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, 384f);
			clearPanel3.transform.FindChild ("clearMessage").GetComponent<Text> ().alignment = TextAnchor.UpperCenter;
			clearPanel3.transform.FindChild ("clearMessage/clearMessageSub").GetComponent<Text> ().alignment = TextAnchor.MiddleCenter;
			clearPanel3.transform.FindChild ("PanelBack").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, 123f);
			clearPanel3.transform.FindChild ("shareButton").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (196f, -200f);
			clearPanel3.transform.FindChild ("Replay").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-192.5f, -200f);
			clearPanel3.transform.FindChild ("showEvery").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-6f, -368f);
			clearPanel3.transform.FindChild ("OK").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, -569f);

		}
		if (!nowStartDungeon) {
			gameCanvas.transform.FindChild ("shortMessageMask").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, -401 + GM.Landscape * 80);
		} else {
			gameCanvas.transform.FindChild ("shortMessageMask").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, -649 - GM.Landscape * 200);
		}
	}
}
