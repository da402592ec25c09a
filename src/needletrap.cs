/*
 * A timed needle trap. After interval seconds it sets the Animator's up flag, and 0.85 seconds
 * later it clears it, repeating. initialize must run first, since it finds the Animator.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class needletrap : MonoBehaviour{

	private gameController GC;
	private int xy;
	private int damege;
	private float interval;
	private float timer;
	private bool nowon;
	private Animator needle;
	private bool hitted;

	private void start(){
		interval = 100;
	}

	public void initialize(Vector3 param){
		GameObject objGC = GameObject.Find ("gameController");
		GC = objGC.GetComponent<gameController> (); 
		xy = (int)param.x;
		// param packs cell index, wait in tenths of a second, and damage. For example, y 25 gives
		// 2.5 seconds.
		interval = param.y/10f;
		damege = (int)param.z;
		timer = 0.0f;
		needle = gameObject.transform.GetComponent<Animator> ();
		nowon = false;
		hitted = false;
	}
	private void	Update(){
		timer += Time.deltaTime;
		if (!nowon) {
			if(timer > interval){
				needle.SetBool ("up", true);
				timer = 0;
				nowon = true;
			}
		} else {
			if(timer > 0.85f){
				needle.SetBool ("up", false);
				timer = 0;
				nowon = false;
				// hitted allows one hit per raise. It clears 0.3 seconds after the needle drops.
				if(hitted){
					StartCoroutine (timerEvent(0.3f));
				}
			}
		}
	}
	private void OnTriggerEnter(Collider other){
		if (other.gameObject.CompareTag ("Player") && !hitted) {
			hitted = true;
			other.SendMessage("attackedFromMonster",damege);
		}
	}
	private IEnumerator timerEvent(float time){
		yield return new WaitForSeconds(time);
		hitted = false;
	}
}
