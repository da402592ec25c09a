/*
 * Holds game-wide settings as static fields so that any script can read them through the class
 * name without a reference. Awake copies the inspector flags and version number on this component
 * into matching static fields. Other scripts then read those statics: DebugScreen, for one, checks
 * GM.DEBUG in its Start. The URL properties rebuild their path from the three server base strings
 * on every read. Those bases start empty, so they have to be set before any of these properties
 * are used.
 */
using UnityEngine;

public class GM : MonoBehaviour {

	#region 特定の数値をグローバルにする

	public static string SERVER_SELECT = "http://games.example/blockQuest/select/data/";
	public static int MAXLEVEL = 99;
	public static float MAXEXP = 100f;
	public static int MAXITEM = 40;
	public static float OrthographicSize = 9.0f;
	public static float datasizei = 1.6f;//マップ1マスの大きさ

	#endregion

	public bool DEBUG_MODE;//スタートの際にデバッグ表示を行うかどうか
	public bool GOLD_PURCHASE;//金鉱脈が制限回数を超えてストックがなくなった際の動作
	public bool HERO_PURCHASE;//勇者アイコンが制限回数を超えてストックがなくなった際の動作
	public bool DUNGEON_PURCHASE;//ダンジョンが制限回数を超えてストックがなくなった際の動作
	public bool EVRYPLAY_ON;//エブリプレイを稼働させるかどうか
	public int VERSION_NUM;//DBに登録してあるデータ更新用のバージョンナンバーと比較しておかしい場合はストップさせる

	//以下、グローバルな処理に移行
	public static bool DEBUG;
	/// <summary>
	/// These statics keep their default values, false or 0, until Awake copies the inspector values
	/// into them.
	/// </summary>
	public static int VERSION;
	public static bool PURCHASE;
	public static bool HEROPURCHASE;
	public static bool DUNGEONPURCHASE;
	public static bool EVRYPLAY;

	public static bool DEVELOP_FLG = false;

    public static string LANGUAGE;//ユーザーの使用言語をOSから取得したもの
    
    public static wwwWrapper request;//通信に使うラッパー
    public static float ScreenHeight;//スクリーンの縦幅
    public static float ScreenWidth;//スクリーンの横幅
    
    public static bool viewMode;//画面のリサイズが終わったかどうか
    
    public static savedata MyData;//プレイヤーの進行状況に関する諸々
    public static ranking Ranking;//プレイヤーのユーザー情報に関する諸々
    
    public static bool playGameLogin;
    
    public static Texture ProfilePic;
    
	public static string[] message = null;
	
	public static int screenLong;
	public static int screenShort;
	public static bool recVideo;
	public static bool shadow;
	public static bool sound;
	public static bool facecam;
    
	public static float touchDistance;
    
    public static bool admon;
    public static bool virtualPad;
    public static bool english;

	public static string AdDate;
	public static int Landscape;

	#region サーバーに関するパス

	/// <summary>
	/// Each property below concatenates its base at the moment it is read. With DATA_SERVER still
	/// empty, MESSAGE_LIST returns only "message/". A later change to a base string shows up in
	/// every path built from it, with no need to refresh anything.
	/// </summary>
	public static string DATA_SERVER = string.Empty;
	public static string API_SERVER = string.Empty;
	public static string IMAGE_SERVER = string.Empty;
    
	//共通で存在するマスタデータ
	/* コンフィグ系 */
	//Configリスト
	public static string DOWNLOAD_CONFIG_LIST { get { return DATA_SERVER + "downloadConfig"; } }

	/* マスター系 */
	//メッセージリスト
	public static string MESSAGE_LIST { get { return DATA_SERVER + "message/"; } }
	//マップグループリスト
	public static string DUNGEON_GROUP { get { return DATA_SERVER + "mapGroup/"; } }
	//マップリスト
	public static string DUNGEON_LIST { get { return DATA_SERVER + "mapList/"; } }
	//ジョブリスト
	public static string JOB_LIST { get { return DATA_SERVER + "job/"; } }
	//エネミーリスト
	public static string EMONSTER_LIST { get { return DATA_SERVER + "enemy/"; } }

	/* マップデータ系 */
	//マップデータ
	public static string MAP_DATA { get { return DATA_SERVER + "map/"; } }
	//パーツテーブル
	public static string MAP_DATA_PARTS { get { return DATA_SERVER + "partsTable/"; } }
	//イベントテーブル
	public static string MAP_DATA_ACTION { get { return DATA_SERVER + "eventTable/"; } }

	/* API系 */
	//APIトークン取得
	public static string GET_API_TOKEN { get { return API_SERVER + "Users/getApiToken"; } }
	//ユーザーデータ取得
	public static string GET_USER_DATA { get { return API_SERVER + "Users/getData"; } }
	//ユーザーデータ保存
	public static string SAVE_USER_DATA { get { return API_SERVER + "Users/saveData"; } }
	//課金状況送信
	public static string CHECK_PURCHASE { get { return API_SERVER + "Users/purchase"; } }
	//機種変更キー取得
	public static string GET_MIGRATION { get { return API_SERVER + "Users/getMigrationKey"; } }
	//機種変更キー送信
	public static string SET_MIGRATION { get { return API_SERVER + "Users/setMigrationKey"; } }

	//世界ランキング取得
	public static string GET_RANKING { get { return API_SERVER + "Ranking/get/"; } }

	/* 画像系 */
	//マップグループ画像
	public static string IMAGE_GROUP { get { return IMAGE_SERVER + "mapGroup/"; } }
	//マップ画像
	public static string IMAGE_MAP { get { return IMAGE_SERVER + "map/"; } }
	//ジョブ画像
	public static string IMAGE_JOB { get { return IMAGE_SERVER + "job/"; } }

	#endregion

	public static string SYSTEM_MAP_GROUP_ID = "9";

	public static identifierData IdentifierData = null;
    
    //ユーザーネーム（PlayerPrefにも記憶している）
    public static string UserName = string.Empty;
	//ユーザーID（PlayerPrefにも記憶している）
	public static string UserID = string.Empty;
	
    public static float SOUNDDISTANCE = 9;//SEを聞こえる距離
	
    public static int HPRATE = 1;//受けるダメージの乱数の影響を受ける。値が大きくなると元OP戦（出血戦）になります。おすすめは1-5。
    public static int BLOODRATE = 3;//出血状態の影響。同上
	
    public static int ATTACKRATE = 5;//攻撃力二回乱数をかける。ここをいじると強敵と会った時におもしろくなる。5がおすすめ。ちなみに間（ヘヴィアタック）は3。
    public static int DEFENCERATE = 5;//防御力の影響。同上おすすめは5。ちなみに間は３。
    
	/// <summary>
	/// Unity runs Awake before Start for objects loaded with the scene. As a result, a Start method
	/// such as DebugScreen's sees DEBUG already set.
	/// </summary>
	void Awake(){
		//グローバルな数値のセットはオーバーライド不可で

		DEBUG = DEBUG_MODE;

		VERSION = VERSION_NUM;
		PURCHASE = GOLD_PURCHASE;
		HEROPURCHASE = HERO_PURCHASE;
		DUNGEONPURCHASE = DUNGEON_PURCHASE;
		EVRYPLAY = EVRYPLAY_ON;
		
		// This log only reports the current mode and version number and changes no state.
		if( DEBUG ){
			Debug.Log ("<color=yellow>DegugMode:True 現在デバッグモード Ver."+VERSION+"</color>");
		}else{
			Debug.Log ("<color=#55AAFF>DegugMode:false リリース可能  Ver."+VERSION+"</color>");
		}
	}
	
}
