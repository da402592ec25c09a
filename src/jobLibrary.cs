/*
 * A component that holds a job's stats, skill text, starting arrow, bomb and potion counts, move
 * and attack timings, and coin, score and blood corrections. Clone returns a shallow
 * MemberwiseClone, so a copy shares the same imageTexture object as its source.
 */
using UnityEngine;

public class jobLibrary : MonoBehaviour {

    public int objectID;
    public string name;
    public string description;
    public string image;
    
    public int hp;//HP
    public int attack;//攻撃力
    public int speed;//攻撃間隔
    public int defence;//防御
    public int skill;//スキル number
    public string skillDescription;//スキル解説
    
    public int itemArrow;
    public int itemBom;
    public int itemPotion;
    public float moveSpeed;//移動速度
    public float attackWaitBefore;//攻撃前待ち時間
    public float attackWaitAfter;//攻撃後待ち時間      
    
    public int correctionCoin;
    public int correctionScore;
    public int correctionBlood;

    public int maxhp;
    public jobLibrary()
    {
        
    }
    
    public jobLibrary Clone()
    {
        // シャローコピーしたものを返す
        return (jobLibrary)this.MemberwiseClone();
    }

    public Texture imageTexture;
}
