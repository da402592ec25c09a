/*
 * Drives one grid-based dungeon monster or talking NPC. An initializer registers its array ID in
 * the shared monsterXY occupancy grid. Once its timer passes, Update checks fleeing, melee reach,
 * ranged line-up and then its movement pattern, unless it is hibernating or busy. Moves reserve
 * the target cell at once, animate with LeanTween and end in moveFinish, which fires tile events
 * for the cell left and the cell entered. nowAction stays set from the start of a move or attack
 * until its finishing callback. A kill or a pitfall frees the cell and ends in DestroyMe, which
 * settles achievements, flags and events.
 */
using UnityEngine;
using System.Collections;

public class monsterController : MonoBehaviour {
 	public monsterLibrary monsterLib;

	public float  Height;

	public int    id;
	public int    rotate;
	public int    hp;
	public int    x;
	public int    y;
	public int    direction;
	public bool   rotationCharactor;
	/// <summary>
	/// Offset from the new cell back to the one just left, set by checkAndMove; moveGo uses it to
	/// place the midpoint of the hop arc.
	/// </summary>
	private int   diffX;
	private int   diffY;
	private int   attackPointX;
	private int   attackPointY;
	private int   dropitem;
	private int   itemnum;
	private Animator animatorBody;
	private Animator animatorArm;
	private float timer;
	private float nextInterval;
	/// <summary>
	/// Map indices (x + y * xsize) of the current cell and the cell just left; checkEvent sets
	/// nowxy, and moveFinish copies it into lastxy only after the leave-events for the old cell
	/// have run.
	/// </summary>
	private int   nowxy;
	private int   lastxy;
	/// <summary>
	/// True from the start of a move or attack until moveFinish or endAttack clears it; while set,
	/// Update makes no decision.
	/// </summary>
	private bool  nowAction;
	private GameObject rangeObj;
	private playerController player;
	private gameController  GC;
	
