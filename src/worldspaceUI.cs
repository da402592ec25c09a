/*
 * Label that copies the main camera's rotation once at Start and can follow a target at Height
 * above it. It can also remove itself after 0.8 seconds. The initializer sets the mode. For
 * monsters, height is monsterController.Height plus 0.1 and the label is timed. For the player,
 * height is 2.4 and the label is timed. For NPCs, the label follows with no timer. For dungeons,
 * it neither moves nor expires.
 */
using UnityEngine;
using UnityEngine.UI;

public class worldspaceUI : MonoBehaviour {

	private GameObject parentObj;
	private float Height=2.4f;
	private float timer;
	private bool timeDelete;
	private bool move;
	
	// Use this for initialization
	void Start () {
		// The rotation is set only here, so the label does not turn if the camera turns later.
		transform.rotation = Camera.main.transform.rotation;
		timer = 0;
	}

	public void initialize( GameObject obj){
		timer = 0;
		timeDelete = true;
		move = true;
		parentObj = obj;
		Height = obj.GetComponent<monsterController> ().Height + 0.1f;
		transform.position = parentObj.transform.position + new Vector3 (0, Height, 0);
		
	}

	public void initializePlayer( GameObject obj){
		timer = 0;
		move = true;
		timeDelete = true;
		parentObj = obj;
		Height = 2.4f;
		transform.position = parentObj.transform.position + new Vector3 (0, Height, 0);

	}

	public void initializeNPC( GameObject obj){
		timeDelete = false;
		parentObj = obj;
		move = true;
		Height = 2.4f;
		transform.position = parentObj.transform.position + new Vector3 (0, Height, 0);
	}

	/// <summary>
	/// move stays false here, so Update never reads parentObj and the label stays wherever it
	/// already is.
	/// </summary>
	public void initializeDungeon(){
		timeDelete = false;
		Height = 2.4f;
		move = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (move) {
			transform.position = parentObj.transform.position + new Vector3 (0, Height, 0);
		}
		// timer resets to 0 in each timed initializer, so calling one again restarts the 0.8
		// second countdown.
		if (timeDelete) {
			timer += Time.deltaTime;
			
			//0.8秒経ったら、削除する
			if (timer > 0.8f) {
				DestroyMe ();
			}
		}
	}
	
	public void DestroyMe(){
		Destroy (gameObject);
		Destroy (this);
	}
}
