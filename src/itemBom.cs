/*
 * An explosion that, during its half-second life, damages monsters and the player that enter its
 * trigger and sends broke to breakable blocks and ice boxes. initialize grows the bom_fbx child
 * within 0.1 seconds and schedules removal. initializeMeteo sets the damage first; otherwise it
 * stays at 100.
 */
using UnityEngine;

public class itemBom : MonoBehaviour {
    int damage = 100;

    // Use this for initialization
    void Start () {
	    
	}

    public void initializeMeteo(int damage) {
        this.damage = damage;
        initialize();
    }

    public void initialize() {
        GameObject BOM = this.gameObject.transform.FindChild("bom_fbx").gameObject;
        iTween.ScaleTo(BOM, iTween.Hash("x", 2.8f, "z", 2.8f, "y", 2.0f, "easeType", "easeOutQuad", "time", 0.1f, "islocal", true));
        Destroy(this.gameObject, 0.5f);
        Destroy(this, 0.5f);
    }
	
	// Update is called once per frame
	void Update () {
	    
	}

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.CompareTag("monster")) {
            other.SendMessage("attackedFromPlayer", damage);
        } else if (other.gameObject.CompareTag("Player")) {
            other.SendMessage("attackedFromMonster", damage);
        } else if (other.gameObject.CompareTag("brokable")) {
            other.SendMessage("broke");
        } else if (other.gameObject.CompareTag("icebox")) {
            other.SendMessage("broke", -1);
        }
    }
}
