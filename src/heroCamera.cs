/*
 * Scrolls a camera sideways over a hero menu laid out in columns of three, and turns a short touch
 * into a hero selection. Each Update eases the drawn position x toward the target tox. Dragging
 * moves tox with the finger, and a release flicks it further. A touch that ends within 10 pixels
 * of where it began is ray-cast against the "heromenu" layer.
 */
using UnityEngine;

public class heroCamera : MonoBehaviour {

	private Vector2 startPos;
	private float tapTime;
	private bool tap;
	private float x,tox;
	private int layerMask;
	private int maxhero;
	private Touch touch;
	private main mainRef;
	private float lastDelta;

	void Start () {
		mainRef = GameObject.Find("main").GetComponent<main>();
		layerMask = LayerMask.GetMask(new string[] {"heromenu"});
	}

	public void initialize(int maxhero,int startPos){
		tap = false;
		this.maxhero = maxhero - 1;
		// Integer division picks the column, each column is 2.8 units wide, and 1.4 is added when
		// the remainder is 1; e.g. startPos 4 gives 1*2.8+1.4 = 4.2.
		tox = x = startPos/3 * 2.8f + ((startPos%3==1)?1.4f:0f);
		transform.localPosition = new Vector3(x, 4, -10);
	}

	void Update () {
		// Covers 10% of the remaining distance each frame.
		x += (tox - x)*0.1f;
		transform.localPosition = new Vector3(x, 4, -10);
		if (Input.touchCount > 0) {
			touch = Input.GetTouch(0);
			switch(touch.phase) {
			case TouchPhase.Began:
				startPos = touch.position;
				tapTime = 0.0f;
				tap = true;
				break;
			case TouchPhase.Moved:
				tox -= touch.deltaPosition.x*0.015f;
				x = tox;
				lastDelta = touch.deltaPosition.x;
				if(tox < 0){
					tox = 0;
				}else if(tox > (maxhero/3)*2.8f){
					tox = (maxhero/3)*2.8f;
				}
				break;
			case TouchPhase.Ended:
				tap = false;
				if(Vector2.Distance(startPos, touch.position) < 10) {
					Ray ray = GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
					RaycastHit hit = new RaycastHit();
					if(Physics.Raycast(ray, out hit,Mathf.Infinity, layerMask)) {
						GameObject obj = hit.collider.gameObject;
						// The hit object's name is parsed as the hero index.
						mainRef.setHeroStatus(int.Parse(obj.name));
					}
				}else{
					tox -= lastDelta*0.05f;
					if(tox < 0){
						tox = 0;
					}else if(tox > (maxhero/3)*2.8f){
						tox = (maxhero/3)*2.8f;
					}
				}
				break;
			}
			tapTime += Time.deltaTime;
		}
	}
}
