/*
 * Moves an arrow straight ahead each frame and stops it at its first contact that counts.
 * initialize must run first and makes a player's arrow that deals 10 damage. setDamege sets a
 * custom damage and lets the arrow hit the player as well as monsters. setFromMonster makes it a
 * monster's arrow that passes through monsters. endArrow sinks and destroys the arrow and clears
 * active, which stops both movement and further contact.
 */
using UnityEngine;

public class itemArrow : MonoBehaviour {
    int direction;
    int damage;
    bool active;
    Vector3 moveDiff;
    gameController GC;
    bool isPlayers, isMonsters;
	// Use this for initialization
	void Start () {
	    
	}

    public void initialize(int direction) {
        isPlayers = true;
        isMonsters = false;
        active = true;
        damage = 10;
        GameObject goManager = GameObject.Find("gameController");
        GC = goManager.GetComponent<gameController>();
        // Accepts the angles 0, 90, 180 and 270, or the codes 1000 to 1003, which are turned into
        // an angle. For example, 1001 becomes 270 and moves the arrow 0.4 along -x each frame. Any
        // other value leaves moveDiff at zero.
        switch (direction) {
            case 1000:
            case 180: moveDiff = new Vector3(0f, 0f, -0.4f); direction = 180; break;
            case 1001:
            case 270: moveDiff = new Vector3(-0.4f, 0f, 0f); direction = 270; break;
            case 1002:
            case 0: moveDiff = new Vector3(0f, 0f, 0.4f); direction = 0; break;
            case 1003:
            case 90: moveDiff = new Vector3(0.4f, 0f, 0f); direction = 90; break;
        }
        this.transform.eulerAngles = new Vector3(0, direction, 0);
    }

    public void setDamege(int damage) {
        this.damage = damage;
        isPlayers = false;
    }

    public void setFromMonster(int damage) {
        this.damage = damage;
        isMonsters = true;
        isPlayers = false;
    }
	
	// Update is called once per frame
	void Update () {
	    if (active) {
            this.transform.position += moveDiff;
        }
	}

    //矢がモンスターに當たった
    void OnTriggerEnter(Collider other) {
        // Every branch ends the arrow, and an ended arrow touches nothing more, so it deals
        // damage or triggers something at most once before it sinks.
        if (!active) { return; }
        if (other.gameObject.CompareTag("monster") && !isMonsters) {
            other.SendMessage("attackedFromPlayer", damage);
            endArrow();
        } else if(other.gameObject.CompareTag("Player") && !isPlayers) {
            other.SendMessage("attackedFromMonster", damage);
            endArrow();
        } else if (other.gameObject.CompareTag("mapchips") || other.gameObject.CompareTag("brokable") || other.gameObject.CompareTag("event")) {
            if (Vector3.Distance(GC.player.transform.position, this.transform.position) <= GM.SOUNDDISTANCE) {
                GC.playSE(35);
            }
            endArrow();
        } else if (other.gameObject.CompareTag("switch")) {
            // A switch receives hitArrow along with an achievement update. Contacts that match no
            // branch leave the arrow flying.
            GC.setAchievement("ACHIEVEMENT_ID_PLACEHOLDER", 100);
            other.SendMessage("hitArrow");
            endArrow();
        } else if (other.gameObject.CompareTag("icebox")) {
            other.SendMessage("broke", -1);
            endArrow();
        }
    }
    void endArrow() {
        iTween.MoveTo(this.gameObject, iTween.Hash("y", -3f, "easeType", "easeOutQuad", "time", 0.4f));
        Destroy(this.gameObject, 1f);
        active = false;
    }
}
