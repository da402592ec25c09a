/*
 * Holds one weapon's stats as component fields. job starts as an empty array.
 */
using UnityEngine;

public class weaponLibrary : MonoBehaviour {
    public int objectID;
    public string name;
    public int minAttack;
    public int maxAttack;
    public int critical;
    public int element;
    public int effect;
    public int[] job = new int[0];
}
