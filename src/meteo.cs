/*
 * A falling meteor. initialize tweens it onto its target cell over 1.5 seconds. endFall, run by
 * iTween on completion, spawns an explosion carrying the damage, shakes the camera, and plays a
 * sound if the player is in range.
 */
using UnityEngine;

public class meteo : MonoBehaviour{
	
	private gameController GC;
	private int xy;
	private int x;
	private int y;
	private int damage;
	private GameObject parentObj;

	public void initialize(int x, int y, int damage, GameObject parentObj){
		GameObject objGC = GameObject.Find ("gameController");
		GC = objGC.GetComponent<gameController> ();
		iTween.MoveTo(gameObject, iTween.Hash("x", x*GM.datasizei, "z", y*-1.6, "y", 0.2f, "easeType", "easeInQuad","time", 1.5, "islocal", true, "oncomplete", "endFall", "oncompletetarget", gameObject));
		this.damage = damage;
		this.parentObj = parentObj;
	}
	private void Update(){
	}
	private void endFall(){
		GameObject bomObj = (GameObject)Resources.Load ("effects/bom"); 
		var obj = Instantiate(bomObj, transform.position, Quaternion.identity) as GameObject;
		obj.SendMessage("initializeMeteo",damage);
		GC.shakeCamera(new Vector3(0.3f, 0.3f, 0.3f),transform.position,10);
		if(Vector3.Distance(GC.player.transform.position,transform.position) <= GM.SOUNDDISTANCE) GC.playSE(8);

		// Hands control back to the spawning meteoPoint, whose end resets its cycle.
		parentObj.SendMessage("end");
		Destroy(gameObject);
		Destroy(this);
	}
}
