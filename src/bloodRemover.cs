/*
 * Sinks and removes any object tagged blood that touches it during its half-second life, after
 * which both its object and this component are destroyed.
 */
using UnityEngine;

public class bloodRemover : MonoBehaviour {

    // Use this for initialization
    void Start () {
        Destroy(this.gameObject, 0.5f);
        Destroy(this, 0.5f);
    }

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.CompareTag("blood")) {
            iTween.MoveTo(other.gameObject, iTween.Hash("y", -8f, "easeType", "easeOutQuad", "time", 0.3f, "islocal", true));
            Destroy(other.gameObject, 0.5f);
        }
    }
}
