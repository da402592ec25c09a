/*
 * Lets the user drag this UI element sideways as a slider: X follows the pointer, Y stays where
 * the drag began, and on release the position is turned into GM.touchDistance and then snapped
 * back from that value.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class config_bar : MonoBehaviour,IBeginDragHandler,IDragHandler, IEndDragHandler{
	public float original_Y;
	float x;

	void start(){
	}

	public void OnBeginDrag(PointerEventData ped){
		original_Y = this.gameObject.GetComponent<RectTransform> ().position.y;
		Debug.Log (original_Y);
	}

	public void OnDrag(PointerEventData ped){
		changePos ();

	}

	public void OnEndDrag(PointerEventData ped){
		changePos ();

		setTouchDistance ();
		setPositionFromTouchDistance ();

	}

	void changePos(){
		// Sets the world X from the pointer, then clamps the local X to the range -276 to 276.
		this.gameObject.GetComponent<RectTransform> ().position = new Vector3 (Input.mousePosition.x,original_Y,0);
		if(this.gameObject.GetComponent<RectTransform> ().localPosition.x >= 276){
			this.gameObject.GetComponent<RectTransform> ().localPosition = new Vector3 (276,this.gameObject.GetComponent<RectTransform>().localPosition.y,0);
		} else if(this.gameObject.GetComponent<RectTransform> ().localPosition.x <= -276){
			this.gameObject.GetComponent<RectTransform> ().localPosition = new Vector3 (-276,this.gameObject.GetComponent<RectTransform>().localPosition.y,0);
		}
	}


	public void setTouchDistance(){
		// Maps local X linearly: 0 gives 80, 276 gives about 1.34, and -276 gives about 158.66.
		GM.touchDistance = 80+(this.gameObject.GetComponent<RectTransform> ().localPosition.x* 0.285f*-1);
		Debug.Log (GM.touchDistance);
	}

	public void setPositionFromTouchDistance(){
		// Inverse of setTouchDistance, so the handle lands exactly where the stored value maps.
		this.gameObject.GetComponent<RectTransform> ().localPosition = new Vector3 ((GM.touchDistance-80f)/0.285f*-1,this.gameObject.GetComponent<RectTransform>().localPosition.y,0);
	}

}
