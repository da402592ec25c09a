/*
 * Moves a player piece over a grid dungeon. Touch drags, taps or virtual-pad buttons become one of
 * four facing angles, and a short tap or pad press steps one cell with a LeanTween hop. Each step
 * asks moveCheck whether the target can be entered. That check reads the map's walkable, ice,
 * monster, pitfall and event arrays and raycasts for rafts. The hop's callbacks, JumpHighPosition
 * and then jumpEnd, clear nowMoving, fire cell events and chain ice slides. The flags nowMoving,
 * attack, pitfall, onIce and onRaft gate Update's input polling. The class also handles melee
 * attacks, damage, death, warps and equipment effects on the status built by initPosition.
 */
using UnityEngine;
using System.Collections;
#pragma warning disable 0414



public class playerController : MonoBehaviour {
	[HideInInspector]
	public int x, y;//プレイヤー座標
	[HideInInspector]
 	public jobLibrary status;
	/// <summary>
	/// Job base attack plus hero level divided by GM.ATTACKRATE, plus the equipped item's bonus;
	/// handed to monsters in attackedFromPlayer.
	/// </summary>
	int attackPoint;//攻撃値
	/// <summary>
	/// Used as a damage percentage in attackedFromMonster (damage = ap * deffencePoint / 100), and
	/// level subtracts from it, so a lower value means less damage taken.
	/// </summary>
	int deffencePoint;//防御値
	/// <summary>
	/// Seconds since the current touch started; a release under 0.5 s steps, a longer hold only
	/// turns the player in place.
	/// </summary>
	float tapTime;
	Vector2 startTap;
	[HideInInspector]
	public float direction;//現在の方向
	float timer;//経過時間
	/// <summary>
	/// Set when a step, warp or tap release begins and cleared when the hop lands, a warp ends or
	/// the player dies; while set, touchCheck is not polled.
	/// </summary>
	public bool nowMoving;//移動中フラグ
	/// <summary>
	/// Flattened index (x + y * xsize) of the cell held before the current step, so leave/enter
	/// events fire only when the cell really changes.
	/// </summary>
	int lastxy;
	public bool attack;//攻撃中フラグ
	public bool pitfall;//落とし穴フラグ
	/// <summary>
	/// Set by moveCheck's raycast hitting a raft; while set, Update takes x and y from raftObj's
	/// position.
	/// </summary>
	bool onRaft;
	GameObject raftObj;

	float raftX, raftY;

	/// <summary>
	/// True from moveCharactor until JumpHighPosition, so Update does not snap the player onto the
	/// raft in mid-hop.
	/// </summary>
	bool moving;//移動中フラグ
	Animator animatorBody;
	Animator animatorArm;
	public GameObject playPad;
	public GameObject playPad_left;
	public GameObject playPad_down;
	public GameObject playPad_right;
	public GameObject playPad_up;

	public Canvas GUIcanvas;
	Vector2 playPadpos;

	bool presChar;

	public float OrthographicSize;
	bool nowWarp;
	public GameObject VirtualPad;


	//キャッシュ
	Animator myAnimator;
	public GameObject player;
	gameController GC;
	GameObject playerGroup;
	GameObject bloodParticle;
	GameObject bloodAttackedParticle;
	/// <summary>
	/// Screen-pixel band of y values where touches are accepted, scaled by setRatio.
	/// </summary>
	float touchAreaUnder, touchAreaTop;
	/// <summary>
	/// Upper-right corner of the virtual pad area; touches left of and below it, and above
	/// touchAreaUnder, go to moveViretual.
	/// </summary>
	Vector2 virtualPadPos;
	/// <summary>
	/// -1 when no pad button is held, otherwise 0 down, 1 left, 2 up, 3 right.
	/// </summary>
	int virtualPadDirction;
	/// <summary>
	/// Blocks further pad steps until virtualWait clears it shortly after a hop ends, so a held
	/// button gives one step per hop.
	/// </summary>
	bool virtualPadMove;
	/// <summary>
	/// Ice state: 0 off ice, 1 just stepped onto ice, 2 sliding (jumpEnd repeats the step), 3 slide
	/// stopping, reset to 0 on the next jumpEnd.
	/// </summary>
	int onIce = 0;
	float	screenRacio;
	main mainRef;

	public bool equipFloat;
	public bool equipInvisible;

	float activeTime;
	int xytemp;
	int virtualPadCount;
	/// <summary>
	/// Monster index read from monsterXY for the target cell; -1 means no monster.
	/// </summary>
	int tempmonID;

	void Start () {
		GameObject gcObj = GameObject.Find ("gameController");
 		GC = gcObj.GetComponent<gameController>();
		bloodParticle = (GameObject)Resources.Load ("effects/blood");
		bloodAttackedParticle = (GameObject)Resources.Load ("effects/bloodAttacked");

		// The arrow children are always looked up under playPad here, replacing whatever the
		// inspector held.
		playPad_down = this.playPad.transform.FindChild ("down").gameObject;
		playPad_up = this.playPad.transform.FindChild("up").gameObject;
		playPad_left = this.playPad.transform.FindChild("left").gameObject;
		playPad_right = this.playPad.transform.FindChild("right").gameObject;

	}


