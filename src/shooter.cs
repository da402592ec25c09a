/*
 * A turret driven by an eventAction's options. Each interval it fires along the heading taken from
 * its cell's rotation. A nonzero option 0 starts it idle until setON.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class shooter : MonoBehaviour{
	private gameController GC;
	private eventAction ea;
	private float timer;
	private float interval;
	private bool active;
	private int dir;

	private void	start(){
	}
	public void initialize(eventAction ea){
		this.ea = ea;
		GameObject objGC = GameObject.Find ("gameController");
		GC = objGC.GetComponent<gameController> ();

		// Option 4 is the interval in tenths of a second.
		interval = ea.option [4]/10;
		if (ea.option [0] != 0) {
			active = false;
		} else {
			active = true;
			timer = 0.0f;
		}
		// Rotations 0 to 3 map to the headings shell and arrow accept: 180, 270, 0 and 90.
		switch(GC.newdungeon.map.rotateEv[ea.xy]){
		case 0:	dir=180; break;
		case 1:	dir=270; break;
		case 2:	dir=0; break;
		case 3:	dir=90; break;
		}
	}
	private void Update(){
		if (active && !GC.pause) {
			timer += Time.deltaTime;
			if(timer > interval){ 
				timer = 0f;
				shoot ();
			}
		}
	}
	public void shoot(){
		// Option 5 of 0 fires an arrow, and any other value fires a shell. Option 3 is the damage
		// for both.
		if (ea.option [5] == 0) {
			var obj = Instantiate(GC.itemArrow,transform.position, Quaternion.identity) as GameObject;
			obj.SendMessage ("initialize",dir);
			obj.SendMessage ("setDamege", ea.option [3]);
			if(Vector3.Distance(GC.player.transform.position,transform.position) <= GM.SOUNDDISTANCE) GC.playSE (9);
		} else {
			GC.shakeCamera(new Vector3(0.2f, 0.2f, 0.2f),transform.position,15);
			var obj2 = Instantiate(GC.itemShell,transform.position, Quaternion.identity) as GameObject;
			obj2.SendMessage ("initialize",dir);
			obj2.SendMessage ("initializeDamage", ea.option [3]);
		}
		// An interval of 0 makes the turret fire once and stop.
		if (ea.option [4] == 0) {
			active = false;
		}
	}
	public void setON(){
		if (!active) {
			// A timer past the interval makes the next unpaused Update fire immediately.
			timer = interval+1.0f;
			active = true;
		}
	}
	public void setOFF(){
		active = false;
	}
	private IEnumerator timerEvent(float time){
		yield return new WaitForSeconds(time);
	}
}
