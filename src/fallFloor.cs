/*
 * A floor tile on map cell xy that can drop out of the map and rise again, keeping the
 * controller's walkable, pitfall and ice flags for its cell in step. initialize places it raised
 * and initialize_down places it lowered, and one of them must run before Update. Once active is
 * set by playerOn or StartUpDown, Update waits interval seconds and calls downFloor. If regentime
 * is nonzero, it then waits regentime seconds and calls upFloor. A zero interval switches the
 * timer off.
 */
using UnityEngine;
using System.Collections;

public class fallFloor : MonoBehaviour {
    [HideInInspector]
    public bool ice;
    gameController GC;
    int xy;
    float regentime;
    float interval;
    float timer;
    bool active, fall, upDownFloor;
    bool walkableFlag = true;
    // Use this for initialization
    void start () {
        interval = 100f;
    }

    // Use this for initialization
    public void initialize (Vector3 param) {
        GameObject goManager = GameObject.Find("gameController");
        GC = goManager.GetComponent<gameController>();
        xy = (int)param.x;
        // Both values are in tenths of a second. A y of 30 means the floor falls 3 seconds after
        // being stepped on, and a z of 0 means it never comes back up.
        interval = param.y / 10.0f;
        regentime = param.z / 10.0f;
        GC.newdungeon.map.ice[xy] = ice;
        GC.newdungeon.map.walkable[xy] = walkableFlag;
        GC.newdungeon.map.pitfall[xy] = false;
        upDownFloor = false;
        fall = false;
        active = false;

        //箱チェック
        for (int i = 0; i < GC.newdungeon.boxes.Count; ++i) {
            if (GC.newdungeon.boxes[i].x + GC.newdungeon.boxes[i].y * GC.newdungeon.map.xsize == xy) {
                GC.newdungeon.map.walkable[xy] = false;
            }
        }
    }

    // Use this for initialization
    public void initialize_down(Vector3 param) {
        GameObject goManager = GameObject.Find("gameController");
        GC = goManager.GetComponent<gameController>();
        xy = (int)param.x;
        interval = param.y / 10.0f;
        regentime = param.z / 10.0f;
        GC.newdungeon.map.ice[xy] = ice;
        GC.newdungeon.map.walkable[xy] = false;
        GC.newdungeon.map.pitfall[xy] = true;
        // Snaps the tile to the lowered height of -1.6 without animation, and pitfallCheck lets
        // the controller react to the new pit.
        this.transform.localPosition = new Vector3(this.transform.localPosition.x, -1.6f, this.transform.localPosition.z);
        upDownFloor = false;
        fall = true;
        active = false;
        GC.pitfallCheck(xy);
    }

    /// <summary>
    /// walkableFlag is written back to the map each time the floor rises, so this setting lasts
    /// across fall cycles.
    /// </summary>
    public void setWalkable(bool wkbl) {
        walkableFlag = wkbl;
        GC.newdungeon.map.walkable[xy] = walkableFlag;
    }

    //床の上に人がいる
    public void playerOn() {
        // A second call while the countdown is running does not restart it.
        if (interval != 0f && !active) {
            active = true;
            timer = 0f;
        }
    }

    //移動床としてスタートする
    public void StartUpDown(int ud) {
        // An ud of 0 starts the countdown to falling. Any other value starts the lowered-phase
        // timer, so a rise comes after regentime. Neither branch moves the tile or changes map
        // flags.
        upDownFloor = true;
        if (ud == 0) {
            active = true;
            fall = false;
            timer = 0f;
        } else {
            active = false;
            timer = 0f;
            fall = true;
        }
    }