	//サイズ変更に合わせて設定
	public void setRatio(){

		// Layout values are written for a 960-unit short side; e.g. a screenShort of 1080 gives
		// 1.125, so touchAreaUnder 185 becomes about 208.
		screenRacio = GM.screenShort / 960.0f;

		if (GM.Landscape == 1) {
			touchAreaUnder = 185.0f * screenRacio;
			var rect = VirtualPad.GetComponent<RectTransform> ();		
			// In landscape the pad corner is the anchored position plus 50 without scaling, while
			// the band limits are scaled.
			virtualPadPos = new Vector2 ((rect.anchoredPosition.x + 50.0f), (rect.anchoredPosition.y + 50.0f));
			// While nowStartDungeon is set, the usable band's top is lower (690 instead of 820
			// reference units).
			if (GC.nowStartDungeon) {
				touchAreaTop = 690 * screenRacio;
			} else {
				touchAreaTop = 820 * screenRacio;
			}
		} else {
			touchAreaUnder = 185.0f * screenRacio;
			var rect = VirtualPad.GetComponent<RectTransform> ();		
			virtualPadPos = new Vector2 ((rect.anchoredPosition.x + 50.0f)*screenRacio, (rect.anchoredPosition.y + 50.0f)*screenRacio);
			if (GC.nowStartDungeon) {
				// In portrait the band top is measured down from the screen height, 450 or 140
				// reference units, then scaled.
				touchAreaTop = (GM.ScreenHeight - 450.0f)*screenRacio;
			} else {
				touchAreaTop = (GM.ScreenHeight - 140.0f)*screenRacio;
			}

		}
	}

	//プレイヤーデータの初期化
	public void initPosition(int x, int y) {

		// Recomputed on every placement so the touch band matches the current screen and the
		// nowStartDungeon state.
		setRatio ();

		virtualPadMove = false;
		onRaft = false;
		onIce = 0;
		raftX = raftY = 0;
		moving = false;
		attack = false;
		nowWarp = false;
		presChar = false;
		mainRef = GameObject.Find ("main").GetComponent<main> ();

		status = new jobLibrary ();
		// status becomes a Clone of the selected hero's library entry; checkEffect later reads
		// that entry again to restore base speeds.
		status = GC.jobLibraryData [GM.MyData.selectedHero].Clone ();
		// Integer division keeps only whole bonus steps; e.g. if GM.HPRATE were 5, level 12 would
		// add 2 HP.
		status.hp = status.maxhp = status.hp + (GM.MyData.getCurrentHero ().level / GM.HPRATE);
		attackPoint = status.attack + (GM.MyData.getCurrentHero ().level / GM.ATTACKRATE);
		// The level bonus is subtracted because deffencePoint is a damage percentage, so higher
		// levels take less damage.
		deffencePoint = status.defence - GM.MyData.getCurrentHero ().level / GM.DEFENCERATE;

		
		// Seeded with the spawn cell so the first step's leave-event check compares against a real
		// cell.
		lastxy = x + y * GC.newdungeon.map.xsize;
		playerGroup = GameObject.Find ("playerGroup");
		
		timer = 0;
		direction = 0;//向いている方向
		tapTime = 0;
		nowMoving = false;
		
		pitfall = false;

		playPad.SetActive (false);
		
		//リセット
		transform.eulerAngles = new Vector3 (0, direction * 90, 0);
		// During the opening no model is loaded; an empty GameObject tagged player is created so
		// later player.transform calls have an object.
		if (!GC.opening) {
						setChara ();
				} else {
						player = new GameObject ();
						player.tag = "player";
				}
				
		this.x = x;
		this.y = y;
		
		transform.position = new Vector3 (x * GM.datasizei, 0, y * GM.datasizei * (-1));
		transform.localScale = new Vector3 (1, 1, 1);
		player.transform.localPosition = new Vector3 (0, 0, 0);
		
		//カメラ
		GameObject tempObj = GameObject.Find ("cameraTarget");
		cameraTarget cs = tempObj.GetComponent<cameraTarget> ();
		cs.initPosition ();


		// Equipment is applied after the level-adjusted stats so its additive bonuses stack on
		// them.
		equipCorrection ();
		// Zeroing hp keeps the hp > 0 checks in Update, moveViretual and JumpHighPosition from
		// acting during the opening.
		if (GC.opening) {
			this.x = 0;
			this.y = 0;
			status.hp = 0;		
		}
	}




	/// <summary>
	/// 999 means no item equipped. Bonuses are added onto the current values, so each call adds
	/// them again; initPosition calls it once, right after rebuilding base stats. Max HP is (maxhp
	/// + item hp) times getHp50, truncated; e.g. 100 + 20 times 1.5 gives 180, and hp is refilled
	/// to it.
	/// </summary>
	public void equipCorrection(){
		if(GM.MyData.equipedItem != 999){
			status.maxhp = (int)(((float)status.maxhp + GM.MyData.items[GM.MyData.equipedItem].getHp()) * GM.MyData.items[GM.MyData.equipedItem].getHp50());
			status.hp = status.maxhp;
			attackPoint += GM.MyData.items[GM.MyData.equipedItem].getAttack();
			deffencePoint += GM.MyData.items[GM.MyData.equipedItem].getDeffence();
			status.itemPotion += GM.MyData.items[GM.MyData.equipedItem].getPotion();
			status.itemBom += GM.MyData.items[GM.MyData.equipedItem].getBom();
			status.itemArrow += GM.MyData.items[GM.MyData.equipedItem].getArrow();
			checkEffect();
		}
	}


