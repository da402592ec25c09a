/*
 * Rolls a ball one map cell at a time across the dungeon grid held by gameController and keeps the
 * map's walkable flags in step with its position. checkNext looks at the cell ahead through
 * checkMap, which also marks a pit as sinking (pitfall) or filling (asaiYuka). Update then slides
 * the ball, and when a slide ends it sinks, becomes floor, or calls checkNext again, so the ball
 * keeps rolling until it is blocked. Once destroyed is set, checkNext does nothing more.
 */
using UnityEngine;

public class ball : MonoBehaviour {
    gameController GC;
    int direction;
    int damage;
    bool active;
    Animator rollAnime;
    Vector3 moveDiff;
    public int x, y;
    int tox, toy;
    float countMov;
    bool pitfall;
    bool destroyed;
    bool asaiYuka;

    // Use this for initialization
    void Start() {

    }

    /// <summary>
    /// param packs x, y and direction. Cells are indexed as x + y * xsize, so with xsize 10 the
    /// cell (3, 2) is 23. The start cell is marked unwalkable so the ball blocks other movers.
    /// </summary>
    public void initialize(Vector3 param) {
        GameObject goManager = GameObject.Find("gameController");
        GC = goManager.GetComponent<gameController>();
        destroyed = false;
        x = (int)param.x;
        y = (int)param.y;
        direction = (int)param.z;
        active = false;
        pitfall = false;
        asaiYuka = false;
        rollAnime = this.transform.FindChild("ballobj").GetComponent<Animator>();
        GC.newdungeon.map.walkable[x + y * GC.newdungeon.map.xsize] = false;
    }

    // Update is called once per frame
    void Update() {
        if (active && !GC.pause) {
            // While the game is paused the slide stops. countMov reaches 1.5 on the tenth addition
            // of 0.16, so a move lasts ten frames and shifts the ball 1.6 units along moveDiff.
            this.transform.position += moveDiff;
            countMov += 0.16f;
            if (countMov >= 1.5f) {
                active = false;
                if (pitfall) {
                    Destroy();
                } else {
                    if (asaiYuka) {
                        makeRoad();
                    } else {
                        checkNext();
                    }
                }
            }
        }
    }

    void checkNext() {
        if (!destroyed && !active) {
            // On a pit cell, checkMap on the ball's own cell sets pitfall or asaiYuka, and
            // activating lets the next Update resolve that outcome.
            if (GC.newdungeon.map.pitfall[x + y * GC.newdungeon.map.xsize]) {
                Debug.Log("おちる");
                checkMap(x, y);
                active = true;
            } else {
                bool movable = false;
                // Direction 0 is +y on the map but -z in the world; 1 is -x, 2 is -y (world +z)
                // and 3 is +x.
                switch (direction) {
                    case 0:
                        movable = checkMap(x, y + 1);
                        tox = 0; toy = 1;
                        moveDiff = new Vector3(0f, 0f, -0.16f);
                        break;
                    case 1:
                        movable = checkMap(x - 1, y);
                        tox = -1; toy = 0;
                        moveDiff = new Vector3(-0.16f, 0, 0f);
                        break;
                    case 2:
                        movable = checkMap(x, y - 1);
                        tox = 0; toy = -1;
                        moveDiff = new Vector3(0f, 0f, 0.16f);
                        break;
                    case 3:
                        movable = checkMap(x + 1, y);
                        tox = 1; toy = 0;
                        moveDiff = new Vector3(0.16f, 0, 0f);
                        break;
                }
                if (movable) {
                    // events holds 1-based indices into eventTableData, with 0 meaning no event.
                    // Leaving a cell whose event has action 9 triggers the controller's ball-event
                    // check.
                    if (GC.newdungeon.map.events[x + y * GC.newdungeon.map.xsize] != 0) {
                        if (GC.newdungeon.eventTableData[GC.newdungeon.map.events[x + y * GC.newdungeon.map.xsize] - 1].getEventNum().action == 9) {
                            GC.checkActiveEvents_ball();
                        }
                    }
                    rollAnime.SetBool("roll", true);
                    // The old cell is freed and the target cell claimed before the slide starts,
                    // so the ball occupies its destination for the whole move.
                    GC.newdungeon.map.walkable[x + y * GC.newdungeon.map.xsize] = true;
                    x += tox;
                    y += toy;
                    GC.newdungeon.map.walkable[x + y * GC.newdungeon.map.xsize] = false;
                    active = true;
                    countMov = 0f;
                } else {
                    // A rolling ball that gets blocked shakes the camera once. Later blocked
                    // checks find roll already false and stay quiet.
                    if (rollAnime.GetBool("roll")) {
                        GC.shakeCamera(new Vector3(0.3f, 0.3f, 0.3f), this.transform.position, 15);
                    }
                    rollAnime.SetBool("roll", false);
                }
            }
        }
    }

