/*
 * Controls the main camera. In the opening it orbits the dungeon in perspective; in the field view
 * it holds a fixed x and z while easing its height and orthographic size toward targets.
 * initialize picks the mode and base size. changeViewOn and changeViewOff set new targets and
 * restart the timer that Update reads, and LookAt keeps cameraTarget in view every frame.
 */
using UnityEngine;

public class camera : MonoBehaviour
{
    GameObject target;
    Transform nowTarget;
    gameController GC;
    bool viewModeActive;

    float OrthographicSize, toOrtho;
    float toY, ty, stY, elapsedTime;
    float OrthographicSizeOrigin;

    float R, t, rate;

    void Start()
    {
        target = GameObject.Find("cameraTarget");

        GM.viewMode = false;
        GameObject obj = GameObject.Find("gameController");
        GC = obj.GetComponent<gameController>();
    }

    public void initialize()
    {
        // Base size is the sum of global, player and dungeon values; in the opening it serves as
        // the field of view.
        OrthographicSize = OrthographicSizeOrigin = GM.OrthographicSize + GC.playerScript.OrthographicSize + GC.newdungeon.OrthographicSize;
        viewModeActive = false;
        if (GC.opening)
        {
            Camera.main.orthographic = false;
            Camera.main.fieldOfView = OrthographicSize;
        }
        else
        {
            Camera.main.orthographic = true;
            setOrth();
            transform.localPosition = new Vector3(10, 22, -26);
            toOrtho = OrthographicSize;
            toY = 22;//camera Hight


            ty = 22;
            // Starting above 1 means no height ease runs until a view change resets the timer.
            elapsedTime = 1.1f;
        }

    }

    public void setOrth()
    {
        if (!GC.opening)
        {
            // Each Landscape step takes 4 off the base size.
            OrthographicSize = toOrtho = OrthographicSizeOrigin - GM.Landscape * 4;
            Camera.main.orthographicSize = OrthographicSize;
        }
    }
    // Update is called once per frame
    void Update()
    {
        transform.LookAt(target.transform);

        if (GC.opening)
        {
            //openingcamera
            if (GC.newdungeon.active)
            {
                // A circle of radius 250 at height 150 around the map centre, with z negated to
                // match grid rows; R grows 0.003 per frame, so orbit speed follows frame rate.
                transform.localPosition = new Vector3(250 * Mathf.Cos(R) + GC.newdungeon.map.xsize / 2, 150, 250 * Mathf.Sin(R) - GC.newdungeon.map.ysize / 2);
                R += 0.003f;
            }
        }
        else
        {
            //fieldView
            transform.localPosition = new Vector3(10, ty, -26);


            if (elapsedTime <= 1)
            {
                ty = transform.localPosition.y;
                elapsedTime += Time.deltaTime;

                t = elapsedTime / 0.5f;
                if (t > 1.0f) { t = 1.0f; }
                // Smoothstep over 0.5 s: elapsedTime 0.25 gives t 0.5 and rate 0.5, so a rise from
                // stY 22 to toY 60 is at 41.
                rate = t * t * (3 - 2 * t);

                ty = stY * (1f - rate) + toY * rate;


                transform.localPosition = new Vector3(transform.localPosition.x, ty, transform.localPosition.z);
            }

            // Closes 15% of the remaining gap each frame; size 20 heading for 10 becomes 18.5.
            gameObject.GetComponent<Camera>().orthographicSize += (toOrtho - gameObject.GetComponent<Camera>().orthographicSize) * 0.15f;
        }
    }

    public void changeViewOn()
    {

        // Ignored while already in view mode or while the player moves or attacks.
        if (!GM.viewMode && !GC.playerScript.nowMoving && !GC.playerScript.attack)
        {
            viewModeActive = true;
            toOrtho = 20 - GM.Landscape * 4;
            toY = 60;
            stY = transform.localPosition.y;
            elapsedTime = 0;
            GC.setAchievement("YOUR_ACHIEVEMENT_ID", 100);

            GM.viewMode = true;

        }
    }

    public void changeViewOff()
    {
        // Has no such guard; returns to the base size and height 22.
        toOrtho = OrthographicSize;
        stY = transform.localPosition.y;
        toY = 22;//camera Hight

        elapsedTime = 0;

        GM.viewMode = false;
    }

    void endView()
    {
        viewModeActive = false;
    }

    void UpdateHandler(float value)
    {
        gameObject.GetComponent<Camera>().orthographicSize = value;

    }
}
