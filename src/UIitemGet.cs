/*
 * Shows a short-lived floating label on a canvas and destroys it when its animation ends. The
 * Vector3 overload places an item popup at a given local point and drifts it 140 units up over 0.7
 * seconds. The Transform overload converts a world object's position to canvas space, pops the
 * text 80 units up, and settles it back over 0.2 seconds. It then destroys the label 0.05 seconds
 * later. iTween oncomplete names chain each step to the next.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIitemGet : MonoBehaviour {

	private Transform targetTrans;
	private RectTransform parentRectTrans;
	private Camera uiCamera;
	private Vector2 localPos;

	void Start () {
		transform.localScale = new Vector3 (1, 1, 1);
	}

	void Update () {
	}

	/// <summary>
	/// Item 4 hides the number text, though the text is still assigned below. The image child is
	/// chosen by name, so item 3 enables "img3".
	/// </summary>
	public void setPosition(Vector3 tgt, string tx, int item){
		if (item == 4) {
			transform.FindChild ("number").gameObject.active=false;
		}
		transform.FindChild ("number").GetComponent<Text>().text = tx;
		transform.FindChild ("img" + item.ToString ()).gameObject.active = true;
		localPos = tgt;
		localPos.y += 120;
		localPos.x += 10;
		transform.GetComponent<RectTransform>().localPosition = localPos;

		iTween.MoveTo (gameObject, iTween.Hash (
				"position", new Vector3 (localPos.x, localPos.y + 140, 0),
				"easeType", "linear",
				"islocal", true,
				"time", 0.7f,
				"oncomplete", "endAnime2",
				"oncompleteparams", "Complete"));
	}

	public void setPosition(Transform tgt, string tx, Color c){
		GetComponent<Text> ().text = tx;
		GetComponent<Text> ().color = c;

		// The Canvas is expected on this rect's grandparent. Its world camera is needed to map the
		// screen point into that rectangle.
		parentRectTrans = (RectTransform)transform.GetComponent<RectTransform> ().parent.parent;
		uiCamera = parentRectTrans.GetComponent<Canvas> ().worldCamera;
		targetTrans = tgt;

		Vector3 screenPos = Camera.main.WorldToScreenPoint( targetTrans.position);
		localPos = Vector2.zero;
		RectTransformUtility.ScreenPointToLocalPointInRectangle( parentRectTrans, screenPos, uiCamera, out localPos);
		localPos.y += 150;
		localPos.x += 10;
		transform.GetComponent<RectTransform>().localPosition = localPos;

		iTween.MoveTo (gameObject, iTween.Hash (
				"position", new Vector3 (localPos.x, localPos.y + 80, 0),
				"easeType", "easeOutQuad",
				"islocal", true,
				"time", 0.03f,
				"oncomplete", "nextAnime",
				"oncompleteparams", "Complete"));
	}
	private void nextAnime(){
		iTween.MoveTo (gameObject, iTween.Hash (
				"position", new Vector3 (localPos.x, localPos.y, 0),
				"easeType", "easeOutQuad",
				"islocal", true,
				"time", 0.2f,
				"oncomplete", "endAnime",
				"oncompleteparams", "Complete"));
	}
	private void endAnime(){
		StartCoroutine (LateStart (0.05f));
	}
	private void endAnime2(){
		Destroy (gameObject);
	}
	private IEnumerator LateStart(float time){
		yield return new WaitForSeconds(time);
		Destroy (gameObject);
	}
}