    /// <summary>
    /// Returns false outside the map. Returns true when the cell is walkable or is a pit. For a
    /// pit, an empty event slot or an unlisted action sets pitfall (the ball sinks); actions 17,
    /// 20, 30 and 25 set asaiYuka (the ball fills the pit).
    /// </summary>
    bool checkMap(int x, int y) {
        bool f = false;
        //ダンジョンの範囲内なら
        if (x >= 0 && x < GC.newdungeon.map.xsize && y >= 0 && y < GC.newdungeon.map.ysize) {
            if (GC.newdungeon.map.walkable[x + y * GC.newdungeon.map.xsize]) {
                f = true;
            }
            if (GC.newdungeon.map.pitfall[x + y * GC.newdungeon.map.xsize]) {
                if (GC.newdungeon.map.events[x + y * GC.newdungeon.map.xsize] == 0) {
                    pitfall = true;
                } else {
                    switch (GC.newdungeon.eventTableData[GC.newdungeon.map.events[x + y * GC.newdungeon.map.xsize] - 1].getEventNum().action) {
                        case 17:
                        case 20:
                        case 30:
                            // The array grows by one entry per call. fallFloor.upFloor refuses to
                            // raise any cell listed here.
                            System.Array.Resize<int>(ref GC.newdungeon.ballXY, GC.newdungeon.ballXY.Length + 1);
                            GC.newdungeon.ballXY[GC.newdungeon.ballXY.Length - 1] = x + y * GC.newdungeon.map.xsize;
                            asaiYuka = true;
                            break;
                        case 25:
                            asaiYuka = true;
                            break;
                        default:
                            pitfall = true;
                            break;
                    }
                }
                f = true;
            }
        }
        return f;
    }

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.CompareTag("monster")) {
            // Any monster or player that touches the ball receives 1000 damage through its own
            // handler.
            other.SendMessage("attackedFromPlayer", 1000);
        } else if (other.gameObject.CompareTag("Player")) {
            other.SendMessage("attackedFromMonster", 1000);
        }
    }

    //道になる
    void makeRoad() {
        //床を表にする
        iTween.MoveTo(this.gameObject, iTween.Hash("y", -0.79f, "easeType", "easeInQuad", "time", 0.3f));
        //玉の処理をやめる
        active = false;
        // The filled pit becomes ordinary floor. Turning off the collider stops further damage,
        // and destroyed stops further checks.
        GC.newdungeon.map.pitfall[x + y * GC.newdungeon.map.xsize] = false;
        GC.newdungeon.map.walkable[x + y * GC.newdungeon.map.xsize] = true;
        rollAnime.SetBool("roll", false);
        this.GetComponent<Collider>().enabled = false;
        destroyed = true;
    }

    /// <summary>
    /// This parameterless Destroy is separate from Object.Destroy. It sinks the ball, removes only
    /// the ballobj child after 1.5 seconds, and leaves the cell's walkable flag false.
    /// </summary>
    void Destroy() {
        //玉を消す
        iTween.MoveTo(this.gameObject, iTween.Hash("y", -5f, "easeType", "easeInQuad", "time", 0.9f));
        Destroy(this.transform.FindChild("ballobj").gameObject, 1.5f);
        active = false;
        destroyed = true;
    }
}