	public GameObject bloodParticle;
	private GameObject bloodAttackedParticle;
	public GameObject parentObj;
	public int defeatedDungeonFlag;
	public int defeatedEvents;
	private AnimatorStateInfo animInfo;
	private bool ImFlying;
	private GameObject UI3DCanvas;
	public bool vanishing;
	private int goldMin;
	private int goldMax;
	private int goldRate;
	private GameObject exclametion;
	/// <summary>
	/// While true, Update does nothing; it clears when CheckHibernation gets the matching ID or
	/// when the player hits the monster.
	/// </summary>
	private bool Hibernation;
	private int HibernationID;
	/// <summary>
	/// -1 when not fleeing; otherwise it holds the facing the monster had before checkSafeRange
	/// turned it away, which is restored when the player leaves the safe radius.
	/// </summary>
	private int runFromPlayer;
	private Color originalColor;
	private int MyArryaID;
	private bool NPC;
	private GameObject bloodobj;
	private int searchDistance;
	private eventAction ea;
	private GameObject baloon;
	private float distance;
	private float lastDistance;
	/// <summary>
	/// Count of failed sight tests since the last full sighting; together with found it lets a
	/// monster that has seen the player keep chasing through up to four failures.
	/// </summary>
	private int avoidCount;
	private bool found;
	/// <summary>
	/// bmax through bsy are the working state of bresenhamCheck's line walk, kept in fields and
	/// overwritten on every call.
	/// </summary>
	private int bmax;
	private float xdelta;
	private float ydelta;
	private float bsx;
	private float bsy;
	/// <summary>
	/// Start, two control points and end of the hop curve built in moveGo.
	/// </summary>
	private Vector3[] path = new Vector3[4];
	/// <summary>
	/// Larger-axis distance to the player at the previous checkSafeRange tick inside the safe
	/// radius, used to tell whether the player is closing in.
	/// </summary>
	private int lastDiff;
	private int safeDis;
	/// <summary>
	/// Sets up a regular monster from its library entry and spawn data. When goldsString is not
	/// empty, it must hold at least three comma-separated integers (minimum, maximum, percent
	/// chance), and these override the library's gold drop. Any nonzero HibernationID starts the
	/// monster asleep.
	/// </summary>
	public void initialize (monsterLibrary ml, int x,int y,int defeatedDungeonFlag,int defeatedEvents,int dropitem,int itemnum, int rotate, string goldsString, int HibernationID, int MyArryaID) {
		this.HibernationID = HibernationID;
		Hibernation = (HibernationID==0)? false: true ;
		NPC = false;
		// The blood decal is created far off the map here and is only moved under the monster and
		// activated when it dies. Its texture offset picks one of six tiles in 0.0625 steps, and
		// its yaw is a random multiple of 90.
		GameObject plane = (GameObject)Resources.Load("effects/plane");
		bloodobj = Instantiate (plane, new Vector3 (-100, 0, 100), Quaternion.identity) as GameObject;
		bloodobj.GetComponent<Renderer> ().material.SetTextureOffset ("_MainTex", new Vector2 (Random.Range (0, 6) * 0.0625f, 0));
		bloodobj.transform.Rotate (new Vector3 (0, Random.Range (0, 11) * 90, 0));
		originalColor = new Color (1f, 0f, 0f);
		attackPointX = attackPointY = 0;
		runFromPlayer = -1;
		vanishing = false;
		UI3DCanvas = GameObject.Find ("UI3DCanvas");
		monsterLib = ml;
		if (goldsString != string.Empty) {
			string[] golds = goldsString.Split (',');
			goldMin = int.Parse (golds [0]);
			goldMax = int.Parse (golds [1]);
			goldRate = int.Parse (golds [2]);
		} else {
			goldMin = monsterLib.minGold;
			goldMax = monsterLib.maxGold;
			goldRate = monsterLib.goldRand;
		}

		hp = monsterLib.maxhp;
		this.x = x;
		this.y = y;
		lastxy = 0;
		diffX = diffY = 0;

		// Flying monsters skip tile events in checkEvent and checkAfterEvent and survive
		// pitaFallCheck.
		if (monsterLib.moveMethod == 1 || monsterLib.moveMethod == 2) {
			ImFlying = true;
		} else {
			ImFlying = false;
		}
		this.rotate = rotate;

		this.dropitem = dropitem;
		this.itemnum = itemnum;
		this.defeatedDungeonFlag = defeatedDungeonFlag;
		this.defeatedEvents = defeatedEvents;

		nowAction = false;
		parentObj = transform.root.gameObject;

		GameObject g = GameObject.Find ("gameController");
		GC = g.GetComponent ("gameController") as gameController;
		player = GameObject.Find ("playerController").GetComponent ("playerController") as playerController;
		this.MyArryaID = MyArryaID;
		// Claims the spawn cell in the shared occupancy grid; -1 marks a free cell, and
		// checkAndMove refuses any cell whose entry isn't -1.
		GC.newdungeon.map.monsterXY [x + y * GC.newdungeon.map.xsize] = MyArryaID;
		Debug.Log ("equipInvisible "+ player.equipInvisible);
		// An invisible player can be noticed from at most 3 cells away; library values below that
		// are kept.
		if (player.equipInvisible && monsterLib.searchDistance > 3) {
			searchDistance = 3;
		} else {
			searchDistance = monsterLib.searchDistance;
		}
		animatorBody = transform.FindChild ("body").GetComponent<Animator> ();
		if (transform.FindChild ("body/arm")) {
			animatorArm = transform.FindChild ("body/arm").GetComponent<Animator> ();
		}

		timer = 0;
		// A random first delay in [0, interval) keeps monsters spawned together from acting in the
		// same frame.
		nextInterval = Random.Range (0, monsterLib.interval);

		bloodParticle = (GameObject)Resources.Load ("effects/blood");
		bloodAttackedParticle = (GameObject)Resources.Load ("effects/bloodAttacked");
		changeDirection (rotate);
		// objectID picks the projectile that beforRangeAttack will spawn; other IDs leave rangeObj
		// unset.
		switch (monsterLib.objectID) {
		case 3:
			rangeObj = (GameObject)(Resources.Load ("effects/ripple"));
			break;
		case 5:
			rangeObj = (GameObject)(Resources.Load ("effects/arrow"));
			break;
		case 8:
			rangeObj = (GameObject)(Resources.Load ("magic/firemagic"));
			break;
		default:
			break;
		}
		// Movetype 6 starts fully transparent with vanishing set, so it stays hidden until
		// sightCheck calls wizardAppear.
		if (monsterLib.movetype == 6) {
			transform.FindChild ("body").gameObject.GetComponent<Renderer> ().material.color = new Color (1f, 1f, 1f, 0);
	
			iTween.ColorTo (transform.FindChild ("body").gameObject, new Color (1f, 1f, 1f, 0f), 0.1f);
			vanishing = true;
		}
	}
	/// <summary>
	/// Sets up a talking NPC with a library built here: no search, no melee or ranged attack, and
	/// hp -1. Because of that hp, Update's hp &gt; 0 test never passes and the NPC takes no timed
	/// actions. Its only reaction is checkNPCevents when hit, which fires an action-8 event
	/// carrying op1 to op5.
	/// </summary>
	public void initializeNPC(int x, int y, int MyArryaID, int rotate, int op0, int op1, int op2, int op3, int op4, int op5) {
		monsterLib = new monsterLibrary ();
		monsterLib.moveMethod = 0;
		monsterLib.moveanime = 1;
		monsterLib.movetype = op0;
		monsterLib.attackmethod = 0;
		monsterLib.searchDistance = 0;
		searchDistance = 0;
		monsterLib.turnWhenAttaked = true;
		monsterLib.interval = 2.0f;
		monsterLib.moveSpeed = 0.6f;
		monsterLib.attackRange = 0;
		monsterLib.safeDistance = 0;
		monsterLib.maxhp = hp = -1;
		ea = new eventAction();
		ea.action = 8;
		ea.addOtion (op1);
		ea.addOtion (op2);
		ea.addOtion (op3);
		ea.addOtion (op4);
		ea.addOtion (op5);
		NPC = true;
		this.x = x;
		this.y = y;
		lastxy = 0;
		diffX = diffY = 0;
		ImFlying = false;
		Hibernation = false;
		runFromPlayer = -1;
		vanishing = false;

		this.rotate = rotate;
		nowAction = false;
		parentObj = transform.root.gameObject;

		GameObject g = GameObject.Find ("gameController");
		GC = g.GetComponent ("gameController") as gameController;
		player = GameObject.Find ("playerController").GetComponent ("playerController") as playerController;
		timer = 0;
		nextInterval = Random.Range (0, monsterLib.interval);
		this.MyArryaID = MyArryaID;
		GC.newdungeon.map.monsterXY [x + y * GC.newdungeon.map.xsize] = MyArryaID;
		changeDirection (rotate);
	}
	public void setBaloon(GameObject baloon) {
		this.baloon = baloon;
	}
	/// <summary>
	/// Runs the NPC's event and removes its speech balloon, if one was set with setBaloon.
	/// </summary>
	private void checkNPCevents() {
		GC.actionEvent (ea);
		if (this.baloon != null) {
			Destroy (this.baloon);
		}
	}
	/// <summary>
	/// Wakes the monster only if it is still asleep and id matches its own HibernationID, then
	/// shows an exclamation mark above it on the 3D UI canvas.
	/// </summary>
	public void CheckHibernation(int id) {
		if (HibernationID == id && Hibernation) {
			Hibernation = false;
			exclametion = Instantiate(Resources.Load("UIparts/exclamation"),new Vector3(0,0.1f,0),Quaternion.identity) as GameObject;
			exclametion.transform.parent = UI3DCanvas.transform;
			exclametion.SendMessage("initialize",gameObject);
		}
	}
	/// <summary>
	/// Each frame this adds to the timer; once past nextInterval, a living, idle, awake monster
	/// takes one decision and the timer restarts.
	/// </summary>
	void Update () {
		if (!Hibernation) {
			timer += Time.deltaTime;
			if (timer > nextInterval && hp > 0 && !nowAction) { //timerが決められたインターバルになると
				// Runs first so the fleeing state and facing are settled before the attack checks;
				// the range check is skipped when a melee attack has already started.
				checkSafeRange ();
				if (!IsPlayerNearAttack () && !IsPlayrInRange ()) {
					// While fleeing, the monster keeps stepping along the facing checkSafeRange
					// chose, turning one quarter when blocked; rotationCharactor picks which way.
					if (runFromPlayer != -1) {
						if (!checkAndMove (direction)) {
							if (rotationCharactor) {
								changeDirection (direction + 1);
							} else {
								changeDirection (direction - 1);
							}		
						}
					} else {
					
						switch (monsterLib.movetype) {
						case 0:
							//動かない
							break;
						case 1:
							//ランダム移動

							if (sightCheck ()) {
								headToPlayer ();
							} else {
								checkAndMove (Random.Range (0, 4));
							}
							break;
						
						case 2:
							//まっすぐ移動	
							if (sightCheck ()) {
								headToPlayer ();
							} else {
								// One tick in three turns a random quarter instead of moving;
								// otherwise the monster walks straight and turns on a blocked
								// cell.
								if (Random.Range (0, 3) == 0) {
									if (Random.Range (0, 2) == 0) {
										changeDirection (direction + 1);
									} else {
										changeDirection (direction - 1);
									}
								} else {
									if (!checkAndMove (direction)) {
										if (rotationCharactor) {
											changeDirection (direction + 1);
										} else {
											changeDirection (direction - 1);												
										}		
									}
								}
							}

							break;
						
						case 3:
							//プレイヤーが近くに来たら攻撃する
							if (sightCheck ()) {
								headToPlayer ();
							}

							break;
						case 4:
							//ウロウロ
							if (sightCheck ()) {
								headToPlayer ();
							} else {
								if (!checkAndMove (direction)) {
									// Reverses on a blocked cell (0 and 2 swap, 1 and 3 swap),
									// then tries once in the new direction.
									direction = (direction > 1) ? direction - 2 : direction + 2;
									checkAndMove (direction);
								}
							}
							break;
						case 5:
							//壁の中によく現れる
						
							break;
						case 6:
							// Called only for its side effect: a hidden movetype 6 monster that
							// sees the player may call wizardAppear. The result is ignored.
							sightCheck ();
							break;
						
						default:
							break;
						}
					}
				}
				timer = 0;
				// Fleeing monsters act three times as often; an interval of 1.5 seconds becomes
				// 0.5.
				if (runFromPlayer == -1) {
					nextInterval = monsterLib.interval;
				} else {
					nextInterval = monsterLib.interval / 3; 
				}
			}
		}
	}
	/// <summary>
	/// Decides whether to chase using three tests, each adding 1 to avoidCount on failure:
	/// Euclidean distance within searchDistance, a clear line to the player, and the player inside
	/// a facing cone. Passing all three sets found and resets avoidCount. Once found, any tick with
	/// avoidCount below 5 still returns true.
	/// </summary>
	private bool sightCheck() {
		if (NPC) {
			return false;
		}
		if (searchDistance == 0) {
			return false;
		}
		bool distcheck = false;

		distance = Mathf.Sqrt (Mathf.Pow (Mathf.Abs (player.x - x), 2) + Mathf.Pow (Mathf.Abs (player.y - y), 2));
		if (searchDistance >= distance) {
			distcheck = true;
		} else {
			avoidCount++;
		}

		bool wallcheck = false;
		bool dirCheck = false;
		// objectID 6 and movetype 6 ignore walls and facing, so only distance counts for them.
		if (monsterLib.objectID == 6 || monsterLib.movetype == 6) {
			dirCheck = true;
		} else {
			if (!bresenhamCheck (x, player.x, y, player.y)) {
				avoidCount++;
				wallcheck = true;
			}


			float diffrot;
			// Each case turns the player's offset into an angle measured from the facing axis, so
			// 0 means straight ahead whatever the facing. Example: facing 0 (toward +y) with the
			// player at dx 1, dy 2 gives Atan2(1, 2) of about 0.46, inside the cone.
			switch (direction) {
			case 0:
				diffrot = Mathf.Atan2 (player.x - x, player.y - y);
				break;	
			case 1:
				diffrot = Mathf.Atan2 (y - player.y, x - player.x);
				break;
			case 2:
				diffrot = Mathf.Atan2 (x - player.x, y - player.y);
				break;
			default:
				diffrot = Mathf.Atan2 (player.y - y, player.x - x);
				break;
			}
			// Within 3 cells the cone is ±1.5 radians wide; farther out it is ±1.1.
			if (distance <= 3) {			
				if (diffrot <= 1.5f && diffrot >= -1.5f) {
					dirCheck = true;
				}
			}else if (diffrot <= 1.1f && diffrot >= -1.1f) {
				dirCheck = true;
			}
		}
		if (!dirCheck) {
			avoidCount++;
		}



		// A monster already chasing keeps going without re-running the sighting, so the
		// exclamation mark is spawned only on a new sighting.
		if (avoidCount < 5 && found) {			
			return true;
		}
		if (dirCheck && !wallcheck && distcheck) {
			// Movetype 6 never chases; a hidden one may instead reappear near the player through
			// wizardAppear.
			if (monsterLib.movetype == 6) {
				if (vanishing) {
					wizardAppear ();
				}
				return false;
			}
			found = true;
			avoidCount = 0;
			exclametion = Instantiate(Resources.Load("UIparts/exclamation"),new Vector3(0,0.1f,0),Quaternion.identity) as GameObject;
			exclametion.transform.parent = UI3DCanvas.transform;
			exclametion.SendMessage("initialize",gameObject);
			lastDistance = distance;
			return true;
		} else {
			found = false;
			lastDistance = 0;
			return false;
		}

	}
	/// <summary>
	/// Walks from (x1, y1) to (x2, y2) in bmax equal steps, where bmax is the larger axis
	/// difference. Each fractional position is truncated to a cell, and the walk returns false at
	/// the first non-walkable one; the end cell itself is tested. Example: (0,0) to (3,1) gives
	/// bmax 3 and steps of 1 and 0.33, sampling (1,0) then (2,0). Equal points give bmax 0, so the
	/// loop doesn't run and the result is true.
	/// </summary>
	private bool bresenhamCheck(int x1, int x2, int y1, int y2) {

		if (Mathf.Abs (x1 - x2) > Mathf.Abs (y1 - y2)) {
			bmax = Mathf.Abs (x1 - x2);
		} else {
			bmax = Mathf.Abs (y1 - y2);
		}

		xdelta = (float)(x2 - x1) / bmax;
		ydelta = (float)(y2 - y1) / bmax;
		bsx = x1;
		bsy = y1;
		for (int i=0; i<bmax; i++) {
			bsx += xdelta;
			bsy += ydelta;

			if (!GC.newdungeon.map.walkable [(int)bsx + (int)bsy * GC.newdungeon.map.xsize]) {
				return false;	
			}
		}
		return true;
	}
	/// <summary>
	/// Takes one step toward the player, or nothing while fleeing. Directions throughout are 0 =
	/// y+1, 1 = x-1, 2 = y-1, 3 = x+1.
	/// </summary>
	private void headToPlayer () {
		if (runFromPlayer != -1) {
			return;	
		}
		int diffMonX = player.x-x;
		int diffMonY = player.y-y;
		int dir;
		// Ranged monsters line up with the player: within range across, they close the gap along
		// y, else within range along y, they close it across; farther off they wait.
		if (monsterLib.attackRange != 0) {
			if (Mathf.Abs(diffMonX) <= monsterLib.attackRange) {
				if (diffMonY >= 0) {
					dir = 0;
				} else {
					dir = 2;
				}
			} else if (Mathf.Abs(diffMonY) <= monsterLib.attackRange) {
				if (diffMonX >= 0) {
					dir = 3;
				} else {
					dir = 1;
				}
			} else {
				return;
			}
		} else if (Mathf.Abs(diffMonX)>Mathf.Abs(diffMonY)) {
			if (diffMonX >= 0) {
				dir = 3;
			} else {
				dir = 1;};
		} else if (Mathf.Abs(diffMonX)<Mathf.Abs(diffMonY)) {
			if(diffMonY>=0) {
				dir = 0;
			} else {
				dir = 2;};
		} else {
			if(Random.Range(0,2)==0) {
				if (diffMonX >= 0) {
					dir = 3;
				} else {
					dir = 1;};
			} else {
				if(diffMonY>=0) {
					dir = 0;
				} else {
					dir = 2;};
			}

		}

		// If the first step is blocked, the monster tries the other axis toward the player, then a
		// random one of the two opposite directions. Example: offset dx 3, dy -1 tries 3, then 2,
		// then 1 or 0.
		if (!checkAndMove (dir)) {
			int diffdir;
			if (dir == 1 || dir == 3) {
				if(diffMonY>=0) {
					diffdir = 0;
				} else {
					diffdir = 2;};
			} else {
				if (diffMonX >= 0) {
					diffdir = 3;
				} else {
					diffdir = 1;};
			}
			if(!checkAndMove(diffdir)) {
				if (Random.Range(0,2)==0) {
					checkAndMove((dir>1)?dir-2:dir+2);
				} else {
					checkAndMove((diffdir>1)?diffdir-2:diffdir+2);
				}
			}
		};	
	}
	/// <summary>
	/// Tries to step one cell in dir and returns whether it did. The cell must be inside the map,
	/// passable for this moveMethod, free in monsterXY and not the player's cell.
	/// </summary>
	private bool checkAndMove(int dir) {
		bool move = false;
		int checkx=x;
		int checky=y;
		switch (dir) {
		case 0:
			checky++;
			break;
		case 1:
			checkx--;
			break;
		case 2:
			checky--;
			break;
		case 3:
			checkx++;
			break;
		default:
			break;
		}
		if (checkx >= 0 && checkx < GC.newdungeon.map.xsize && checky >= 0 && checky < GC.newdungeon.map.ysize) {
			// This first result is replaced by the switch below for moveMethod 0, 1 and 2, and
			// stands only for other values.
			if(!ImFlying) {
				move = GC.newdungeon.map.walkable[checkx + checky * GC.newdungeon.map.xsize] & GC.newdungeon.map.monserWalkable [checkx + checky * GC.newdungeon.map.xsize];
			} else  {
				move = true;
			}
			switch(monsterLib.moveMethod) {
			case 0:
				move = GC.newdungeon.map.walkable [checkx + checky * GC.newdungeon.map.xsize] & GC.newdungeon.map.monserWalkable [checkx + checky * GC.newdungeon.map.xsize];
				break;
			// moveMethod 1 may also cross pitfall cells; moveMethod 2 ignores terrain.
			case 1:
				move = GC.newdungeon.map.walkable [checkx + checky * GC.newdungeon.map.xsize] & GC.newdungeon.map.monserWalkable [checkx + checky * GC.newdungeon.map.xsize];
				if (GC.newdungeon.map.pitfall [checkx + checky * GC.newdungeon.map.xsize]) {
					move = true;
				}
				break;
			case 2:
				move = true;
				break;
			}
			if(GC.newdungeon.map.monsterXY[checkx + checky * GC.newdungeon.map.xsize] != -1) {
				move=false;
			}
		}

		if (player.y == checky && player.x == checkx) {
			move = false;
		}

		// The old cell is freed and the new one claimed before the animation starts, so other
		// monsters see it taken at once; nowAction stays set until moveFinish.
		if (move) {
			rotationCharactor = (Random.Range(0,2)==0)? true:false;
			GC.newdungeon.map.monsterXY [x + y * GC.newdungeon.map.xsize] = -1;
			GC.newdungeon.map.monsterXY [checkx + checky * GC.newdungeon.map.xsize] = MyArryaID;
			nowAction = true;
			diffX = x - checkx;
			diffY = y - checky;
			x = checkx;
			y = checky;
			changeDirection (dir);
			moveGo ();
		}
		return move;
	}
	
