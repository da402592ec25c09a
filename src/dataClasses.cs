/*
 * Plain data holders for dungeon groups, dungeons and event tables. An eventTable makes a weighted
 * random choice of one eventAction and caches that choice until initialize clears it.
 */
using UnityEngine;
using System.Collections.Generic;


//---ダンジョングループリスト情報　取得系---//
public class dungeonGroupList
{
	public int id;
	public string name;
	public string image;
	public int count;
    public string leaderboardID;
	public string description;
	public string goodsID_iOS;
	public string goodsID_Android;
	public int highScore;
	public int clearedDungeon;
	public int totalBigcoins;
	public UnityEngine.Texture imageTexture;
}

//---ダンジョンリスト情報　取得系---//
public class dungeonList
{
	public int id;
	public string name;
	public int mapTable;
	public int eventTable;
	public int mapData;
	public string image;
	public int difficulty;
	public int finishTime;
	public bool unlockFlg;
	public string description;
	public UnityEngine.Texture imageTexture;
}

//---イベントテーブル情報　取得系---//
public class eventTable
{
	public int id;
    public bool exist;
	public List<eventAction> eventActions = new List<eventAction>();
    public int selectedAction;
    /// <summary>
    /// The value -1 means no action has been chosen yet, and getEventNum draws one only in that
    /// case.
    /// </summary>
    public int selectedEventnum = -1;

    /// <summary>
    /// After this reset, the next getEventNum call draws a new action.
    /// </summary>
    public void initialize()
    {
        selectedEventnum = -1;
        exist = false;
        selectedAction = 0;
    }
    /// <summary>
    /// Needs at least one entry in eventActions. On later calls it returns the cached action
    /// without drawing again, though it still refreshes selectedAction.
    /// </summary>
    public eventAction getEventNum()
    {
		if( selectedEventnum == -1 ){
			int ret = 0;
			// When there is only one action, index 0 is used and no random number is drawn.
			if( eventActions.Count > 1 ){
				// Weighted pick: num is in 0..9999, and each action's random value adds to a
				// running total. With weights 3000 and 7000, num 2500 picks index 0. If the
				// weights sum to num or less, index 0 is used.
				int num = UnityEngine.Random.Range(0, 10000);
				int sum = 0;
				for (int i = 0; i < eventActions.Count; i++)
				{
					sum += eventActions[i].random;
					if ( num < sum )
					{
						ret = i;
						break;
					}
				}
			}
			selectedEventnum = ret;
			// Writes this table's id into the chosen action's pid.
			eventActions[selectedEventnum].pid = id;
		}
        selectedAction = eventActions[selectedEventnum].action;
        return eventActions[selectedEventnum];
    }
}

public class eventAction
{
    public int pid;
    public int action;
    public int random;
    public int[] option = new int[0];
	public string[] message = new string[0];
    public bool active;
    public int xy;
    public GameObject eventObj;
    public int originalEventID;

	//シャローコピー用関数
	public eventAction Clone(){
		return (eventAction)this.MemberwiseClone ();
	}

    public void addOtion(int op)
    {
        // Every call allocates a new array and copies the old contents, so adding n items costs
        // O(n²).
        System.Array.Resize(ref option, option.Length + 1);
        option[option.Length -1] = op;
    }
    public void addMessage(string msg)
    {
        System.Array.Resize(ref message, message.Length + 1);
        message[message.Length - 1] = msg;
    }
}
