using UnityEngine;

/// <summary>
/// The player's record of one dungeon floor: best score and the hero that made it, times played,
/// big coins taken, whether it is cleared, and the group it belongs to.
/// </summary>
public class ownedDungeon {
	public int id;
	public int highScore;
	public int highScoreHero;
	public int count;
	public int bigcoin;
	public bool cleared;
	public int groupID;

	public ownedDungeon(int id, int highScore, int count, int bigcoin, bool cleared, int groupID) {
		this.id = id;
		this.highScore = highScore;
		this.count = count;
		this.bigcoin = bigcoin;
		this.cleared = cleared;
		this.groupID = groupID;
	}
}