	/// <summary>
	/// Animates the step to the cell already stored in x and y; grid y maps to negative world z.
	/// Both tween kinds call moveFinish when done.
	/// </summary>
	private void moveGo() {
		switch (monsterLib.moveanime) {
		case 0:
			LeanTween.moveLocal (parentObj, new Vector3 (x * GM.datasizei, 0, y * GM.datasizei * -1), monsterLib.moveSpeed).setEase (LeanTweenType.linear).setOnComplete (moveFinish);
			break;
		case 1:
			// For a hop, the two control points sit at the midpoint between the cells, raised 0.8.
			// Example: moving from x 4 to x 5 gives diffX -1, so the midpoint x is 4.5 cells.
			path [0] = parentObj.transform.position;
			path [1] = new Vector3 ((x+(diffX/2.0f))* GM.datasizei, 0.8f, (y+(diffY/2.0f))* GM.datasizei * -1);
			path [2] = path[1];
			path [3] = new Vector3 (x * GM.datasizei, 0, y * GM.datasizei * -1);
			LeanTween.moveLocal (parentObj, path, monsterLib.moveSpeed).setEase (LeanTweenType.easeInOutQuad).setOnComplete (moveFinish);
			break;
			
		default:
			break;
			
		}
	}
	/// <summary>
	/// Ends a step: leave-events for the previous cell run before enter-events for the new one, and
	/// lastxy is advanced last. lastxy starts at 0, so the first move treats map index 0 as the
	/// cell left.
	/// </summary>
	private void moveFinish() {
		if (monsterLib.objectID == 9) {
			Instantiate(Resources.Load("effects/monGoldP"),new Vector3(x*GM.datasizei, 0.5f, y*GM.datasizei*-1),Quaternion.Euler(-90,0,0));
		}
		checkAfterEvent();
		checkEvent ();

		// If the player is now adjacent, an attack starts and keeps nowAction set; otherwise the
		// monster is free again.
		if (!IsPlayerNearAttack ()) {
			timer = 0;
			nowAction = false;
		}
		if (GC.newdungeon.map.events [lastxy] != 0) {
			if (GC.newdungeon.eventTableData [GC.newdungeon.map.events [lastxy] - 1].getEventNum().action == 9) {
				GC.checkActiveEvents_ball ();
			}
		}
		lastxy = nowxy;



	}
	/// <summary>
	/// Fires the enter side of the event under the monster. map.events holds a 1-based index into
	/// eventTableData, with 0 meaning no event, and action 34 runs the event directly.
	/// </summary>
	private void checkEvent(){
		nowxy = x + y * GC.newdungeon.map.xsize;
		if (GC.newdungeon.map.events [nowxy] != 0 && !ImFlying) {
			switch (GC.newdungeon.eventTableData [GC.newdungeon.map.events [nowxy] - 1].selectedAction) {
			case 34:
				GC.actionEvent (GC.newdungeon.eventTableData [GC.newdungeon.map.events [nowxy] - 1].getEventNum());
				break;
			// Action 63 acts as a switch. On first entry it adds option[4] to
			// dungeonFlag[option[0]], or sets the flag to option[1] when option[4] is 0. It then
			// marks itself active, runs the 1-based event option[5] if set, and re-evaluates
			// active events. While active, further entries do nothing.
			case 63:
				eventAction ea = GC.newdungeon.eventTableData [GC.newdungeon.map.events [nowxy] - 1].getEventNum();
				Debug.Log(ea.active+" a");
				if (!ea.active) {
					Debug.Log(ea.active+" b");
					if (ea.option [4] != 0) {
						GC.newdungeon.dungeonFlag [ea.option [0]] += ea.option [4];	
					} else {
						GC.newdungeon.dungeonFlag [ea.option [0]] = ea.option [1];
					}
					ea.active = true;
					if (ea.option [5] != 0) {
						GC.actionEvent (GC.newdungeon.eventTableData [ea.option [5] - 1].getEventNum ());
					}
					GC.checkActiveEvents ();
				}

				break;

			default:
				break;
			}
		}
	}
	/// <summary>
	/// Leave side of checkEvent, for the cell at lastxy. A type 63 switch is undone only if it is
	/// active and option[3] is 1: option[4] is subtracted, or the flag is set to option[2].
	/// Example: options {5, 1, 0, 1, 0, 0} set dungeonFlag[5] to 1 on entry and back to 0 on
	/// leaving.
	/// </summary>
	private void checkAfterEvent() {
		if (GC.newdungeon.map.events [lastxy] != 0 && !ImFlying) {
			switch (GC.newdungeon.eventTableData [GC.newdungeon.map.events [lastxy] - 1].selectedAction) {
			case 34:
				GC.checkAfterEvents (GC.newdungeon.eventTableData [GC.newdungeon.map.events [lastxy] - 1].getEventNum ());
				break;
			case 63:
				eventAction ea = GC.newdungeon.eventTableData [GC.newdungeon.map.events [lastxy] - 1].getEventNum();
				if (ea.active && ea.option [3] == 1) {
					ea.active = false;
					Debug.Log ("4 " + ea.option [4]);
					if (ea.option [4] != 0) {
						GC.newdungeon.dungeonFlag [ea.option [0]] -= ea.option [4];
					} else {
						GC.newdungeon.dungeonFlag [ea.option [0]] = ea.option [2];
					}
					if (ea.option [5] != 0) {
						GC.actionEvent (GC.newdungeon.eventTableData [ea.option [5] - 1].getEventNum ());
					}
					GC.checkActiveEvents ();
				}
				break;
			default:
				break;	
			}

		}
	}



