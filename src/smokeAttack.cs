/*
 * A smoke hit area. For 0.4 seconds its trigger deals 10 to the player or breaks brokable and
 * icebox objects, and the object is removed after 1 second.
 */
using UnityEngine;

public class smokeAttack : MonoBehaviour{

	private void Start(){
		Destroy(gameObject,1);
		Destroy(this,0.4f);
	}
	public void initialize(){
		
	}
	private void	Update(){
	}
	private void OnTriggerEnter(Collider other){
		if(other.gameObject.CompareTag ("Player")){
			other.SendMessage("attackedFromMonster",10);
		}else if(other.gameObject.CompareTag ("brokable")){
			other.SendMessage("broke");
		}else if(other.gameObject.CompareTag ("icebox")) {
			other.SendMessage("broke", -1);
		}
	}
}
