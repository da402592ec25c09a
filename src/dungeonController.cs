/*
 * Builds a tile-based dungeon level in Unity from binary tables and keeps the per-level state that
 * play needs. initialize resets counters and flags, loads the chip prefabs and starts the
 * loadMapData coroutine. That coroutine fetches and unpacks the map, the parts table, the event
 * table and the monster library in that order, then starts makeMap. makeMap visits every grid
 * cell, places its chip, fills the walkable, pitfall and monster arrays, and passes each event id
 * to checkEvent, which spawns objects and fills the shared lists and flags. DoINeedCopy gives
 * repeated tiles their own event entries, and destroyAll tears the level down.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using MsgPack;
using UnityEngine.SceneManagement;
using Facebook;
using Facebook.MiniJSON;
using UnityEngine.UI;
/// <summary>
/// Exposes most level state as public fields. The lists and arrays are filled during makeMap and
/// emptied again in destroyAll.
/// </summary>
public class dungeonController : MonoBehaviour {
	[System.NonSerialized]
	public dungeonList		dungeonData;
	
	[System.NonSerialized]
	public mapData			map;
	[System.NonSerialized]
	public coreObject		coreObject;
	/// <summary>
	/// Chip prefab templates, where entry n-1 holds prefab mn. The array starts empty and grows in
	/// initialize once for each prefab found in an unbroken run from m1.
	/// </summary>
	GameObject[]			mapchip = new GameObject[0];
	GameObject				mapMeshGroup;

	/// <summary>
	/// Parts table rows. Map chip value v uses row v-1, and that row's getChip vector holds a
	/// 1-based prefab number in x, a walkable flag in y and a pitfall flag in z.
	/// </summary>
	List<mapTable>				mapTableData = new List<mapTable>();

	/// <summary>
	/// Event table entries, where cell event id n refers to entry n-1. DoINeedCopy and
	/// addEventTable append entries, so ids above the loaded count refer to those appended entries.
	/// </summary>
	public List<eventTable>		eventTableData = new List<eventTable> ();
	/// <summary>
	/// Monster definitions, indexed by option[0] of action 2 spawn events.
	/// </summary>
	List<monsterLibrary>		monsterLibraryData = new List<monsterLibrary> ();
	[System.NonSerialized]
	public List<monsterController>	monster = new List<monsterController>();
	/// <summary>
	/// Events kept for later use. Actions 9, 13 and 61 store the table entry itself, while actions
	/// 17, 26, 30, 48 and 51 store a Clone of it.
	/// </summary>
	public List<eventAction>		activeEvents = new List<eventAction>();
	[System.NonSerialized]
	public List<box>			boxes = new List<box>();
	[System.NonSerialized]
	public List<eventAction> leverSwitch = new List<eventAction> ();
	/// <summary>
	/// Action 56 entries, each given three extra zeroed option slots when it is added.
	/// </summary>
	public	List<eventAction> startTimerEvent = new List<eventAction> ();
	/// <summary>
	/// Level flags indexed by event options. Actions 6, 34, 35 and 76 write them, and action 28
	/// reads one to decide whether an NPC gets a balloon.
	/// </summary>
	public int[]			dungeonFlag = new int[550];
	[System.NonSerialized]
	public int[]			ballXY = new int[0];
	/// <summary>
	/// Warp pair slots for action 79, where pair p uses slots 2p and 2p+1. A z of -1 marks a slot
	/// as free, and x and y hold a cell.
	/// </summary>
	public Vector3[]		warpXY = new Vector3[32];

	/// <summary>
	/// makeMap sets both values to 60, and an action 29 event later in the scan replaces both.
	/// </summary>
	public float					dungeonTime, dungeonTimeMax;
	/// <summary>
	/// Filled by action 33 as a message-type action built from that event's text.
	/// </summary>
	public eventAction				startMessage;
	public int						key, bigcoin, gold, score, scoreMonster, defeated;
	public int						startDamage;
	public bool						dungeonClear;
	/// <summary>
	/// Reset to 0 in initialize; action 29 sets it from its option[1].
	/// </summary>
	public float					OrthographicSize;

	/// <summary>
	/// Nine offsets, read in order: the cell itself, then its four orthogonal neighbours, then its
	/// four diagonals.
	/// </summary>
	public int[] checkX = new int[]{0, 0, 0, -1, 1, -1, -1, 1, 1};
	public int[] checkY = new int[]{0, 1, -1, 0, 0, -1, 1, -1, 1};

	/// <summary>
	/// A value of -1 means no clear setting was given; action 80 sets both this field and the
	/// parameter below.
	/// </summary>
	public int clearSetConfigID = -1;
	public int clearSetConfigParam = 0;

	public GameObject			player;
	public playerController		playerScript;
	gameController 				GC;
	/// <summary>
	/// Stays false until makeMap has processed every cell.
	/// </summary>
	public bool					active = false;
	
	// Use this for initialization
	public void initialize (dungeonList dl) {
		// Looks up the objects named gameController and playerController, so both must exist in
		// the scene. It then resets the flags and counters, keeps dl and starts loading. The
		// method returns at once: the level is only ready when makeMap sets active and calls
		// GC.startGame.
		GameObject temp = GameObject.Find("gameController");
		GC = temp.GetComponent<gameController>();

		//--------------- 모듈을 로딩 ---------------//
		for (int i=0;i<40;i++) {
			// Loads m1, m2 and so on up to m40, stopping at the first name that is missing. For
			// example, if m1 to m12 exist, mapchip ends with 12 entries, and parts rows must name
			// prefabs 1 to 12.
			GameObject mp = Resources.Load ("mapchips/m" + (i+1)) as GameObject;
	
			if (mp == null)
				break;
			Array.Resize<GameObject>(ref mapchip, i+1);
			mapchip[i] = mp;
		}
		//--------------- 전송위치초기화. ----------------//
		for (int i=0;i<32;i++) {
			// Marks every warp slot as free before any action 79 event claims one.
			warpXY[i].z = -1;
		}


		startMessage = new eventAction ();
		active = false;
		player = GameObject.Find ("playerController");
		playerScript = player.GetComponent<playerController> ();

		// Clears the flags that events set or read while the level is built.
		for (int i=0;i<500;i++) {
			dungeonFlag[i] = 0;
		}
		key = 0;
		bigcoin = 0;
		gold = 0;
		score = 0;
		scoreMonster = 0;
		defeated = 0;
		dungeonClear = false;
		OrthographicSize = 0.0f;
		clearSetConfigID = -1;
		dungeonData = dl;
		startDamage = 0;

		// Setup continues asynchronously: loadMapData fetches the data and then starts makeMap.
		StartCoroutine ("loadMapData");

	}

	/// <summary>
	/// Fetches four blobs one after another through GM.request.getData, waiting on each one. Each
	/// call gets a key built from a prefix, a table name and GM.LANGUAGE, plus a local bin path.
	/// The last value each request yields is read from Current as a byte array and unpacked with
	/// MessagePack's ObjectPacker. makeMap starts only after all four are in place.
	/// </summary>
	IEnumerator loadMapData () {
		ObjectPacker packer = new ObjectPacker ();

		IEnumerator tempRequest = null;

		tempRequest = GM.request.getData(GM.MAP_DATA + dungeonData.mapData + "/" + GM.LANGUAGE, "bin/map/" + dungeonData.mapData + ".bytes");
		// Yielding the nested coroutine waits until it finishes, so Current then holds its final
		// yielded value.
		yield return StartCoroutine (tempRequest);
		this.map = packer.Unpack<mapData> ((byte[])tempRequest.Current);

		tempRequest = GM.request.getData(GM.MAP_DATA_PARTS + dungeonData.mapTable + "/" + GM.LANGUAGE, "bin/partsTable/" + dungeonData.mapTable + ".bytes");
		yield return StartCoroutine (tempRequest);

		mapTableData = packer.Unpack<List<mapTable>> ((byte[])tempRequest.Current);
	
		tempRequest = GM.request.getData(GM.MAP_DATA_ACTION + dungeonData.eventTable + "/" + GM.LANGUAGE, "bin/eventTable/" + dungeonData.eventTable + ".bytes");
		yield return StartCoroutine (tempRequest);
		eventTableData = packer.Unpack<List<eventTable>> ((byte[])tempRequest.Current);

		// Neither the key nor the path uses dungeonData, so every level loads the same monster
		// library.
		tempRequest = GM.request.getData(GM.EMONSTER_LIST + GM.LANGUAGE, "bin/enemy.bytes");
		yield return StartCoroutine (tempRequest);
		monsterLibraryData = packer.Unpack<List<monsterLibrary>> ((byte[])tempRequest.Current);

		StartCoroutine ("makeMap");
	}

	/// <summary>
	/// Destroys every scene object that carries one of these tags and stops all LeanTween tweens.
	/// It then empties the lists and tables, sets map, mapchip, warpXY and ballXY to null, and
	/// forces a full garbage collection.
	/// </summary>
	public void destroyAll (){
		string[] deleteTagList = new string[] {"mapchips", "monster", "effects", "player", "event", "switch", "brokable", "blood", "bomb", "floor", "raft", "icebox"};

		for (int i=0;i<deleteTagList.Length;i++) {
			GameObject[] gos = GameObject.FindGameObjectsWithTag (deleteTagList [i]);
			foreach (GameObject g in gos) {
				Destroy (g);
			}
		}
		// Stops running tweens so that none of them goes on moving objects that were just
		// destroyed.
		LeanTween.cancelAll (false);
		monster.Clear ();
		boxes.Clear ();
		activeEvents.Clear ();
		ballXY = null;
		mapchip = null;
		warpXY = null;

		map = null;
		mapTableData.Clear ();
		eventTableData.Clear ();
		monsterLibraryData.Clear ();

		leverSwitch.Clear ();
		startTimerEvent.Clear();

		System.GC.Collect ();
	}

	/// <summary>
	/// Coroutine that builds the level. It first initializes every event entry and the map, then
	/// visits each cell once in row-major order, with i = x + y * xsize. For each cell it places
	/// the chip, sets the ice, walkable, pitfall and monserWalkable values, and runs checkEvent if
	/// the cell has an event. It yields about twelve times to update the loading percentage, then
	/// sets active and calls GC.startGame.
	/// </summary>
	public IEnumerator makeMap () {
		// Every entry is initialized before any cell is scanned, because checkEvent reaches
		// entries through getEventNum.
		for (int i=0; i<eventTableData.Count; i++) {
			eventTableData[i].initialize();
		}

		player = GameObject.Find ("playerController");
		playerScript = player.GetComponent<playerController> ();
		map.initialize ();

		mapMeshGroup = GameObject.Find ("mapMeshGroup");
		
		// Default time limit, which a later action 29 may replace.
		dungeonTime = this.dungeonTimeMax = 60.0f;

		for (int i=0; i<map.xsize*map.ysize; i++) {
			// Example: with xsize 20, i = 45 gives x = 5 and y = 2.
			int x = i % map.xsize;
			int y = i / map.xsize;

			// Clears any monster recorded on this cell before events spawn new ones.
			map.monsterXY[i] = -1;

			if (map.mapchip[i] != 0) {
				//ice - when monster walk in, monster move to other direction
				if (map.mapchip[i] == 31) {
					map.ice[i] = true;
				}
				else {
					map.ice[i] = false;
				}

				//mapchip create
				if (map.mapchip[i] <= mapTableData.Count) {
					// Only chip values from 1 to mapTableData.Count reach this line. The prefab
					// index taken from the row's x is 1-based, so it is reduced by one below.
					Vector3 temp = mapTableData[map.mapchip [i] - 1].getChip ();

					map.walkable [i] = temp.y == 0 ? false : true;
					map.pitfall [i] = temp.z == 0 ? false : true;
					int rt = map.rotate [i];
					// A stored rotation of 4 picks a random quarter turn from 0 to 3, since
					// Random.Range with int bounds excludes the upper bound.
					rt = rt == 4 ? UnityEngine.Random.Range (0, 4) : rt;

					// Grid x maps to world X, and grid y maps to negative world Z. For example,
					// with datasizei 2, cell (3, 1) sits at (6, 0, -2).
					GameObject tmpChip = Instantiate(mapchip[(int)temp.x - 1], new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0, rt * 90, 0)) as GameObject;
					// The name mp plus the cell index lets action 49 find this chip later and
					// destroy it.
					tmpChip.name = "mp" + i;

					tmpChip.transform.parent = mapMeshGroup.transform;
				}
				else {
					Debug.Log ("<color=yellow>DATA ERROR: Not found MapTable ID in this MapData</color>");
				}
			}
			else {
				// Chip 0 is an empty cell: it cannot be walked on and counts as a pitfall.
				map.walkable[i] = false;
				map.pitfall[i] = true;
			}

			// Every cell starts out open to monsters. Events run after this line, such as traps,
			// warps and action 47, may close their own cell.
			map.monserWalkable[i] = true;

			// event create
			if (map.events[i] > 0) {
				// A random rotation is written back into the map, so later reads of rotateEv see
				// the value that was chosen.
				if (map.rotateEv[i] == 4)
					map.rotateEv[i] = (byte)(UnityEngine.Random.Range (0, 4)); 	
				checkEvent(map.events[i], x, y, map.rotateEv[i]);
			}

			// loading image
			if (i % (map.xsize * map.ysize / 12) == 0) {
				int value = (int)(((float)i / (map.xsize * map.ysize)) * 100);
				GC.loadingPanel.transform.FindChild ("percent").gameObject.GetComponent<UnityEngine.UI.Text> ().text = value.ToString () + "%";
				yield return null;
			}
		}
		// Set only after every cell is done, and just before the game is started.
		active = true;
		System.GC.Collect ();
		GC.startGame();
	}
	// on eventAction functions. if you want to add action in the game, you add one in here.

	private void checkEvent(int evnum, int x, int y, int rotate) {
		// Turns the event id on cell (x, y) into game objects and state, switching on the action
		// of the entry that DoINeedCopy returns. Many actions clear the cell's id so the tile
		// holds nothing afterwards. Others record xy, eventObj or active on the entry. Actions 11,
		// 65 and 77 run checkEvent again on the same cell with a second id, and addEventTable
		// calls this method for events created at runtime.
		if (evnum == 0)
			return;

		// Read before DoINeedCopy, which may replace the cell's id with a copy's id. Action 35
		// keeps this first id in originalEventID.
		int originalEventID = map.events [x + y * map.xsize];
		eventAction a = DoINeedCopy (evnum, x, y);
		switch (a.action) {
		case 1:	//When game start, spawn on the event. you must have at least 1.
			if(GC.opening) {
				// During the opening, the player always spawns one cell past the grid centre,
				// whatever cell holds the event. For example, a 21 by 21 map gives (11, 11).
				playerScript.initPosition (map.xsize/2 + 1, map.ysize/2 + 1); // spawn point
			}
			else if(GC.nowStartDungeon) {
				// The spawn cell is cleared before the search below, so its own event does not
				// make the saved position look occupied.
				map.events [x + y * map.xsize] = 0;

				// If option[0] differs from config 2, the player spawns on this cell and config 2
				// takes option[0]. Otherwise the position saved in configs 0 and 1 is used, with x
				// and y passed as getConfig's second argument.
				if(a.option[0] != GM.MyData.getConfig(2, 0)) {
					playerScript.initPosition (x, y);
					GM.MyData.setConfig(2, a.option[0]);
				}
				else {
					int originX = GM.MyData.getConfig(0, x);
					int originY = GM.MyData.getConfig(1, y);

					int k=0;
					// checkX/checkY list the saved cell first and then its neighbours, and the loop
					// picks the first one that has no event; if all nine have one, the saved cell.
					for (k=0; k < 9 && map.events[originX  + checkX[k] + (originY + checkY[k]) * map.xsize] != 0; k++) {}
					if (k >= checkX.Length) { k = 0; }
					playerScript.initPosition (originX + checkX[k], originY + checkY[k]);				
				}
			}
			else {
				playerScript.initPosition (x, y);
			}
			break;
		case 2:	//monster spawn
			int id = a.option[0];
			// Loads monsters/mon plus the library entry's objectID. The model sits 0.1 above a new
			// parent named and tagged monster, and that parent is moved to the cell, so
			// destroyAll's monster tag finds the parent.
			GameObject temp = Instantiate(Resources.Load ("monsters/mon" + monsterLibraryData[id].objectID), new Vector3(0, 0.1f, 0), Quaternion.identity) as GameObject;
			GameObject parentObj = new GameObject();
			parentObj.name = "monster";
			parentObj.tag = "monster";
			temp.transform.parent = parentObj.transform;
			parentObj.transform.position = new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1);

			// The placeholder added here is replaced at once by the prefab's own component, and
			// its list index is passed to initialize.
			monster.Add(new monsterController());
			monster[monster.Count-1] = temp.GetComponent<monsterController>();
			monster[monster.Count-1].initialize (monsterLibraryData[id], x, y, a.option[1], a.option[2], a.option[3], a.option[4], rotate, a.message[0], a.option[5], monster.Count-1);

			map.events [x + y * map.xsize] = 0;
			break;
		case 3:	// message
		case 4:	// message(no halt)
			// option[5] picks the messageObj prefab, and variants 5 and 6 also make the cell
			// unwalkable.
			if(a.option[5] != 0) {
				a.eventObj = Instantiate(Resources.Load("event/messageObj" + a.option[5]), new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0,rotate * 90,0)) as GameObject;
				if(a.option[5] == 5 || a.option[5] == 6) {
					map.walkable[x + y * map.xsize] = false;
				}
			}
			break;
		case 5: //star get
			a.xy = x + y * map.xsize;
			// An upright sparkle is used on walkable cells, and a sideways one turned by rotate on
			// cells that cannot be walked on.
			if(map.walkable[a.xy])
				a.eventObj = Instantiate(Resources.Load("treasure/kirakira"), new Vector3(x * GM.datasizei, 0.5f, y * GM.datasizei * -1), Quaternion.Euler(0, 0,0)) as GameObject;
			else
				a.eventObj = Instantiate(Resources.Load("treasure/kirakira_yoko"), new Vector3(x * GM.datasizei, 0.5f, y * GM.datasizei * -1), Quaternion.Euler(0, rotate * 90,0)) as GameObject;
			
			a.active = false;
			break;
		case 6:
			dungeonFlag[a.option[0]] = a.option[1];
			break;
		case 9:	// when dungeonStart and sw on, open the door
			activeEvents.Add(new eventAction());
			activeEvents[activeEvents.Count-1] = a;
			activeEvents[activeEvents.Count-1].xy = x + y * map.xsize;
			// Adds one option slot. option[5] then records whether option[3] is 100 or more, and
			// the door prefab number drops the 100. For example, 103 loads door3 and sets
			// option[5] to 1.
			Array.Resize<int>(ref activeEvents[activeEvents.Count-1].option, activeEvents[activeEvents.Count-1].option.Length + 1);
			if(activeEvents[activeEvents.Count-1].option[3] >= 100) {
				activeEvents[activeEvents.Count-1].option[5] = 1;
			}
			else {
				activeEvents[activeEvents.Count-1].option[5] = 0;
			}
			activeEvents[activeEvents.Count-1].eventObj = Instantiate(Resources.Load("event/door" + (a.option[3] >= 100 ? a.option[3] - 100 : a.option[3])),  new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0, rotate * 90, 0)) as GameObject;
			map.walkable[x + y * map.xsize] = false;
			activeEvents[activeEvents.Count-1].active = false;
			break;
		case 10:
			map.walkable[x + y * map.xsize] = false;
			a.active = false;
			a.xy = x + y * map.xsize;
			a.eventObj = Instantiate(Resources.Load("event/doorColor" + a.option[0]),  new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0, rotate * 90, 0)) as GameObject;
			break;
		case 11: // box, 뚜껑이 없으면 상자만 스폰하고 있으면 상자와 이벤트 스폰 / 이벤트 넘버는 항상 순서대로, 예를들어 상자-> 이벤트 11, 29 ~ 65 까지. 혹은 33하나
			boxes.Add(new box());
			// option[1] picks the box prefab, and options 1 to 3 are passed to the box along with
			// the cell.
			GameObject boxObj = Instantiate(Resources.Load("event/box" + a.option[1]),  new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0, rotate * 90, 0)) as GameObject;
			boxes[boxes.Count-1] = boxObj.GetComponent<box>();
			boxes[boxes.Count-1].initialize(x, y, a.option[1], a.option[2], a.option[3]);
			// The cell is cleared. If option[0] is non-zero, the cell takes that id and is
			// processed as a second event under the box.
			map.events [x + y * map.xsize] = 0;

			if(a.option[0] != 0) {
				map.events [x + y * map.xsize] = (ushort)a.option[0];
				checkEvent(a.option[0], x, y, rotate);

				// Reads the tile's id again, because checkEvent may have replaced it with a cloned
				// entry's id, or cleared it (a monster spawn, for one).
				if(map.events [x + y * map.xsize] != 0)
				switch(eventTableData[map.events [x + y * map.xsize] - 1].selectedAction) {
				case 34:
					GC.actionEvent(eventTableData[map.events [x + y * map.xsize] - 1].getEventNum());
					break;
				default:
					break;
				}
			}
			break;
		case 12: // raft start-xy,directory,speed
			// The raft is placed 0.02 toward negative X and Z from the cell centre, and option[0]
			// and option[2] are passed with the rotation.
			GameObject tempRaft = Instantiate (Resources.Load ("event/raft" + a.option[1]), new Vector3 (x * GM.datasizei-0.02f, 0, y * GM.datasizei * -1 -0.02f), Quaternion.Euler (0, rotate * 90, 0)) as GameObject;
			tempRaft.GetComponent<raft>().initialize(x, y, a.option[0], a.option[2], rotate, false);
			map.events [x + y * map.xsize] = 0;
			break;
		case 13: // ball
			activeEvents.Add(new eventAction());
			activeEvents[activeEvents.Count-1] = a;
			activeEvents[activeEvents.Count-1].eventObj = Instantiate(Resources.Load("event/ball" +  a.option[0]), new Vector3(x * GM.datasizei, 0.9f, y * GM.datasizei * -1), Quaternion.Euler(0,rotate * 90,0)) as GameObject;
			// SendMessage carries a single argument, so x, y and rotate are packed into one
			// Vector3.
			activeEvents[activeEvents.Count-1].eventObj.SendMessage("initialize", new Vector3(x, y, rotate));
			map.events [x + y * map.xsize] = 0;
			break;
		case 14: // treasure box
			map.walkable[x + y * map.xsize] = false;
			a.active = false;
			a.xy = x + y * map.xsize;
			a.eventObj = Instantiate(Resources.Load("event/treasure" +  a.option[5]), new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0,rotate * 90,0)) as GameObject;
			break;
		case 16: // guild point
			a.eventObj = Instantiate(Resources.Load("event/townportal"), new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0,rotate * 90,0)) as GameObject;
			a.xy = x + y * map.xsize;
			// An empty message falls back to GM.message[13].
			if(a.message[0] == string.Empty) {
				a.message[0] = GM.message[13];
			}
			// The portal cell is forced to be walkable floor with no pitfall, whatever its chip
			// says.
			map.pitfall[a.xy] = false;
			map.walkable[a.xy] = true;
			break;
		case 17:
			activeEvents.Add(new eventAction());
			// A clone is stored here, not the table entry, so the stored event keeps its own xy
			// and active values.
			activeEvents[activeEvents.Count-1] = a.Clone();
			activeEvents[activeEvents.Count-1].xy = x + y * map.xsize;
			activeEvents[activeEvents.Count-1].active = false;
			activeEvents[activeEvents.Count-1].eventObj = Instantiate(Resources.Load("event/fallFloor"+ a.option[3]),  new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0, rotate * 90, 0)) as GameObject;
			// initialize_down receives the cell index in the vector's x, and variant 5 is also set
			// to be unwalkable.
			activeEvents[activeEvents.Count-1].eventObj.SendMessage("initialize_down", new Vector3(x + y * map.xsize, 0, 0));
			if(a.option[3] == 5) {
				activeEvents[activeEvents.Count-1].eventObj.SendMessage("setWalkable", false);
			}
			break;
		case 19: // normal trap
			a.active = false;
			map.monserWalkable[x + y * map.xsize] = false;
			a.eventObj = Instantiate(Resources.Load("event/needletrap" + a.option[2]),  new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0, rotate * 90, 0)) as GameObject;
			// The needle child receives the cell index, option[0] and option[1], and monsters are
			// kept off the trap cell.
			a.eventObj.transform.FindChild ("needle").SendMessage ("initialize", new Vector3 (x + y * map.xsize, a.option[0], a.option[1]));
			break;
		case 20:
			a.eventObj = Instantiate(Resources.Load("event/fallFloor"+ a.option[3]),  new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0, rotate * 90, 0)) as GameObject;
			// option[2] chooses between initialize and initialize_down, and it is also sent to
			// StartUpDown below.
			if(a.option[2] == 0)
				a.eventObj.SendMessage("initialize", new Vector3(x + y * map.xsize, a.option[0], a.option[1]));
			else
				a.eventObj.SendMessage("initialize_down", new Vector3(x + y * map.xsize, a.option[0], a.option[1]));
			if(a.option[3] == 5) {
				a.eventObj.SendMessage("setWalkable", false);
			}
			a.eventObj.SendMessage("StartUpDown", a.option[2]);
			map.monserWalkable[x + y * map.xsize] = false;
			a.xy = x + y * map.xsize;
			break;
		case 25:
			a.eventObj = Instantiate(Resources.Load("event/deck"),  new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0, rotate * 90, 0)) as GameObject;
			break;
		case 26:
			activeEvents.Add(new eventAction());
			activeEvents[activeEvents.Count-1] = a.Clone();
			activeEvents[activeEvents.Count-1].xy = x + y * map.xsize;
			activeEvents[activeEvents.Count-1].active = false;
			activeEvents[activeEvents.Count-1].eventObj = Instantiate(Resources.Load("event/shooter"+ a.option[5]),  new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0, rotate * 90, 0)) as GameObject;
			activeEvents[activeEvents.Count-1].eventObj.SendMessage("initialize", activeEvents[activeEvents.Count-1]);
			map.walkable[x + y * map.xsize] = false;
			break;
		case 28: // NPC 스폰. NPC는 몬스터와 같게 쓰나 단, PLAYER는 인덱스 100, MON은 인덱스 200 이상부터. - at least MON is 200 more than index
			// option[6] ranges: 100 or less loads npcN, 101 to 199 loads a player prefab with a
			// monsterController added, and 200 or more loads a monster. For example, 205 loads
			// monsters/mon5.
			if(a.option[6] <= 100) {
				temp = Instantiate(Resources.Load("NPC/npc" + a.option[6]), new Vector3(0, 0.1f, 0), Quaternion.identity) as GameObject;
			}
			else if(a.option[6] > 100 && a.option[6] < 200) {
				temp = Instantiate(Resources.Load("players/player" + (a.option[6]-100)), new Vector3(0, 0.1f, 0), Quaternion.identity) as GameObject;
				temp.AddComponent<monsterController>() ;
				temp.transform.FindChild("body").transform.localRotation = new Quaternion(0, 180, 0, 0); // for ariel-dol
			}
			else {
				temp = Instantiate(Resources.Load("monsters/mon" + (a.option[6]-200)), new Vector3(0, 0.1f, 0), Quaternion.identity) as GameObject;
			}
			parentObj = new GameObject();
			parentObj.name = "monster";
			parentObj.tag = "monster";
			temp.transform.parent = parentObj.transform;
			parentObj.transform.position = new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1);
			monster.Add(new monsterController());
			monster[monster.Count-1] = temp.GetComponent<monsterController>();
			monster[monster.Count-1].initializeNPC (x, y, monster.Count-1, rotate, a.option [0], a.option [1], a.option [2], a.option [3], a.option [4], a.option [5]);
			map.events [x + y * map.xsize] = 0;

			// A balloon is shown only when option[9] is non-zero and flag option[7] equals
			// option[8]. It is placed under UI3DCanvas and handed to the new controller.
			if(a.option[9] != 0 && dungeonFlag[a.option[7]] == a.option[8]) {
				GameObject say = Instantiate(Resources.Load("UIparts/baloon"+ a.option[9]), new Vector3(0, 0.1f, 0), Quaternion.identity) as GameObject;
				say.transform.parent = GameObject.Find("UI3DCanvas").transform;
				say.SendMessage("initializeNPC", temp);
				monster[monster.Count-1].setBaloon(say);
			}
			break;
		case 29: // time attack. in it, Character blood level valuae apply.
			// An equipedItem of 999 is treated as no item, which leaves bloodItem at 0.
			int bloodItem = 0;
			if(GM.MyData.equipedItem != 999) {
				bloodItem = GM.MyData.items[GM.MyData.equipedItem].getBlood();
			} 
			// A time of zero or less becomes 60.
			if(a.option[0] <= 0)
				a.option[0] = 60;

			// time = option[0] * (correctionBlood + bloodItem + level / BLOODRATE) / 100. With int
			// terms the divisions truncate. For example, 60 with correction 100, item 10, level 25
			// and rate 10 gives 60 * 112 / 100 = 67.
			dungeonTime = this.dungeonTimeMax = (a.option[0] * (GC.jobLibraryData[GM.MyData.selectedHero].correctionBlood + bloodItem + (GM.MyData.getCurrentHero().level / GM.BLOODRATE))) / 100;
			this.OrthographicSize = a.option[1];
			break;
		case 30:
			activeEvents.Add(new eventAction());
			activeEvents[activeEvents.Count-1] = a.Clone();
			activeEvents[activeEvents.Count-1].xy = x + y * map.xsize;
			activeEvents[activeEvents.Count-1].active = false;
			activeEvents[activeEvents.Count-1].eventObj = Instantiate(Resources.Load("event/fallFloor"+ a.option[3]),  new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0, rotate * 90, 0)) as GameObject;
			activeEvents[activeEvents.Count-1].eventObj.SendMessage("initialize", new Vector3(x + y * map.xsize, 0, 0));
			map.monserWalkable[x + y * map.xsize] = true;
			if(a.option[3] == 5) {
				activeEvents[activeEvents.Count-1].eventObj.SendMessage("setWalkable", false);
			}
			break;
		case 31: //bloodarea
			a.eventObj = Instantiate(Resources.Load("event/bloodarea"),  new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0, rotate * 90, 0)) as GameObject;
			a.xy = x + y * map.xsize;
			break;
		case 33:
			// The start message becomes a message-type action with six options and two texts. Only
			// option[2] and the two texts come from this event; the other options are zero.
			this.startMessage.action = 3;
			Array.Resize<int>(ref this.startMessage.option, 6);
			Array.Resize<string>(ref this.startMessage.message, 2);
			this.startMessage.option[0] = 0;
			this.startMessage.option[1] = 0;
			this.startMessage.option[2] = a.option[0];
			this.startMessage.option[3] = 0;
			this.startMessage.option[4] = 0;
			this.startMessage.option[5] = 0;
			this.startMessage.message[0] = a.message[0];
			this.startMessage.message[1] = a.message[1]; // message swithch if more action is required
			break;
		case 34:
			// Flag option[0] takes option[2], and a switch prefab is placed unless option[5] is
			// 99.
			this.dungeonFlag[a.option[0]] = a.option[2];
			a.active = false;
			if(a.option[5] != 99) {
				a.eventObj = Instantiate(Resources.Load("event/switch"+ a.option[5]),  new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0, rotate * 90, 0)) as GameObject;
			}
			break;
		case 35:
			// The lever keeps the cell's first id. It receives the entry itself through
			// SendMessage, and the same entry is listed in leverSwitch.
			a.originalEventID = originalEventID;
			map.walkable[x + y * map.xsize] = false;
			this.dungeonFlag[a.option[0]] = a.option[2];
			a.active = false;
			a.eventObj = Instantiate(Resources.Load("event/lever"+ a.option[5]),  new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0, rotate * 90, 0)) as GameObject;
			a.eventObj.SendMessage("initialize", a);
			leverSwitch.Add (new eventAction());
			leverSwitch[leverSwitch.Count-1] = a;
			break;
		case 36:
			a.active = false;
			map.walkable[x + y * map.xsize] = false;
			a.eventObj = Instantiate(Resources.Load("event/brokenwall" + a.option[0]),  new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0, rotate * 90, 0)) as GameObject;
			// Variant 2 is initialized in mode 1 and every other variant in mode 0. Both get the
			// cell index together with option[3] and option[4].
			if(a.option[0] == 2) {
				a.eventObj.GetComponent<brokable>().initialize (new Vector3 (x + y * map.xsize, a.option[3], a.option[4]), 1);
			}
			else {
				a.eventObj.GetComponent<brokable>().initialize (new Vector3 (x + y * map.xsize, a.option[3], a.option[4]), 0);
			}
			break;
		case 37:
			a.eventObj = Instantiate(Resources.Load("event/itemBom"),  new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0, rotate * 90, 0)) as GameObject;
			a.xy = x + y * map.xsize;
			break;
		case 38:
			a.eventObj = Instantiate(Resources.Load("event/itemArrow"),  new Vector3(x * GM.datasizei, -0.4f, y * GM.datasizei * -1), Quaternion.Euler(0, rotate * 90 + 45, 0)) as GameObject;
			a.xy = x + y * map.xsize;
			break;
		case 39:
			a.eventObj = Instantiate(Resources.Load("event/potion"),  new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0, rotate * 90, 0)) as GameObject;
			a.xy = x + y * map.xsize;
			break;
		case 40:
			a.eventObj = Instantiate(Resources.Load("event/key"),  new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0, rotate * 90, 0)) as GameObject;
			a.xy = x + y * map.xsize;
			break;
		case 41:
			map.walkable[x + y * map.xsize] = false;
			a.active = false;
			a.eventObj = Instantiate(Resources.Load("event/doorkey"),  new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0, rotate * 90, 0)) as GameObject;
			a.xy = x + y * map.xsize;
			break;
		case 42:
			a.eventObj = Instantiate(Resources.Load("event/fallFloor"+ a.option[2]),  new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0, rotate * 90, 0)) as GameObject;
			a.eventObj.SendMessage("initialize", new Vector3(x + y * map.xsize, a.option[0], a.option[1]));
			a.xy = x + y * map.xsize;
			if(a.option[2] == 5) {
				a.eventObj.SendMessage("setWalkable", false);
			}
			break;
		case 43:
			a.eventObj = Instantiate(Resources.Load("event/bigcoin"),  new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0, rotate * 90, 0)) as GameObject;
			a.xy = x + y * map.xsize;
			break;
		case 44:
			if(a.option[2] != 0) {
				a.eventObj = Instantiate(Resources.Load("event/messageObj" + a.option[2]), new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0,rotate * 90,0)) as GameObject;
				if(a.option[2] == 5 || a.option[2] == 6) {
					map.walkable[x + y * map.xsize] = false;
				}
			}
			break;
		case 45: 
			// Tagged event, so destroyAll removes it along with the other event objects.
			GameObject tempRaftMachine = new GameObject();
			tempRaftMachine.AddComponent<raftMachine>();
			tempRaftMachine.tag = "event";
			tempRaftMachine.name = "raftMachine";
			
			tempRaftMachine.GetComponent<raftMachine>().initialize (x,y,a.option[0],a.option[1],a.option[2],a.option[3],a.option[4], rotate, false);
			break;
		case 46:// inactive event
			a.active = true;
			Debug.Log (a.active);
			break;
		case 47: // change event
			// Overrides the cell: walkable follows option[0], monster access follows option[1],
			// the pitfall is cleared, and so is the event id.
			map.walkable[x + y * map.xsize] = a.option[0] == 0 ? false : true;
			map.pitfall[x + y * map.xsize] = false;
			map.monserWalkable[x + y * map.xsize] = a.option[1] == 0 ? false : true;
			map.events[x + y * map.xsize] = 0;
			break;
		case 48: // interactive raftMachine
			activeEvents.Add(new eventAction());
			activeEvents[activeEvents.Count-1] = a.Clone();
			activeEvents[activeEvents.Count-1].xy = x + y * map.xsize;
			activeEvents[activeEvents.Count-1].active = false;
			// Works like action 45, but the machine is kept in activeEvents and gets options 3 to
			// 5 and a final true.
			activeEvents[activeEvents.Count-1].eventObj = new GameObject();
			activeEvents[activeEvents.Count-1].eventObj.AddComponent<raftMachine>();
			activeEvents[activeEvents.Count-1].eventObj.tag = "event";
			activeEvents[activeEvents.Count-1].eventObj.name = "IFraftMachine";
			activeEvents[activeEvents.Count-1].eventObj.GetComponent<raftMachine>().initialize (x,y,a.option[3],a.option[4],a.option[5],0,0, rotate, true);
			break;
		case 49: // Warp V1.to Clear -- dungeon Flag = 1
			a.eventObj = Instantiate(Resources.Load("event/stairsUP"), new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0,rotate * 90,0)) as GameObject;
			a.xy = x + y * map.xsize;
			// This cell's chip was created earlier in the same makeMap iteration, so it is found
			// by its mp name and removed. An empty message falls back to GM.message[9].
			GameObject tempGameObject = GameObject.Find("mapMeshGroup/mp" + a.xy);
			if(tempGameObject != null) {
				Destroy(tempGameObject);
			}
			if(a.message[0] == string.Empty) {
				a.message[0] = GM.message[9];
			}
			map.pitfall[a.xy] = false;
			map.walkable[a.xy] = true;
			break;
		case 51: // meto
			a.active = false;
			// A non-zero option[3] stores a clone in activeEvents and initializes the point with
			// false. Otherwise the table entry holds the point, which is initialized with true.
			if(a.option[3] != 0) {
				activeEvents.Add(new eventAction());
				activeEvents[activeEvents.Count-1] = a.Clone();
				activeEvents[activeEvents.Count-1].xy = x + y * map.xsize;
				activeEvents[activeEvents.Count-1].active = false;
				activeEvents[activeEvents.Count-1].eventObj = Instantiate(Resources.Load("event/meteoPoint"), new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0,rotate * 90,0)) as GameObject;
				activeEvents[activeEvents.Count-1].eventObj.GetComponent<meteoPoint>().initialize (x + y * map.xsize, a.option[0],a.option[1],a.option[2], false);
			}
			else {
				a.eventObj = Instantiate(Resources.Load("event/meteoPoint"), new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0,rotate * 90,0)) as GameObject;
				a.eventObj.GetComponent<meteoPoint>().initialize (x + y * map.xsize, a.option[0],a.option[1],a.option[2],true);
			}
			break;
		case 52: //barrel box
			a.eventObj = Instantiate(Resources.Load("event/barrel" + a.option[3]), new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0,rotate * 90,0)) as GameObject;
			a.xy = x + y * map.xsize;
			map.walkable[a.xy] = false;
			break;
		case 54: // message(no halt) status change
			// option[1] picks the messageObj prefab, and only variant 5 makes the cell unwalkable.
			if(a.option[1] != 0) {
				a.eventObj = Instantiate(Resources.Load("event/messageObj" + a.option[1]), new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0,rotate * 90,0)) as GameObject;
				if(a.option[1] == 5) {
					map.walkable[x + y * map.xsize] = false;
				}
			}
			a.xy = x + y * map.xsize;
			a.active = false;
			break;
		case 55: // kirakira
			if(a.option[0] == 1) {
					GameObject.Instantiate(Resources.Load("treasure/kirakira"), new Vector3(x * GM.datasizei, 1.6f, y * GM.datasizei * -1), Quaternion.Euler(0,0,0));
			}
			a.xy = x + y * map.xsize;
			break;
		case 56:
			startTimerEvent.Add (new eventAction());
			startTimerEvent[startTimerEvent.Count-1] = a;
			startTimerEvent[startTimerEvent.Count-1].addOtion(0); // time count
			startTimerEvent[startTimerEvent.Count-1].addOtion(0); // time count flag
			startTimerEvent[startTimerEvent.Count-1].addOtion(0); // action flag
			a.active = false;
			break;
		case 60:
			this.startDamage = a.option[0];
			break;
		case 61: // fallingStar
			activeEvents.Add(new eventAction());
			// The entry itself is kept as active, and the cell's id is cleared.
			activeEvents[activeEvents.Count-1] = a;
			activeEvents[activeEvents.Count-1].active = true;
			map.events [x + y * map.xsize] = 0;
			break;
		case 63: // minigame key catcher with camera effect.
			a.active = false;
			break;
		case 65: // ramdom item spawn
			a.active = false;
			// option[0] picks the prefab, and an option[1] of 0 blocks the cell. A non-zero
			// option[2] becomes a second event on the same cell, as with boxes.
			GameObject.Instantiate(Resources.Load("event/obj" + a.option[0]), new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0,rotate * 90,0));
			if(a.option[1] == 0) {
				map.walkable[x + y * map.xsize] = false;
			}
			map.events [x + y * map.xsize] = 0;
			if(a.option[2] != 0) {
				map.events [x + y * map.xsize] = (ushort)a.option[2];
				checkEvent(a.option[2], x, y, rotate);
			}
			break;
		case 68: // light control
			GC.changeLight(a.option[0], a.message[0], a.option[1], a.message[1], 0.0f, a.option[2], a.option[3]);
			break;
		case 70: // campaign
			int rdm = a.option[0];
			if(rdm == 1) {
				// Random.Range(0, 8) picks one of campaign0 to campaign7.
				int rdmValue = UnityEngine.Random.Range(0, 8);
				a.eventObj = Instantiate(Resources.Load("campaign/campaign" + rdmValue), new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0, rotate * 90 , 0)) as GameObject;
			}
			a.xy = x + y * map.xsize;
			break;
		case 72: //dungeon entrance in the dungeon
			// Runs when option[4] is 0, or when it is 1 and GM.DEBUG is set; in any other case the
			// cell's event is cleared.
			if(a.option[4] == 0 || (a.option[4] == 1 && GM.DEBUG)) {
				map.walkable [x + y * map.xsize] = false;
				
				// DoINeedCopy never copies action 72, so every cell carrying this id shares one
				// entry. Only the first cell spawns the icon and marks its neighbours. Neighbours
				// reached later in the scan carry the same id, find active already set, and only
				// become unwalkable.
				if (a.active == false) { // disappear same area
					a.active = true;
					if(a.option[2] != 0) {
						GameObject.Instantiate(Resources.Load("dungeonIcon/dungeon" + a.option[2]), new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0, rotate * 90, 0));
					}
					// Case 1 marks the four orthogonal neighbours and case 2 marks all eight. For
					// example, with xsize 20, cell (5, 5) has index 105, and case 1 writes cells
					// 104, 106, 125 and 85.
					switch(a.option[3])
					{
					case 1:
						map.events[x-1 + y * map.xsize] = map.events[x+1 + y * map.xsize] = map.events[x +  (y+1) * map.xsize] = map.events[x + (y-1) * map.xsize] = (ushort)evnum;
						map.walkable[x-1 + y * map.xsize] = map.walkable[x+1 + y * map.xsize] = map.walkable[x +  (y+1) * map.xsize] = map.walkable[x + (y-1) * map.xsize] = false;
						break;
					case 2:
						map.events[x-1 + y * map.xsize] = map.events[x+1 + y * map.xsize] = map.events[x +  (y+1) * map.xsize] = map.events[x + (y-1) * map.xsize] = 
						map.events[x-1  + (y-1) * map.xsize] = map.events[x-1 + (y+1) * map.xsize] = map.events[x+1  +  (y+1) * map.xsize] = map.events[x+1 + (y-1) * map.xsize] = (ushort)evnum;
						map.walkable[x-1 + y * map.xsize] = map.walkable[x+1 + y * map.xsize] = map.walkable[x +  (y+1) * map.xsize] = map.walkable[x + (y-1) * map.xsize] = 
						map.walkable[x-1  + (y-1) * map.xsize] = map.walkable[x-1 + (y+1) * map.xsize] = map.walkable[x+1  +  (y+1) * map.xsize] = map.walkable[x+1 + (y-1) * map.xsize] = false;
						break;
					}

					// A balloon is placed 2.6 above the entrance when
					// GC.mainConttoller.checkDungeonClear(option[0]) returns true.
					if(GC.mainConttoller.checkDungeonClear(a.option[0])) {
					GameObject say = Instantiate(Resources.Load("UIparts/baloon2"), new Vector3(x * GM.datasizei, 2.6f, y * GM.datasizei * -1), Quaternion.identity) as GameObject;
					say.transform.parent = GameObject.Find("UI3DCanvas").transform;
					say.SendMessage("initializeDungeon");
					}
				}
			}
			else {
				map.events[x + y * map.xsize] = 0;
			}
			break;
		case 76:
			// Copies config option[0], read with option[2] as its second argument, into flag
			// option[1].
			dungeonFlag [a.option [1]] = GM.MyData.getConfig (a.option [0], a.option [2]);
			break;
		case 77: // IF Event
			// Picks option[3] or option[4] as the cell's new id, then processes it on the same
			// cell. An id of 0 makes that call return at once.
			if(GC.checkIFparam(GM.MyData.getConfig (a.option[0], a.option[5]), a.option[1],a.option[2]))
				map.events [x + y * map.xsize] = (ushort)a.option[3];
			else
				map.events [x + y * map.xsize] = (ushort)a.option[4];
			
			checkEvent(map.events [x + y * map.xsize], x, y, rotate);
			break;
		case 78: // warp random
			if(a.option[3] != 0) {
				a.eventObj = GameObject.Instantiate(Resources.Load("event/warp" + a.option[3]), new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0, rotate * 90 , 0)) as GameObject;
			}
			// Options 0 and 1 are stored 1-based in the table and turned 0-based here, once, on the
			// table's own entry (the cell still holds evnum); DoINeedCopy's copies of it for later
			// tiles take the values already turned.
			if(map.events [x + y * map.xsize] == evnum) {
				a.option[0]--; // 유지보수상 매칭시키기위해 인덱스 하나 감소
				a.option[1]--; // 유지보수상 매칭시키기위해 인덱스 하나 감소
			}
			a.xy = x + y * map.xsize;

			// Keeps monsters off the warp cell.
			map.monserWalkable[x + y * map.xsize] = false;
			break;
		case 79: // warp same
			if(a.option[2] != 0) {
				a.eventObj = GameObject.Instantiate(Resources.Load("event/warp" + a.option[2]), new Vector3(x * GM.datasizei, 0, y * GM.datasizei * -1), Quaternion.Euler(0, rotate * 90 , 0)) as GameObject;
			}
			// The first tile with pair p = option[0] takes slot 2p, and the second takes slot 2p+1
			// and links the two. For example, with p = 3, slot 6's z ends as 7 and slot 7's z as
			// 6. Here a.xy holds the slot index, not a cell index.
			if(warpXY[a.option[0]*2].z == -1) {
				warpXY[a.option[0]*2].x = x;
				warpXY[a.option[0]*2].y = y;
				warpXY[a.option[0]*2].z = a.option[0]*2;
				a.xy = a.option[0]*2;
			}
			else {
				warpXY[a.option[0]*2].z = a.option[0]*2 + 1;
				warpXY[a.option[0]*2+1].x = x;
				warpXY[a.option[0]*2+1].y = y;
				warpXY[a.option[0]*2+1].z = a.option[0]*2;
				a.xy = a.option[0]*2 + 1;
			}
			map.monserWalkable[x + y * map.xsize] = false;
			break;
		case 80: // 클리어 셋팅
			clearSetConfigID = a.option [0];	// setConfig ID
			clearSetConfigParam = a.option[1]; // clear
			break;
		case 81: // 클리어 검사 함수
			// If floor option[0] has been cleared, config option[1] is set to option[2].
			if(GM.MyData.IsClearedDungeonFloor (a.option [0])) {
				GM.MyData.setConfig (a.option [1], a.option [2]);
			}
			break;
		case 999: // debug coin
			a.eventObj = new GameObject();
			float randomScale = UnityEngine.Random.Range(1.2f, 1.8f);
			// At most 15 coins are made, all with one shared random scale. Each is offset by up to
			// 0.7 from the cell centre and tweened down to y 0 in 0.15 seconds.
			int upto = a.option[0] > 15 ? 15 : a.option[0];

			for(int j=0; j<upto; j++) {
				GameObject coin = Instantiate(Resources.Load("event/gold"), new Vector3(x * GM.datasizei + UnityEngine.Random.Range(-0.7f, 0.7f), UnityEngine.Random.Range(2.8f, 2f), y * GM.datasizei * -1 + UnityEngine.Random.Range(-0.7f, 0.7f)), Quaternion.Euler(0, UnityEngine.Random.Range(0, 4) * 90 , 0)) as GameObject;
				coin.transform.localScale = new Vector3(randomScale, randomScale, randomScale);
				coin.transform.parent = a.eventObj.transform;
				LeanTween.moveY(coin, 0f, 0.15f).setEase(LeanTweenType.easeOutQuad);
			}
			a.xy = x + y * map.xsize;
			break;
		case 83:// if(debug)
			// With GM.DEBUG set, the cell becomes walkable floor with no pitfall and no event.
			if(GM.DEBUG){
				map.walkable[x + y * map.xsize] = true;
				map.pitfall[x + y * map.xsize] = false;
				map.events[x + y * map.xsize] = 0;
			}
			break;
		}
	}
	
	/// <summary>
	/// Returns the entry to configure for event id evnum on (x, y). The first tile using an id
	/// marks the entry as existing and gets the entry itself. A later tile with that id, unless its
	/// action is 72, gets a new appended entry whose actions copy the action, random, option and
	/// message values, and the cell's id is rewritten to that entry's number. For example, with 50
	/// loaded entries, a second tile using id 7 becomes id 51.
	/// </summary>
	private eventAction DoINeedCopy (int evnum, int x, int y)
	{
		eventAction a = this.eventTableData [evnum-1].getEventNum ();

		if(this.eventTableData [evnum-1].exist) {
			if(a.action !=72) {
				this.eventTableData.Add(new eventTable());
				
				for(int i=0; i<this.eventTableData[evnum-1].eventActions.Count; i++) {
					this.eventTableData[this.eventTableData.Count-1].eventActions.Add(new eventAction());
					this.eventTableData[this.eventTableData.Count-1].eventActions[i].action = this.eventTableData[evnum-1].eventActions[i].action;
					this.eventTableData[this.eventTableData.Count-1].eventActions[i].random = this.eventTableData[evnum-1].eventActions[i].random;
					
					if(this.eventTableData[evnum-1].eventActions[i].option != null) {
						// Resize gives the copied action its own option array of matching length,
						// and CopyTo then fills it, so the two entries do not share one array.
						Array.Resize<int>(ref this.eventTableData[this.eventTableData.Count-1].eventActions[i].option, this.eventTableData[evnum-1].eventActions[i].option.Length);
						this.eventTableData[evnum-1].eventActions[i].option.CopyTo(this.eventTableData[this.eventTableData.Count-1].eventActions[i].option, 0);
					}
					
					if(this.eventTableData[evnum-1].eventActions[i].message != null) {
						Array.Resize<string>(ref this.eventTableData[this.eventTableData.Count-1].eventActions[i].message, this.eventTableData[evnum-1].eventActions[i].message.Length);
						this.eventTableData[evnum-1].eventActions[i].message.CopyTo(this.eventTableData[this.eventTableData.Count-1].eventActions[i].message, 0);
					}
				}
				// The new entry's 1-based id is the table's new Count, which keeps the rule that
				// id n refers to entry n-1.
				this.map.events[x + y * map.xsize] = (ushort)this.eventTableData.Count;
				return this.eventTableData [this.eventTableData.Count-1].getEventNum ();
			}
		}
		else {
			this.eventTableData [evnum-1].exist = true;
		}
		return a;
	}

	/// <summary>
	/// Creates a one-action event at runtime. It appends an entry with the given action and
	/// option[0], stores xy on it, writes its id into cell xy, and runs checkEvent at once with
	/// rotation 0. The cell index is split as x = xy % xsize and y = xy / xsize; for example, xsize
	/// 20 and xy 47 give (7, 2).
	/// </summary>
	public void addEventTable (int action, int xy, int option1)
	{
		this.eventTableData.Add(new eventTable());
		this.eventTableData[this.eventTableData.Count-1].eventActions.Add(new eventAction());
		this.eventTableData[this.eventTableData.Count-1].eventActions[0].action = action;
		Array.Resize<int>(ref this.eventTableData[this.eventTableData.Count-1].eventActions[0].option, 1); // use index '0'
		this.eventTableData[this.eventTableData.Count-1].eventActions[0].option[0] = option1;
		this.eventTableData [this.eventTableData.Count - 1].eventActions [0].xy = xy;
		this.map.events[xy] = (ushort)this.eventTableData.Count;
		
		this.checkEvent(this.eventTableData.Count, xy % map.xsize, xy / map.xsize, 0);
	}
}