	#region attack
	/// <summary>
	/// Starts a melee attack if the player is orthogonally adjacent on a side that attackmethod
	/// allows; atdir 9 means no attack. Method 1 hits any side, method 2 any side but directly
	/// behind, and method 3 only in front. Example: facing 3 with the player at x-1, method 2
	/// refuses because that is behind.
	/// </summary>
	private bool IsPlayerNearAttack () {
		if (NPC) {
			return false;
		}
		bool attack = false;
		int atdir = 9;
		switch (monsterLib.attackmethod) {
		case 0:
			break;
		case 1:
			if (player.y == y && player.x == x - 1) {
				atdir = 1;
			} else if (player.y == y && player.x == x + 1) {
				atdir = 3;
			} else if (player.x == x && player.y == y - 1) {
				atdir = 2;
			} else if (player.x == x && player.y == y + 1) {
				atdir = 0;
			}
			break;
		case 2:
			if (player.y == y && player.x == x - 1) {
				atdir = ((direction != 3)? 1:9);
			} else if (player.y == y && player.x == x + 1) {
				atdir = ((direction != 1)? 3:9);
			} else if (player.x == x && player.y == y - 1) {
				atdir = ((direction != 0)? 2:9);
			} else if (player.x == x && player.y == y + 1) {
				atdir = ((direction != 2)? 0:9);
			}
			break;
		case 3:
			if (player.y == y && player.x == x - 1) {
				atdir = ((direction == 1)? 1:9);
			} else if (player.y == y && player.x == x + 1) {
				atdir = ((direction == 3)? 3:9);
			} else if (player.x == x && player.y == y - 1) {
				atdir = ((direction == 2)? 2:9);
			} else if (player.x == x && player.y == y + 1) {
				atdir = ((direction == 0)? 0:9);
			}
			break;
		default:
			break;
		}
		// The monster faces the player and shows the wind-up pose; beforAttack lands the hit after
		// attackWaitBefore.
		if (atdir != 9) {
			attack = true;
			nowAction = true;
			changeDirection (atdir);
			animatorBody.SetBool ("isPrepare", true);
		if (animatorArm != null) {
			animatorArm.SetBool ("isPrepare", true);
		}
			StartCoroutine(beforAttack());
		}

		return attack;
	}
	/// <summary>
	/// Starts a ranged attack when the player shares a row or column within attackRange and every
	/// cell from the player's up to, but not including, the monster's is walkable. In a column,
	/// pitfall cells also let the shot through. Returns false while fleeing or when blocked.
	/// </summary>
	private bool IsPlayrInRange () {
		if (runFromPlayer != -1) {
			return false;
		}
		if (monsterLib.attackRange != 0) {
			if (player.y == y) {
				if (Mathf.Abs (player.x - x) <= monsterLib.attackRange) {
					if (player.x < x) {
						int i = player.x;
						// The loop leaves i equal to x only if no blocking cell was found.
						for (; i < x; i++) {
							if (!GC.newdungeon.map.walkable [i + GC.newdungeon.map.xsize * y]) {
								break;
							}
						}
						if (i == x) {
							changeDirection (1);
							rangeAttack ();
						} else {
							return false;
						}

					} else {
						int i = player.x;
						for (; i > x; i--) {
							if (!GC.newdungeon.map.walkable [i + GC.newdungeon.map.xsize * y]) {
								break;
							}
						}
						if (i == x) {
							changeDirection (3);
							rangeAttack ();
						} else {
							return false;
						}

					}
					return true;
				}
			} else if (player.x == x) {
				if (Mathf.Abs (player.y - y) <= monsterLib.attackRange) {
					if (player.y < y) {
						int i = player.y;
						for (; i < y; i++) {
							if (!GC.newdungeon.map.walkable [x + GC.newdungeon.map.xsize * i] && !GC.newdungeon.map.pitfall [x + GC.newdungeon.map.xsize * i]) {
									break;
							}
						}
						if (i == y) {
							changeDirection (2);
							rangeAttack ();
						} else {
							return false;
						}

					} else {
						int i = player.y;
						for (; i > y; i--) {
							if (!GC.newdungeon.map.walkable [x + GC.newdungeon.map.xsize * i] && !GC.newdungeon.map.pitfall [x + GC.newdungeon.map.xsize * i]) {
								break;
							}
						}
						if (i == y) {
							changeDirection (0);
							rangeAttack ();
						} else {
							return false;
						}
					}
					return true;
				}
			} 

		}
		return false;
	}
	private void rangeAttack () {
		nowAction = true;
		animatorBody.SetBool ("isPrepare", true);
		if (animatorArm != null) {
			animatorArm.SetBool ("isPrepare", true);
		}
		StartCoroutine(beforRangeAttack());
	}
	
