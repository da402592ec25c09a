/*
 * Models an equipment item: kind 0–3 (ring, neck, sword, shield), a rank 0–11 that indexes the
 * paramBase and levelPrice tables, four stat params, a rarity, and an effect and option where 99
 * means none. An item is built either from given values or at random from a tier, and both paths
 * stamp an id made from the time and a rolling counter. Stat getters add the option bonus to the
 * raw params, and getName, getPrice and setItemImage work out text, value and sprites from the
 * same fields.
 */
using UnityEngine;


public class item {
    public string id;
    public int kind;
    public int rank;
    public int[] param=new int[4];
    public int rare;
    public int option;
	public int effect;
	
    public item(int kind,int rank,int[] param,int rare,int option,int effect){ 
        this.kind=kind;
        this.rank=rank;

        for(int i=0;i<4;i++){
            this.param[i]=param[i];
        }

        this.rare=rare;
        this.option=option;
		this.effect=effect;
        id=makeID();
    }

    /// <summary>
    /// Picks the rank range and base rarity from the tier, e.g. tier 1 gives rank 4–7 and rare 1,
    /// because Random.Range on ints excludes its upper bound; any other tier gives rank 0 and rare
    /// 0.
    /// </summary>
    public item(int itemrank){
        kind=Random.Range(0,4);

        switch(itemrank){
            case 0:
                rank=Random.Range(0,4);
                rare=0;
                break;
            case 1:
                rank=Random.Range(4,8);
                rare=1;
                break;
            case 2:
                rank=Random.Range(8,10);
                rare=2;
                break;
            case 3:
                rank=Random.Range(10,12);
                rare=3;
                break;
            default:
                rank=0;
                rare=0;
                break;
        }

        // Random.Range(0,5) returns 0–4, so one roll in five gets an effect 0–11, and the effect
        // adds one rarity.
        if(Random.Range(0,5)==1){
            effect=Random.Range(0,12);
            rare++;
        }else{
            effect=99;
        }

        // The main stat comes from the rank's min/max pair in paramBase, and the +1 makes the max
        // reachable; e.g. kind 0 at rank 3 reads columns 6 and 7 and gives 31–40.
        param[kind]= Random.Range(paramBase[kind,rank*2],paramBase[kind,(rank*2)+1]+1);

        for(int i=0;i<4;i++){
            if(i!=kind){
                param[i]=0;

                // Above rank 2, each other stat has a one-in-six chance of a small bonus between
                // that stat's column 0 and column 2 values, e.g. hp 5–21.
                if(rank>2){
                    if(Random.Range(0,6)==0){
                        param[i]=Random.Range(paramBase[i,0],paramBase[i,2]+1);
                    }
                }
            }
        }
        option=99;

        // Ranks 6 and up have a one-in-ten chance of an option 0–3, which adds another rarity, so
        // rare tops out at 5 (tier 3, effect and option).
        if(rank>5){
            if(Random.Range(0,10)==1){
                option=Random.Range(0,4);
                rare++;
            }
        }

        id=makeID();
    }

    //アイテム個別ID作成用
    public static int idcount=0;
	
/// <summary>
/// Indexed by effect 0–11 and added in getPrice; the negative entries lower the price.
/// </summary>
static int[] effectPrice ={
    1000,//ポーション
    1000,//ボム
    1000,//アロー
    2000,
    -500,
     1500,
     2000,
     2500,
     3000,
    -500,
    -300,
    2500
};
	
/// <summary>
/// Indexed by rank 0–11; it is the base value that getPrice scales by the roll within the rank's
/// range.
/// </summary>
static int[] levelPrice ={
     150,//木
     250,//黒鉄
     350,//青銅
     500,//白鉄
     800,//鉄
     1000,//青鉄
    1500,//白銀
    2000,//銀
    2500,//赤鉄
    3000,//金
    4000,//緑鉄
    5000
};

    //強さのバランスセッティング table
    static short[,] paramBase ={

        //hp
        { 5,10, 11,20, 21,30, 31,40, 41,50, 51,60, 61,70, 71,80, 81,90, 91,100, 100,110, 110,120 },//hp

        //blood
        { 1,5, 5,10, 10,20, 20,30, 30,40, 40,50, 50,60, 60,70, 70,80, 80,90, 90,100, 100,120 },//blood

        //attack
        {1,3,2,4,3,5,4,6
        ,4,8,6,9,6,10,7,12,8,13,10,18 ,12,20 ,15,25 
        },
        
       {1,5,2,7,4,8,
         2,10,5,12,7,13,9,14,10,15,12,18,10,22 ,15,25 ,20,30
        }
    };
	
	

    /// <summary>
    /// Joins whole seconds since 1970 UTC, the current millisecond (unpadded, 1–3 digits) and a
    /// two-digit counter; ids made in the same millisecond differ only by that counter, which wraps
    /// every 100.
    /// </summary>
    public string makeID(){
        //1970年から数えて
        System.DateTime d1=new System.DateTime(1970,1,1,0,0,0,0);
        System.TimeSpan t1=System.DateTime.Now.ToUniversalTime()-d1;
        //idcountもくっつける
        string id=System.Math.Floor(t1.TotalSeconds)+""+System.DateTime.Now.Millisecond+""+mkcount();
        
        return id;
    }

    public string mkcount(){
        idcount+=1;
        // Zero-pads idcount%100 to two digits: 7 gives "07", 123 gives "23".
        return ((idcount%100)<10) ? "0"+(idcount%100):(""+idcount%100);
    }

