/*
 * When the left mouse button is released, casts a ray from this object's Camera through the
 * pointer, up to 50 units. It passes any object hit to gameController.clickTreasure.
 */
using UnityEngine;

public class treasureCamera : MonoBehaviour {

	private gameController GC;

	// Use this for initialization
	void Start () {
		GameObject go = GameObject.Find ("gameController");
		GC = go.GetComponent<gameController> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonUp (0)) {
			Ray ray = gameObject.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
			if (Physics.Raycast(ray, out hit, 50.0f)) {
				GC.clickTreasure(hit.collider.gameObject);
			}
		}

	}
}
