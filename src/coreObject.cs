using UnityEngine;

/// <summary>
/// The dungeon's core object, as the scene links it to dungeonController; no script reads it.
/// </summary>
public class coreObject : MonoBehaviour {
}
