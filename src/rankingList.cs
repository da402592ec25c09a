/*
 * The unpacked ranking reply: the caller's own entry plus the top entries, each with rank, flag,
 * job, name and score.
 */
using UnityEngine;
using System.Collections.Generic;

public class rankingList {
	public rankingData myRank;
	public List<rankingData> topList=new List<rankingData>();

}

public class rankingData {
    public int rank;
    public bool meFlg;
    public int jobId;
    public string userName;
    public int score;
}