	/// <summary>
	/// Resets every effect-driven value to the job's defaults, then applies the equipped item's
	/// single effect code. Codes not listed keep the defaults. Restoring first stops a previous
	/// item's effect from lingering after equipment changes. The MainCamera-tagged object is sent
	/// initialize only after all values are set.
	/// </summary>
	public void checkEffect(){
		OrthographicSize = 0;
		equipFloat = false;
		equipInvisible = false;

		status.speed = GC.jobLibraryData [GM.MyData.selectedHero].speed;
		status.moveSpeed = GC.jobLibraryData [GM.MyData.selectedHero].moveSpeed;
		status.attackWaitBefore = GC.jobLibraryData [GM.MyData.selectedHero].attackWaitBefore;
		status.attackWaitAfter = GC.jobLibraryData [GM.MyData.selectedHero].attackWaitAfter;
		GC.normalLight ();

		if(GM.MyData.equipedItem != 999){
			switch(GM.MyData.items[GM.MyData.equipedItem].effect){
			case 3:
				OrthographicSize = 4;
				break;
			case 4:
				OrthographicSize = -3;
				break;
			case 7:
				// Effect 7 borrows speed and attack timings from job entry 9 instead of the
				// selected hero's.
				status.speed = GC.jobLibraryData[9].speed;
				status.moveSpeed = GC.jobLibraryData[9].moveSpeed;
				status.attackWaitBefore = GC.jobLibraryData[9].attackWaitBefore;
				status.attackWaitAfter = GC.jobLibraryData[9].attackWaitAfter;
				break;
			case 11:
				status.correctionCoin = 200;
				break;
			case 8:
				equipInvisible = true;
				break;
			case 6:
				equipFloat = true;
				break;
			case 10:
				GC.darkLight();
				break;
			}

		}
		GameObject.FindWithTag ("MainCamera").SendMessage ("initialize");
	}

	/// <summary>
	/// Loads players/player&lt;id&gt; from Resources and parents it under this object so the
	/// controller's moves carry it. The arm animator is only set when a body/arm child exists,
	/// which is why later code null-checks it.
	/// </summary>
	public void setChara(){
		GameObject playerObject;
		
		playerObject = (GameObject)Resources.Load ("players/player"+ mainRef.nowHero.id);
		
		player = Instantiate (playerObject,new Vector3(0,0,0),Quaternion.identity) as GameObject;
		player.transform.parent = this.transform;
		player.tag = "player";
		player.SetActive (true);

		animatorBody = player.transform.FindChild ("body").GetComponent < Animator > ();
		if (player.transform.FindChild("body/arm")) {
			animatorArm = player.transform.FindChild("body/arm").GetComponent < Animator > ();
		}
	}

	/// <summary>
	/// Swaps the model for the current hero while keeping the old model's local rotation, so the
	/// facing does not jump.
	/// </summary>
	public void changeChara(){
		Quaternion rot = player.transform.localRotation;

		Destroy (player);
		GameObject playerObject;
		
		playerObject = (GameObject)Resources.Load ("players/player"+ mainRef.nowHero.id);
		
		player = Instantiate (playerObject,new Vector3(0,0,0),Quaternion.identity) as GameObject;
		player.transform.parent = this.transform;
		player.tag = "player";
		player.SetActive (true);
		player.transform.localPosition = new Vector3(0,0,0);
		player.transform.localRotation = rot;
		
		animatorBody = player.transform.FindChild ("body").GetComponent < Animator > ();
		if (player.transform.FindChild("body/arm")) {
						animatorArm = player.transform.FindChild("body/arm").GetComponent < Animator > ();
				}
	}
	// Update is called once per frame
	void Update () {
		// Input is read only while playing with no panel or dialogue open; turning and raft
		// tracking still run during hops.
		if (!GC.opening && GC.nowPlaying && !GC.panelActive && !GC.dialogueON) {
			// touchCheck is skipped while moving, attacking, dead, falling, in view mode or on
			// ice, so slides and attacks cannot be interrupted.
			if ( !GC.pause && !nowMoving  && status.hp>0 && !pitfall && !GM.viewMode && !attack && onIce == 0) {
				//タッチチェック
				touchCheck ();
			}

			tapTime += Time.deltaTime;
			
			//方向を変える
			transform.eulerAngles = new Vector3 (0, Mathf.MoveTowardsAngle (transform.eulerAngles.y, direction, 800 * Time.deltaTime), 0);
			
			
			if (onRaft) {
				// Grid cell derived from the raft; e.g. a raft at world x 12 with datasizei 4
				// gives x = 3.
				x = Mathf.RoundToInt (raftObj.transform.position.x / GM.datasizei);
				y = Mathf.RoundToInt (raftObj.transform.position.z * (-1) / GM.datasizei);
				if (!moving) {
					transform.position = raftObj.transform.position;
					xytemp = x + y * GC.newdungeon.map.xsize;
					// Event values are 1-based indexes into eventTableData, 0 meaning none; raft
					// events are re-sent every frame while not hopping.
					if (GC.newdungeon.map.events [xytemp] != 0) {
						GC.raftActionEvent (GC.newdungeon.eventTableData [GC.newdungeon.map.events [xytemp] - 1].getEventNum ());
					}
				}
			}
		}
	}


	/// <summary>
	/// Pad buttons feed rotateCharactor a sample angle inside the wanted range: 60 gives 180
	/// (down), 80 gives 270, -120 gives 0 and -30 gives 90. Presses are ignored on ice.
	/// </summary>
	public void virtualPadDown(){
		if (onIce == 0) {
			virtualPadOff ();
			VirtualPad.transform.FindChild ("down").GetComponent<UnityEngine.UI.Image> ().color = new Color (1, 0, 0, 0.5f);
			virtualPadDirction = 0;
			rotateCharactor (60);
		}
	}
	
