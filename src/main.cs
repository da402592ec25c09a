/*
 * Runs the game's front end: the title screen, dungeon-group and floor menus, hero selection,
 * hero-status panel, bottom banner ad and Play Games sign-in, all hosted on one scene object.
 * Start wires the shared GM fields to the wwwWrapper services, and loadInitData then fetches job
 * and message tables before startDungeonList loads dungeon data and launches a demo dungeon behind
 * the title. Menu clicks pass through mainDialog confirmation callbacks that spend gold, rebuild
 * button lists or hand a dungeonList to gameController.startDungeon. The shared nowButtonPressed
 * flag and GC.nowPlaying are set and cleared across those callbacks, so every path that sets them
 * has to clear them again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System;
using MsgPack;
using GooglePlayGames;

public class main : MonoBehaviour {

	/// <summary>
	/// Parent of the "GridGroup" object that holds one instantiated dungeonListButton per floor of
	/// the group currently shown.
	/// </summary>
	public GameObject dungeonListGrid;
	public GameObject menuCanvas;
	public GameObject gameCanvas;
	public GameObject menuPanel;
	public GameObject heromenu;
	public GameObject herosPanel;
	public GameObject goldPanel;
	public GameObject frontCanvas;
	public GameObject newsPanel;
	public GameObject interfaceCanvas;
	public Text version;
	public GameObject webView;
	/// <summary>
	/// Re-entry guard for menu clicks: set when a click opens a dialog or starts a dungeon, cleared
	/// when that flow ends or is cancelled. While it is true, the guarded click handlers do
	/// nothing.
	/// </summary>
	public bool nowButtonPressed;
	/// <summary>
	/// gameController found at the end of loadInitData; any call that uses it before that coroutine
	/// finishes would dereference null.
	/// </summary>
	private gameController GC;
	public GameObject purchaseHeroObj;

	[HideInInspector]
	public dialog mainDialog;
	[HideInInspector]
	public dialog_review reviewDialog;
	[HideInInspector]
	public messageView mainMessage;

	/// <summary>
	/// Floors of the group picked in loadDungeonList, indexed by the list position that buttons get
	/// through setid and setUnlockid.
	/// </summary>
	public List<dungeonList> dungeonlistData = new List<dungeonList>();
	/// <summary>
	/// Floors of the fixed system group (GM.SYSTEM_MAP_GROUP_ID), fetched once and searched for the
	/// start dungeon with id 215.
	/// </summary>
	public List<dungeonList> systemDungeonlistData = new List<dungeonList>();
	/// <summary>
	/// Group table, fetched once. setDungeonGroupHighscore overwrites its highScore, clearedDungeon
	/// and totalBigcoins fields from the save data.
	/// </summary>
	private List<dungeonGroupList> dungeonGroupData = new List<dungeonGroupList>();
	/// <summary>
	/// Job table indexed by hero id, so nowHero.id and the "players/player"+i prefabs match
	/// positions in this list.
	/// </summary>
	public List<jobLibrary> jobLibraryData = new List<jobLibrary>();

	private GameObject dungeonListButton;
	private GameObject dungeonGroupButton;
	private GameObject statusPanel;
	/// <summary>
	/// True from the moment loadDungeonList begins until backDungeonGroup or startDungeonList
	/// clears it, so a second group pick cannot start a second fetch.
	/// </summary>
	private bool nowDungeonlistPrepareing;
	public dungeonGroupList nowDungeonGroup;
	/// <summary>
	/// Id of the group whose floors are in dungeonlistData. Start sets it to -99 so the first
	/// loadDungeonList always fetches.
	/// </summary>
	public int lastDungeonGroupID;

	private string jumpurl = string.Empty;

    public GoogleMobileAds.Api.BannerView bannerView;
	public ownedHero nowHero;

	/// <summary>
	/// True while the title demo is running. setOrien skips resizing the player and controller
	/// until pressStart clears it.
	/// </summary>
	private bool openingDemo;
	/// <summary>
	/// Mirrors the banner's last Show or Hide, so the hero menu can restore it on exit.
	/// </summary>
	public bool BottomBanner;

	/// <summary>
	/// CanvasGroups cached by backToTitle for UpdateHandler's cross-fade.
	/// </summary>
	private CanvasGroup menuGroup;
	private CanvasGroup topGroup;
	/// <summary>
	/// List index (the job id, which is also the child name under "heros") of the hero currently
	/// highlighted in the hero menu.
	/// </summary>
	private int selectedHeroList;
	/// <summary>
	/// True while a bought-experience bar animation plays; expAnimeEnd clears it.
	/// </summary>
	public bool expanime;

    /// <summary>
    /// Difficulty labels picked in makeDungeonList by (difficulty - 1) / 2, e.g. difficulty 7 gives
    /// index 3, "VERY HARD".
    /// </summary>
    private string[] barText = new string[] {"EASY","NORMAL","HARD","VERY HARD","NIGHTMARE"};

	/// <summary>
	/// Turns off the IMGUI layout pass for this behaviour.
	/// </summary>
	void Awake () {
		useGUILayout = false;
	}

	// Use this for initialization
	void Start () {
		// Sets frame pacing and input, builds shared GM state and starts the async load.
		// loadInitData runs in the background while the rest of Start continues, so the dialogs,
		// screen size and banner are set up before any data arrives.
		openingDemo = true;
		menuCanvas.SetActive(true);
		nowButtonPressed = false;
		QualitySettings.vSyncCount = 1;
		Application.targetFrameRate = 60;
		// With multi-touch off, only one touch is reported at a time.
		Input.multiTouchEnabled = false;
		// Black cover over the menu; startDungeonList hides it once the data and demo dungeon are
		// ready.
		menuCanvas.transform.FindChild("initBlack").gameObject.SetActive(true);

		menuCanvas.transform.FindChild("configPanel").GetComponent<config>().initialize();

		goldPanel = menuCanvas.transform.FindChild("goldPanel").gameObject;

		GM.playGameLogin = false;

		Application.targetFrameRate = 60;
		// GM.LANGUAGE is appended to every data URL and is tested by checkFont, so it must be set
		// before loadInitData runs.
		if (GM.english) {
			GM.LANGUAGE = "English";
		} else {
			GM.LANGUAGE = Application.systemLanguage.ToString();
		}
		// -99 matches no group id, so the first loadDungeonList always downloads its floor list.
		lastDungeonGroupID = -99;

		// The data, save and ranking services live on one scene object and are published through
		// GM statics for other scripts.
		GameObject _wwwWrapper = GameObject.Find ("wwwWrapper");
		GM.request = _wwwWrapper.GetComponent<wwwWrapper>();
		GM.MyData = _wwwWrapper.GetComponent<savedata>();
		GM.Ranking = _wwwWrapper.GetComponent<ranking>();

		IEnumerator _loadInitData = loadInitData();
		StartCoroutine(_loadInitData);

		mainDialog = frontCanvas.transform.FindChild("mainDialog").GetComponent<dialog>();	
		mainMessage = frontCanvas.transform.FindChild("messageView").GetComponent<messageView>();
		reviewDialog = frontCanvas.transform.FindChild("reviewDialog").GetComponent<dialog_review>();
		
		// Stores the long and short screen sides whatever the current orientation, e.g. 1080x1920
		// and 1920x1080 both give long 1920 and short 1080.
		if (Screen.height > Screen.width) {
			GM.screenLong = Screen.height;
			GM.screenShort = Screen.width;
		} else {
			GM.screenLong = Screen.width;
			GM.screenShort = Screen.height;
		}

		// The banner is created hidden; pressStart and the back handlers show it later.
		RequestBanner(false);

        
	}

    /// <summary>
    /// Reads the saved orientation (0 portrait, 1 landscape; 0 when nothing is saved) and applies
    /// it. Passing true to setOrien skips the camera's setOrth message.
    /// </summary>
    public void initializeOrien()
    {
        GM.Landscape = PlayerPrefs.GetInt("Landscape", 0);
        setOrien(true);
    }

    /// <summary>
    /// Destroys any existing banner before creating a new bottom SmartBanner, so only one banner is
    /// alive. changeOrien calls this again after rotation so the banner is rebuilt at the new
    /// width. With showswitch false the new banner is hidden right away.
    /// </summary>
    private void RequestBanner(bool showswitch) {
        string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
        if (bannerView != null)
        {
            bannerView.Destroy();
        }
        bannerView = new GoogleMobileAds.Api.BannerView(adUnitId, GoogleMobileAds.Api.AdSize.SmartBanner, GoogleMobileAds.Api.AdPosition.Bottom);

        GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
        bannerView.LoadAd(request);
        if (!showswitch)
        {
			BottomBannerShow(false);
        } 
    }

    /// <summary>
    /// Shows or hides the banner and records the state in BottomBanner. It assumes RequestBanner
    /// has already created bannerView.
    /// </summary>
    public void BottomBannerShow(bool sw)
    {
        if (sw)
        {
            bannerView.Show();
			BottomBanner = true;
        } else
        {
            bannerView.Hide();
			BottomBanner = false;
        }
    }

	/// <summary>
	/// Waits for the save data, then downloads and MsgPack-unpacks the job table (only when empty)
	/// and the message strings for GM.LANGUAGE. The second argument of getData is the local path
	/// used for the same data. Each getData coroutine leaves its byte[] result in Current, which is
	/// read after the yield.
	/// </summary>
	private IEnumerator loadInitData() {
		IEnumerator _loadData = GM.MyData.load();
		yield return StartCoroutine(_loadData);
		object loadData = _loadData.Current;

		ObjectPacker packer = new ObjectPacker();

		if (jobLibraryData.Count == 0) {
			IEnumerator _request = GM.request.getData(GM.JOB_LIST + GM.LANGUAGE, "bin/job.bytes");
			yield return StartCoroutine(_request);

			jobLibraryData = packer.Unpack<List<jobLibrary>>((byte[])_request.Current);
		}
		
		IEnumerator _request2 = GM.request.getData(GM.MESSAGE_LIST + GM.LANGUAGE, "bin/message.bytes");
		yield return StartCoroutine(_request2);

		GM.message = packer.Unpack<string[]>((byte[])_request2.Current);
			
		// A new save has no heroes, so hero 0 is granted; getCurrentHero then always has a hero to
		// return.
		if (GM.MyData.myHeros.Count == 0) {
			GM.MyData.addHero(0);
		}

		nowHero = GM.MyData.getCurrentHero();
		
		// These lookups run after the downloads, so statusPanel, the button prefabs and GC are
		// null until this point.
		statusPanel = GameObject.Find("statusPanel");
		dungeonListButton = (GameObject)Resources.Load("UIparts/dungeonListButton");
		dungeonGroupButton = (GameObject)Resources.Load("UIparts/dungeonGroupButton");
		
		GameObject gameControllerObj = GameObject.Find("gameController");
		GC = gameControllerObj.GetComponent<gameController>();

		// Started by name and not awaited; the news panel below is set up while the dungeon data
		// loads.
		StartCoroutine("startDungeonList");

		if (GM.message[19] != string.Empty) {
			string newsmsg = GM.message[19];
			if (newsmsg.IndexOf("http://")==0) {
				jumpurl = newsmsg.Substring(0,newsmsg.IndexOf("\n")-1);
				newsmsg = newsmsg.Substring(newsmsg.IndexOf("\n")+1,newsmsg.Length - newsmsg.IndexOf("\n")-1);
				
			newsPanel.transform.FindChild("news").GetComponent<Text>().color = new Color(0.1f,0.65f,1.0f);
			}
			checkFont(newsPanel.transform.FindChild("news").GetComponent<Text>());
			newsPanel.transform.FindChild("news").GetComponent<Text>().text = newsmsg;
			newsPanel.SetActive(true);
		}

		// Buying heroes is only set up when GM.HEROPURCHASE is on; the same flag gates the buy
		// button in setHeroStatus.
		if (GM.HEROPURCHASE) {
			purchaseHeroObj.SendMessage("initPurchase");
		}
	}

	public void clickNews() {
		if (jumpurl != string.Empty) {
			Debug.Log(jumpurl);
			Application.OpenURL(jumpurl);
		}
	}

	/// <summary>
	/// On going to the background the game is saved and the web view is told to close. Resuming
	/// does nothing.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) {
			GM.MyData.save();
			webView.SendMessage("closeWebview");
		} else {
		}
	}


    /// <summary>
    /// Shows the menu canvas, fetches the group table and the system floor list if they are not
    /// cached, refreshes group totals, starts the group image loads, launches the demo dungeon,
    /// then removes the black cover. It clears nowDungeonlistPrepareing, so group selection is
    /// possible again.
    /// </summary>
    IEnumerator startDungeonList() {

		checkFont(menuPanel.transform.FindChild("heroTomb/Text").GetComponent<Text>());
		menuPanel.transform.FindChild("heroTomb/Text").GetComponent<Text>().text = GM.message[2];

		menuCanvas.active = true;
		gameCanvas.active = false;
		nowDungeonlistPrepareing = false;

		ObjectPacker packer = new ObjectPacker();

        if (dungeonGroupData.Count == 0)
        {
			IEnumerator _request = GM.request.getData(GM.DUNGEON_GROUP+GM.LANGUAGE, "bin/mapGroup.bytes");
			yield return StartCoroutine(_request);

			dungeonGroupData = packer.Unpack<List<dungeonGroupList>>((byte[])_request.Current);
        }
        
        // Must follow the group fetch: it rebuilds totals inside dungeonGroupData from the save
        // data.
        setDungeonGroupHighscore();
		
		loadDungeonGroupImage();
        if (systemDungeonlistData == null || systemDungeonlistData.Count == 0)
        {
			IEnumerator _request = GM.request.getData(GM.DUNGEON_LIST+GM.SYSTEM_MAP_GROUP_ID+"/"+GM.LANGUAGE, "bin/mapList/"+GM.SYSTEM_MAP_GROUP_ID+".bytes");
			yield return StartCoroutine(_request);

			systemDungeonlistData = packer.Unpack<List<dungeonList>>((byte[])_request.Current);
        }
        
        // Needs jobLibraryData and GM.message from loadInitData, which is why this coroutine is
        // started only at its end.
        makeOpening();

		menuCanvas.transform.FindChild("initBlack").gameObject.SetActive(false);

		version.text = "Ver "+GM.VERSION;
       
    }

	/// <summary>
	/// Returns true only when a group with this id exists and its clearedDungeon count is 0; an
	/// unknown id returns false.
	/// </summary>
	public bool checkDungeonClear(int dungeonID) {
		for (int i1=0;i1<dungeonGroupData.Count;i1++) {
			if (dungeonGroupData[i1].id == dungeonID && dungeonGroupData[i1].clearedDungeon == 0) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// PlayerPrefs key GOOGLPLAYLOGIN holds 1 after a successful sign-in, so a returning user is
	/// signed in again without tapping.
	/// </summary>
	public void playGameAutoLogin() {
		int gPlayLogin = PlayerPrefs.GetInt("GOOGLPLAYLOGIN",0);
		if (gPlayLogin == 1) {
			playGameLogin();
		}
	}

	/// <summary>
	/// Toggles sign-in. When signed in, it signs out, hides the play icon and stores 0. Otherwise
	/// it activates the Play Games platform and authenticates; the callback stores the user's name,
	/// id and picture in GM, remembers success in PlayerPrefs and shows the icon. Both paths end in
	/// setStatus so the rank button replaces the login button, or the reverse.
	/// </summary>
	public void playGameLogin() {
		GameObject playIcon = menuCanvas.transform.FindChild("topPanel").transform.FindChild("play").gameObject;
		
		if (GM.playGameLogin) {
			((PlayGamesPlatform)Social.Active).SignOut();
			playIcon.SetActive(false);
			GM.playGameLogin = false;
			PlayerPrefs.SetInt("GOOGLPLAYLOGIN",0);
			setStatus();
		} else {
			PlayGamesPlatform.Activate();
			Social.localUser.Authenticate((bool success) => {
				if (success) {
					GM.playGameLogin = true;
					PlayerPrefs.SetInt("GOOGLPLAYLOGIN",1);
					GM.UserName = Social.localUser.userName;
					GM.UserID = Social.localUser.id;
					GM.ProfilePic = Social.localUser.image;
					playIcon.SetActive(true);
				} else {
					GM.playGameLogin = false;
					playIcon.SetActive(false);
				}
				setStatus();
			});
		}	
	}

	/// <summary>
	/// Does nothing unless signed in. n == 100 reports the achievement as fully unlocked through
	/// ReportProgress; any other n is passed to IncrementAchievement as a step count.
	/// </summary>
	public void setAchievement(string id, int n) {
		
		if (GM.playGameLogin) {
			if (n == 100) {
				((PlayGamesPlatform)Social.Active).ReportProgress(id, n, (bool success) => {
					if (success) {
					}
				});
			} else {
				((PlayGamesPlatform)Social.Active).IncrementAchievement(id, n, (bool success) => {
					if (success) {
					}
				});
			}
		}
	}

	/// <summary>
	/// Posts score to leaderboard id, but only when the current group has a leaderboard and the
	/// user is signed in. It reads nowDungeonGroup, so that must be set.
	/// </summary>
	public void setLeaderborad(string id, int score) {
		if (nowDungeonGroup.leaderboardID != string.Empty && GM.playGameLogin) {
			((PlayGamesPlatform)Social.Active).ReportScore(score, id, (bool success) => {
				if (success) {
				}
			});
		}
	}

	/// <summary>
	/// Opens the Play Games leaderboard of the group currently shown.
	/// </summary>
	public void viewLeaderborad() {
		GC.playSE(1);
		((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(nowDungeonGroup.leaderboardID);
		Debug.Log(nowDungeonGroup.leaderboardID);
	}

	public void viewAchievement() {
		GC.playSE(1);
		((PlayGamesPlatform)Social.Active).ShowAchievementsUI();
	}

	/// <summary>
	/// Builds the title-screen demo dungeon from message 28, a comma-separated list of
	/// mapData,eventTable pairs. Random.Range with an int maximum excludes it, so any pair can be
	/// chosen, e.g. "3,7,5,9" holds 2 pairs and pick 1 gives mapData 5 and eventTable 9. Group id 0
	/// is passed to startDungeon.
	/// </summary>
	public void makeOpening() {
		string[] SYSTEM_MAPS_DATA = GM.message[28].Split(',');

		int nowSystemMap = UnityEngine.Random.Range(0,SYSTEM_MAPS_DATA.Length/2);

		dungeonList toDungeon = new dungeonList();
		
		toDungeon.id = 14;
		toDungeon.name = string.Empty;
		toDungeon.mapTable = 1;
		toDungeon.mapData = int.Parse(SYSTEM_MAPS_DATA[nowSystemMap*2]);
		toDungeon.eventTable = int.Parse(SYSTEM_MAPS_DATA[nowSystemMap*2+1]);
		
		GC.startDungeon(toDungeon, jobLibraryData,0);
		
		setStatus();	
		GameObject.FindWithTag("MainCamera").SendMessage("initialize",26);	
	}

	/// <summary>
	/// Starts the start dungeon, the system floor with id 215; if no floor has that id, an empty
	/// dungeonList is passed. The move flag is stored, not applied, because startDungeonOK copies
	/// it into GC.nowPlaying later. The item shop is rebuilt first, and -2 is passed as the group
	/// id.
	/// </summary>
	public void makeStartDungeon(bool stDungeonMove) {
		this.stDungeonMove = stDungeonMove;
		dungeonList toDungeon = new dungeonList();
		
        for (int i1 = 0; i1 < systemDungeonlistData.Count; i1++)
        {
            if (systemDungeonlistData[i1].id == 215)
            {
                 toDungeon = systemDungeonlistData[i1];
                break;
            }
        }
		menuCanvas.transform.FindChild("itemShop").GetComponent<itemShop>().makeItems();
		GC.startDungeon(toDungeon, jobLibraryData,-2);
		GameObject.FindWithTag("MainCamera").SendMessage("initialize",26);
	}

	/// <summary>
	/// Whether the start dungeon lets the player move once startDungeonOK is called; true after the
	/// title or the tomb, false after a normal run.
	/// </summary>
	private bool stDungeonMove;
	public void startDungeonOK() {
		GC.nowPlaying = stDungeonMove;
	}

    /// <summary>
    /// cl true applies sw after a 0.3 s delay through changeNowPlaying; false applies it at once.
    /// </summary>
    public void nowPlayingChange(bool sw, bool cl)
    {
        if (cl)
        {
            StartCoroutine(changeNowPlaying(sw));
        } else
        {
            GC.nowPlaying = sw;
        }
    }

    IEnumerator changeNowPlaying(bool sw)
    {
        yield return new WaitForSeconds(0.3f);
        GC.nowPlaying = sw;
    }

    /// <summary>
    /// Overload that applies sw after tm seconds.
    /// </summary>
    public void nowPlayingChange(bool sw, float tm)
    {
        StartCoroutine(changeNowPlayingTime(tm, sw));
    }

    IEnumerator changeNowPlayingTime(float tm, bool sw)
    {
        yield return new WaitForSeconds(tm);
        GC.nowPlaying = sw;
    }

	/// <summary>
	/// Recomputes each group's total high score, cleared-floor count and big-coin total by
	/// resetting them to 0 and summing the save's floors by groupID; floors whose group is not in
	/// the table are skipped. It then posts the current group's total to its leaderboard and
	/// unlocks an achievement for each of the listed group ids whose cleared count equals its floor
	/// count. A group with count 0 is never treated as complete.
	/// </summary>
	public void setDungeonGroupHighscore() {
        for (int i = 0; i < dungeonGroupData.Count; i++)
        {
            dungeonGroupData[i].highScore = 0;
            dungeonGroupData[i].clearedDungeon = 0;
            dungeonGroupData[i].totalBigcoins = 0;
         }
        for (int i = 0; i < GM.MyData.myDungeons.Count; i++)
        {
            int groupId = dungeonGroupData.FindIndex(x => x.id == GM.MyData.myDungeons[i].groupID);
            if (groupId != -1)
            {
                dungeonGroupData[groupId].highScore += GM.MyData.myDungeons[i].highScore;
                if (GM.MyData.myDungeons[i].cleared)
                {
                    dungeonGroupData[groupId].clearedDungeon++;
                }
                dungeonGroupData[groupId].totalBigcoins += GM.MyData.myDungeons[i].bigcoin;
            }
               
        }
        if (nowDungeonGroup != null)
        {
            setLeaderborad(nowDungeonGroup.leaderboardID, nowDungeonGroup.highScore);
        }
        for (int i = 0; i < dungeonGroupData.Count; i++)
        {
            if (dungeonGroupData[i].clearedDungeon == dungeonGroupData[i].count && dungeonGroupData[i].clearedDungeon != 0)
            {
                switch (dungeonGroupData[i].id)
                {
                    case 3:
                        setAchievement("ACHIEVEMENT_ID_HARD", 100);
                        break;
                    case 8:
                        setAchievement("ACHIEVEMENT_ID_VERYHARD", 100);
                        break;
                    case 6:
                        setAchievement("ACHIEVEMENT_ID_BELIAL", 100);
                        break;
                    case 4:
                        setAchievement("ACHIEVEMENT_ID_HEAVEN", 100);
                        break;
                    case 7:
                        setAchievement("ACHIEVEMENT_ID_HELL", 100);
                        break;
                }
            }
        }
	}
	
	/// <summary>
	/// Return from a normal run: saves, starts the start dungeon with movement off, recomputes
	/// totals, rebuilds the floor list of the group still selected, and may ask for a review. The
	/// banner stays hidden because the floor list is on screen.
	/// </summary>
	public void backFromGame() {
		GM.MyData.save();
		makeStartDungeon(false);
		menuCanvas.active = true;
		gameCanvas.active = false;
		setDungeonGroupHighscore();	
		makeDungeonList();	
		setStatus();
		reviewDialog.pleaseReview();
        BottomBannerShow(false);
	}
	
	/// <summary>
	/// Return from the hero tomb: saves and starts the start dungeon with movement on. The banner
	/// appears after half a second through atokaraAd.
	/// </summary>
	public void backFromTomb() {
		GM.MyData.save();
		makeStartDungeon(true);
		menuCanvas.active = true;
		gameCanvas.active = false;
		setStatus();
        StartCoroutine(atokaraAd());
	}

    /// <summary>
    /// Shows the banner after a 0.5 s wait.
    /// </summary>
    private IEnumerator atokaraAd()
    {
        yield return new WaitForSeconds(0.5f);
        Debug.Log("Show");
        BottomBannerShow(true);
    }

	
	
	/// <summary>
	/// Starts one async image load per group that has an image name; each result is cached in that
	/// group's imageTexture by list index.
	/// </summary>
	private void loadDungeonGroupImage() {	
		for (int i1=0; i1<dungeonGroupData.Count; i1++) {
			if (dungeonGroupData[i1].image != null && dungeonGroupData[i1].image != string.Empty) {
				StartCoroutine(loadTextureDungeonGroup(dungeonGroupData[i1].image,i1));
			}
		}
	}
	private void makeDungeonGroup() {
	}
	
	/// <summary>
	/// Fetches a group image and stores it on the group at index id, which must still be valid when
	/// the load finishes.
	/// </summary>
	private IEnumerator loadTextureDungeonGroup(string url,int id) {

		IEnumerator _imageLoad = GM.request.getImageTexture(GM.IMAGE_GROUP+url, "img/mapGroup/"+url);
		yield return StartCoroutine(_imageLoad);
		
		Texture2D tempTexture = (Texture2D)_imageLoad.Current;
		dungeonGroupData[id].imageTexture = tempTexture;
	}
	
	/// <summary>
	/// Same as the overload above, but also puts the texture on toObj's RawImage.
	/// </summary>
	private IEnumerator loadTextureDungeonGroup(string url,GameObject toObj,int id) {

		IEnumerator _imageLoad = GM.request.getImageTexture(GM.IMAGE_GROUP+url, "img/mapGroup/"+url);
		yield return StartCoroutine(_imageLoad);
		
		Texture2D tempTexture = (Texture2D)_imageLoad.Current;
		toObj.GetComponent<RawImage>().texture = tempTexture;
		dungeonGroupData[id].imageTexture = tempTexture;
	}
	
	/// <summary>
	/// Loads a job portrait into toObj and caches it on the job at index id, so setStatus and
	/// setHeroStatus reuse it next time.
	/// </summary>
	private IEnumerator loadTextureJob(string url,GameObject toObj,int id) {

		IEnumerator _imageLoad = GM.request.getImageTexture(GM.IMAGE_JOB+url, "img/job/"+url);
		yield return StartCoroutine(_imageLoad);

		Texture2D tempTexture = (Texture2D)_imageLoad.Current;
		toObj.GetComponent<RawImage>().texture = tempTexture;
		jobLibraryData[id].imageTexture = tempTexture;

	}
	
	/// <summary>
	/// Loads a floor image for a list button. The null check covers a button destroyed during the
	/// load (destroyed Unity objects compare equal to null); in that case nothing is cached and the
	/// next list build loads the image again.
	/// </summary>
	private IEnumerator loadTextureDungeon(string url,GameObject toObj,int id) {
		
		IEnumerator _imageLoad = GM.request.getImageTexture(GM.IMAGE_MAP+url, "img/map/"+url);
		yield return StartCoroutine(_imageLoad);

		Texture2D tempTexture = (Texture2D)_imageLoad.Current;
		if(toObj != null) {
			toObj.GetComponent<RawImage>().texture = tempTexture;
			dungeonlistData[id].imageTexture = tempTexture;
		}
	}
	
	/// <summary>
	/// Finds the group by id, falling back to an empty group, pauses play and asks for
	/// confirmation. Yes loads the group's floors; no resumes play after 0.3 s.
	/// </summary>
	public void enterDungeon(int id) {
		
		dungeonGroupList toDungeon = new dungeonGroupList();
		
		for(int i1=0; i1<dungeonGroupData.Count; i1++) {
			if (dungeonGroupData[i1].id == id) {
				toDungeon = dungeonGroupData[i1];
				break;
			}
		}
		
		GC.nowPlaying = false;		

		mainDialog.view((bool success) => {
			if (success) {
				mainDialog.closeDialog();
				StartCoroutine(loadDungeonList(toDungeon));
			} else {
				nowPlayingChange(true, true);
			}
		}, "<color=yellow><size=60>"+toDungeon.name+ "</size></color>\n"+toDungeon.description);
	}
	
	/// <summary>
	/// Does nothing while a list is already being prepared. Otherwise it records the group as
	/// current, downloads its floors only when they differ from the cached group, scrolls the grid
	/// back to the top and builds the buttons.
	/// </summary>
	IEnumerator loadDungeonList(dungeonGroupList listid) {
		if (!nowDungeonlistPrepareing) {
			ObjectPacker packer = new ObjectPacker();

			nowDungeonlistPrepareing = true;

			nowDungeonGroup = listid;
			if (lastDungeonGroupID != listid.id) {
				
				IEnumerator _request = GM.request.getData(GM.DUNGEON_LIST+listid.id+"/"+GM.LANGUAGE, "bin/mapList/"+listid.id+".bytes");
				yield return StartCoroutine(_request);
				
				dungeonlistData = packer.Unpack<List<dungeonList>>((byte[])_request.Current);

				lastDungeonGroupID = listid.id;
			}
			dungeonListGrid.transform.FindChild("GridGroup").gameObject.transform.localPosition = new Vector3(0,0,0);
			makeDungeonList();
		}
	}
	
	/// <summary>
	/// Builds one button per floor of nowDungeonGroup and sizes the grid. Floors marked unlockFlg
	/// that have no save record get a new ownedDungeon entry, so they appear unlocked; floors still
	/// without a record show a lock and an unlock button. A name starting with "*" shows the
	/// coming-soon text. The status panel and banner are hidden while the list is open.
	/// </summary>
	private void makeDungeonList() {
		hideStatus();
        BottomBannerShow(false);
		menuPanel.transform.FindChild("black").gameObject.SetActive(true);
		menuPanel.transform.FindChild("back").gameObject.SetActive(true);
		menuPanel.transform.FindChild("listGroup").gameObject.SetActive(true);
        
		// Groups with a leaderboard show the total score and either the rank button (signed in) or
		// the login button; groups without one show the change-dungeon button.
		if (nowDungeonGroup.leaderboardID != string.Empty) {
			menuPanel.transform.FindChild("listGroup/totaltx").gameObject.active = true;
			menuPanel.transform.FindChild("changeDungeon").gameObject.active = false;
			if (GM.playGameLogin) {
				menuPanel.transform.FindChild("listGroup/btnRank").gameObject.active = true;
				menuPanel.transform.FindChild("listGroup/miniPlay").gameObject.active = false;
			} else {
				menuPanel.transform.FindChild("listGroup/btnRank").gameObject.active = false;
				menuPanel.transform.FindChild("listGroup/miniPlay").gameObject.active = true;
			}
		} else {
			menuPanel.transform.FindChild("listGroup/totaltx").gameObject.active = false;
			checkFont(menuPanel.transform.FindChild("changeDungeon/text").GetComponent<Text>());
			menuPanel.transform.FindChild("changeDungeon/text").GetComponent<Text>().text = GM.message[14];
			menuPanel.transform.FindChild("changeDungeon").gameObject.active = true;
		}
		
		int totalscore = 0;
		
		menuPanel.transform.FindChild("dungeinImage").GetComponent<RawImage>().texture = nowDungeonGroup.imageTexture;

		int listcounter = 0;
		
		for (int i1 = 0; i1 < dungeonlistData.Count; i1++) {
			// iData is the floor's index in the save's myDungeons, or -1 when the floor has no
			// record, meaning it is locked.
			int iData = GM.MyData.myDungeons.FindIndex(x => x.id == dungeonlistData[i1].id);
			if (iData == -1 && dungeonlistData[i1].unlockFlg) {
				GM.MyData.myDungeons.Add(new ownedDungeon(dungeonlistData[i1].id,0,0,0,false,nowDungeonGroup.id));
				iData = GM.MyData.myDungeons.Count -1;
			}

			GameObject g = (GameObject)Instantiate(dungeonListButton, new Vector3(0,0,0), Quaternion.identity);
			g.transform.parent = dungeonListGrid.transform.FindChild("GridGroup").gameObject.transform;			
			g.transform.localScale = new Vector3(1,1,1);
			
			string dungeonName = dungeonlistData[i1].name;
			// An empty name becomes two spaces so Substring(0,1) below has a character to read.
			if (dungeonName == string.Empty) {
				dungeonName = "  ";
			}
			// The three big-coin icons start at 10% alpha and are lit in order by bigcoin count: 1
			// lights big1, 2 lights big1 and big2, 3 or more light all three.
			if (iData != -1 && dungeonName.Substring(0,1) != "*") {
				g.transform.FindChild("big1").GetComponent<Image>().color = new Color(1,1,1,0.1f);
				g.transform.FindChild("big2").GetComponent<Image>().color = new Color(1,1,1,0.1f);
				g.transform.FindChild("big3").GetComponent<Image>().color = new Color(1,1,1,0.1f);

				if (dungeonlistData[i1].image != null && dungeonlistData[i1].image != string.Empty) {
					// The floor image is loaded once and reused from imageTexture on later builds.
					if (dungeonlistData[i1].imageTexture == null) {
						StartCoroutine(loadTextureDungeon(dungeonlistData[i1].image,g.transform.FindChild("background").gameObject,i1));
					} else {
						g.transform.FindChild("background").GetComponent<RawImage>().texture = dungeonlistData[i1].imageTexture;
					}
				}
				
				if (GM.MyData.myDungeons[iData].cleared) {
					g.transform.FindChild("floorTx").GetComponent<Text>().color = ToRGBA(0xe1e1e1ff);
					g.transform.FindChild("Text").GetComponent<Text>().color = ToRGBA(0xffffffff);
				} else {
					g.transform.FindChild("floorTx").GetComponent<Text>().color =ToRGBA(0xff9d00ff);
					g.transform.FindChild("Text").GetComponent<Text>().color = ToRGBA(0xffffffff);
				}
				
				g.transform.FindChild("record").gameObject.SetActive(GM.MyData.myDungeons[iData].cleared);
				
				// A save record with count 0 gets the "new" marker.
				if (GM.MyData.myDungeons[iData].count == 0) {
					g.transform.FindChild("new").gameObject.active = true;
				} else {
					g.transform.FindChild("new").gameObject.active = false;
				}
				
				// The button gets its list index, which clickDungeonList later receives to pick
				// dungeonlistData[listid].
				g.SendMessage("setid",i1);
				checkFont(g.transform.FindChild("Text").GetComponent<Text>());
				g.transform.FindChild("Text").GetComponent<Text>().text = dungeonlistData[i1].name;
				g.transform.FindChild("highscore").gameObject.active = true;
				g.transform.FindChild("highscore").GetComponent<Text>().text = zeroText(GM.MyData.myDungeons[iData].highScore,6);
				if (GM.MyData.myDungeons[iData].bigcoin > 0) {
					g.transform.FindChild("big1").GetComponent<Image>().color = new Color(1,1,1,1);
				}
				if (GM.MyData.myDungeons[iData].bigcoin > 1) {
					g.transform.FindChild("big2").GetComponent<Image>().color = new Color(1,1,1,1);
				}
				if (GM.MyData.myDungeons[iData].bigcoin > 2) {
					g.transform.FindChild("big3").GetComponent<Image>().color = new Color(1,1,1,1);
				}
				totalscore += GM.MyData.myDungeons[iData].highScore;
				
				// The difficulty bar is 380 units wide at difficulty 10, e.g. difficulty 5 gives
				// 190.
				g.transform.FindChild("difficutlty_mask").GetComponent<RectTransform>().sizeDelta = new Vector2((380*(dungeonlistData[i1].difficulty)/10.0f),30);
				g.transform.FindChild("cleartime").GetComponent<Text>().text = dungeonlistData[i1].finishTime.ToString();

                // (difficulty - 1) / 2 is computed in integers before the ceiling, e.g. difficulty
                // 1 gives 0 "EASY", 4 gives 1 "NORMAL" and 9 gives 4 "NIGHTMARE".
                g.transform.FindChild("difficulitytx").GetComponent<Text>().text = barText[Mathf.CeilToInt((float)((dungeonlistData[i1].difficulty - 1) / 2))];

			} else {
				g.transform.FindChild("big1").gameObject.SetActive(false);
				g.transform.FindChild("big2").gameObject.SetActive(false);
				g.transform.FindChild("big3").gameObject.SetActive(false);
				g.transform.FindChild("background").gameObject.SetActive(false);
				g.transform.FindChild("floorTx").GetComponent<Text>().color = ToRGBA(0x727272ff);
				g.transform.FindChild("new").gameObject.active = false;
				g.transform.FindChild("Text").GetComponent<Text>().text = string.Empty;
				g.transform.FindChild("highscore").gameObject.active = false;
				g.transform.FindChild("record").gameObject.SetActive(false);
				g.transform.FindChild("cleartimeicon").gameObject.SetActive(false);
	            g.transform.FindChild("difficulitytx").gameObject.SetActive(false);
				g.transform.FindChild("difficutlty_mask").gameObject.SetActive(false);
				g.transform.FindChild("difficutlty_back").gameObject.SetActive(false);
				g.transform.FindChild("cleartime").gameObject.SetActive(false);
				if (dungeonName.Substring(0,1) == "*") {
					checkFont(g.transform.FindChild("coming").GetComponent<Text>());
					g.transform.FindChild("coming").GetComponent<Text>().text = GM.message[18];
					g.transform.FindChild("coming").gameObject.SetActive(true);
				} else {
					g.transform.FindChild("unlock").gameObject.SetActive(true);
					g.SendMessage("setUnlockid", i1);
					g.transform.FindChild("lockedImage").gameObject.SetActive(true);
				}
			}
			
			// The first floor is labelled "1F" and floor i after it "B"+i, e.g. index 3 gives
			// "B3".
			if (i1 == 0) {
				g.transform.FindChild("floorTx").GetComponent<Text>().text = "1F";
			} else {
				g.transform.FindChild("floorTx").GetComponent<Text>().text = "B"+i1;
			}
			listcounter ++;
		}

		RectTransform rc = dungeonListGrid.transform.FindChild("GridGroup").GetComponent<RectTransform>();
		// Grid height allows one extra 280-unit row, e.g. 10 floors give 3080.
		rc.sizeDelta = new Vector2(960,((listcounter+1)*280));
		
		checkFont(menuPanel.transform.FindChild("listGroup/name").GetComponent<Text>());
		menuPanel.transform.FindChild("listGroup/name").GetComponent<Text>().text = nowDungeonGroup.name;
		// Total of the high scores on the unlocked floors, padded to 7 digits.
		menuPanel.transform.FindChild("listGroup/highscore").GetComponent<Text>().text = zeroText(totalscore,7);
		
		System.GC.Collect();
		dungeonListGrid.SetActive(true);
	}
	
	private void makeEnd() {
		nowButtonPressed = false;
	}
	
	/// <summary>
	/// After confirmation, spends 300 gold (0 when GM.DEBUG) to create a save record for the floor,
	/// which unlocks it, then rebuilds the list. When gold is short it shows message 5 and resets
	/// btnClick so the dialog can be pressed again; the click guard is released in every branch.
	/// </summary>
	public void clickUnlockDungeonFloor(int listid) {
		if (!nowButtonPressed) {
			GC.playSE(1);
			nowButtonPressed = true;
			
			mainDialog.view((bool success) => {
				if (success) {
					int getGold=300;
					if (GM.DEBUG) {getGold = 0;}
					if (GM.MyData.gold >= getGold) {
						GC.playSE(2);
						GM.MyData.gold -= getGold;
						mainDialog.closeDialog();
						setStatus();
						clearDungeonList();
						GM.MyData.myDungeons.Add(new ownedDungeon(dungeonlistData[listid].id,0,0,0,false,nowDungeonGroup.id));
						makeDungeonList();
					} else {
						mainMessage.view(GM.message[5]);
						mainDialog.btnClick = false;
					}
					nowButtonPressed = false;
				} else {
					nowButtonPressed = false;
				}
			}, GM.message[27]);
		}
	}
	
	/// <summary>
	/// Unpacks 0xRRGGBBAA into a Color with channels from 0 to 1, e.g. 0x80FF0040 gives r≈0.502,
	/// g=1, b=0, a≈0.251.
	/// </summary>
	public static Color ToRGBA(uint val) {
        const float inv255f = 1.0f / 255.0f; // 1/255
        Color c = Color.black;
        c.r = inv255f * ((val >> 24) & 0xFF);
        c.g = inv255f * ((val >> 16) & 0xFF);
        c.b = inv255f * ((val >> 8) & 0xFF);
        c.a = inv255f * ((val >> 0) & 0xFF);
        return c;
    }
	
	/// <summary>
	/// Guarded by nowButtonPressed: hides the banner, clears every list button and its children,
	/// unloads unused assets, then starts the floor through clickDungeonListAfter.
	/// </summary>
	public void clickDungeonList(int listid) {
		if (!nowButtonPressed) {
			nowButtonPressed = true;
			GC.playSE(1);
            BottomBannerShow(false);
			menuPanel.transform.FindChild("changeDungeon").gameObject.active = false;
			foreach (Transform child in dungeonListGrid.transform.FindChild("GridGroup").gameObject.transform) {
				// The texture reference is dropped before the destroy, so UnloadUnusedAssets can
				// release the floor images.
				child.FindChild("background").GetComponent<RawImage>().texture = null;
				foreach (Transform child2 in child.transform) {
					Destroy(child2.gameObject);
				}
				Destroy(child.gameObject);
			}
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			clickDungeonListAfter(listid);
		}
	}
	
	/// <summary>
	/// Resets the demo, cancels every LeanTween tween, releases the click guard and starts the
	/// chosen floor of the current group before hiding the menu.
	/// </summary>
	public void clickDungeonListAfter(int listid) {
		GC.resetOpening();
		foreach (Transform child in dungeonListGrid.transform.FindChild("GridGroup").gameObject.transform) {
			Destroy(child.gameObject);
		}
		LeanTween.cancelAll(false);
		System.GC.Collect();					
		nowButtonPressed = false;
		GC.startDungeon(dungeonlistData[listid], jobLibraryData, nowDungeonGroup.id);
		menuCanvas.active = false;
	}
	
	/// <summary>
	/// Leaves the title: destroys the title panel, shows the status panel and banner, resets the
	/// demo and starts the start dungeon with movement on. Clearing openingDemo lets later
	/// orientation changes resize the player and controller.
	/// </summary>
	public void pressStart() {	
		setStatus();
		GC.playSE(33);
		interfaceCanvas.SetActive(true);
		showStatus();
		menuCanvas.transform.FindChild("topPanel").gameObject.SetActive(false);		
		Destroy(menuCanvas.transform.FindChild("topPanel").gameObject);

		menuPanel.transform.localPosition = new Vector3(0,menuPanel.transform.localPosition.y,0);
		GC.resetOpening();

        BottomBannerShow(true);

		makeStartDungeon(true);
		openingDemo = false;
	}
	
	/// <summary>
	/// iTween update callback for the cross-fade: the menu's alpha follows value and the title's
	/// alpha is its complement, e.g. 0.3 gives menu 0.3 and title 0.7.
	/// </summary>
	void UpdateHandler(float value){
		menuGroup.alpha = value;
		topGroup.alpha = 1 - value;
    }
	
	void endFade() {
		menuCanvas.transform.FindChild("topPanel").gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Shows the title panel again and tweens value from 1 to 0 over 0.3 s, so the menu fades out
	/// while the title fades in; endFade2 then moves the menu off screen.
	/// </summary>
	public void backToTitle() {

        BottomBannerShow(false);
		GC.playSE(1);
		menuCanvas.transform.FindChild("topPanel").gameObject.SetActive(true);
		menuGroup = menuPanel.GetComponent<CanvasGroup>();
		topGroup = menuCanvas.transform.FindChild("topPanel").GetComponent<CanvasGroup>();
		
		iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0f, "time", 0.3f, "onupdate", "UpdateHandler", "oncomplete", "endFade2", "oncompletetarget", gameObject));
	}

	/// <summary>
	/// x = 1000 puts the menu panel off screen; pressStart puts it back at x = 0.
	/// </summary>
	void endFade2() {
		menuPanel.transform.localPosition = new Vector3(1000,menuPanel.transform.localPosition.y,0);
	}

	/// <summary>
	/// Same teardown as in clickDungeonList: drops each button's texture, destroys the buttons,
	/// then unloads unused assets and collects garbage.
	/// </summary>
	public void clearDungeonList() {
		foreach (Transform child in dungeonListGrid.transform.FindChild("GridGroup").gameObject.transform) {
			child.FindChild("background").GetComponent<RawImage>().texture = null;
			foreach (Transform child2 in child.transform) {
				Destroy(child2.gameObject);
			}
			Destroy(child.gameObject);
		}
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	/// <summary>
	/// Closes the floor list, shows the status panel and banner, and resumes play after 0.3 s.
	/// Clearing nowDungeonlistPrepareing allows the next group pick.
	/// </summary>
	public void backDungeonGroup() {
		GC.playSE(1);
		nowDungeonlistPrepareing = false;
        Debug.Log("Show");
        BottomBannerShow(true);
		menuPanel.transform.FindChild("back").gameObject.SetActive(false);
		menuPanel.transform.FindChild("listGroup").gameObject.SetActive(false);
		clearDungeonList();
		showStatus();
		menuPanel.transform.FindChild("changeDungeon").gameObject.active = false;
		menuPanel.transform.FindChild("black").gameObject.SetActive(false);
		nowPlayingChange(true, true);
	}
	
	/// <summary>
	/// Play state and banner state saved by viewHeromenu and restored when the hero menu closes.
	/// </summary>
	private bool tempPlaying;
	private bool tempBanner;
	void Update () {}
	
	/// <summary>
	/// Left-pads num with zeros to keta characters, e.g. zeroText(42, 6) is "000042"; a number
	/// already keta digits or longer is returned unchanged.
	/// </summary>
	public string zeroText(int num, int keta) {
		string returnText = string.Empty;
		for (int i1 = num.ToString().Length; i1 < keta; i1++) {
			returnText += "0";
		}
		return returnText+num.ToString();
	}
	
	/// <summary>
	/// Puts the status panel at its visible anchor for the current orientation.
	/// </summary>
	public void showStatus() {
		if (GM.Landscape==1) {
			statusPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(5,-5);
		} else {
			statusPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(22,-127);
		}
	}
	
	/// <summary>
	/// y = 500 is the hidden position; setOrien tests that value to decide whether to reposition
	/// the panel.
	/// </summary>
	public void hideStatus() {
		statusPanel.transform.localPosition = new Vector3(0,500,0);
	}
	
	/// <summary>
	/// Refreshes the status panel for nowHero: equipped-item image and bonuses, gold and key
	/// counts, portrait, level, exp bar and derived stats. Equipped item 999 means nothing is
	/// equipped. Bonus slots are 0 hp, 1 blood, 2 attack, 3 defence, 4 potion, 5 arrow, 6 bom.
	/// GM.MAXEXP is recomputed here, so the exp bar and later purchases use the current level.
	/// </summary>
	public void setStatus() {
		int[] itembonus = new int[10];

		for (int i1=0; i1<9; i1++) {
			itembonus[i1] = 0;
		}
		
		float hpbonus = 1;
							
		if (GM.MyData.equipedItem != 999) {
			GM.MyData.items[GM.MyData.equipedItem].setItemImage(statusPanel.transform.FindChild("equip").transform);
			statusPanel.transform.FindChild("equip/equiptext").gameObject.SetActive(false);
			itembonus[0] = GM.MyData.items[GM.MyData.equipedItem].getHp();
			itembonus[1] = GM.MyData.items[GM.MyData.equipedItem].getBlood();
			itembonus[2] = GM.MyData.items[GM.MyData.equipedItem].getAttack();
			itembonus[3] = GM.MyData.items[GM.MyData.equipedItem].getDeffence();
			itembonus[4] = GM.MyData.items[GM.MyData.equipedItem].getPotion();
			itembonus[5] = GM.MyData.items[GM.MyData.equipedItem].getArrow();
			itembonus[6] = GM.MyData.items[GM.MyData.equipedItem].getBom();
			hpbonus = GM.MyData.items[GM.MyData.equipedItem].getHp50();
		} else {
			statusPanel.transform.FindChild("equip/effect").gameObject.SetActive(false);
			statusPanel.transform.FindChild("equip/Image").gameObject.SetActive(false);
			statusPanel.transform.FindChild("equip/option").gameObject.SetActive(false);
			statusPanel.transform.FindChild("equip/equiptext").gameObject.SetActive(true);
		}
		
		goldPanel.transform.FindChild("baseblack/gold").GetComponent<Text>().text = zeroText(GM.MyData.gold,5);
		goldPanel.transform.FindChild("baseblack/silverKey").GetComponent<Text>().text = zeroText(GM.MyData.key,3);
		
		// The portrait comes from the job's cached texture, an async load, or the question-mark
		// fallback when the job has no image name.
		if (jobLibraryData[nowHero.id].image != string.Empty && jobLibraryData[nowHero.id].image != null) {
			
			if (jobLibraryData[nowHero.id].imageTexture == null) {
				StartCoroutine(loadTextureJob(jobLibraryData[nowHero.id].image, statusPanel.transform.FindChild("heroImage").gameObject, nowHero.id));
			} else {
				statusPanel.transform.FindChild("heroImage").GetComponent<RawImage>().texture = jobLibraryData[nowHero.id].imageTexture;
			}
		} else {
				
			Texture2D texture = Resources.Load("UIparts/question") as Texture2D;
			statusPanel.transform.FindChild("heroImage").GetComponent<RawImage>().texture = texture;
		}
		
		checkFont(statusPanel.transform.FindChild("heroname").GetComponent<Text>());
		statusPanel.transform.FindChild("heroname").GetComponent<Text>().text = jobLibraryData[nowHero.id].name;
		statusPanel.transform.FindChild("level").GetComponent<Text>().text = nowHero.level.ToString();
		GM.MAXEXP = setMaxEXP();
		statusPanel.transform.FindChild("exp").transform.localScale = new Vector2(nowHero.exp/GM.MAXEXP,1.0f);
        statusPanel.transform.FindChild("item1tx").GetComponent<Text>().text = (jobLibraryData[nowHero.id].itemArrow + itembonus[5]).ToString();
        statusPanel.transform.FindChild("item2tx").GetComponent<Text>().text = (jobLibraryData[nowHero.id].itemBom + itembonus[6]).ToString();
        statusPanel.transform.FindChild("item3tx").GetComponent<Text>().text = (jobLibraryData[nowHero.id].itemPotion + itembonus[4]).ToString();
		checkFont(statusPanel.transform.FindChild("description").GetComponent<Text>());
		statusPanel.transform.FindChild("description").GetComponent<Text>().text = jobLibraryData[nowHero.id].description;

		statusPanel.transform.FindChild("st_attackTx").GetComponent<Text>().text = (jobLibraryData[nowHero.id].attack + nowHero.level / GM.ATTACKRATE + itembonus[2]).ToString();
		// Defence is shown inverted from 150, e.g. base defence 100 at level 0 with no item shows
		// 50.
		statusPanel.transform.FindChild("st_deffenceTx").GetComponent<Text>().text = (150 - (jobLibraryData[nowHero.id].defence - nowHero.level / GM.DEFENCERATE) + itembonus[3]).ToString();

		// Speed sums moveSpeed and both attack waits, scaled by 100. Exactly 35 shows "NORM" in
		// white, below 35 "FAST" (yellow when at most 3, else blue), above 35 "SLOW" (red when at
		// least 5, else purple). An equipped item with effect 7 uses job 9's figures.
		float tvSpeed = jobLibraryData[nowHero.id].moveSpeed * 100 + jobLibraryData[nowHero.id].attackWaitBefore * 100 + jobLibraryData[nowHero.id].attackWaitAfter * 100;
		if (GM.MyData.equipedItem != 999 && GM.MyData.items[GM.MyData.equipedItem].effect == 7) {tvSpeed = jobLibraryData[9].moveSpeed * 100 + jobLibraryData[9].attackWaitBefore * 100 + jobLibraryData[9].attackWaitAfter * 100;}
		if ( tvSpeed == 35) {
			statusPanel.transform.FindChild("st_speedTx").GetComponent<Text>().text = "NORM";
			statusPanel.transform.FindChild("st_speedTx").GetComponent<Text>().color = new Color(1,1,1);
		} else if (tvSpeed < 35 ) {
			statusPanel.transform.FindChild("st_speedTx").GetComponent<Text>().text = "FAST";
            if (tvSpeed <= 3) { statusPanel.transform.FindChild("st_speedTx").GetComponent<Text>().color = new Color(1, 1, 0); } else { statusPanel.transform.FindChild("st_speedTx").GetComponent<Text>().color = new Color(0, 0.67f, 1); }
		} else if (tvSpeed > 35 ) {
			statusPanel.transform.FindChild("st_speedTx").GetComponent<Text>().text = "SLOW";
			if (tvSpeed >= 5) { statusPanel.transform.FindChild("st_speedTx").GetComponent<Text>().color = new Color(1, 0, 0); } else { statusPanel.transform.FindChild("st_speedTx").GetComponent<Text>().color = new Color(0.74f, 0, 1); }
		}
		
		if (nowHero.level >= GM.MAXLEVEL) {
			statusPanel.transform.FindChild("star").gameObject.active = true;
		} else {
			statusPanel.transform.FindChild("star").gameObject.active = false;
		}
						  
		// HP adds base, level / HPRATE and the item bonus, multiplies by the item's hp factor,
		// then floors.
		statusPanel.transform.FindChild("hptx").GetComponent<Text>().text = Mathf.Floor(((jobLibraryData[nowHero.id].hp + nowHero.level / GM.HPRATE + itembonus[0]) * hpbonus)).ToString();
		statusPanel.transform.FindChild("bloodtx").GetComponent<Text>().text = (jobLibraryData[nowHero.id].correctionBlood + nowHero.level / GM.BLOODRATE + itembonus[1]).ToString()+"%";
			
		if (GM.playGameLogin) {
			goldPanel.transform.FindChild("btnRank").gameObject.active = true;
			goldPanel.transform.FindChild("miniPlay").gameObject.active = false;
		} else {
			goldPanel.transform.FindChild("btnRank").gameObject.active = false;
			goldPanel.transform.FindChild("miniPlay").gameObject.active = true;
		}
		
		// Config entries 6 to 10 switch badges 1 to 5 on when they equal 1.
		for (int i1 = 6; i1 <= 10; i1++) {
			statusPanel.transform.FindChild("Badge/badge"+(i1-5)).gameObject.SetActive(GM.MyData.getConfig(i1,0)==1?true:false);
		}
	}
	
	/// <summary>
	/// selectedHero saved when the hero menu opens; -1 means the menu is closed, and viewHeromenu
	/// refuses to open it otherwise.
	/// </summary>
	private int backupHero = -1;
	/// <summary>
	/// Opens the 3D hero picker: saves the banner, play state and selected hero, pauses play,
	/// spawns the hero models and hides the overlapping UI. clickChoose keeps the new pick;
	/// clickCancel restores the saved one.
	/// </summary>
	public void viewHeromenu() {
		if (!nowButtonPressed && backupHero == -1) {
			tempBanner = BottomBanner;
            BottomBannerShow(false);
			tempPlaying = GC.nowPlaying;
			GC.nowPlaying = false;
			makeHeromenu();
			
			backupHero = GM.MyData.selectedHero;

			interfaceCanvas.SetActive(false);

			menuPanel.transform.FindChild("black").gameObject.SetActive(false);
			menuPanel.transform.FindChild("returnTop").gameObject.SetActive(false);
			statusPanel.transform.FindChild("changeBtn").gameObject.SetActive(false);
			menuPanel.transform.FindChild("heroTomb").gameObject.SetActive(false);

			heromenu.transform.FindChild("heroCamera").GetComponent<heroCamera>().initialize(heroCount,heroStartPos);
			
			herosPanel.transform.FindChild("choose").gameObject.SetActive(false);
			herosPanel.SetActive(true);
			heromenu.SetActive(true);
		}
	}
	
	/// <summary>
	/// Spawns one model for every job with a non-empty name. Skipped jobs still advance i1, so each
	/// model is named by its job id and matches jobLibraryData, while heroCount counts only those
	/// shown. Models fill a three-row grid, e.g. heroCount 0 sits at (0,0,-3.6), 1 at (1.4,0,-0.6),
	/// 2 at (0,0,2.4) and 4 at (4.2,0,-0.6). Unowned heroes are tinted dark, and max-level owned
	/// heroes get a star on the 3D UI canvas.
	/// </summary>
	public void makeHeromenu() {
		
		GameObject heros = heromenu.transform.FindChild("heros").gameObject;
		
		heromenu.transform.FindChild("heros").transform.localPosition = new Vector3(0,0,0f);
		
		int i1 = 0;
		heroCount=0;
		foreach (jobLibrary tempJoblib in jobLibraryData) {
			if (tempJoblib.name != string.Empty) {
				
				if (i1 == nowHero.id) {
					selectedHeroList = i1;
					heroStartPos = heroCount;
				}
				
				GameObject tPlayer = (GameObject)Resources.Load("players/player"+i1);
				GameObject g = Instantiate(tPlayer,new Vector3(heroCount/3*2.8f+((heroCount%3 == 1)?1.4f:0.0f),0.0f,heroCount%3*3f-3.6f), Quaternion.Euler(0,180,0)) as GameObject;
				g.transform.parent = heros.transform;
				g.AddComponent<heroSelect>();
				g.AddComponent<BoxCollider> ();
				g.GetComponent<BoxCollider>().center = new Vector3 (0,1.0f,0);
				g.GetComponent<BoxCollider>().size =new Vector3 (1,2.0f,1);
				g.name = i1.ToString();
				// Layer 10 is applied to the model and every descendant through SetLayer.
				SetLayer(g.transform, 10);
				if (!GM.MyData.isOwnedHero(i1)) {
					g.transform.FindChild("body").gameObject.GetComponent<Renderer>().material.color = new Color(0.1f, 0.1f, 0.1f);
					g.transform.FindChild("body/arm").gameObject.GetComponent<Renderer>().material.color = new Color(0.1f, 0.1f, 0.1f);
					g.GetComponent<heroSelect>().setActiveSW(true);
				} else {
				
					if (GM.MyData.getHero(i1).level >= GM.MAXLEVEL) {
						GameObject starImage = Instantiate(Resources.Load("UIparts/star"), new Vector3(0f,0.1f,0f),Quaternion.identity) as GameObject;
						starImage.transform.parent = GC.UI3DCanvas.transform;
						starImage.transform.position = g.transform.position + new Vector3(0,1.75f,0);
					}
					
					g.transform.FindChild("body").gameObject.GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f, 1.0f);
					g.transform.FindChild("body/arm").gameObject.GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f, 1.0f);
					g.GetComponent<heroSelect>().setActiveSW(true);
				}
				
				g.GetComponent<heroSelect>().selected = false;
				g.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
				heroCount++;
			}
			i1++;
		}	
		
		// Highlights the current hero's model; selectedHeroList was set when the loop reached
		// nowHero.id.
		heromenu.transform.FindChild("heros/"+selectedHeroList).GetComponent<heroSelect>().changeCurrentHero(true);
		
		GC.playSE(1);
	}
	
	/// <summary>
	/// Called after a hero is bought: grants the hero, brightens its dark model and selects it 0.2
	/// s later.
	/// </summary>
	public void changeOwnedHero(int id) {
	
		GM.MyData.addHero(id);
		GameObject heros = heromenu.transform.FindChild("heros").gameObject;
		GameObject selectedChar = heros.transform.FindChild(id.ToString()).gameObject;
		
		selectedChar.transform.FindChild("body").gameObject.GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f, 1.0f);
		selectedChar.transform.FindChild("body/arm").gameObject.GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f, 1.0f);
		StartCoroutine(afterPurchase(id));
	}

	/// <summary>
	/// selectedHeroList is set to 0 so setHeroStatus sees a different id and refreshes the panel.
	/// </summary>
	private IEnumerator afterPurchase(int id) {
		yield return new WaitForSeconds(0.2f);
		selectedHeroList = 0;
		setHeroStatus(id);
	}

	/// <summary>
	/// Confirms the hero already selected in setHeroStatus, restores play and tells the player
	/// object to switch character.
	/// </summary>
	public void clickChoose() {
		GC.nowPlaying = tempPlaying;
		GC.playerScript.changeChara();
		
		endHeroMenu();
	}
	
	/// <summary>
	/// Restores the hero selected before the menu opened and refreshes the status panel.
	/// </summary>
	public void clickCancel() {
		GC.nowPlaying = tempPlaying;
		GM.MyData.selectedHero = backupHero;

		nowHero = GM.MyData.getCurrentHero();
		setStatus();
		endHeroMenu();
	}
	
	/// <summary>
	/// Tears the hero menu down: destroys the models and every object tagged HeroMenu, clears the
	/// backupHero guard, ends purchase mode and restores the banner state saved on entry.
	/// </summary>
	private void endHeroMenu() {
		GC.playSE(1);
		statusPanel.transform.FindChild("changeBtn").gameObject.SetActive(true);
		
		interfaceCanvas.SetActive(true);
		herosPanel.transform.FindChild("buyhero").gameObject.SetActive(false);
		herosPanel.SetActive(false);
		heromenu.SetActive(false);
		
		GameObject heros = heromenu.transform.FindChild("heros").gameObject;
		
		foreach (Transform child in heros.transform) {
			Destroy(child.gameObject);
		}

		GameObject[] obj = GameObject.FindGameObjectsWithTag("HeroMenu");
		foreach (GameObject _curObj in obj) {
			Destroy(_curObj);
		}

		backupHero = -1;

		purchaseHeroObj.SendMessage("endPurchase");
		System.GC.Collect();

        Debug.Log("Show");
        BottomBannerShow(tempBanner);
	}
	
	/// <summary>
	/// Number of models shown and the grid slot of the current hero, passed to
	/// heroCamera.initialize.
	/// </summary>
	private int heroCount;
	private int heroStartPos;
	
	/// <summary>
	/// Unowned hero last previewed; buyHero passes it to the purchase script.
	/// </summary>
	private int selectedBuyHero;
	
	/// <summary>
	/// Moves the highlight to hero id. An owned hero becomes the current hero and the status panel
	/// is refreshed. An unowned hero is remembered for buyHero, and the panel shows its base stats
	/// at level 0 with an empty exp bar, using the same speed rules as setStatus. The buy button
	/// appears only when purchasing is on and active. Clicking the hero already highlighted does
	/// nothing beyond the sound.
	/// </summary>
	public void setHeroStatus(int id) {
		GC.playSE(1);	
		if (selectedHeroList != id) {

			heromenu.transform.FindChild("heros/"+selectedHeroList).GetComponent<heroSelect>().setCurrentHero(false);
			selectedHeroList = id;
			heromenu.transform.FindChild("heros/"+selectedHeroList).GetComponent<heroSelect>().changeCurrentHero(true);
			
			if (GM.MyData.isOwnedHero(id)) {		
				herosPanel.transform.FindChild("choose").gameObject.SetActive(true);
				herosPanel.transform.FindChild("buyhero").gameObject.SetActive(false);
				nowHero = GM.MyData.setCurrentHero(selectedHeroList);
				setStatus();
			} else {

				selectedBuyHero = id;
				herosPanel.transform.FindChild("choose").gameObject.SetActive(false);

				if (GM.HEROPURCHASE && purchaseHeroObj.GetComponent<purchaseHeros>().purchaseActive) {
					herosPanel.transform.FindChild("buyhero").gameObject.SetActive(true);
				}

				if (jobLibraryData[id].image != string.Empty && jobLibraryData[id].image != null) {
					
		            if (jobLibraryData[id].imageTexture == null) {
		                StartCoroutine(loadTextureJob(jobLibraryData[id].image, statusPanel.transform.FindChild("heroImage").gameObject, id));
		            } else {
		                statusPanel.transform.FindChild("heroImage").GetComponent<RawImage>().texture = jobLibraryData[id].imageTexture;
		            }
				} else {
					Texture2D texture = Resources.Load("UIparts/question") as Texture2D;
					statusPanel.transform.FindChild("heroImage").GetComponent<RawImage>().texture = texture;
				}
				statusPanel.transform.FindChild("heroname").GetComponent<Text>().text = jobLibraryData[id].name;
				statusPanel.transform.FindChild("level").GetComponent<Text>().text = "0";
				statusPanel.transform.FindChild("exp").transform.localScale = new Vector2(0,1.0f);
		        statusPanel.transform.FindChild("item1tx").GetComponent<Text>().text = jobLibraryData[id].itemArrow.ToString();
		        statusPanel.transform.FindChild("item2tx").GetComponent<Text>().text = jobLibraryData[id].itemBom.ToString();
		        statusPanel.transform.FindChild("item3tx").GetComponent<Text>().text = jobLibraryData[id].itemPotion.ToString();
				statusPanel.transform.FindChild("description").GetComponent<Text>().text = jobLibraryData[id].description;
			
				statusPanel.transform.FindChild("hptx").GetComponent<Text>().text = jobLibraryData[id].hp.ToString();
				statusPanel.transform.FindChild("bloodtx").GetComponent<Text>().text = jobLibraryData[id].correctionBlood.ToString()+"%";
				statusPanel.transform.FindChild("st_attackTx").GetComponent<Text>().text = jobLibraryData[id].attack.ToString();
				statusPanel.transform.FindChild("st_deffenceTx").GetComponent<Text>().text =  (150 - jobLibraryData[id].defence).ToString();
			
				
				float tvSpeed = jobLibraryData[id].moveSpeed * 100 + jobLibraryData[id].attackWaitBefore * 100 + jobLibraryData[id].attackWaitAfter * 100;
				if ( tvSpeed == 35) {
					statusPanel.transform.FindChild("st_speedTx").GetComponent<Text>().text = "NORM";
					statusPanel.transform.FindChild("st_speedTx").GetComponent<Text>().color = new Color(1,1,1);
				} else if (tvSpeed < 35 ) {
					statusPanel.transform.FindChild("st_speedTx").GetComponent<Text>().text = "FAST";
                    if (tvSpeed <= 3) { statusPanel.transform.FindChild("st_speedTx").GetComponent<Text>().color = new Color(1, 1, 0); } else { statusPanel.transform.FindChild("st_speedTx").GetComponent<Text>().color = new Color(0, 0.67f, 1); }
				} else if (tvSpeed > 35 ) {
					statusPanel.transform.FindChild("st_speedTx").GetComponent<Text>().text = "SLOW";
					if (tvSpeed >= 5) { statusPanel.transform.FindChild("st_speedTx").GetComponent<Text>().color = new Color(1, 0, 0); } else { statusPanel.transform.FindChild("st_speedTx").GetComponent<Text>().color = new Color(0.74f, 0, 1); }
				}

			}
		}
	}
	
	public void buyHero() {
		purchaseHeroObj.GetComponent<purchaseHeros>().clickPurchase(selectedBuyHero);
	}
	
	/// <summary>
	/// Exp needed for the next level: level squared plus 100, e.g. level 10 needs 200.
	/// </summary>
	public int setMaxEXP() {
		return nowHero.level*nowHero.level+100;
	}
	
	/// <summary>
	/// Offers to buy the rest of the current level's exp at 1 gold per point, e.g. level 10 with
	/// 150 exp costs 50. When paid, exp is raised to the threshold and the bar tweens for 0.6 s. If
	/// exp has reached the threshold, expAnime100 levels up; otherwise expAnimeEnd refreshes. A
	/// hero at GM.MAXLEVEL gets message 131 instead.
	/// </summary>
	public void get100EXP() {
		GM.MAXEXP = setMaxEXP();
		if (nowHero.level < GM.MAXLEVEL) {
			mainDialog.view((bool success) => {
				if (success) {
					if (GM.MyData.gold >= (int)(GM.MAXEXP-nowHero.exp)) {
						GC.playSE(4);
						GM.MyData.gold -= (int)(GM.MAXEXP-nowHero.exp);
						setStatus();
						nowHero.exp += (int)(GM.MAXEXP-nowHero.exp);
						expanime = true;
						if (nowHero.exp < GM.MAXEXP) {
							LeanTween.scale(statusPanel.transform.FindChild("exp").GetComponent<RectTransform>(), new Vector3(nowHero.exp/GM.MAXEXP,1.0f,1.0f), 0.6f).setEase(LeanTweenType.linear).setOnComplete(expAnimeEnd);
						} else {
							LeanTween.scale(statusPanel.transform.FindChild("exp").GetComponent<RectTransform>(), new Vector3(1.0f,1.0f,1.0f), 0.6f).setEase(LeanTweenType.linear).setOnComplete(expAnime100);
						}
						mainDialog.closeDialog();
					} else {
						mainMessage.view(GM.message[5]);
						mainDialog.btnClick = false;
					}
				} else {
				}
			}, GM.message[130]+"\n<size=50><color=yellow>"+(int)(GM.MAXEXP-nowHero.exp)+"G</color></size>");
		} else {
			mainMessage.view(GM.message[131]);
		}
	}
	
	/// <summary>
	/// Levels up after the exp bar fills: empties the bar, adds a level and carries exp above the
	/// old threshold into the new level (at max level exp becomes 0). It then shows the LEVEL UP
	/// effect and tweens the bar to the new ratio. GM.MAXEXP still holds the old threshold until
	/// expAnimeEnd calls setStatus. In the hero menu, reaching max level adds a star over the
	/// model.
	/// </summary>
	public void expAnime100() {
		GC.playSE(5);
		GC.playSE(43);
		statusPanel.transform.FindChild("exp").transform.localScale = new Vector3(0,1,1);
		nowHero.level += 1;
		if (nowHero.level < GM.MAXLEVEL) {
			nowHero.exp -= (int)GM.MAXEXP;
		} else {
			nowHero.exp = 0;
		}
		statusPanel.transform.FindChild("level").GetComponent<Text>().text = nowHero.level.ToString();
		GameObject hitEffect = (GameObject)Resources.Load("UIparts/levelUp");
		GameObject hitObj = Instantiate(hitEffect, new Vector3(0f,0.1f,0f),Quaternion.identity) as GameObject;
		hitObj.transform.parent = statusPanel.transform;
		hitObj.GetComponent<levelUP>().setPosition(new Vector3(0,GM.ScreenHeight/2*-1,0),"LEVEL UP!",100f);
		iTween.ScaleTo(statusPanel.transform.FindChild("exp").gameObject, iTween.Hash("x", nowHero.exp/GM.MAXEXP, "easeType", "linear", "time", 0.6f, "islocal", true, "oncomplete", "expAnimeEnd", "oncompletetarget", gameObject));
		if (herosPanel.active && nowHero.level >= GM.MAXLEVEL) {
			GameObject starImage = Instantiate(Resources.Load("UIparts/star"), new Vector3(0f,0.1f,0f),Quaternion.identity) as GameObject;
			starImage.transform.parent = GC.UI3DCanvas.transform;
			starImage.transform.position = heromenu.transform.FindChild("heros/"+selectedHeroList).transform.position + new Vector3(0,1.75f,0);
		}
	}
	
	/// <summary>
	/// Final refresh after an exp animation; clears expanime.
	/// </summary>
	public void expAnimeEnd() {
		setStatus();
		expanime = false;
	}
	
	/// <summary>
	/// Recursively gives trans and all its descendants newLayer.
	/// </summary>
	private void SetLayer(Transform trans, int newLayer) {
		trans.gameObject.layer = newLayer;
		foreach (Transform child in trans) {
			child.gameObject.layer = newLayer;
			if(child.childCount > 0) {
				SetLayer(child, newLayer);
			}
		}
	}
	
	/// <summary>
	/// The dialog opens after a 0.15 s delay through herotombView.
	/// </summary>
	public void clickHeroTomb() {
		
		StartCoroutine(herotombView());
					   
	}
	
	/// <summary>
	/// Pauses play and asks to spend 100 gold on the hero tomb. Success starts it and resumes play
	/// after 0.3 s; short gold shows message 5 and re-enables the dialog button; cancel resumes
	/// play. The click guard is cleared on every path.
	/// </summary>
	private IEnumerator herotombView() {  
		yield return new WaitForSeconds(0.15f);
		if (!nowButtonPressed) {
			GC.playSE(1);
			nowPlayingChange(false,false);
			nowButtonPressed = true;
			mainDialog.view((bool success) => {
				if (success) {
					if (GM.MyData.gold >= 100) {
						GM.MyData.gold -= 100;
						mainDialog.closeDialog();
						setStatus();
						startHeroTomb();
						nowButtonPressed = false;
						nowPlayingChange(true, true);

					} else {
						mainMessage.view(GM.message[5]);
						mainDialog.btnClick = false;
						nowButtonPressed = false;
					}
				} else {
					nowButtonPressed = false;
					nowPlayingChange(true, true);
				}
			}, GM.message[3]);
		}
	}
	
	/// <summary>
	/// Saves, then starts the tomb dungeon (event table 44) with group id -1. Random.Range(0,3)
	/// returns 0, 1 or 2, so mapData is 48 one time in three and 44 otherwise. The camera size is
	/// the sum of the GM, player and dungeon orthographic sizes.
	/// </summary>
	private void startHeroTomb() {

        BottomBannerShow(false);
		GC.resetOpening();
		GM.MyData.save();
		System.GC.Collect();
		dungeonList toDungeon = new dungeonList();
		
		toDungeon.id = 14;
		toDungeon.name = string.Empty;
		toDungeon.mapTable = 1;
		toDungeon.eventTable = 44;		
		int rndEntrance = UnityEngine.Random.Range(0,3);
		if (rndEntrance == 1) {
			toDungeon.mapData = 48;
		}else {
			toDungeon.mapData = 44;
		}
		
		GC.startDungeon(toDungeon,jobLibraryData,-1);
		menuCanvas.active = false;
        GameObject.FindWithTag("MainCamera").SendMessage("initialize", GM.OrthographicSize + GC.playerScript.OrthographicSize+ GC.newdungeon.OrthographicSize);

	}
	
	public void clickGetSilverKey() {
		StartCoroutine(SilverKeyView());
	}
	
	/// <summary>
	/// After 0.15 s, pauses play and offers one silver key for 20 gold. Unlike the tomb flow, it
	/// does not set nowButtonPressed.
	/// </summary>
	private IEnumerator SilverKeyView() {
		yield return new WaitForSeconds(0.15f);
		if (!nowButtonPressed) {
			nowPlayingChange(false, false);
			mainDialog.view((bool success) => {
				if (success) {
					if (GM.MyData.gold >= 20) {
						GC.playSE(2);
						GM.MyData.gold -= 20;
						GM.MyData.key += 1;
						mainDialog.closeDialog();
						nowPlayingChange(true, false);
						mainMessage.view(GM.message[49]);

						setStatus();
						
					} else {
						mainMessage.view(GM.message[5]);
						mainDialog.btnClick = false;
					}
				} else {
					nowPlayingChange(true, true);
				}
			}, GM.message[4]);
		}
	}
	
	/// <summary>
	/// Sets the click guard and opens the help page in the web view.
	/// </summary>
	public void clickHelp() {
		if (!nowButtonPressed) {
			nowButtonPressed = true;
			webView.GetComponent<webview>().showWeb(1);
		}
	}

	public void clickUpdate() {
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.daldetra.blockQuest");
	}
	
	/// <summary>
	/// Languages other than Japanese and English get the built-in Arial font on that Text.
	/// </summary>
	public void checkFont(Text txbox) {
		if (GM.LANGUAGE != "Japanese" && GM.LANGUAGE != "English") {
			Font iosFont = (Font)Resources.GetBuiltinResource(typeof(Font),"Arial.ttf");
			txbox.font = iosFont;
		}
	}
	
	/// <summary>
	/// Toggles portrait and landscape, saves the choice under the same key initializeOrien reads,
	/// and re-lays out the UI. The banner is hidden first and rebuilt 0.5 s later at the new size.
	/// </summary>
	public void changeOrien() {

		BottomBannerShow(false);
		if (GM.Landscape == 0) {
			GM.Landscape = 1;
		} else {
			GM.Landscape = 0;
		}
		
		PlayerPrefs.SetInt("Landscape", GM.Landscape);
		
		setOrien(false);

		StartCoroutine(afterChangeBannerShow());		
		
	}

    IEnumerator afterChangeBannerShow()
    {
        yield return new WaitForSeconds(0.5f);
        RequestBanner(true);

    }
	
	/// <summary>
	/// Sets the screen orientation and the virtual resolution, with 960 on the short side and the
	/// long side scaled by the real aspect ratio, e.g. a 1920x1080 screen in landscape gives
	/// ScreenWidth 960*1920/1080 = 1706 in integer maths. It then moves the panels to fixed anchors
	/// for that orientation. flg true (the initial call) skips the camera's setOrth message.
	/// </summary>
	private void setOrien(bool flg) {
		if (GM.Landscape == 1) {
			Screen.orientation = ScreenOrientation.Landscape;

			int screenHeight = Screen.height;
			int screenWidth = Screen.width;
			GM.ScreenHeight = 960;
			
			if (screenHeight > screenWidth) {
				GM.ScreenWidth = 960*screenHeight/screenWidth;
			} else {
				GM.ScreenWidth = 960*screenWidth/screenHeight;
			}
			menuPanel.transform.FindChild("listGroup").GetComponent<RectTransform>().anchoredPosition = new Vector2(0,132);
			menuPanel.transform.FindChild("changeDungeon").GetComponent<RectTransform>().anchoredPosition = new Vector2(21,-112);
			dungeonListGrid.GetComponent<RectTransform>().sizeDelta = new Vector2(960,GM.ScreenHeight -200);
			menuPanel.transform.FindChild("back").GetComponent<RectTransform>().anchoredPosition = new Vector2(-264,100);
			
			menuCanvas.transform.FindChild("purchacePanel/buttonsMask").GetComponent<RectTransform>().sizeDelta = new Vector2(960,627);
			statusPanel.transform.FindChild("Badge").GetComponent<RectTransform>().anchoredPosition = new Vector2(GM.ScreenWidth - 28,34);
			
		} else {
			Screen.orientation = ScreenOrientation.Portrait;

			int screenHeight = Screen.height;
			int screenWidth = Screen.width;
			GM.ScreenWidth = 960;
			
			if (screenHeight > screenWidth) {
				GM.ScreenHeight = 960*screenHeight/screenWidth;
			} else {
				GM.ScreenHeight = 960*screenWidth/screenHeight;
			}
			menuPanel.transform.FindChild("listGroup").GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
			menuPanel.transform.FindChild("changeDungeon").GetComponent<RectTransform>().anchoredPosition = new Vector2(21,-237);
			dungeonListGrid.GetComponent<RectTransform>().sizeDelta = new Vector2(960,GM.ScreenHeight-480);
			menuPanel.transform.FindChild("back").GetComponent<RectTransform>().anchoredPosition = new Vector2(-480,94);
			
			menuCanvas.transform.FindChild("purchacePanel/buttonsMask").GetComponent<RectTransform>().sizeDelta = new Vector2(960,892);
			statusPanel.transform.FindChild("Badge").GetComponent<RectTransform>().anchoredPosition = new Vector2(900,0);
			
		}

		
		if (!flg) {
			GameObject.FindWithTag("MainCamera").SendMessage("setOrth");
		}

		menuCanvas.transform.FindChild("configPanel").GetComponent<config>().setRatio();
		// CanvasScaler match 0 fits width in portrait and 1 fits height in landscape.
		interfaceCanvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 1*GM.Landscape;
		frontCanvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 1*GM.Landscape;
		menuCanvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 1*GM.Landscape;
		gameCanvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 1*GM.Landscape;

		RectTransform gTransform = goldPanel.transform.FindChild("baseblack").GetComponent<RectTransform>();
		
		if (GM.Landscape == 1) {
			gTransform.anchoredPosition = new Vector2(GM.ScreenWidth - 464 ,-175);
		} else {
			gTransform.anchoredPosition = new Vector2(24 ,-60);
		}
		
		// The player and controller are resized only after the title demo ends, and the status
		// panel is moved only when it is not in its hidden y = 500 position.
		if (!openingDemo) {
			if (statusPanel.transform.localPosition.y != 500) {
				showStatus();
			}
			GC.playerScript.setRatio();
			GC.setRatio();
		}
	}
}
