using UnityEngine;

/// <summary>
/// A hero the player owns: its job id in the job list, its level and the exp toward the next one.
/// </summary>
public class ownedHero {
	public int id;
	public int level;
	public int exp;

	public ownedHero(int id) {
		this.id = id;
		level = 1;
		exp = 0;
	}
}
