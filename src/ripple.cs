/*
 * Projectile that moves along one axis every frame and removes itself after 1.5 seconds. If it
 * touches a Player-tagged collider first, it sends that object attackedFromMonster with 10 and
 * removes itself.
 */
using UnityEngine;

public class ripple : MonoBehaviour {

	private Vector3 moveDir;
	private float timer;

	// Use this for initialization
	void Start () {
	
	}
	
	public void initialize(int dir,float speed) {
		// Direction 0 maps to -z, 1 to -x, 2 to +z and 3 to +x. Any other value leaves moveDir at
		// zero.
		switch (dir) {
		case 0:
			moveDir = new Vector3 (0.0f, 0.0f, speed * -1);
			break;
		case 1:
			moveDir = new Vector3 (speed * -1, 0.0f, 0.0f);
			break;
		case 2:
			moveDir = new Vector3 (0.0f, 0.0f, speed);
			break;
		case 3:
			moveDir = new Vector3 (speed, 0.0f, 0.0f);
			break;  
		}
	}

	void Update () {
		timer += Time.deltaTime;
		if( timer > 1.5f ){
			destroyMe();
		}

		// Not scaled by deltaTime, so speed is a distance per frame, not per second.
		transform.localPosition += moveDir;
	}

	//プレイヤーとヒットしたら自分は死亡してプレイヤーにもダメージ
	void OnTriggerEnter( Collider other ) {

		if( other.gameObject.CompareTag( "Player" ) ){
			other.SendMessage ("attackedFromMonster", 10);
			//なにあてるかわからないので、自分は殺す
			destroyMe();
		}
	}

	private void destroyMe(){
		Destroy (this.gameObject);
		Destroy (this);
	}
}