    public string getKind(){
        switch(kind){
            case 0:
                return "ring";
            case 1:
                return "neck";
            case 2:
                return "sword";
            case 3:
                return "shield";
            default:
                return "none";
        }
    }

    /// <summary>
    /// A zero stat shows a grey "-" and any other value shows as white with a plus sign, e.g. 12
    /// gives "&lt;color=white&gt;+12&lt;/color&gt;".
    /// </summary>
    public string getParam(int id){
        int val = getParamInt(id);
        var ret = "<color=";
		if (val == 0) {
			ret += "grey>";
		} else if (val<10){
            ret += "white>+";
        }else{
           ret += "white>+";                
        }
        ret += (val==0)?"-":val.ToString();
		ret += "</color>";
		return ret;
    }

    public int getParamInt(int id){
        switch(id){
            case 0:
                return getHp();
            case 1:
                return  getBlood();
            case 2:
                return getAttack();
            case 3:
                return getDeffence();
            default:
                return 0;
        }
    }

    /// <summary>
    /// The bonus applies only when id equals option: 30 for hp (0) or blood (1), 10 for the others;
    /// option 99 matches no id, so the bonus is 0.
    /// </summary>
    public int getOption(int id){
        if(id==option){
            switch(option){
                case 0:return 30;
                case 1:return 30;
                default:return 10;
            }
        }

        return 0;
    }

    public int getHp(){
        return param[0]+getOption(0);
    }
    /// <summary>
    /// Effect 9 gives a 0.5 multiplier; every other effect gives 1.
    /// </summary>
    public float getHp50(){
        if(effect==9 )return 0.5f; 
        return 1f;
    }
    /// <summary>
    /// Effect 5 adds a flat 50 blood on top of the param and option.
    /// </summary>
    public int getBlood(){
        int pot=0;
        if(effect==5 )pot=50;
        
        return param[1]+getOption(1)+pot;
    }

    public int getAttack(){
        return param[2]+getOption(2);
    }

    public int getDeffence(){
        return param[3]+getOption(3);
    }

    //ポーションの取得
    public int getPotion(){
        if(effect==0){
            return 1;
        }
        return 0;
    }

    //ボムの取得
    public int getBom(){
        if(effect==1){
            return 1;
        }
        return 0;
    }

    //矢の取得
    public int getArrow(){
        if(effect==2){
            return 1;
        }
        return 0;
    }
    //アイテムの名前取得
    public string getName(){
        // The name is built as option prefix, then base name, then effect suffix. The base name is
        // GM.message[62 + kind*12 + rank], with 12 ranks per kind. The colour is white for a plain
        // item, yellow with an effect, magenta with an option, and lime with both.
        string effectName="";
        string optionName="";
        string color ="white";
        if(effect!=99){
            effectName=GM.message[127]+GM.message[110+effect];
            color = "yellow";
        }

        if(option!=99){
            optionName +=" "+GM.message[123+option];
            if(effect!=99){
                color = "lime";
            }else{
                color = "magenta";
            }
        }

        return "<color="+color+">"+optionName+GM.message[62+(kind*12)+rank]+effectName+"</color>";
    }

    /// <summary>
    /// Integer division rounds odd prices down, e.g. 475 gives 237.
    /// </summary>
    public int getSellPrice(){
        return getPrice()/2;
    }

    /// <summary>
    /// Example for kind 0, rank 3, param 35, no effect or option, rare 0, one nonzero stat: min 31,
    /// width 10, levelPrice 500. That gives (4/10*250)=100, then -125 +500 +0 +0, for a price of
    /// 475. Results under 100 are raised to 100.
    /// </summary>
    public int getPrice(){
        int price=0;
        if(effect!=99){
            price+=effectPrice[effect];
        }
        if(option!=99){
            price+=1000;
        }

        int nums=0;
        for(int count=0;count<4;count++){
            if(param[count]>0) nums+=1;
        }

        int min=paramBase[kind,rank*2];
        // Width of the rank's range, counting its maximum inclusively.
        int width=(paramBase[kind,rank*2+1]+1)-paramBase[kind,rank*2];

        price +=(int)((float)(param[kind]-min)/width*(levelPrice[rank]/2))-(levelPrice[rank]/4) + levelPrice[rank] + (rare*100)+((nums-1)*200);

        return (price<100 ?100:price);
    }

    /// <summary>
    /// The "effect" and "option" children are shown with sprites such as Items/item_effect_N, or
    /// hidden when the value is 99. The main "Image" always loads by kind name and rank, e.g.
    /// item_sword_4.
    /// </summary>
    public void setItemImage(Transform target){
        if(effect!=99){
            target.FindChild("effect").GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load("Items/item_effect_"+effect, typeof(Sprite)) as Sprite;
            target.FindChild("effect").gameObject.SetActive(true);            
        }else{
            target.FindChild("effect").gameObject.SetActive(false);            
        }

        if(option!=99){
            target.FindChild("option").GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load("Items/item_option_"+option, typeof(Sprite)) as Sprite;
            target.FindChild("option").gameObject.SetActive(true);            
        }else{
            target.FindChild("option").gameObject.SetActive(false);            
        }

        target.FindChild("Image").GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load("Items/item_"+getKind()+"_"+rank, typeof(Sprite)) as Sprite;
        target.FindChild("Image").gameObject.SetActive(true);
    }


}
