/*
 * A placed bomb that blocks its map cell and explodes two seconds after initialize. Until
 * initialize clears item, Update does nothing.
 */
using UnityEngine;

public class itemBomball : MonoBehaviour{

	private gameController GC;

	public int xy;
	private float timer;
	private GameObject itemBom;
	public bool item = true;

	public void initialize(int xy){
		itemBom = (GameObject)Resources.Load("effects/bom");
		GameObject objGC = GameObject.Find ("gameController");
		GC = objGC.GetComponent<gameController>(); 
		this.xy = xy;
		timer = 0;
		item = false;

		GC.newdungeon.map.walkable[xy] = false;
	}
	public void itemInitialize(){
		
	}

	private void Update(){
		if(!item){
			timer += Time.deltaTime;
			if(timer > 2.0f){
				GC.playSE(8);
				GC.newdungeon.map.walkable[xy] = true;
				for (int i = 0; i < GC.newdungeon.activeEvents.Count; i++) {
					int action = GC.newdungeon.activeEvents [i].action;
					// The cell becomes walkable again unless an inactive action-9 event sits on
					// the same cell.
					if (action == 9 ) {
						if (GC.newdungeon.activeEvents [i].xy == xy && !GC.newdungeon.activeEvents [i].active) {
							GC.newdungeon.map.walkable[xy] = false;
						}
					}
				}
				// Destroy is deferred to the end of the frame, so transform.position below is
				// still usable.
				Destroy(gameObject);
				var obj = Instantiate(itemBom, transform.position, Quaternion.identity) as GameObject;
				obj.SendMessage("initialize");
				GC.shakeCamera(new Vector3(0.3f, 0.3f, 0.3f));
				Destroy(this);
			}
		}
	}
	/// <summary>
	/// A timer of 2.0 passes the &gt; 2.0 test on the next Update.
	/// </summary>
	public void bombImediatery(int xy){
		if (this.xy == xy) {
			timer = 2.0f;
		}
	}
}
