/*
 * A raft drifting along one grid axis at a speed in tenths of a unit per second. While active and
 * playing, Update advances a float position and maps it to a cell. On entering a new cell, the
 * raft sinks if it left the map or met an action-22 event cell, and reverses if the cell ahead is
 * not marked pitfall. Side raycasts also reverse it on meeting another raft. With sw, it first
 * rises from y -4.
 */
using UnityEngine;

public class raft : MonoBehaviour{

	private gameController GC;
	private int x;
	private int y;
	private float posX;
	private float posY;
	private int lastX;
	private int lastY;
	public int nextX;
	public int nextY;
	private float speedX;
	private float speedY;
	private int dir;
	private bool active;

	private void Start(){

	}
	public void initialize(int x, int y, int speedA, int speedB, int dir, bool sw){
		GameObject objGC = GameObject.Find ("gameController");
		GC = objGC.GetComponent<gameController> ();
		this.dir = dir;
		speedY = 0;
		speedX = 0;
		int s = speedA;
		if (speedB != 0) {
			// The int range up to speedB+1 yields speedA through speedB.
			s = Random.Range(speedA, speedB+1);
		}
		// Directions 0 and 2 run along rows, where 0 means growing y and negative z. Directions 1
		// and 3 run along columns, where 1 means shrinking x. For example, dir 3 with s 6 gives
		// speedX 0.6.
		switch(dir){
		case 0:
			speedY = (s/10.0f)*-1;
			break;
		case 1:
			speedX = (s/10.0f)*-1;
			break;
		case 2:
			speedY = (s/10.0f);
			break;
		case 3:
			speedX = (s/10.0f);
			break;
		}
		this.x = x;
		this.y = y;
		lastX = x;
		lastY = y;
		posX = x * GM.datasizei;
		posY = y * GM.datasizei*-1;
		if (sw) {
			gameObject.transform.localPosition = new Vector3 (x * GM.datasizei, -4.0f, y * -GM.datasizei);
			iTween.MoveTo(gameObject, iTween.Hash("y", 0f, "easeType", "easeOutQuad","time", 0.4f,"islocal",true, "oncomplete", "floatOK", "oncompletetarget", gameObject));
			active = false; //isometricで流される前にメソッドが動作してしまうので回避
		} else {
			active = true;
		}
	}
	private void floatOK(){
		active = true;
	}
	private void Update(){
		if (active && GC.nowPlaying) {
			int nextdir = 0;
			// The transform is set before advancing, so it shows the previous frame's position.
			transform.localPosition = new Vector3 (posX, 0f, posY);
			posX += speedX*Time.deltaTime;
			posY += speedY*Time.deltaTime;

			// The 0.01 nudge stops float error just below a boundary from truncating to the
			// previous cell. posY is negated because rows run along negative z.
			nextX = (int)((posX/GM.datasizei)+0.01f);
			nextY = (int)((posY*-1+0.01f)/GM.datasizei);
			if (lastX != nextX || lastY != nextY) {
				if (nextX < 0 || nextX+1 > GC.newdungeon.map.xsize || nextY < 0 || nextY+1 > GC.newdungeon.map.ysize) {
					fall ();
				} else {
					// On the last column or row, the hazard and bounce checks are skipped, but
					// lastX and lastY still update.
					if (nextX+1 < GC.newdungeon.map.xsize && nextY+1 < GC.newdungeon.map.ysize) {

						int d = 0;
						int e = 0;
						switch(dir){
						case 0:
							e = 1;
							break;
						case 3:
							d = 1;
							break;
						}
						// Event ids are stored 1-based, hence the minus one in the lookup.
						// Directions 0 and 3 shift the tested cell one step.
						if (GC.newdungeon.map.events [(lastX+d)+((lastY+e)*GC.newdungeon.map.xsize)] != 0) {
							if (GC.newdungeon.eventTableData [GC.newdungeon.map.events [(lastX+d)+((lastY+e)*GC.newdungeon.map.xsize)]-1].getEventNum().action == 22) {
								GC.newdungeon.map.pitfall [(lastX+d)+((lastY+e)*GC.newdungeon.map.xsize)] = true;
								fall ();
							}
						}
						// x, y is the cell the raft's leading edge enters. The nextdir values 2,
						// 3, 0, 1 are each direction's opposite.
						int x = 0;
						int y = 0;
						switch(dir){
						case 0:
							x = nextX;
							y = nextY+1;
							nextdir = 2;
							break;
						case 1:
							x = nextX;
							y = nextY;
							nextdir = 3;
							break;
						case 2:
							x = nextX;
							y = nextY;
							nextdir = 0;
							break;
						case 3:
							x = nextX+1;
							y = nextY;
							nextdir = 1;
							break;
						}
						if (!GC.newdungeon.map.pitfall [x+(y*GC.newdungeon.map.xsize)]) {
							speedX = speedX*-1;
							speedY = speedY*-1;
							dir = nextdir;
						}
					}
					lastX = nextX;
					lastY = nextY;
				}
			}

			Vector3 fwd;
			Vector3 ray;
			Vector3 ray2;

			switch(dir){
			case 0:	fwd = new Vector3(0,0,-1); nextdir=2; ray=new Vector3(0.7f,0,0); ray2 = new Vector3(-0.7f,0,0); break;
			case 1:	fwd = new Vector3(-1,0,0); nextdir=3; ray=new Vector3(0,0,-0.7f); ray2 = new Vector3(0,0,0.7f); break;
			case 2:	fwd = new Vector3(0,0,1);  nextdir=0; ray=new Vector3(0.7f,0,0); ray2 = new Vector3(-0.7f,0,0); break;
			case 3:	fwd = new Vector3(1,0,0);  nextdir=1; ray=new Vector3(0,0,-0.7f); ray2 = new Vector3(0,0,0.7f); break;

			default: fwd = new Vector3(0,0,0); ray=new Vector3(0,0,0); ray2 = new Vector3(0,0,0); break;
			}
			Debug.DrawRay(transform.localPosition+ray, fwd, Color.green, 0.1f, false);//rayを書いてみる。
			Debug.DrawRay(transform.localPosition+ray2, fwd, Color.green, 0.1f, false);//rayを書いてみる。
			RaycastHit hit;

			hit = new RaycastHit();
			// Each side ray looks 0.55 units ahead. The second runs only when the first hits
			// nothing.
			if (Physics.Raycast (transform.position + ray2, fwd, out hit, 0.55f)) {
				if (hit.collider.tag == "raft") {
					speedX = speedX*-1;
					speedY = speedY*-1;
					dir = nextdir;
				}
			} else {
				if (Physics.Raycast (transform.position + ray, fwd, out hit, 0.55f)){
					if(hit.collider.tag == "raft"){
						speedX = speedX*-1;
						speedY = speedY*-1;
						dir = nextdir;
					}
				}
			}
		}
	}
	private void fall(){
		active = false;
		Destroy (GetComponent<BoxCollider> ());
		iTween.MoveTo(gameObject, iTween.Hash("y", -4.0f, "easeType", "easeInQuad","time", 0.5f,"islocal",true, "oncomplete", "Destroy", "oncompletetarget", gameObject));
		GC.playerScript.raftFall (gameObject);
	}
	/// <summary>
	/// Named to match iTween's "Destroy" callback. The inner call resolves to Object.Destroy.
	/// </summary>
	private void Destroy(){
		Destroy(gameObject);
		GC = null;
	}
}