	/// <summary>
	/// After the wind-up delay, spawns the projectile chosen in initialize in front of the monster,
	/// aimed by direction; objectIDs without a projectile only play the animation.
	/// </summary>
	private IEnumerator beforRangeAttack() {
		yield return new WaitForSeconds (monsterLib.attackWaitBefore);
		animatorBody.SetBool ("isAttack", true);
		if (animatorArm != null) {
			animatorArm.SetBool ("isAttack", true);
		}
		switch (monsterLib.objectID) {
		case 3:
			GameObject temp = Instantiate(rangeObj,transform.position+new Vector3(0,0.7f,0),Quaternion.identity) as GameObject;
			temp.GetComponent<ripple>().initialize(direction, 0.15f);
			temp.transform.eulerAngles = new Vector3(0,direction*90,0);
			break;
		case 5:
			GameObject arrowtemp = Instantiate(rangeObj,transform.position+new Vector3(0,0.6f,0),Quaternion.identity) as GameObject;
			arrowtemp.SendMessage("initialize", direction+1000);
			arrowtemp.SendMessage("setFromMonster",5);
			break;
		case 8:
			GameObject firetemp = Instantiate(rangeObj,transform.position+new Vector3(0,0.85f,0),Quaternion.Euler(0,direction*90+180,0)) as GameObject;
			firetemp.name = "firemagic";
			break;
		default:
			break;
		}

		StartCoroutine (endAttack ());
	}

