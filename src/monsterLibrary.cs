using UnityEngine;
/// <summary>
/// モンスターのライブラリ
/// </summary>
public class monsterLibrary : MonoBehaviour {
    /// <summary>
    /// Monster definition; each min/max pair bounds a random roll.
    /// </summary>
    public int objectID;
    public string name;
    
    //hp
    public int maxhp;//HP最大値
    
    //Attack
    public int minAttack;//ダメージ最小値
    public int maxAttack;//ダメージ最大値
        
    //defence
    public int minDefence;//防御力最小値
    public int maxDefence;//防御力最大値
    
    //heal
    public int blood;//魔王回復量
    
    //time
    public int speed;//攻撃間隔
    
    //score
    public int score;
    
    /// <summary>
    /// Gold chance and rate range for drops.
    /// </summary>
    public int goldRand;
    public int minGold;//ゴールドレート最小値
    public int maxGold;//ゴールドレート最大値
    
    //移動アニメーション
    public int moveanime;
    
    //移動タイプ
    public int movetype;
    
    //アイテム
    public int[] item=new int[0];
    /// <summary>
    /// Drop chance for each entry in item, matched by index.
    /// </summary>
    public int[] droprand=new int[0];
    
    //移動モード
    public int moveMethod;

    public int attackmethod;

    //復活
    public int Resurrection;
    
    //索敵距離
    public int searchDistance;

    //振り向き状態
    public bool turnWhenAttaked;

    public float interval;
    public float moveSpeed;//移動速度
    public float attackWaitBefore;//攻撃前
    public float attackWaitAfter;//攻撃後
    
    public int sleep;//睡眠形態
    public int attackRange;
    public int safeDistance;
}