	public void virtualPadLeft(){
		if (onIce == 0) {
			virtualPadOff ();
			VirtualPad.transform.FindChild ("left").GetComponent<UnityEngine.UI.Image> ().color = new Color (1, 0, 0, 0.5f);
			virtualPadDirction = 1;
			rotateCharactor (80);
		}
	}
	
	public void virtualPadUp(){
		if (onIce == 0) {
			virtualPadOff ();
			VirtualPad.transform.FindChild ("up").GetComponent<UnityEngine.UI.Image> ().color = new Color (1, 0, 0, 0.5f);
			virtualPadDirction = 2;
			rotateCharactor (-120);
		}
	}
	
	public void virtualPadRight(){
		if (onIce == 0) {
			virtualPadOff ();
			VirtualPad.transform.FindChild ("right").GetComponent<UnityEngine.UI.Image> ().color = new Color (1, 0, 0, 0.5f);
			virtualPadDirction = 3;
			rotateCharactor (-30);
		}
	}
	
	/// <summary>
	/// Releasing a button sets the direction index to -1, which stops moveViretual, while the
	/// facing stays as it was.
	/// </summary>
	public void virtualPadOff_down(){
		virtualPadOff ();
		virtualPadDirction = -1;
	}
	
	public void virtualPadOff_left(){
		virtualPadOff ();
		virtualPadDirction = -1;
	}
	
	public void virtualPadOff_up(){
		virtualPadOff ();
		virtualPadDirction = -1;
	}
	
	public void virtualPadOff_right(){
		virtualPadOff ();
		virtualPadDirction = -1;
	}
	
	public void virtualPadOff(){
		VirtualPad.transform.FindChild ("down").GetComponent<UnityEngine.UI.Image> ().color = new Color (1, 1, 1, 0.5f);
		VirtualPad.transform.FindChild ("left").GetComponent<UnityEngine.UI.Image> ().color = new Color (1, 1, 1, 0.5f);
		VirtualPad.transform.FindChild ("up").GetComponent<UnityEngine.UI.Image> ().color = new Color (1, 1, 1, 0.5f);
		VirtualPad.transform.FindChild ("right").GetComponent<UnityEngine.UI.Image> ().color = new Color (1, 1, 1, 0.5f);
	}
	
	/// <summary>
	/// Called every frame a finger is in the pad area; virtualPadMove limits it to one step until
	/// the hop ends.
	/// </summary>
	void moveViretual(){
		if (!virtualPadMove && !nowMoving && !attack && virtualPadDirction!=-1 && status.hp>0) {
			nowMoving = true;
			virtualPadMove = true;
			moveCharactor (direction);
				}
	}
	
	/// <summary>
	/// Kept across frames so the no-touch branch of touchCheck can still read the last touch after
	/// the finger has lifted.
	/// </summary>
	Touch touch;
	Vector3 lastDirection;
	float distans;
	float angle;
	bool tapOn;


	void touchCheck(){
		
		if (Input.touchCount > 0) {
						//タッチパネル
						touch = Input.GetTouch (0);

					
						// The pad area is checked first, so touches there never start a drag or
						// tap.
						if (GM.virtualPad && touch.position.x<=virtualPadPos.x && touch.position.y<=virtualPadPos.y && touchAreaUnder < touch.position.y) {
								moveViretual ();
						} else {
								//スマホの上部で動作しなくする
								if (touchAreaTop > touch.position.y && touchAreaUnder < touch.position.y) {
										//タップONOFF
										switch (touch.phase) {
										case TouchPhase.Began:
												startTap = touch.position;
												tapTime = 0;
												tapOn = true;
												break;
										case TouchPhase.Moved:
										case TouchPhase.Stationary:
												// Starts the tap if Began was not seen, e.g. when
												// the touch began while input was gated.
												if (!tapOn) {
														startTap = touch.position;
														tapTime = 0;
														tapOn = true;
												}
												if (!playPad.active) {
			
														playPad.active = true;
														// The drag pad appears once per touch, at the
														// pointer position converted into canvas space.
														RectTransformUtility.ScreenPointToLocalPointInRectangle (GUIcanvas.transform as RectTransform, Input.mousePosition, GUIcanvas.worldCamera, out playPadpos);
														playPad.transform.position = GUIcanvas.transform.TransformPoint (playPadpos);
												}
			
												setPlayPad ();
			
			
												if (Vector2.Distance (startTap, touch.position) > GM.touchDistance) {
														// Atan2 of start minus current; dragging right gives
														// about -90, which becomes 90, and dragging down
														// gives 0, which becomes 180 (+y on the grid).
														rotateCharactor (Mathf.Atan2 (startTap.x - touch.position.x, startTap.y - touch.position.y) * Mathf.Rad2Deg);
														setPlayPad ();
												}
												LeanTween.scale (player, new Vector3 (1.1f, 0.8f, 1.1f), 0.1f).setEase (LeanTweenType.linear);
												break;
										case TouchPhase.Ended:
												playPad.active = false;
												tapOn = false;
												// A short tap steps toward the current or dragged
												// facing; a longer hold calls moveCharactor(999),
												// which hits no case and hops in place, letting
												// JumpHighPosition clear nowMoving.
												if (tapTime < 0.5) {
														nowMoving = true;
														if (Vector2.Distance (startTap, touch.position) > GM.touchDistance) {

																rotateCharactor (Mathf.Atan2 (startTap.x - Input.mousePosition.x, startTap.y - Input.mousePosition.y) * Mathf.Rad2Deg);
					
																moveCharactor (direction);
						} else {
							moveCharactor (direction);
						}
				} else {
								moveCharactor (999);
						}
						break;
				}
				}
				}
		} else if (touch.phase == TouchPhase.Ended) {
						if (tapOn) {
								virtualPadOff ();
								playPad.active = false;
								tapOn = false;
								if (tapTime < 0.5) {
										nowMoving = true;
										if (Vector2.Distance (startTap, touch.position) > GM.touchDistance) {
						
												rotateCharactor (Mathf.Atan2 (startTap.x - Input.mousePosition.x, startTap.y - Input.mousePosition.y) * Mathf.Rad2Deg);
												moveCharactor (direction);
										} else {
												moveCharactor (direction);
										}
								} else {
										moveCharactor (999);
								}
						}
				}
	}


