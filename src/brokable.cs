/*
 * A breakable block on map cell xy. When it receives broke, for example from a bomb's trigger, it
 * plays a sound and a collapse effect, makes its cell walkable, and may leave an item as a new
 * dungeon event. initialize must run first to load the effect prefab numbered by type and to
 * unpack the cell, item code and item count.
 */
using UnityEngine;

public class brokable : MonoBehaviour {
    int xy;
    int item;
    int itemnum;
    gameController GC;
    GameObject collaps;

    // Use this for initialization
    void Start () {
        GameObject goManager = GameObject.Find("gameController");
        GC = goManager.GetComponent<gameController>();
    }

    public void initialize(Vector3 xye, int type) {
        collaps = (GameObject)Resources.Load("effects/stoneCollapse" + type);
        this.xy = (int)xye.x;
        this.item = (int)xye.y;
        this.itemnum = (int)xye.z;
    }

    // 壊される
    void broke() {
        GC.playSE(14);
        GameObject impact = Instantiate(collaps, this.transform.position + new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        impact.transform.eulerAngles = new Vector3(-90f, 0f, 0f);
        Destroy(impact, 2f);

        //足場にする
        GC.newdungeon.map.walkable[xy] = true;
        // Item codes 1 to 5 add the events labelled below. Any other code adds nothing, but
        // checkActiveEvents still runs.
        switch (item) {
            case 1:
                //鍵
                GC.newdungeon.addEventTable(40, xy, itemnum);
                break;
            case 2:
                //剣
                GC.newdungeon.addEventTable(38, xy, itemnum);
                break;
            case 3:
                //盾
                GC.newdungeon.addEventTable(37, xy, itemnum);
                break;
            case 4:
                //弓
                GC.newdungeon.addEventTable(39, xy, itemnum);
                break;
            case 5:
                //爆弾
                GC.newdungeon.addEventTable(43, xy, itemnum);
                break;
        }
        GC.checkActiveEvents();
        Destroy(this.gameObject);
    }
}
