/*
 * Keeps the camera's look-at point trailing the player, offset -0.5 in x and +1 in z; Update
 * closes 20% of the gap each frame, and initPosition snaps straight to it.
 */
using UnityEngine;

public class cameraTarget : MonoBehaviour {
    GameObject player;
    Vector3 toPosition;
	// Use this for initialization
	void Start () {
        player = GameObject.Find("playerController");
	}
	
	// Update is called once per frame
	void Update () {
        toPosition = player.transform.position;
        toPosition.z += 1;
        toPosition.x -= 0.5f;
        transform.position += (toPosition - transform.position) * 0.2f;
	}

    public void initPosition() {
        toPosition = player.transform.position;
        toPosition.z += 1;
        toPosition.x -= 0.5f;
        transform.position = toPosition;
    }
}
