/*
 * Shows a floating UI Text label that drifts upward and then destroys its own GameObject. Each
 * public entry sets the text and color, places the label at an offset from the given point, and
 * starts an iTween move. The move's completion callback is called by name on this GameObject and
 * ends in Destroy. The Transform overload first maps a world object into canvas-local coordinates,
 * then hops up and settles back through nextAnime before being destroyed. localPos carries the
 * resting point between those two steps.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UInumber : MonoBehaviour
{
    Transform targetTrans;
    RectTransform parentRectTrans;
    Camera uiCamera;

    Vector2 localPos;

    // Use this for initialization
    void Start()
    {
        transform.localScale = new Vector3(1f, 1f, 1f);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void setPositionITEM(Vector3 tgt, string tx, Color c)
    {
        GetComponent<Text>().text = tx;
        GetComponent<Text>().color = c;

        // The z of tgt is dropped when stored in the Vector2; for example tgt (100, 200, 0) rests
        // at (110, 250) and rises to (110, 310) in 0.4 s.
        localPos = tgt;
        localPos.y += 50;
        localPos.x += 10;
        GetComponent<RectTransform>().localPosition = localPos;

        iTween.MoveTo(gameObject, iTween.Hash(
            "position", new Vector3(localPos.x, localPos.y + 60, 0),
            "easeType", "linear",
            "islocal", true,
            "time", 0.4f,
        "oncomplete", "endAnime2",
            "oncompleteparams", "Complete"
        ));
    }

    public void setPosition(Vector3 tgt, string tx, Color c)
    {
        GetComponent<Text>().text = tx;
        GetComponent<Text>().color = c;

        localPos = tgt;
        localPos.y += 120;
        localPos.x += 10;
        GetComponent<RectTransform>().localPosition = localPos;

        iTween.MoveTo(gameObject, iTween.Hash(
            "position", new Vector3(localPos.x, localPos.y + 140, 0),
            "easeType", "linear",
            "islocal", true,
            "time", 0.9f,
            "oncomplete", "endAnime2",
            "oncompleteparams", "Complete"
        ));

    }

    public void setPosition(Transform tgt, string tx, Color c)
    {

        GetComponent<Text>().text = tx;
        GetComponent<Text>().color = c;
        // Requires the RectTransform three levels up to carry a Canvas; the label's position is
        // then expressed in that rectangle's local space.
        parentRectTrans = (RectTransform)GetComponent<RectTransform>().parent.parent.parent;
        uiCamera = parentRectTrans.GetComponent<Canvas>().worldCamera;

        targetTrans = tgt;
        // World point to screen pixels through the main camera, then screen pixels to a point
        // local to that rectangle through the canvas camera.
        Vector3 screenPos = Camera.main.WorldToScreenPoint(targetTrans.position);
        localPos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTrans, screenPos, uiCamera, out localPos);

        localPos.y += 170;
        localPos.x += 10;
        GetComponent<RectTransform>().localPosition = localPos;

        // A 0.05 s hop of 80 units; nextAnime then eases back down to localPos.
        iTween.MoveTo(gameObject, iTween.Hash(
            "position", new Vector3(localPos.x, localPos.y + 80, 0),
            "easeType", "easeOutQuad",
            "islocal", true,
            "time", 0.05f,
        "oncomplete", "nextAnime",
            "oncompleteparams", "Complete"
        ));
    }

    void nextAnime()
    {

        iTween.MoveTo(gameObject, iTween.Hash(
            "position", new Vector3(localPos.x, localPos.y, 0),
            "easeType", "easeOutQuad",
            "islocal", true,
            "time", 0.5f,
            "oncomplete", "endAnime",
            "oncompleteparams", "Complete"
        ));
    }

    void endAnime()
    {
        // Waits 0.05 s after settling before LateStart destroys the label.
        StartCoroutine(LateStart(0.05f));
    }

    void endAnime2()
    {
        Destroy(gameObject);
    }

    private IEnumerator LateStart(float time)
    {
        yield return new WaitForSeconds(time);

        Destroy(gameObject);
    }
}
