/*
 * Fetches a map's leaderboard. set must run as a coroutine. It copies the identifier and a hashed
 * API token from GM.IdentifierData into GM.Ranking, then POSTs GM.Ranking to GM.GET_RANKING plus
 * the map id. It waits for that request and unpacks the returned bytes with MsgPack into
 * GM.Ranking.rank. Clearing rank only empties this instance's field. debug_log prints the top
 * entries and the caller's own entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MsgPack.Serialization;

public class ranking : MonoBehaviour 
{
	public string identifier;

	public string APITOKEN;
	
	public rankingList rank;

	public ranking(){
		
	}

	public void setIdentifer(){
		GM.Ranking.identifier = GM.IdentifierData.identifier;

		GM.Ranking.APITOKEN  = savedata.getHashApiToken(GM.IdentifierData.APITOKEN,GM.IdentifierData.identifier);
	}
	
	public IEnumerator set (int mapId) {
		var packer = new MsgPack.ObjectPacker();

		rank = null;

		setIdentifer();
		
		IEnumerator temprequest = GM.request.POST(GM.GET_RANKING+mapId,GM.Ranking);
		yield return StartCoroutine(temprequest);

		// After the inner coroutine finishes, Current holds the last value it yielded, and that
		// value is read as the response bytes.
		var reader = (byte[]) temprequest.Current;

		var collection = packer.Unpack<rankingList>(reader);

		GM.Ranking.rank=collection;

		yield return null;
		
	}

    public void debug_log(){

        for(int count=0;count<GM.Ranking.rank.topList.Count;count++){
            Debug.Log("rank: "+ GM.Ranking.rank.topList[count].rank
            +"    meFlg: "+GM.Ranking.rank.topList[count].meFlg
            +"    score: "+GM.Ranking.rank.topList[count].score
            +"    jobId: "+GM.Ranking.rank.topList[count].jobId
            +"    userName: "+GM.Ranking.rank.topList[count].userName+" ");
        }
        Debug.Log("me------------------------");
        Debug.Log("rank: "+ GM.Ranking.rank.myRank.rank
        +"    meFlg: "+GM.Ranking.rank.myRank.meFlg
        +"    score: "+GM.Ranking.rank.myRank.score
        +"    jobId: "+GM.Ranking.rank.myRank.jobId
        +"    userName: "+GM.Ranking.rank.myRank.userName+" ");
    }    

}