	/// <summary>
	/// The hit lands on the cell in front at the end of the wind-up, so a player who has stepped
	/// away by then is missed. Unity's integer Random.Range excludes its maximum, so damage runs
	/// from minAttack to maxAttack - 1.
	/// </summary>
	private IEnumerator beforAttack() {
		yield return new WaitForSeconds (monsterLib.attackWaitBefore);
		animatorBody.SetBool ("isAttack", true);
		if (animatorArm != null) {
			animatorArm.SetBool ("isAttack", true);
		}

		switch (direction) {
		case 0:
			attackPointY = y + 1;
			attackPointX = x;
			break;
		case 1:
			attackPointY = y;
			attackPointX = x - 1;
			break;
		case 2:
			attackPointY = y - 1;
			attackPointX = x;
			break;
		case 3:
			attackPointY = y;
			attackPointX = x + 1;
			break;
		default:
			break;
		}

		if (player.x == attackPointX && player.y == attackPointY) {
			player.attackedFromMonster (Random.Range (monsterLib.minAttack, monsterLib.maxAttack), direction * 90);
		}
		switch (monsterLib.objectID) {
		case 2:
			GameObject Res = (GameObject)Resources.Load("effects/smokeEffect");
			Instantiate( Res, new Vector3(attackPointX * GM.datasizei, 0.1f, attackPointY * -GM.datasizei), transform.rotation) ;
			break;
		case 15:
			GameObject Resf = (GameObject)Resources.Load("effects/fireEffect");
			Instantiate( Resf, new Vector3(attackPointX * GM.datasizei, 0.1f, attackPointY * -GM.datasizei), transform.rotation) ;
			break;
		default:
			break;
		}
		StartCoroutine (endAttack ());
	}
	
	/// <summary>
	/// After attackWaitAfter, releases nowAction and restarts the timer. Poses are reset only for a
	/// living monster, and a movetype 6 monster begins to fade out.
	/// </summary>
	private IEnumerator endAttack() {
		yield return new WaitForSeconds (monsterLib.attackWaitAfter);
		timer = 0;
		nowAction = false;
		if (hp > 0) {
			animatorBody.SetBool ("isAttack", false);
			animatorBody.SetBool ("isPrepare", false);
			if (animatorArm != null) {
				animatorArm.SetBool ("isAttack", false);
				animatorArm.SetBool ("isPrepare", false);
			}
			if (monsterLib.movetype == 6) {
				StartCoroutine (wizardDisappear ());
			}
		}
	}

	/// <summary>
	/// Handles fleeing. A safeDistance of 0 turns it off. Values of 1000 or more mean flee only at
	/// 30% hp or less, with a radius of safeDistance - 1000. Example: 1003 with maxhp 20 activates
	/// at hp 6 or below with radius 3. Distance here is the larger axis offset.
	/// </summary>
	private void checkSafeRange() {
		if (monsterLib.safeDistance == 0) {
			return;	
		} else if (monsterLib.safeDistance >= 1000) {
			if (hp > monsterLib.maxhp * 0.3f) {
				return;
			}
			safeDis = monsterLib.safeDistance - 1000;
		} else {
			safeDis = monsterLib.safeDistance;
		}

		int diffMonX = player.x - x;
		int diffMonY = player.y - y;
		int dis = (Mathf.Abs(diffMonX) < Mathf.Abs(diffMonY))? Mathf.Abs(diffMonY):Mathf.Abs(diffMonX);
		if (dis <= safeDis) {
			// If the player is closer than last tick, the monster only turns away. Otherwise it
			// starts fleeing if not already, saving its current facing first. Turning away faces
			// opposite the larger axis of the offset; a player at +x makes it face 1.
			if (lastDiff > dis) {
				if (Mathf.Abs(diffMonX)>=Mathf.Abs(diffMonY)) {
					if (diffMonX >= 0) {
						changeDirection(1);  
					} else {
						changeDirection(3);}  
				} else if (Mathf.Abs(diffMonX)<Mathf.Abs(diffMonY)) {
					if(diffMonY>=0) {
						changeDirection(2);  
					} else {
						changeDirection(0);}  
				}
			} else {
				if (runFromPlayer == -1) {
					runFromPlayer = direction;				
					if (Mathf.Abs(diffMonX)>=Mathf.Abs(diffMonY)) {
						if (diffMonX >= 0) {
							changeDirection(1);  
						} else {
							changeDirection(3);}  
					} else if (Mathf.Abs(diffMonX)<Mathf.Abs(diffMonY)) {
						if(diffMonY>=0) {
							changeDirection(2);  
						} else {
							changeDirection(0);}  
					}
				}
			}
			lastDiff = dis;
		} else {
			// Once the player is outside the radius, the saved facing is restored and fleeing
			// stops.
			if (runFromPlayer != -1) {
				changeDirection(runFromPlayer);
				runFromPlayer = -1;
			}
		}
	}
	/// <summary>
	/// Wraps direction by one step (4 becomes 0, -1 becomes 3) but rotates to the raw dir * 90; -90
	/// degrees faces the same way as 270.
	/// </summary>
	private void changeDirection(int dir) {
		direction = dir;
		if (direction > 3) {
			direction = 0;
		}
		if (direction < 0) {
			direction = 3;
		}
		LeanTween.rotateY (parentObj, dir * 90, 0.3f);
	}


	#endregion