	public void presEnd() {
		presChar = false;
	}


	/// <summary>
	/// Shows only the arrow matching direction while a release would still count as a step; after
	/// 0.5 s all arrows stay hidden.
	/// </summary>
	void setPlayPad(){
		playPad_right.active = playPad_left.active = playPad_down.active = playPad_up.active = false;

		if (tapTime < 0.5) {
				switch ((int)direction) {
				case 180:
						playPad_down.active = true;
						break;
						
				case 270:
						playPad_left.active = true;
						break;
						
				case 90:
						playPad_right.active = true;
						break;
						
				case 0:
						playPad_up.active = true;
						break;
				}
		}
	}


	/// <summary>
	/// Atan2 angles fall in (-180, 180]: [-20, 70) maps to 180, [70, 160] to 270, (-110, -20) to
	/// 90, and everything else to 0.
	/// </summary>
	void rotateCharactor(float angle){

		if (angle < 70 && angle >= -20) {
			direction = 180;
		} else if (angle >= 70 && angle <= 160) {
			direction = 270;
		} else if (angle < -20 && angle > -110) {
			direction = 90;
		} else {
			direction = 0;
		}
	}
	

	/// <summary>
	/// The grid cell changes only when moveCheck allows it, but the hop tween always plays, so a
	/// blocked step bounces in place.
	/// </summary>
	void moveCharactor(float dir){
		Vector3 movepos = new Vector3(0,0,0);
		
		//向きによって移動するピクセル座標を変更する
		switch((int)dir){
			case 180:
				lastDirection = new Vector3(0,0,-1);
				if(moveCheck(x,y+1)){
					y++;
				}
				break;
			case 270:
				lastDirection = new Vector3(-1,0,0);
				if(moveCheck(x-1,y)){
					x--;
				}
				break;
			case 90:
				lastDirection = new Vector3(1,0,0);
				if(moveCheck(x+1,y)){
					x++;
				}
				break;
			case 0:
				lastDirection = new Vector3(0,0,1);
				if(moveCheck(x,y-1)){
					y--;
				}
				break;
			default:
				break;
			}

		moving = true;

		if (onRaft) {
		// moveCheck may have just set onRaft through its raycast, so the tween targets the raft
		// rather than the cell.
		LeanTween.move(this.gameObject, new Vector3(raftObj.transform.position.x,0,raftObj.transform.position.z), status.moveSpeed).setEase(LeanTweenType.linear);
		} else {
			LeanTween.move(this.gameObject, new Vector3(x*GM.datasizei,0,y*GM.datasizei*-1), status.moveSpeed).setEase(LeanTweenType.linear);;
		}

		// The first half of the hop rises to 1.3 and stretches; while sliding (state 2) the piece
		// stays flat. Both paths continue in JumpHighPosition.
		if (onIce != 2) {
			LeanTween.scale (player, new Vector3 (1, 1.2f, 1), status.moveSpeed / 2).setEase (LeanTweenType.linear);
			LeanTween.moveY (player, 1.3f, status.moveSpeed / 2).setEase (LeanTweenType.linear).setOnComplete (JumpHighPosition);
		} else {
			LeanTween.moveY (player, 0, status.moveSpeed / 2).setEase (LeanTweenType.linear).setOnComplete (JumpHighPosition);
		}
	}


	void attackEnd(){
		LeanTween.move(this.gameObject, new Vector3(x*GM.datasizei,0,y*GM.datasizei*-1), 0.05f).setEase(LeanTweenType.linear);
	}
	

	/// <summary>
	/// Second half of the hop. A pitfall sinks the piece to -1.6 and ends in pitfallDead. Otherwise
	/// nowMoving is cleared before the landing finishes, so the next input can start early.
	/// </summary>
	void JumpHighPosition(){		
		if (status.hp > 0) {
				LeanTween.scale (player, new Vector3 (1, 1, 1), status.moveSpeed/2).setEase (LeanTweenType.linear);
				if (pitfall) {
					LeanTween.moveY (player, -1.6f, status.moveSpeed / 2).setEase (LeanTweenType.linear).setOnComplete (pitfallDead);					
				} else {
					nowMoving = false;
					LeanTween.moveY (player, 0, status.moveSpeed / 4).setEase (LeanTweenType.linear).setOnComplete (jumpEnd);	
				}
				
				GC.playSE (6);
				
				int xy = x + y * GC.newdungeon.map.xsize;
				// On a cell change, the old cell's leave event (checkAfterEvents) runs before the
				// new cell's event.
				if (lastxy != xy) {
						if (GC.newdungeon.map.events [lastxy] != 0) {
								GC.checkAfterEvents (GC.newdungeon.eventTableData [GC.newdungeon.map.events [lastxy] - 1].getEventNum ());
						}
						checkEvent (xy);
				}
				lastxy = xy;
				moving = false;
		} else {
			// When hp is 0, the model is put back at the controller's origin.
			player.transform.localPosition = new Vector3(0,0,0);
		}
	}
	