    // Update is called once per frame
    void Update () {
        if (interval != 0f) {
            if (active) {
                timer += Time.deltaTime;
                if (timer > interval) {
                    active = false;
                    downFloor();
                    timer = 0f;
                    // With regentime 0, downFloor also sets interval to 0, which turns the timer
                    // off for good.
                    if (regentime != 0) {
                        fall = true;
                    }
                }
            } else if (fall) {
                timer += Time.deltaTime;
                // The timer is not reset here, so while upFloor declines to rise, fall stays true
                // and the rise is retried every frame. For up-down floors, playerOn restarts the
                // fall countdown so the floor cycles with no one on it.
                if (timer > regentime) {
                    upFloor();
                    if (upDownFloor) {
                        playerOn();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends this cell's index to every object tagged bomb, on each fall and on each rise.
    /// </summary>
    void checkBomb() {
        GameObject[] bombs = GameObject.FindGameObjectsWithTag("bomb");
        foreach (GameObject bomb in bombs) {
            bomb.SendMessage("bombImediatery", xy);
        }
    }

    //床が落ちる
    public void downFloor() {
        if (regentime == 0) {
            interval = 0;
        }
        // Only a raised floor can fall. The spawned bloodRemover sits at the tile's position at
        // height 0 and sinks nearby blood.
        if (!fall) {
            checkBomb();
            GameObject p = (GameObject)Instantiate(
                Resources.Load("event/bloodRemover"),
                new Vector3(this.transform.localPosition.x, 0, this.transform.localPosition.z),
                Quaternion.Euler(0, 0, 0)
            );

            Hashtable hash = new Hashtable();
            hash.Add("y", -1.6f);
            hash.Add("easeType", "linear");
            hash.Add("time", 0.4f);
            hash.Add("islocal", true);
            hash.Add("oncomplete", "downDone");
            hash.Add("oncompletetarget", this.gameObject);

            iTween.MoveTo(this.gameObject, hash);

            // The map flags flip as the 0.4-second animation starts, not when it ends. downDone
            // and upDone are only callback targets for the animation's oncomplete.
            GC.newdungeon.map.walkable[xy] = false;
            GC.newdungeon.map.pitfall[xy] = true;
            fall = true;
            GC.pitfallCheck(xy);
        }
    }

    public void downDone() {

    }

    //床が上がる
    public void upFloor() {
        if (fall) {
            // A cell listed in ballXY has been filled by a ball, so the floor stays down.
            for (int i = 0; i < GC.newdungeon.ballXY.Length; ++i) {
                if (GC.newdungeon.ballXY[i] == xy) {
                    return;
                }
            }
            bool nomove = false;
            bool boxOn = false;
            for (int i = 0; i < GC.newdungeon.boxes.Count; ++i) {
                // xy is split back into coordinates: with xsize 10, xy 23 gives x 3 (23 % 10) and
                // y 2 (23 / 10).
                if (GC.newdungeon.boxes[i].x == xy % GC.newdungeon.map.xsize && GC.newdungeon.boxes[i].y == xy / GC.newdungeon.map.xsize) {
                    // Only a fallen box on this cell is handled. nomove is shared across every box
                    // on the cell, so a monster, the player, or a standing box on the cell stops
                    // both the box and the floor from rising.
                    if (GC.newdungeon.boxes[i].nowFall) {
                        int px = xy % GC.newdungeon.map.xsize;
                        int py = xy / GC.newdungeon.map.xsize;
                        //箱を復活できないチェック
                        //モンスターがいたら復活できない
                        if (GC.newdungeon.map.monsterXY[xy] != -1) {
                            nomove = true;
                        }
                        //プレイヤーがいたら復活できない
                        if (GC.playerScript.x == px && GC.playerScript.y == py) {
                            nomove = true;
                        }
                        //他の箱があったら復活できない
                        for (int j = 0; j < GC.newdungeon.boxes.Count; ++j) {
                            if (px == GC.newdungeon.boxes[j].x && py == GC.newdungeon.boxes[j].y && !GC.newdungeon.boxes[j].nowFall) {
                                if (!GC.newdungeon.boxes[j].nowFall) {
                                    nomove = true;
                                }
                                break;
                            }
                        }
                        //箱を復活できるか
                        if (!nomove) {
                            GC.newdungeon.boxes[i].reUP();
                            boxOn = true;
                        }
                    }
                }
            }
            //復活できるなら
            if (!nomove) {
                checkBomb();
                Hashtable hash = new Hashtable();
                hash.Add("y", 0f);
                hash.Add("easeType", "linear");
                hash.Add("time", 0.4f);
                hash.Add("islocal", true);
                hash.Add("oncomplete", "upDone");
                hash.Add("oncompletetarget", this.gameObject);

                iTween.MoveTo(this.gameObject, hash);
                // If a box rose with the floor, this code leaves the cell's walkable and pitfall
                // flags unchanged.
                if (!boxOn) {
                    GC.newdungeon.map.walkable[xy] = walkableFlag;
                    GC.newdungeon.map.pitfall[xy] = false;
                }
                fall = false;
            }
        }
    }

    public void upDone() {
    }
}