	#region wizard
	/// <summary>
	/// Gives a hidden wizard a 1 in 5 chance per sighting to teleport. On success it fades in, and
	/// the tween's oncomplete calls wizardAttack, which starts a ranged attack.
	/// </summary>
	private void wizardAppear() {
		if (Random.Range (0, 5) == 0) {
			bool canAppear = false;
			canAppear = checkWizardPosition ();
			if (canAppear) {
				iTween.ColorTo (transform.FindChild ("body").gameObject , iTween.Hash(
					"a", 1.0f,
					"time", 0.4f,
					"easetype", iTween.EaseType.easeOutBounce,
					"oncomplete", "wizardAttack",
					"oncompletetarget", gameObject
				));
				vanishing = false;
			}

		}
	}
	/// <summary>
	/// Picks a cell 3 to 6 cells from the player along one axis, since integer Random.Range(3, 7)
	/// gives 3 to 6, so a successful wizard lands in the player's row or column. The cell must be
	/// inside the map, walkable, free and have a clear line to the player. On success the wizard
	/// moves there instantly, updating monsterXY, and faces the player.
	/// </summary>
	private bool checkWizardPosition(){
		bool canAppear = false;
		int newx =player.x,newy = player.y;
		if (Random.Range (0, 2) == 1) {
			newx = player.x + Random.Range (3, 7) * ((Random.Range (0, 2) == 0) ? -1 : 1);
		} else {
			newy = player.y + Random.Range (3, 7) * ((Random.Range (0, 2) == 0) ? -1 : 1);
		}
		if (newx < 0 || newx >= GC.newdungeon.map.xsize || newy < 0 || newy >= GC.newdungeon.map.ysize) {
			return false;
		}
		canAppear = bresenhamCheck (newx, player.x, newy, player.y);
		if (!GC.newdungeon.map.walkable [newx + newy * GC.newdungeon.map.xsize]) {
			canAppear = false;
		}
		if(GC.newdungeon.map.monsterXY[newx + newy * GC.newdungeon.map.xsize] != -1) {
			canAppear = false;
		}
		if (canAppear) {
			GC.newdungeon.map.monsterXY [x + y * GC.newdungeon.map.xsize] = -1;
			x = newx;
			y = newy;
			GC.newdungeon.map.monsterXY [x + y * GC.newdungeon.map.xsize] = MyArryaID;
			parentObj.transform.localPosition = new Vector3 (x * GM.datasizei, 0, y * GM.datasizei * -1);
			if (player.x == x && player.y > y) {
				changeDirection (0);
			}
			if (player.x == x && player.y < y) {
				changeDirection (2);
			}
			if (player.x > x && player.y == y) {
				changeDirection (3);
			}
			if (player.x < x && player.y == y) {
				changeDirection (1);
			}
		}
		return canAppear;
	}
	void wizardAttack(){
		rangeAttack ();
	}
	/// <summary>
	/// After a 1.5 second pause, fades to transparent over 1.5 seconds and sets vanishing so a
	/// later sighting can bring it back.
	/// </summary>
	private IEnumerator wizardDisappear() {
		yield return new WaitForSeconds (1.5f);
		iTween.ColorTo (transform.FindChild ("body").gameObject , iTween.Hash(
			"a", 0.0f,
			"time", 1.5f,
			"easetype", iTween.EaseType.easeOutBounce
		));
		vanishing = true;
	}
	#endregion