	/// <summary>
	/// Ice transitions: 3 becomes 0 and ends the slide; 1 becomes 2 and, in the same call, repeats
	/// the step. Each repeated step's moveCheck sets 3 when blocked or off ice. E.g. ice, ice,
	/// floor gives 1, 2, 3 and then 0.
	/// </summary>
	void jumpEnd(){
		if (onIce == 3) {
			onIce = 0;
		}
		if (onIce == 1) {
			onIce = 2;
		}
		if (onIce == 2) {
			moveCharactor(direction);
		}

		if (GC.nowStartDungeon) {
			// In the start dungeon, the position is stored in config slots 0 and 1.
			GM.MyData.setConfig(0, x);
			GM.MyData.setConfig(1, y);
		}
		if (virtualPadMove) {
						StartCoroutine (virtualWait ());
				}
	}

	IEnumerator virtualWait(){
		yield return new WaitForSeconds (0.02f);
		virtualPadMove = false;
	}
	
	void pitfallDead(){
		nowMoving = false;
		dead ();
	}
	
	
	/// <summary>
	/// Returns whether (x, y) may be entered; the parameters shadow the fields. Along the way it
	/// may push a box, fire a blocked cell's event, update onIce, start an attack, set pitfall, or
	/// board a raft.
	/// </summary>
	bool moveCheck(int x,int y) {
		bool move = false;

		//配列外チェック
		if (x >= 0 && x < GC.newdungeon.map.xsize && y >= 0 && y < GC.newdungeon.map.ysize) {


			//通行チェック
			move = GC.newdungeon.map.walkable [x + y * GC.newdungeon.map.xsize];


			bool touchBox = false;

			//現在位置にイベントがあるかどうかのチェック
			if(!move){
				//箱
				if(onIce==0){
					// The first box whose own moveCheck accepts the push makes an unwalkable cell
					// enterable; boxes are not pushed from ice.
					for (int i=0; i<GC.newdungeon.boxes.Count; i++) {
						touchBox = GC.newdungeon.boxes [i].moveCheck (x, y, (int)direction);
						if (touchBox) {
								break;
						}
					}
				}
				if (touchBox) {
					move = true;				
				}else{
					// A blocked cell without a box fires its event, so bumping into a blocked cell
					// can trigger it.
					checkEvent (x + y * GC.newdungeon.map.xsize);
				}
			}


				// Ice is checked for every in-bounds target, even a blocked one, so hitting a wall
				// while sliding sets state 3.
				if (GC.newdungeon.map.ice [x + y * GC.newdungeon.map.xsize]) {
						//氷
						if (onIce == 0) {
								if (move) {
										onIce = 1;
								} else {							
										onIce = 3;
							}
						} else if (!move) {
								onIce = 3;
						}
				} else if (onIce > 0) {
						onIce = 3;
			}
				//------------------------
				
				//モンスターがいるかどうかのチェック
				tempmonID = GC.newdungeon.map.monsterXY [GC.newdungeon.map.xsize * y + x];
				if (tempmonID != -1) {
						// A present, non-vanishing monster blocks the step, cancels any slide and
						// starts an attack.
						if (GC.newdungeon.monster [tempmonID] != null && !GC.newdungeon.monster [tempmonID].vanishing) {
							//push!
							move = false;
								
							onIce = 0;
							//攻撃させてみる
							Attack (tempmonID);
						}
				}
				
				//落とし穴
				if (!attack && GC.newdungeon.map.pitfall [x + y * GC.newdungeon.map.xsize]) {
						if (GC.newdungeon.dungeonClear) {
								move = false;
						} else {
								if (equipFloat) {
										move = false;
								} else {
										move = true;
										pitfall = true;
						}
						}
				}	
		}//end if 配列外
		

		if (move) {
			// A successful step leaves the raft; the raycast below can set onRaft again.
			onRaft = false;			
		}

		//イカダチェック
		Vector3 forward;
		switch((int)direction){
		case 180:
			forward = new Vector3(0,0,-1);
			break;
		case 270:
			forward = new Vector3(-1,0,0);
			break;
		case 90:
			forward = new Vector3(1,0,0);
			break;
		case 0:
			forward = new Vector3(0,0,1);
			break;
		default:
			forward = new Vector3(0,0,0);
			break;
		}
		Debug.DrawRay(this.transform.position, forward, Color.green, 1, false);
		
		var hit = new RaycastHit();
		// The ray runs even for out-of-bounds targets; a raft within 2 units ahead allows the step
		// and overrides a pitfall.
		if(Physics.Raycast(this.transform.position, forward, out hit, 2) ){
			switch (hit.collider.tag) {
				case "raft":
					raftObj = hit.transform.gameObject;
					onRaft = true;
					move = true;
					pitfall = false;
					break;
				case "BIGmonster":
					break;
			}
		}	
		return move;	
	}
	

