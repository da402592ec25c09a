/*
 * Drives one pushable box on the dungeon grid owned by gameController, keeping the shared map
 * arrays (walkable, pitfall, ice, events) in step with the box's cell index x + y * xsize.
 * initialize places any carried item model and blocks the cell. A push runs moveCheck then
 * nextAreaCheck, which either slides the box one cell or sends it into a pit, and the iTween
 * callbacks moveEnd, deckGo or pitfallGo finish the step. Ice boxes, and boxes standing on ice,
 * keep sliding by re-entering moveCheck from moveEnd. An ice box pushed into a monster shatters
 * through broke, which may leave its item nearby. A box that filled a pit can be raised with reUP,
 * and reupDone restores the cell's saved ice flag.
 */
using UnityEngine;

public class box : MonoBehaviour {
	/// <summary>
	/// Grid cell of the box; other boxes compare against it when checking a target cell.
	/// </summary>
	public int x,y;
	gameController GC;
	int lastx,lasty;
	public bool active,nowFall;
	/// <summary>
	/// canpush is false while the box rises in reUP; onIce is true when the last move landed on an
	/// ice cell.
	/// </summary>
	bool nowMove,canpush,onIce;
	/// <summary>
	/// lastxy, lastx and lasty hold the cell before the current push; lastdir keeps the direction
	/// so a slide can repeat it.
	/// </summary>
	int lastxy,lastdir,item,itemnum;
	/// <summary>
	/// ice marks an ice box (type 1); tempIce keeps the map's ice flag of a pit cell while the box
	/// fills it.
	/// </summary>
	bool ice,tempIce;
	
    /// <summary>
    /// Neighbour offsets for dropped items, nearest first, in pairs of dropX and dropY.
    /// </summary>
    static int[] dropX = new int[] {0,0,0,-1,1,-1,1,-1,1, 0, 0,-2,2,-1,1,-1,1,-2,-2,2,2,-2,2,-2,2,};
    /// <summary>
    /// The 25 offsets cover the 5×5 block around the box, starting with the box's own cell.
    /// </summary>
    static int[] dropY = new int[] {0,-1,1, 0,0,-1,-1, 1,1,-2, 2, 0,0,-2,-2,2,2,-1, 1,-1,1,-2,-2,2,2,};
	// Use this for initialization
	public void initialize (int x,int y,int type,int item,int itemnum) {

        // item selects the model spawned below and, in broke, the event left behind; itemnum is
        // passed through to that event.
        this.item = item; this.itemnum = itemnum;
	if(item !=0){
        switch (item)
        {
            case 1:
	        // Grid cell (x, y) maps to world (x * GM.datasizei, -y * GM.datasizei); models are
	        // parented to the box so they move and are destroyed with it.
	        GameObject prefabkey = (GameObject)Instantiate(Resources.Load("event/key"), new Vector3(x*GM.datasizei+0.3f, 0.3f, y*GM.datasizei*-1-0.7f), Quaternion.Euler(60,330,1.7f));
            prefabkey.transform.localScale = new Vector3(2.4f,2.4f,2.4f);
            Destroy (prefabkey.GetComponent<Animator>());
            prefabkey.transform.parent = transform;
                break;
            case 2:
            GameObject prefabarrowup = (GameObject)Instantiate(Resources.Load("event/itemArrow"), new Vector3(x*GM.datasizei, 0, y*GM.datasizei*-1), Quaternion.Euler(0,0,0));
            prefabarrowup.transform.localScale = new Vector3(2,2,2);
			prefabarrowup.transform.parent = transform;
                break;
            case 3:
            GameObject prefabbomb = (GameObject)Instantiate(Resources.Load("event/itemBom"), new Vector3(x*GM.datasizei, 0, y*GM.datasizei*-1), Quaternion.Euler(0,0,0));
			prefabbomb.transform.localScale = new Vector3(2,2,2);
			prefabbomb.transform.parent = transform;
            break;
            case 4:
			GameObject prefabpostion = (GameObject)Instantiate(Resources.Load("event/potion"), new Vector3(x*GM.datasizei, 0, y*GM.datasizei*-1), Quaternion.Euler(0,0,0));
			prefabpostion.transform.localScale = new Vector3(2,2,2);
			prefabpostion.transform.parent = transform;
                break;
            case 5:
			GameObject prefabcoin = (GameObject)Instantiate(Resources.Load("event/bigcoin"), new Vector3(x*GM.datasizei, 0, y*GM.datasizei*-1), Quaternion.Euler(0,0,0));
			prefabcoin.transform.localScale = new Vector3(2,2,2);
            Destroy (prefabcoin.GetComponent<Animator>());
            prefabcoin.transform.parent = transform;
                break;
            case 6:
			for(int i = 0; i<8; i++){
			// Eight gold pieces scattered up to 0.3 sideways and 0.1 to 0.7 high.
			GameObject prefabcoin2 = (GameObject)Instantiate(Resources.Load("event/gold"), new Vector3(x*GM.datasizei+ Random.Range(-0.3f,0.3f), Random.Range(0.1f,0.7f), y*GM.datasizei*-1+Random.Range(-0.3f,0.3f)), Quaternion.Euler(0,0,0));
				prefabcoin2.transform.localScale = new Vector3(1.4f,1.4f,1.4f);
				prefabcoin2.transform.parent = transform;
			}
                break;
        }


		}

		if(type == 1){ice = true;}else{ ice = false;}
        GameObject obj = GameObject.Find ("gameController");
	    GC = obj.GetComponent<gameController>();
		// Blocks the box's cell so other boxes' nextAreaCheck treats it as occupied.
		GC.newdungeon.map.walkable[x+y*GC.newdungeon.map.xsize] = false;
		
		active = true;
        this.x = x;
        this.y = y;

		nowFall = false;
		nowMove=false;
        canpush = true;
		onIce = false;
	}