	#region damage from player
	/// <summary>
	/// -99 marks a hit with no direction, so no directed blood spray is spawned.
	/// </summary>
	public bool attackedFromPlayer(int ap) {
		return attackedFromPlayer (ap, -99f);
	}
	/// <summary>
	/// Applies a player hit and returns true only when the hit kills the monster. An NPC only runs
	/// its events. A living monster wakes from hibernation, rolls to dodge, takes ap damage,
	/// flashes red and shakes.
	/// </summary>
	public bool attackedFromPlayer(int ap, float rot) {
		if (NPC) {
			checkNPCevents ();
		} else if (hp > 0) {
			Hibernation = false;
			// Hit chance comes from speed. The roll is 0 to 100, so speed 20 hits on 0 to 80,
			// which is 81 chances in 101.
			if (Random.Range (0, 101) <= (100 - monsterLib.speed)) {
				GC.playSE(17);
				transform.FindChild ("body").gameObject.GetComponent<Renderer> ().material.color = new Color (1f, 0f, 0f);
				iTween.ColorTo (transform.FindChild ("body").gameObject, Color.white, 0.1f);
				if (transform.FindChild ("arm")) {
					transform.FindChild ("arm").gameObject.GetComponent<Renderer> ().material.color = new Color (1f, 0f, 0f);
	
					iTween.ColorTo (transform.FindChild ("arm").gameObject, originalColor, 0.1f);
				}
				hp -= ap;
				iTween.ShakePosition(
					gameObject, 
					iTween.Hash ("x", 0.2, "y", 0.2, "time", 0.2f,"islocal",true));
				if (rot != -99f) {
					GameObject Effect = Instantiate (bloodAttackedParticle, new Vector3 (transform.position.x, 2, transform.position.z), Quaternion.Euler (0, rot + 180, 0)) as GameObject;
				}
				// Turns toward the player only when both share a row or column, and only when no
				// move or attack is under way.
				if (monsterLib.turnWhenAttaked && !nowAction) {
					if (player.x == x && player.y > y) {
						changeDirection (0);
					}
					if (player.x == x && player.y < y) {
						changeDirection (2);
					}
					if (player.x > x && player.y == y) {
						changeDirection (3);
					}
					if (player.x < x && player.y == y) {
						changeDirection (1);
					}
				}
				if (hp <= 0) {
					// lastxy is set to nowxy, the cell recorded at the last completed step, so a
					// switch there is released as if the monster had stepped off.
					lastxy = nowxy;
					checkAfterEvent ();
					if (monsterLib.blood != 0) {
						GC.addBlood (monsterLib.blood, transform);	
					}
					GameObject btemp = Instantiate (bloodParticle, new Vector3 (transform.position.x, 1.5f, transform.position.z), Quaternion.identity) as GameObject;
					btemp.transform.parent = gameObject.transform;
					bloodobj.SetActive(true);
					bloodobj.transform.localPosition = new Vector3(x*GM.datasizei,0.05f,y*-GM.datasizei);

					// Running tweens are stopped so the squash isn't overridden; ScaleTo's
					// oncomplete calls DestroyMe.
					iTween.Stop (gameObject);
					LeanTween.cancel (gameObject);
					iTween.ScaleTo (gameObject,  iTween.Hash (
						"x", 1.5f,
						"z", 1.5f, 
						"y", 0.1f,
						"easeType", "linear", 
						"time", 0.3f,
						"oncomplete", "DestroyMe",
						"oncompleteparams", "Complete"
					));
					GC.addScoreMonster (monsterLib.score, transform);	
					GC.newdungeon.map.monsterXY [x + y * GC.newdungeon.map.xsize] = -1;
					// Nothing drops while GC.nowStartDungeon is set. dropitem 0 drops gold with a
					// goldRate percent chance, in an amount from goldMin to goldMax inclusive.
					// Values 1 to 5 drop itemnum as an event of the matching type on a nearby free
					// cell.
					if (!GC.nowStartDungeon) {
						switch (dropitem) {
						case 0:
							if (Random.Range (0, 100) < goldRate) {
								int dropPos = checkDropXY ();
								if (dropPos != -1) {
									GC.newdungeon.addEventTable (999, dropPos, Random.Range(goldMin,goldMax+1));
								}
							}
							break;
						case 1:
							int dropPosP= checkDropXY ();
							if (dropPosP != -1) {
								GC.newdungeon.addEventTable (40, dropPosP, itemnum);
							}
							break;
						case 2:
							int dropPosS= checkDropXY ();
							if (dropPosS != -1) {
								GC.newdungeon.addEventTable (38, dropPosS, itemnum);
							}
							break;
						case 3:
							int dropPosW= checkDropXY ();
							if (dropPosW != -1) {
								GC.newdungeon.addEventTable (37, dropPosW, itemnum);
							}
							break;
						case 4:
							int dropPosSC= checkDropXY ();
							if (dropPosSC != -1) {
								GC.newdungeon.addEventTable (39, dropPosSC, itemnum);
							}
							break;
						case 5:
							int dropPosF= checkDropXY ();
							if (dropPosF != -1) {
								GC.newdungeon.addEventTable (43, dropPosF, itemnum);
							}
							break;
						default:
							break;
						}
					}
					return true;
				}
			} else {
				GC.playSE(18);
				GC.makeNumber(transform,"MISS",new Color(1,1,0));
			}
		}
		return false;
	}
	/// <summary>
	/// Offset pairs dropX[i], dropY[i] are tried in table order; the loop runs over dropX's length.
	/// </summary>
	private static int[] dropX={0,0,0,-1,1,-1,1,-1,1,0,0,-2,2,-1,1,-1,1,-2,-2,2,2,-2,2,-2,2};
	private static int[] dropY={0,-1,1,0,1,0,-1,-1,1,1,-2,2,0,0,-2,-2,2,2,-1,1,1,1,2,-2,2,2};
		/// <summary>
		/// Returns the map index of the first offset cell that is inside the map, has no event, is
		/// walkable and isn't a pitfall, or -1 if none qualifies.
		/// </summary>
		private int checkDropXY() {
		int dropPos = -1;
		for (int i = 0; i < dropX.Length; i++) {
			if (x + dropX [i] >= 0 && y + dropY [i] >= 0 && x + dropX [i] < GC.newdungeon.map.xsize && y + dropY [i] < GC.newdungeon.map.ysize) {
				int xy = x + dropX [i] + (y + dropY [i]) * GC.newdungeon.map.xsize;
				if (GC.newdungeon.map.events [xy] == 0 && GC.newdungeon.map.walkable [xy] && !GC.newdungeon.map.pitfall [xy]) {
					dropPos = xy;
					break;
				}
			}
		}
		return dropPos;
	}
	/// <summary>
	/// Kills a non-flying monster standing on a pitfall: it drops below the floor, squashes and
	/// ends in DestroyMe, freeing its cell and scoring. Unlike attackedFromPlayer, it drops no item
	/// and runs no leave-events.
	/// </summary>
	public void pitaFallCheck() {
		if (GC.newdungeon.map.pitfall [x + y * GC.newdungeon.map.xsize]) {
			if (!ImFlying) {
				hp = 0;
				iTween.Stop (gameObject);
				LeanTween.cancel (gameObject);
				LeanTween.cancel (parentObj);
				iTween.MoveTo(gameObject, iTween.Hash(
					"y", -1.6f, 
					"easeType", "linear", 
					"time", 0.1f,
					"islocal",true
				));
				if (monsterLib.blood != 0) {
					GC.addBlood (monsterLib.blood, transform);	
				}
				GameObject btemp = Instantiate (bloodParticle, new Vector3 (transform.position.x, 1.5f, transform.position.z), Quaternion.identity) as GameObject;
				btemp.transform.parent = gameObject.transform;
				iTween.ScaleTo (gameObject,  iTween.Hash (
					"x", 1.5f,
					"z", 1.5f, 
					"y", 0.1f,
					"easeType", "linear", 
					"time", 0.3f,
					"oncomplete", "DestroyMe",
					"oncompleteparams", "Complete"
				));
				GC.newdungeon.map.monsterXY [x + y * GC.newdungeon.map.xsize] = -1;
				GC.addScoreMonster (monsterLib.score, transform);	
			}
		}
	}
	#endregion


	/// <summary>
	/// Destroys the monster after time seconds through the same DestroyMe path.
	/// </summary>
	private IEnumerator timerEvent(float time) {
		yield return new WaitForSeconds (time);
		DestroyMe ("-");
	}
	/// <summary>
	/// Final cleanup, reached from the squash tween or timerEvent. Records achievements by
	/// objectID, removes the exclamation mark and counts the defeat. When set, it raises
	/// defeatedDungeonFlag and runs the 1-based defeatedEvents. It then drops its references and
	/// destroys the object.
	/// </summary>
	void DestroyMe(string message) {
		iTween.Stop (gameObject);
		LeanTween.cancel (gameObject);
		LeanTween.cancel (parentObj);
		switch (monsterLib.objectID) {
		case 0:
			GC.setAchievement ("YOUR_ACHIEVEMENT_ID_SCROLL_1", 1);//scroll
			GC.setAchievement ("YOUR_ACHIEVEMENT_ID_SCROLL_2", 1);//scroll
			break;
		case 1:
			GC.setAchievement ("YOUR_ACHIEVEMENT_ID_GOLEM", 1);//golem
			break;
		case 2:
			GC.setAchievement ("YOUR_ACHIEVEMENT_ID_LIZARD", 1);//lizard
			break;
		case 8:
			GC.setAchievement ("YOUR_ACHIEVEMENT_ID_WIZARD", 100);//wizard
			break;
		case 7:
			GC.setAchievement ("YOUR_ACHIEVEMENT_ID_BEETLE", 100);//beetle
			break;
		case 9:
			// objectID 9 hands the first free drop cell, or -1, to ShowAdsMonster.
			GC.ShowAdsMonster (checkDropXY());
			break;

		default:
			break;
		}
		GC.setAchievement ("YOUR_ACHIEVEMENT_ID_DEFEATED", 1);
		if (exclametion != null) { 
			exclametion.SendMessage("DestroyMe");
			exclametion = null;
		}
		GC.newdungeon.defeated++;
		if(defeatedDungeonFlag!=0) {
			GC.newdungeon.dungeonFlag [defeatedDungeonFlag]++;
			GC.checkActiveEvents ();
		}
		if(defeatedEvents!=0) {
			GC.actionEvent (GC.newdungeon.eventTableData [defeatedEvents-1].getEventNum());
		}
		monsterLib = null;
		animatorBody = null;
		animatorArm = null;
		player = null;
		GC = null;
		bloodParticle = null;
		Destroy (gameObject);
	}
}