	/// <summary>
	/// Monsters with maxhp -1 are hit at once without a wind-up; others go through the prepare, hit
	/// and recover coroutines while attack blocks input.
	/// </summary>
	void Attack(int id){

		if (GC.newdungeon.monster [id].monsterLib.maxhp != -1) {
						attack = true;
						animatorBody.SetBool ("isPrepare", true);
						if (animatorArm != null) {
								animatorArm.SetBool ("isPrepare", true);
						}

						StartCoroutine (beforAttack (id));

						GC.playSE (16);
				} else {
						GC.newdungeon.monster [id].attackedFromPlayer (attackPoint,direction);
				}
	}

	IEnumerator beforAttack(int id){
		yield return new WaitForSeconds (status.attackWaitBefore);

		// The hit lands only if play is still running after attackWaitBefore.
		if (GC.nowPlaying) {
			animatorBody.SetBool ("isAttack", true);
			if (animatorArm != null) {
				animatorArm.SetBool ("isAttack", true);
			}
		
			GC.newdungeon.monster [id].attackedFromPlayer (attackPoint, direction);

			StartCoroutine (endAttack ());
		}
	}

	IEnumerator endAttack(){
		yield return new WaitForSeconds (status.attackWaitAfter);
				// attack is cleared only while playing, but the animator flags are reset either
				// way.
				if(GC.nowPlaying) {
				attack = false;
				}
		animatorBody.SetBool ("isAttack",false);
				animatorBody.SetBool ("isPrepare",false);
				if (animatorArm != null) {
						animatorArm.SetBool ("isAttack", false);
						animatorArm.SetBool ("isPrepare", false);
				}
	}
		
	//遠距離からの攻撃
	public void OnParticleCollision(GameObject other) {
		switch(other.name){
		case "firemagic":
			// Particle hits pass through the one-argument overload, which sends -99.
			attackedFromMonster(5);
			break;
		default:
			break;
		}
	}
	
	//敵からの攻撃を受けたとき
	public void attackedFromMonster(int ap) {	
		attackedFromMonster (ap, -99);
	}

	/// <summary>
	/// rot -99 means a hit with no direction: no dodge roll and no directional blood. nowWarp makes
	/// the player immune. Random.Range(0,100) yields 0 to 99, so speed 25 dodges 25% of hits.
	/// </summary>
	public void attackedFromMonster(int ap, float rot) {
		if (!nowWarp) {
			//回避
			if(Random.Range(0,100) < status.speed && rot!=-99){
				GC.playSE (18);
				GC.makeNumber (this.transform,"DODGE",new Color(1,1,0));
			} else {
				GC.playSE (19);		
				if (status.hp > 0 && !GC.newdungeon.dungeonClear) {
					if (!GC.nowStartDungeon) {
						// No HP is lost in the start dungeon, though the flash and shake still
						// play; e.g. ap 5 with deffencePoint 80 loses 4 HP.
						status.hp -= (int)(ap * ((float)deffencePoint / 100));
					}
					player.transform.FindChild ("body").gameObject.GetComponent<Renderer> ().material.color = new Color (1, 0, 0);
					iTween.ColorTo (player.transform.FindChild ("body").gameObject, Color.white, 0.1f);
					iTween.ShakePosition (playerGroup, iTween.Hash ("x", 0.15, "y", 0.15, "time", 0.2f));

					if (rot != -99) {
						GameObject bloodobj = Instantiate (bloodAttackedParticle, new Vector3 (this.transform.position.x, 2f, this.transform.position.z), Quaternion.Euler (0, rot + 180f, 0))as GameObject;
					}
				
					if (status.hp <= 0) {
						status.hp = 0;
						// nowMoving is cleared first because dead does nothing while it is set.
						nowMoving = false;
						dead ();
					}
		
					GC.setStatus ();
				}
			}
		}
	}
	

	public void raftFall(GameObject r){
			// Only the raft being ridden matters; the player then falls if the cell under it is a
			// pit.
			if (raftObj == r) {
					onRaft = false;
					pitaFallCheck ();		
			}
	}


	
	public void pitaFallCheck(){
			
			if (!GC.opening && GC.nowPlaying && GC.newdungeon.map.pitfall [x + y * GC.newdungeon.map.xsize] && !onRaft) {
					// Sinks the model by iTween and calls pitfallDead on this object when done.
					iTween.MoveTo (player, iTween.Hash ("y", -1.6f, "easeType", "linear", "time", 0.15f, "islocal", true, "oncomplete", "pitfallDead", "oncompletetarget", this.gameObject));
					pitfall = true;
			}			
	}


