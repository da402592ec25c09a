/*
 * Runs a timed needle trap that raises and lowers through its Animator and damages the player at
 * most once per raise. initialize must run before Update, since Update uses the animator and
 * interval it sets. Update switches between a waiting phase of interval seconds and a raised phase
 * of 0.85 seconds. The trigger handler and the timerEvent coroutine share the hitted flag.
 */
using UnityEngine;
using System.Collections;

public class arrowShooter : MonoBehaviour {
    gameController GC;
    int xy;
    int damege;
    float interval;
    float timer;
    bool nowon;
    Animator needle;
    bool hitted;
    // Use this for initialization
    void start () {
        interval = 100f;
    }
    public void initialize(Vector3 param) {
        GameObject goManager = GameObject.Find("gameController");
        GC = goManager.GetComponent<gameController>();
        xy = (int)param.x;
        // The parameter is in tenths of a second, so a y of 25 gives a 2.5-second wait between
        // raises.
        interval = param.y / 10f;
        damege = (int)param.z;
        timer = 0f;
        needle = this.transform.GetComponent<Animator>();
        nowon = false;
        hitted = false;
    }

    // Update is called once per frame
    void Update () {
        timer += Time.deltaTime;
        if (!nowon) {
            if (timer > interval) {
                needle.SetBool("up", true);
                timer = 0f;
                nowon = true;
            }
        } else {
            if (timer > 0.85f) {
                needle.SetBool("up", false);
                timer = 0f;
                nowon = false;
                // hitted is cleared 0.3 seconds after the needle lowers, so contact while it
                // retracts cannot register a second hit.
                if (hitted) {
                    StartCoroutine("timerEvent", 0.3f);
                }
            }
        }
	}
    //ダメージ判定
    void OnTriggerEnter(Collider other) {
        if (other.gameObject.CompareTag("Player")) {
            if (!hitted) {
                hitted = true;
                other.SendMessage("attackedFromMonster", damege);
            }
        }
    }
    IEnumerator timerEvent(float time) {
        yield return new WaitForSeconds(time);
        hitted = false;
    }
}
