/*
 * Spawns rafts at its cell on a timer. nextset picks the next speed and wait, each fixed or drawn
 * from a range. With sw set, it stays idle until setON.
 */
using UnityEngine;

public class raftMachine : MonoBehaviour{
	
	private gameController GC;
	private int x;
	private int y;
	private float intervalA;
	private float intervalB;
	private int num3dObj;
	private int speedA;
	private int speedB;
	private int speed;
	private float interval;
	private int rotate;
	private float timer;
	public bool active;

	private void Start(){
	}
	public void initialize(int x, int y, int intervalA, int speedA, int num3d, int intervalB, int speedB, int rotate, bool sw){
		this.x = x;
		this.y = y;
		this.rotate = rotate;
		this.speedA = speedA;
		this.speedB = speedB;
		this.intervalA = intervalA;
		this.intervalB = intervalB;
		nextset ();
		num3dObj = num3d;
		timer = 0;
		gameObject.transform.localPosition = new Vector3 (x * GM.datasizei, 0.0f, y * -GM.datasizei);
		if (!sw) {
			active = true;
			makeRaft ();
		}
	}
	private void	Update(){
		if(active){ 
			timer += Time.deltaTime;
			if(timer > interval){
				makeRaft();
				nextset ();
				timer = 0;
			}
		}
	}
	public void nextset(){
		if (speedB != 0) {
			// The int overload excludes the maximum, so +1 yields speedA through speedB.
			speed = Random.Range (speedA, speedB+1);
		} else {
			speed = speedA;
		}
		if (intervalB != 0) {
			// intervalA and intervalB are floats, so the float overload runs. For example, 20 and
			// 40 give any wait from 2.0 to 4.1 seconds.
			interval = Random.Range (intervalA, intervalB+1)/10.0f;
		} else {
			interval = intervalA/10.0f;
		}
	}
	public void makeRaft(){
		var obj = (GameObject)Instantiate(Resources.Load("event/raft" + num3dObj.ToString()), new Vector3 (x * GM.datasizei, -0.0f, y * GM.datasizei*-1), Quaternion.Euler(0,rotate*90,0));
		// Each raft gets this spawner's rotate as its direction, with sw true so it rises into
		// place.
		obj.GetComponent<raft>().initialize(x, y, speed,0,rotate,true);
	}
	public void setON(){
		active = true;
		// A timer of 0 means no countdown has begun, so switching on spawns a raft at once.
		if (timer == 0) {
			makeRaft ();
		}
	}
	public void setOFF(){
		active = false;
	}
}
