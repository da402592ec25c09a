using UnityEngine;

public class arrowTarget : MonoBehaviour {

    gameController GC;
    eventAction ea;

    // Use this for initialization
    void Start() { 
        GameObject goManager = GameObject.Find("gameController");
        GC = goManager.GetComponent<gameController>();
    }

    public void initialize(eventAction ea) {
        this.ea = ea;
    }

    //矢が当たった
    public void hitArrow() {
        // Receives the hitArrow message that an arrow sends to a switch-tagged object; initialize
        // must have set ea first.
        GC.actionEvent(ea);
    }

    // Update is called once per frame
    void Update() {

    }
}