	// Update is called once per frame
    void Update()
    {
    }





    /// <summary>
    /// Accepts a push only when (x, y) is the box's own cell. Direction 0 checks y-1, 90 checks
    /// x+1, 180 checks y+1 and 270 checks x-1; any other value returns false. The starting cell is
    /// recorded first because nextAreaCheck and later callbacks free it.
    /// </summary>
    public bool moveCheck(int x, int y, int dir)
    {
        lastxy = this.x + this.y * GC.newdungeon.map.xsize;
        bool returnbool = false;

        lastdir = dir;

        lastx = this.x;
        lasty = this.y;
        if (this.x == x && this.y == y)
        {

            switch (dir)
            {
                case 180:
                    returnbool = nextAreaCheck(x, y + 1);
                    break;
                case 270:
                    returnbool = nextAreaCheck(x - 1, y);
                    break;
                case 90:
                    returnbool = nextAreaCheck(x + 1, y);
                    break;
                case 0:
                    returnbool = nextAreaCheck(x, y - 1);
                    break;
            }
        }

        return returnbool;
    }



    /// <summary>
    /// Shatters the box: plays the collapse effect, frees cell xy (-1 means the current cell) and
    /// puts the pit back if the box was falling. It then turns the carried item into an event at
    /// the nearest free cell, runs leave-switch handling for the previous cell and removes the box.
    /// </summary>
    void broke(int xy)
    {
        if (xy == -1) { xy = x + y * GC.newdungeon.map.xsize; }
        GameObject prefab = (GameObject)Resources.Load("effects/iceboxCollapse");
        GC.playSE(14);
        GameObject a = Instantiate(prefab, transform.position + new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        a.transform.eulerAngles = new Vector3(-90, 0, 0);
        Destroy(a, 2.0f);
        GC.newdungeon.map.walkable[xy] = true;
        if (nowFall)
        {
            GC.newdungeon.map.pitfall[xy] = true;
        }
        // With no free cell in the 5×5 block the item is not placed.
        int dropnum = checkDropXY();
        if (dropnum != -1)
        {
            // Each item code maps to its own event code; item 0 adds nothing.
            switch (item)
            {
                case 1:
                    GC.newdungeon.addEventTable(40, dropnum,itemnum);

                    break;
                case 2:
                    GC.newdungeon.addEventTable(38, dropnum,itemnum);

                    break;
                case 3:
                    GC.newdungeon.addEventTable(37, dropnum,itemnum);

                    break;
                case 4:
                    GC.newdungeon.addEventTable(39, dropnum,itemnum);

                    break;
                case 5:
                    GC.newdungeon.addEventTable(43, dropnum,itemnum);

                    break;
                case 6:
                    GC.newdungeon.addEventTable(999, dropnum,itemnum);

                    break;
            }
        }
        int lastXY = lastx + lasty * GC.newdungeon.map.xsize;
        checkAfterSwitch(lastXY);
        GC.checkActiveEvents();
        DestroyMe();
    }

    /// <summary>
    /// Returns the index of the first in-bounds offset cell that has no event, is walkable and is
    /// not a pit, or -1. The own cell, just freed in broke, is tried first; a box at (0, 0) then
    /// skips (0, -1) and tries (0, 1).
    /// </summary>
    int checkDropXY()
    {
        int num = -1;
        for (int i = 0; i < dropX.Length; i++)
        {
            if (x + dropX[i] >= 0 && y + dropY[i] >= 0 && x + dropX[i] < GC.newdungeon.map.xsize && y + dropY[i] < GC.newdungeon.map.ysize)
            {
                int cxy = x + dropX[i] + (y + dropY[i]) * GC.newdungeon.map.xsize;
                if (GC.newdungeon.map.events[cxy] == 0 && GC.newdungeon.map.walkable[cxy] && !GC.newdungeon.map.pitfall[cxy]) { num = cxy; break; }
            }
        }
        return num;
    }

    //playerから命令が下るのをここで操作。yに加算するとタテ列
    public bool nextAreaCheck(int x, int y)
    {
        // Out-of-bounds targets refuse the push. Inside the grid, a monster always blocks, a
        // walkable target receives the box, a pit swallows it, and anything else blocks with onIce
        // cleared so sliding stops.
        if (x >= 0 && x < GC.newdungeon.map.xsize && y >= 0 && y < GC.newdungeon.map.ysize)
        {


            bool returnbool = false;
            bool canMove = canpush;
            // monsterXY holds a monster index or -1. A sliding or ice box hits the monster for 50,
            // and an ice box then shatters where it stands.
            if (GC.newdungeon.map.monsterXY[x + y * GC.newdungeon.map.xsize] != -1)
            {
                canMove = false;
                if (ice || onIce)
                {
                    GC.newdungeon.monster[GC.newdungeon.map.monsterXY[x + y * GC.newdungeon.map.xsize]].attackedFromPlayer(50);
                    if (ice) { broke(lastx + lasty * GC.newdungeon.map.xsize); }
                }
                return false;
            }
            // A box that has not fallen blocks; two or more boxes there block even if fallen, so
            // only a cell holding one fallen box can be entered.
            int boxCount = 0;
            for (int i = 0; i < GC.newdungeon.boxes.Count; i++)
            {
                if (x == GC.newdungeon.boxes[i].x && y == GC.newdungeon.boxes[i].y)
                {
                    if (!GC.newdungeon.boxes[i].nowFall)
                    { canMove = false; }
                    boxCount++;

                }
            }
            if (boxCount > 1) { canMove = false; }
            // active is false while sinking or settled in a pit; canpush is false while rising.
            if (canMove && active)
            {
                if (GC.newdungeon.map.walkable[x + y * GC.newdungeon.map.xsize])
                {
                    nowMove = true;

                    this.x = x; this.y = y;
                    if (GC.newdungeon.map.ice[x + y * GC.newdungeon.map.xsize])
                    {
                        onIce = true;
                        // Moves onto ice take 0.09 s instead of 0.05 s; both end in moveEnd.
                        iTween.MoveTo(gameObject, iTween.Hash(
                       "x", this.x * GM.datasizei, "z", this.y * GM.datasizei * -1, "easeType", "linear", "time", 0.09, "islocal", true, "oncomplete", "moveEnd", "oncompletetarget", this.gameObject
                        ));

                    }
                    else
                    {
                        onIce = false;
                        iTween.MoveTo(gameObject, iTween.Hash(
                             "x", this.x * GM.datasizei, "z", this.y * GM.datasizei * -1, "easeType", "linear", "time", 0.05, "islocal", true, "oncomplete", "moveEnd", "oncompletetarget", this.gameObject
                           ));
                    }





                    // Occupancy moves with the box: the new cell is blocked and the starting cell
                    // freed.
                    GC.newdungeon.map.walkable[x + y * GC.newdungeon.map.xsize] = false;
                    GC.newdungeon.map.walkable[lastxy] = true;
                    returnbool = true;

                    int xy = x + y * GC.newdungeon.map.xsize;
                    // Runs enter-side switch handling for the cell entered.
                    checkSwitch(xy);
                    GC.checkActiveEventsAfter();
                }
                else
                {
                    onIce = false;
                    if (GC.newdungeon.map.pitfall[x + y * GC.newdungeon.map.xsize])
                    {
                        nowMove = true;


                        // The pit cell takes the box's ice flag; the original is kept in tempIce
                        // for reupDone.
                        tempIce = GC.newdungeon.map.ice[x + y * GC.newdungeon.map.xsize];
                        GC.newdungeon.map.ice[x + y * GC.newdungeon.map.xsize] = ice;
                        int action = -999;
                        if (GC.newdungeon.map.events[x + y * GC.newdungeon.map.xsize] != 0)
                        {
                            // events values index eventTableData from 1; 0 means no event and
                            // leaves action at -999.
                            action = GC.newdungeon.eventTableData[GC.newdungeon.map.events[x + y * GC.newdungeon.map.xsize] - 1].getEventNum().action;
                        }
                        this.x = x; this.y = y;
                        GC.newdungeon.map.walkable[lastxy] = true;
                        // Actions 17, 20, 30, 42 and 25 let the box settle into the pit through
                        // deckGo and stay on the grid; any other pit removes the box through
                        // pitfallGo.
                        switch (action)
                        {
                            case 17:
                            case 20:
                            case 30:
                            case 42:
                                iTween.MoveTo(gameObject, iTween.Hash(
                                "x", this.x * GM.datasizei, "z", this.y * GM.datasizei * -1, "easeType", "linear", "time", 0.05, "islocal", true, "oncomplete", "deckGo", "oncompletetarget", this.gameObject
                                ));

                                break;
                            case 25:

                                iTween.MoveTo(gameObject, iTween.Hash(
                                "x", this.x * GM.datasizei, "z", this.y * GM.datasizei * -1, "easeType", "linear", "time", 0.05, "islocal", true, "oncomplete", "deckGo", "oncompletetarget", this.gameObject
                                ));

                                break;
                            default:
                                iTween.MoveTo(gameObject, iTween.Hash(
                                 "x", this.x * GM.datasizei, "z", this.y * GM.datasizei * -1, "easeType", "linear", "time", 0.05, "islocal", true, "oncomplete", "pitfallGo", "oncompletetarget", this.gameObject
                               ));
                                active = false;
                                // -999 keeps this box from matching any cell in other boxes' scans
                                // while it falls.
                                this.x = -999;
                                this.y = -999;

                                break;
                        }


                        returnbool = true;

                    }
                }
            }
            else
            {
                onIce = false;
            }

            return returnbool;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Ends a one-cell move. On a pit cell the box sinks to y -1.4, turns the pit into walkable
    /// floor and marks itself fallen. Otherwise an ice box, or one on ice, runs leave-switch
    /// handling for the cell it left and repeats the push in the same direction, so sliding goes on
    /// until nextAreaCheck refuses.
    /// </summary>
    void moveEnd() {
        nowMove = false;
        if (GC.newdungeon.map.pitfall[x + y * GC.newdungeon.map.xsize])
        {
            iTween.MoveTo(gameObject, iTween.Hash(
       "y", -1.4f, "easeType", "easeInQuad", "time", 0.3, "islocal", true
    ));
            GC.newdungeon.map.pitfall[x + y * GC.newdungeon.map.xsize] = false;
            GC.newdungeon.map.walkable[x + y * GC.newdungeon.map.xsize] = true;
            active = false;
            nowFall = true;
        }
        else if (onIce || ice)
        {
            int lastXY = lastx + lasty * GC.newdungeon.map.xsize;
            checkAfterSwitch(lastXY);
            GC.checkActiveEventsAfter();
            moveCheck(x, y, lastdir);
        }
    }

    /// <summary>
    /// Leave-side of a switch: for an event whose selectedAction is 34, asks gameController to run
    /// its after-event handling; checkSwitch is the enter-side counterpart using actionEvent.
    /// </summary>
    void checkAfterSwitch(int nxy)
    {
        if (GC.newdungeon.map.events[nxy] != 0)
        {
            int action = GC.newdungeon.eventTableData[GC.newdungeon.map.events[nxy] - 1].selectedAction;

            switch (action)
            {
                case 34://userunから
                    GC.checkAfterEvents(GC.newdungeon.eventTableData[GC.newdungeon.map.events[nxy] - 1].getEventNum());
                    break;

                default:


                    break;
            }
        }
        else
        {
        }
    }


    void checkSwitch(int nxy)
    {
        if (GC.newdungeon.map.events[nxy] != 0)
        {
            int action = GC.newdungeon.eventTableData[GC.newdungeon.map.events[nxy] - 1].selectedAction;

            switch (action)
            {
                case 34://userunから
                    GC.actionEvent(GC.newdungeon.eventTableData[GC.newdungeon.map.events[nxy] - 1].getEventNum());
                    break;

                default:

                    break;
            }
        }
        else
        {
        }


    }

    /// <summary>
    /// Drops the box out of view to y -10 over 0.5 s, then removes it.
    /// </summary>
    public void pitfallGo()
    {
        iTween.MoveTo(gameObject, iTween.Hash(
       "y", -10, "easeType", "easeInQuad", "time", 0.5, "islocal", true, "oncomplete", "DestroyMe", "oncompletetarget", this.gameObject
    ));
    }

    public void deckGo() {
        // A push into the pit (nowMove) has already saved the cell's ice in nextAreaCheck.
        bool pushed = nowMove;
        nowMove = false;
        if (GC.newdungeon.map.pitfall[x + y * GC.newdungeon.map.xsize])
        {

            // When reached from pitaFallCheck, the cell's ice flag has not been saved yet.
            if (!pushed) { tempIce = GC.newdungeon.map.ice[x + y * GC.newdungeon.map.xsize]; }
            GC.newdungeon.map.ice[x + y * GC.newdungeon.map.xsize] = ice;


            iTween.MoveTo(gameObject, iTween.Hash(
       "y", -1.4f, "easeType", "easeInQuad", "time", 0.3, "islocal", true
    ));
            // The filled pit becomes walkable floor, and the box stays inactive until reUP.
            GC.newdungeon.map.pitfall[x + y * GC.newdungeon.map.xsize] = false;
            GC.newdungeon.map.walkable[x + y * GC.newdungeon.map.xsize] = true;
            active = false;
	            
            nowFall=true;
        }
        else
        {
            // With no pit, the cell is marked not a pit and walkable, and the box stays pushable.
            GC.newdungeon.map.pitfall[x + y * GC.newdungeon.map.xsize] = false;
            GC.newdungeon.map.walkable[x + y * GC.newdungeon.map.xsize] = true;
            active = true;
        }
    }


    public void DestroyMe()
    {
        GC.newdungeon.boxes.Remove(gameObject.GetComponent<box>());
        Destroy(gameObject);
		Destroy (this);
        //この関数はオブジェクトが動作をやめる時に、アニメーションなどが終了してから呼びます。
    }

    /// <summary>
    /// Drops an idle, active box into a pit that lies under its cell; returns true when it did.
    /// </summary>
    public bool pitaFallCheck()
    {
        if (!nowMove && active && GC.newdungeon.map.pitfall[x + y * GC.newdungeon.map.xsize])
        {
            deckGo();
            return true;
        }
        return false;

    }

    /// <summary>
    /// Ignored while a move is running. Raises the box to y 0 in 0.4 s, blocks pushes until
    /// reupDone, and re-occupies the cell at once.
    /// </summary>
    public void reUP() {
        if (!nowMove)
        {
            canpush = false;
            iTween.MoveTo(gameObject, iTween.Hash(
                   "y", 0f, "easeType", "linear", "time", 0.4, "islocal", true, "oncomplete", "reupDone", "oncompletetarget", this.gameObject
            ));

            active = true;
            nowFall = false;
            GC.newdungeon.map.walkable[x + y * GC.newdungeon.map.xsize] = false;
        }
    }

    public void reupDone() {
        // Restores the cell's original ice flag, saved when the box entered the pit.
        GC.newdungeon.map.ice[x + y * GC.newdungeon.map.xsize] =tempIce;
        GC.newdungeon.map.walkable[x + y * GC.newdungeon.map.xsize] = false;
        active = true;
        nowFall = false;
        canpush = true;
    }
}
