/*
 * Floating text that shows the given string at an anchored position. It rises by upto units in 1
 * second and then destroys itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class levelUP : MonoBehaviour {

	private Vector2 localPos;

	// Use this for initialization
	void Start () {
		gameObject.transform.localScale = new Vector3 (1, 1, 1);
	}
	
	// Update is called once per frame
	void Update () {
		// Random.Range with ints excludes the maximum, so each channel is 0 or 1. That gives one
		// of eight colours, picked again every frame.
		GetComponent<Text> ().color = new Color (Random.Range (0, 2), Random.Range (0, 2), Random.Range (0, 2));
	}

	public void setPosition( Vector3 tgt, string tx ,float upto){

		GetComponent<Text> ().text = tx;

		localPos = new Vector2 (tgt.x,tgt.y);
		GetComponent<RectTransform> ().anchoredPosition = localPos;

		// endAnime runs when the tween finishes and removes the object.
		LeanTween.move( gameObject.GetComponent<RectTransform>(), new Vector3(localPos.x,localPos.y + upto , 0), 1.0f ).setEase( LeanTweenType.linear ).setOnComplete(endAnime);
	}



	private void endAnime(){
		Destroy (gameObject);
	}

	private IEnumerator LateStart(float time)
	{
		yield return new WaitForSeconds(time);
		Destroy (gameObject);
	}

}
