/*
 * A projectile that moves in a straight line and explodes on touching any of several tags.
 * initialize resets damage to 0, so initializeDamage must come after it. endShell spawns the bomb
 * effect, with damage only when it is nonzero, shakes the camera, and removes the shell.
 */
using UnityEngine;

public class shell : MonoBehaviour{

	private gameController GC;
	private int direction;
	private Vector3 moveDiff;
	private GameObject itemBom;
	private int damage;

	private void Start(){
		itemBom = (GameObject)Resources.Load ("effects/bom");
	}
	public void initializeDamage(int damage){
		this.damage = damage;
	}
	public void initialize(int direction){
		damage = 0;
		GameObject objGC = GameObject.Find ("gameController");
		GC = objGC.GetComponent<gameController> ();
		transform.eulerAngles = new Vector3 (0,direction,0);
		// Only headings 0, 90, 180 and 270 set a step. Other headings leave moveDiff zero. The
		// step is a fixed 0.2 units per frame, so speed follows frame rate.
		switch(direction){
		case 180: moveDiff =  new Vector3(0.0f,0.0f, -0.2f);break;
		case 270: moveDiff =  new Vector3(-0.2f,0.0f, 0.0f);break;
		case 90:  moveDiff =  new Vector3(0.2f,0.0f, 0.0f);break;
		case 0:   moveDiff =  new Vector3(0.0f,0.0f, 0.2f);break;
		default:  break;
		}
	}
	private void Update(){
		transform.position += moveDiff;
	}
	private void OnTriggerEnter (Collider other){
		if( other.gameObject.CompareTag ("monster")){
			endShell ();
		}else if( other.gameObject.CompareTag ("Player")){
			endShell ();
		}else if( other.gameObject.CompareTag ("mapchips") || other.gameObject.CompareTag ("brokable")  || other.gameObject.CompareTag ("event")) {
			endShell ();
		}else if( other.gameObject.CompareTag ("switch")) {
			endShell ();
		}else if( other.gameObject.CompareTag ("icebox")) {
			endShell ();
		}
	}
	private void endShell(){
		var obj = Instantiate(itemBom,transform.position, Quaternion.identity) as GameObject;
		// Zero damage picks the plain explosion, while nonzero passes the damage along.
		if (damage == 0) {
			obj.SendMessage("initialize");
		} else {
			obj.SendMessage("initializeMeteo", damage);
		}
		GC.shakeCamera(new Vector3(0.3f, 0.3f, 0.3f),transform.position,15);
		iTween.MoveTo(gameObject, iTween.Hash("y", -3f, "easeType", "easeOutQuad","time", 0.4f));
		Destroy(gameObject);
	}

}
