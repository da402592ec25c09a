using UnityEngine;

/// <summary>
/// Empty component; Start and Update hold no logic.
/// </summary>
public class UIController : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