	public void dead(){
		// Runs once: clearing nowPlaying makes later calls return early.
		if (GC.nowPlaying) {
			playPad.active = false;
			if(!nowMoving){
				GC.playSE(20);
				GC.nowPlaying=false;
				status.hp=0;

				float heights;
				if (!pitfall) {
					heights = 1.5f;
					if (!GC.newdungeon.dungeonClear) {
						// Game over follows after 1.3 s for a normal death or 0.5 s for a pit, and
						// not at all once the dungeon is cleared.
						GC.gameOver (1.3f);
					}
				} else {
					heights = 0.1f;
					if (!GC.newdungeon.dungeonClear) {
						GC.gameOver (0.5f);
					}
				}
			
				
				GameObject effectPatecle = Instantiate (bloodParticle, new Vector3 (this.transform.position.x, heights, this.transform.position.z), Quaternion.identity)as GameObject;
				effectPatecle.transform.parent = this.gameObject.transform;
			
				GameObject plane = (GameObject)Resources.Load ("effects/plane");
				GameObject planeObj = Instantiate (plane, new Vector3 (x * GM.datasizei, heights - 1.45f, y * GM.datasizei * (-1)), Quaternion.identity)as GameObject;
				// Picks one of six texture columns, each 1/16 of the width wide, and one of 0 to
				// 10 quarter turns for the decal.
				planeObj.GetComponent<Renderer> ().material.SetTextureOffset ("_MainTex", new Vector2 (Random.Range (0, 6) * 0.0625f, 0f));
				planeObj.transform.Rotate (new Vector3 (0, Random.Range (0, 11) * 90, 0));
				
				iTween.ScaleTo (player, iTween.Hash ("x", 1.3f, "z", 1.3f, "y", 0.1f, "easeType", "linear", "time", 0.3f, "oncomplete", "DestroyMe", "oncompleteparams", "Complete"));
			}
		}
	}

	public void warpToID(Vector3 warpID, int method){
			nowWarp = true;
			nowMoving = true;
			// Warps by ID go straight to the given cell without the free-cell search.
			StartCoroutine (warpDirect ((int)warpID.x, (int)warpID.y));
	}

	public void warpTo(int toX, int toY, int method){
			nowWarp = true;
			nowMoving = true;

			int k = 0;

			//ワープポイントがモンスターやNOT WALKなら.壁と何もない場所の優先順番は下記配列
			while(k<9 && (GC.newdungeon.map.monsterXY[toX + GC.newdungeon.checkX[k] + (toY  + GC.newdungeon.checkY[k]) * GC.newdungeon.map.xsize] != -1 || !GC.newdungeon.map.walkable [toX + GC.newdungeon.checkX[k] + (toY  + GC.newdungeon.checkY[k]) * GC.newdungeon.map.xsize])){
				k++;
			}
			if(k >= GC.newdungeon.checkX.Length){
				k=0;
			}

			toX += GC.newdungeon.checkX[k];
			toY += GC.newdungeon.checkY[k];
			
			StartCoroutine (warpDirect (toX, toY));
	}


	IEnumerator warpDirect(int toX,int toY){
		yield return new WaitForSeconds (0.06f);
		// Four-point path: start, two control points both at the midpoint 10 units up, then the
		// target cell.
		Vector3[] warpPath = new Vector3[4];
		warpPath [0] = this.gameObject.transform.position;
		warpPath [1] = new Vector3 ((((toX - x) / 2.0f) + x) * GM.datasizei, 10, (((toY - y) / 2.0f) + y) * GM.datasizei*-1);
		warpPath [2] = warpPath [1];
		warpPath [3] = new Vector3 (toX * GM.datasizei, 0, toY * GM.datasizei * -1);
		// Duration is the distance in cells divided by 10, at least 1.5 s; e.g. 30 cells gives 3 s
		// and 5400 degrees of spin.
		float jtm = Mathf.Sqrt (Mathf.Pow ((toX - x), 2.0f) + Mathf.Pow ((toY - y), 2.0f)) / 10.0f;
		if (jtm < 1.5f) {
			jtm = 1.5f;
		}
		
		LeanTween.move (this.gameObject, warpPath, jtm).setEase (LeanTweenType.easeOutSine);
		LeanTween.rotate (this.gameObject, new Vector3 (0, 360 * Mathf.CeilToInt (jtm) * 5, 0), jtm).setOnComplete (warpEnd);
		// x and y take the target at once, before the tween arrives.
		x = toX;
		y = toY;
		warpPath = null;
	}
		
	public void warpEnd(){
		nowWarp = false;
		nowMoving = false;
	}
	

	//モンスターに重なってしまっていた時の場所修正
	public void checkPosition(){

		int bkx = x;
		int bky = y;

		int k = 0;

		//ワープポイントがモンスターやNOT WALKなら.壁と何もない場所の優先順番は下記配列
		while(k<9 && (GC.newdungeon.map.monsterXY[x + GC.newdungeon.checkX[k] + (y+ GC.newdungeon.checkY[k]) * GC.newdungeon.map.xsize] != -1 || !GC.newdungeon.map.walkable [x + GC.newdungeon.checkX[k] + (y+ GC.newdungeon.checkY[k]) * GC.newdungeon.map.xsize])){
			k++;
		}
		if (k != 0) {
			if (k >= GC.newdungeon.checkX.Length) {
				k = 0;
			}

			x = x + GC.newdungeon.checkX [k];
			y = y + GC.newdungeon.checkY [k];
			lastxy = x + y * GC.newdungeon.map.xsize;

			transform.position = new Vector3 (x * GM.datasizei, 0, y * GM.datasizei * (-1));
			transform.localScale = new Vector3 (1, 1, 1);
			player.transform.localPosition = new Vector3 (0, 0, 0);
		}
	}



	public void checkEvent(int xy){
		if (GC.newdungeon.map.events [xy] != 0) {
						// Events hold 1-based indexes into eventTableData; 0 means no event.
						GC.actionEvent (GC.newdungeon.eventTableData [GC.newdungeon.map.events [xy] - 1].getEventNum ());
				}
	}


	public void cure(int curepoint){		
		// Healing is capped at maxhp; e.g. hp 90, max 100, cure 30 gives 100.
		status.hp = (status.hp + curepoint) > status.maxhp ? status.maxhp : status.hp + curepoint;
	}
}
