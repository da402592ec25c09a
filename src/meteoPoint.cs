/*
 * A marker cell that repeatedly calls down meteors while onoff is set. Update counts time, and
 * after a random interval it grows the marker from 0.1 to full scale over 0.5 seconds. scaleEnd
 * then spawns a meteo that reports back through end, which rerolls the interval. The active flag
 * keeps a second meteor from starting while one is falling.
 */
using UnityEngine;

public class meteoPoint : MonoBehaviour{
	private gameController GC;
	private int xy;
	private int x;
	private int y;
	private int damage;
	private float interA;
	private float interB;
	private float interval;
	private float timer;
	private GameObject Obj;
	private bool active;
	public bool onoff;

	public void initialize(int xy, int interA, int interB, int damage, bool onoff){
		this.onoff = onoff;
		// Interval bounds arrive in tenths of a second. For example, 15 and 30 give a random wait
		// between 1.5 and 3.0 seconds.
		this.interA = interA/10.0f;
		this.interB = interB/10.0f;
		this.damage = damage;
		Obj = transform.FindChild ("Obj").gameObject;
		GameObject objGC = GameObject.Find ("gameController");
		GC = objGC.GetComponent<gameController> ();
		this.xy = xy;
		// Splits the flat cell index into column and row. For example, xy 23 on a map 10 wide
		// gives x 3, y 2.
		x = xy%GC.newdungeon.map.xsize;
		y = xy/GC.newdungeon.map.xsize;
		Obj.active = false;
		interval = Random.Range(this.interA, this.interB);
		timer = 0;
		active = false;
	}
	public void setOnOff(bool of){
		onoff = of;
	}
	private void Update(){
		if(onoff){
			timer += Time.deltaTime;
			if(!active && timer > interval){
				Obj.transform.localScale = new Vector3(0.1f,0.1f,0.1f);
				Obj.active = true;
				active = true;
				transform.FindChild("pl").gameObject.active = true;
				iTween.ScaleTo(Obj, iTween.Hash("x",1.0f, "z", 1.0f, "y", 1.0f, "easeType", "linear", "time", 0.5, "islocal", true, "oncomplete", "scaleEnd", "oncompletetarget", gameObject));
			}
		}
	}
	private void scaleEnd(){
		GameObject meteoObj = (GameObject)Resources.Load ("event/meteo"); 
		// The meteor starts 30 units up and six cells to the right of its target, so it falls at a
		// slant.
		var obj = (GameObject)Instantiate(meteoObj, new Vector3((x+6)*GM.datasizei,30f,y*GM.datasizei*-1.0f), Quaternion.identity);
		obj.GetComponent<meteo> ().initialize (x, y, damage, gameObject);
	}
	public void end(){
		interval = Random.Range(interA, interB);
		active = false;
		Obj.active = false;
		transform.FindChild("pl").gameObject.active = false;
		timer = 0;
	}
}
