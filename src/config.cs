/*
 * Runs the settings panel. initialize loads stored preferences into shared GM fields and applies
 * shadow quality and volume. clickConfig pauses play, hides the banner and virtual pad, and fills
 * the localized labels. The toggle handlers flip GM flags and refresh the on/off indicators, and
 * clickCloseConfig writes the flags back to PlayerPrefs, reapplies them and restores the paused
 * state. It also handles account transfer: one path uploads user data, requests a code and clears
 * the local save, and the other submits an entered code and clears the local save on success.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class config : MonoBehaviour {

    /// <summary>
    /// Assigned only in initialize, which must run before any click handler that uses it.
    /// </summary>
    main mainConttoller;

    public Light DL;

    public GameObject touchBar;
    public GameObject migratecodeview;
    public GameObject everPlayObj;
    /// <summary>
    /// Found and cached in clickConfig; clickCloseConfig reads it, so closing relies on the panel
    /// having been opened through clickConfig.
    /// </summary>
    gameController GC;

    /// <summary>
    /// tempPlaying and bannerTemp hold the play and banner state from before the panel opened, so
    /// clickCloseConfig can restore them.
    /// </summary>
    bool tempPlaying;
    bool bannerTemp;

    /// <summary>
    /// Filled by getMigration with the code from the server; shown in the code view, sent by
    /// clickSendemail and shown in the quit dialog.
    /// </summary>
    public string migrationKey;
    bool migrationSuccessFlg;

    /// <summary>
    /// Set to true after a code was redeemed successfully and to false after a new code was issued;
    /// clickQuit uses it to decide whether to ask for confirmation.
    /// </summary>
    bool  quitbutton;

	void Start () {
        setRatio();
    }
    public void setRatio() {
        RectTransform rectConfig = base.transform.FindChild("configGroup").GetComponent<RectTransform>();
        // Width is fixed at 960 and height is the screen height minus 340, so a 1920-high screen
        // gives 1580.
        rectConfig.sizeDelta = new Vector2(960,GM.ScreenHeight - 340);
    }

	// Update is called once per frame
	void Update () {
	
	}

    public void clickConfig(){
        // Ignored while nowButtonPressed is set; opening the panel sets it and clickCloseConfig
        // clears it.
        if (!mainConttoller.nowButtonPressed) {
            GameObject GameController = GameObject.Find("gameController");
            GC = GameController.GetComponent<gameController>();
            GC.virtualPad.SetActive(false);

            // Play is paused while the panel is open, and the earlier value is kept so closing
            // restores it rather than forcing play back on.
            tempPlaying = GC.nowPlaying;
            GC.nowPlaying = false;
            bannerTemp = mainConttoller.BottomBanner;
            mainConttoller.BottomBannerShow(false);

            // Indicators are refreshed before the panel is shown so they match the current GM
            // flags.
            setOnOff();
            this.gameObject.SetActive(true);
            mainConttoller.nowButtonPressed = true;
            // Each label gets its font checked before its text is replaced by an entry of
            // GM.message.
            mainConttoller.checkFont(this.transform.FindChild("title").GetComponent<Text>());
            this.transform.FindChild("title").GetComponent<Text>().text = GM.message[23];
            
            mainConttoller.checkFont(this.transform.FindChild("configGroup/pnl/recVideo/desc")            .GetComponent<Text>());
            this.transform.FindChild("configGroup/pnl/recVideo/desc")            .GetComponent<Text>().text  = GM.message[24];
            mainConttoller.checkFont(this.transform.FindChild("configGroup/pnl/controler/desc")          .GetComponent<Text>());
            this.transform.FindChild("configGroup/pnl/controler/desc")          .GetComponent<Text>().text  = GM.message[26];
            mainConttoller.checkFont(this.transform.FindChild("configGroup/pnl/base3/desc")            .GetComponent<Text>());
            this.transform.FindChild("configGroup/pnl/base3/desc")            .GetComponent<Text>().text  = GM.message[31];
            mainConttoller.checkFont(this.transform.FindChild("configGroup/pnl/english/desc")           .GetComponent<Text>());
            this.transform.FindChild("configGroup/pnl/english/desc")           .GetComponent<Text>().text  = GM.message[32];


            mainConttoller.checkFont(this.transform.FindChild("configGroup/pnl/base4/desc")            .GetComponent<Text>());
            this.transform.FindChild("configGroup/pnl/base4/desc")            .GetComponent<Text>().text  = GM.message[50];
            mainConttoller.checkFont(this.transform.FindChild("configGroup/pnl/base4/desc2")           .GetComponent<Text>());
            this.transform.FindChild("configGroup/pnl/base4/desc2")           .GetComponent<Text>().text  = GM.message[53];
            mainConttoller.checkFont(this.transform.FindChild("configGroup/pnl/base4/transfer/text")   .GetComponent<Text>());
            this.transform.FindChild("configGroup/pnl/base4/transfer/text")   .GetComponent<Text>().text  = GM.message[51];
            mainConttoller.checkFont(this.transform.FindChild("configGroup/pnl/base4/retrive/text")    .GetComponent<Text>());
            this.transform.FindChild("configGroup/pnl/base4/retrive/text")    .GetComponent<Text>().text  = GM.message[52];


        }
    }

    public IEnumerator getMigration(){
        IEnumerator migrationRequest = getMigrationKey();
        yield return StartCoroutine (migrationRequest);
        // Current now holds the last value getMigrationKey yielded, which is the code string.
        migrationKey = (string)migrationRequest.Current;
        yield return null;
    }

    public IEnumerator setMigration(string migration_key){
        IEnumerator migrationRequest = setMigrationKey(migration_key);
        yield return StartCoroutine (migrationRequest);
        // Current holds the successFlg that setMigrationKey yielded last.
        migrationSuccessFlg = (bool)migrationRequest.Current;
        yield return null;
    }
    
    public IEnumerator getMigrationKey(){
        migrationData migration = new migrationData();
        
        MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
        
        //データを元にサーバーからユーザーを登録
        IEnumerator saveRequest = saveMustServer();
        // User data is uploaded and stored locally before a code is requested.
        yield return StartCoroutine (saveRequest);
        bool saveRequestFlg = (bool)saveRequest.Current;

        // The request body carries the identifier and hashed token set by the migrationData
        // constructor; the code comes back in the unpacked response.
        IEnumerator migrationRequest = GM.request.POST(GM.GET_MIGRATION, migration);
        yield return StartCoroutine (migrationRequest);

        byte[] packedData = (byte[])migrationRequest.Current;
        migration = packer.Unpack<migrationData>(packedData);    
        
        //このあとタイトルに帰って、正常なユーザーデータを取ってくるように
        GM.MyData.resetFlg = true;
        string useMyDataKey = "myData";
        string identifierName = "identifier";
        // Debug builds use separate keys, so dev and release saves stay apart.
        if (GM.DEBUG) {
            useMyDataKey = "myDataDev";
            identifierName = "identifierDev";
        }
        
        // Both the saved user data and the stored identifier are removed, so this device no longer
        // holds the account locally once the code is issued.
        if (PlayerPrefs.HasKey(useMyDataKey)) {
            PlayerPrefs.DeleteKey(useMyDataKey);
        }
        if (PlayerPrefs.HasKey(identifierName)) {
            PlayerPrefs.DeleteKey(identifierName);
        }
                

        yield return migration.migrationKey;
    }
    
    
    public IEnumerator setMigrationKey(string migration_key){
        migrationData migration   = new migrationData();
        
        // Only the key is added here; the identifier and hashed token come from the constructor.
        migration.migrationKey  = migration_key;
        MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
        IEnumerator migrationRequest = GM.request.POST(GM.SET_MIGRATION , migration);
        yield return StartCoroutine (migrationRequest);
        
        byte[] packedData = (byte[])migrationRequest.Current;
        migration = packer.Unpack<migrationData>(packedData);
        
        // On failure nothing local is changed. On success the saved user data is removed but the
        // identifier key is kept, unlike in getMigrationKey.
        if(migration.successFlg){
            //このあとタイトルに帰って、正常なユーザーデータを取ってくるように
            GM.MyData.resetFlg = true;
            string useMyDataKey = "myData";
            if (GM.DEBUG) {
                useMyDataKey = "myDataDev";
            }
            
            if (PlayerPrefs.HasKey(useMyDataKey)) {
                PlayerPrefs.DeleteKey(useMyDataKey);
            }
            
        }
        // Yielded last so setMigration can read it from Current.
        yield return migration.successFlg;
    }
    
    
    
    
    public void clickCloseConfig(){
        // Restores the play state saved in clickConfig.
        GC.nowPlaying = tempPlaying;
        mainConttoller.nowButtonPressed = false;
        this.gameObject.SetActive(false);
        mainConttoller.setStatus();

        // Flags are stored first, then setSceneFromConfig applies shadow quality and volume from
        // them.
        setPref();
        setSceneFromConfig();

        // The virtual pad follows the flag, which may have been toggled while the panel was open.
        if(GM.virtualPad){
            GC.virtualPad.SetActive(true);
        }else{
            GC.virtualPad.SetActive(false);
        }
        mainConttoller.BottomBannerShow(bannerTemp);
    }

    void setOnOff(){
        // Each setting has an on child and an off child; exactly one of the pair is active,
        // matching the GM flag.
        this.transform.FindChild("configGroup/pnl/shadow/on") .gameObject.SetActive(GM.shadow);
        this.transform.FindChild("configGroup/pnl/shadow/off").gameObject.SetActive(!GM.shadow);
        this.transform.FindChild("configGroup/pnl/recVideo/on") .gameObject.SetActive(GM.recVideo);
        this.transform.FindChild("configGroup/pnl/recVideo/off").gameObject.SetActive(!GM.recVideo);
        this.transform.FindChild("configGroup/pnl/sound/on")    .gameObject.SetActive(GM.sound);
        this.transform.FindChild("configGroup/pnl/sound/off")   .gameObject.SetActive(!GM.sound);
        this.transform.FindChild("configGroup/pnl/facecam/on")    .gameObject.SetActive(GM.facecam);
        this.transform.FindChild("configGroup/pnl/facecam/off")   .gameObject.SetActive(!GM.facecam);
        this.transform.FindChild("configGroup/pnl/controler/on") .gameObject.SetActive(GM.virtualPad);
        this.transform.FindChild("configGroup/pnl/controler/off").gameObject.SetActive(!GM.virtualPad);
        this.transform.FindChild("configGroup/pnl/english/on") .gameObject.SetActive(GM.english);
        this.transform.FindChild("configGroup/pnl/english/off").gameObject.SetActive(!GM.english);
        // The touch slider is positioned from GM.touchDistance, which clickReset may have changed.
        touchBar.gameObject.GetComponent<config_bar>().setPositionFromTouchDistance();
    }

    public void initialize() {

        mainConttoller = GameObject.Find("main").GetComponent<main>();
		
		// Missing keys default to on for shadow, sound and recording, and to off for facecam,
		// virtual pad, English and admon; touchDistance defaults to 28.
		GM.shadow = (PlayerPrefs.GetInt("shadow"  ,1)==1)? true : false;
		GM.sound    = (PlayerPrefs.GetInt("sound" ,1)==1)? true : false;
		GM.recVideo = (PlayerPrefs.GetInt("recVideo",1)==1)? true : false;

        GM.facecam= (PlayerPrefs.GetInt("facecam",0)==1) ?true : false;

		GM.touchDistance = PlayerPrefs.GetFloat("touchDistance",28);
        GM.virtualPad = (PlayerPrefs.GetInt("virtualPad" ,0)==1)? true : false;
        GM.english = (PlayerPrefs.GetInt("english", 0) == 1) ? true : false;
        GM.admon = (PlayerPrefs.GetInt("admon" ,0)==1)? true : false;
        GM.AdDate = PlayerPrefs.GetString("addate" ,"");
        // Applies the loaded flags right away, not only when the panel closes.
        setSceneFromConfig();
    }

    /// <summary>
    /// Stores every flag the panel toggles, plus touchDistance; admon and addate are read in
    /// initialize but not written here.
    /// </summary>
    public void setPref(){
        PlayerPrefs.SetInt("recVideo",(GM.recVideo? 1:0));
        PlayerPrefs.SetInt("shadow"  ,(GM.shadow? 1:0));
        PlayerPrefs.SetInt("sound"     ,(GM.sound? 1:0));
        PlayerPrefs.SetInt("facecam"     ,(GM.facecam? 1:0));
        PlayerPrefs.SetFloat("touchDistance",GM.touchDistance);
        PlayerPrefs.SetInt("english" ,(GM.english? 1:0));
        PlayerPrefs.SetInt("virtualPad" ,(GM.virtualPad? 1:0));
    }
    
    
    void setSceneFromConfig(){
        if(GM.shadow){
            // Shadow on selects quality level 7 and off selects level 8; the second argument
            // applies expensive changes immediately.
            QualitySettings.SetQualityLevel(7,true);
        }else {
            QualitySettings.SetQualityLevel(8,true);
        }
                
        if (GM.sound){
            // Sound works as a global mute: volume is either 1 or 0.
            AudioListener.volume = 1f;
        }else{
            AudioListener.volume = 0f;
        }

    }
    
    
    public void clickShadow(){
        // The toggle handlers only change GM flags and indicators; the values are stored and
        // applied when the panel closes.
        GM.shadow = !GM.shadow;
        setOnOff();
    }

    public void clickEnglish() {
        GM.english = !GM.english;
        setOnOff();
    }
    
    public void clickRecVideo(){
        GM.recVideo = !GM.recVideo;
        setOnOff();
    }
    
    public void clickSound(){
        GM.sound = !GM.sound;
        setOnOff();
    }

    public void clickController() {
        GM.virtualPad = !GM.virtualPad;
        setOnOff();
    }
    public void clickFacecam(){

        GM.facecam = !GM.facecam;
        setOnOff();

        // Face camera setup runs only when the flag turns on; turning it off calls nothing here.
        if(GM.facecam){
            everPlayObj.GetComponent<evryPlayController>().faceCamInit();
        }

    }

    public void clickReset(){
        // Same value as the default used in initialize.
        GM.touchDistance = 28;
        touchBar.gameObject.GetComponent<config_bar>().setPositionFromTouchDistance();
    }


    public IEnumerator saveMustServer(){
        
        // savedFlg stays false until the server call and the local save have both finished.
        GM.MyData.savedFlg = false;
        GM.MyData.identifier = GM.IdentifierData.identifier;
        // The token is hashed together with the identifier before it is sent.
        GM.MyData.APITOKEN = savedata.getHashApiToken(GM.IdentifierData.APITOKEN ,GM.MyData.identifier );
        
        IEnumerator tempRequest = GM.request.POST(GM.SAVE_USER_DATA, GM.MyData);
        
        yield return StartCoroutine (tempRequest);
        
        byte[] packedData = (byte[])tempRequest.Current;

        string useMyDataKey = "myData";
        
        if (GM.DEBUG) {
            useMyDataKey = "myDataDev";
        }
        
        MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
        Crypt.AES aes = new Crypt.AES();
        
        // The local copy is packed with MsgPack, AES-encrypted and Base64-encoded so it fits in a
        // PlayerPrefs string.
        byte[] encryptedMyData = aes.EncryptAESLocal(packer.Pack(GM.MyData));
                    
        string encodedText = Convert.ToBase64String(encryptedMyData);
        PlayerPrefs.SetString( useMyDataKey, encodedText);
        
        GM.MyData.savedFlg = true;
        
        // Always yields true, and callers read it through Current.
        yield return true;
    }
    
    public void clickTransfer(){
        // A code is only requested after the user confirms the dialog.
        mainConttoller.mainDialog.view((bool success) => {
            if (success) {
                // Started by name, as is getMigration inside it.
                StartCoroutine("viewGetMigration");
            }
        }, GM.message[54]);
    }

    public void clickRetrive(){
        StartCoroutine("viewSetMigration");
    }

    public void clickSendemail(){
        string mail_body = "BlockQuest Transfer CODE :" + migrationKey;
        
        SocialConnector.Share ( mail_body ,"http://game-site.example/");
    }

    public void clickQuit(){
        // After a successful redemption the app quits without asking; otherwise a dialog shows the
        // last issued code and asks before quitting.
        if (quitbutton) {
            Application.Quit();
        }else{
            mainConttoller.mainDialog.view((bool success) => {
                if (success) {
                    Application.Quit();
                }
            }, GM.message[59]+"\n<color=yellow>CODE ["+migrationKey+"]</color>");
        }
    }

    public IEnumerator viewGetMigration(){
        yield return StartCoroutine("getMigration");
        
        // The code text is set to the built-in Arial font and does not go through checkFont.
        Font ArialFont = (Font)Resources.GetBuiltinResource(typeof(Font),"Arial.ttf");
        migratecodeview.transform.FindChild("waku/codeText").GetComponent<Text>().font = ArialFont;
        
        migratecodeview.transform.FindChild("waku/codeText").GetComponent<Text>().text = migrationKey;
        mainConttoller.mainDialog.closeDialog();
        // Quitting will now ask for confirmation and show this code.
        quitbutton =false;
        mainConttoller.checkFont(migratecodeview.transform.FindChild("waku/comment").GetComponent<Text>());
        migratecodeview.transform.FindChild("waku/comment").GetComponent<Text>().text = GM.message[55];
        migratecodeview.SetActive(true);
        
    }
    
    public IEnumerator viewSetMigration(){
        string tempKey = this.transform.FindChild("configGroup/pnl/base4/InputField/Text").GetComponent<Text>().text;
        // An empty field shows the same message as a failed redemption and sends no request.
        if (tempKey == "") {
            mainConttoller.mainMessage.view(GM.message[56]);
            yield break;
        }
        IEnumerator migrationRequest = setMigration(tempKey);
        yield return StartCoroutine(migrationRequest);
        if (migrationSuccessFlg) {
            quitbutton = true;
            mainConttoller.checkFont(migratecodeview.transform.FindChild("waku/codeText").GetComponent<Text>());
            migratecodeview.transform.FindChild("waku/codeText").GetComponent<Text>().text = GM.message[58];
            mainConttoller.checkFont(migratecodeview.transform.FindChild("waku/comment").GetComponent<Text>());
            migratecodeview.transform.FindChild("waku/comment").GetComponent<Text>().text = GM.message[57];
            // The mail button is hidden for this result; clickSendemail sends migrationKey, which
            // redeeming does not set.
            migratecodeview.transform.FindChild("waku/mail").gameObject.SetActive(false);
            migratecodeview.SetActive(true);
        }else{
            mainConttoller.mainMessage.view(GM.message[56]);
        }
    }
    

}

/// <summary>
/// Used as the request and response body for both transfer calls. The constructor fills the
/// identifier and hashed token from GM.IdentifierData, so every instance carries them.
/// </summary>
public class migrationData{
    
    
    public string identifier;
    public string APITOKEN;
    
    /// <summary>
    /// migrationKey comes back from the server when a code is requested and is sent when a code is
    /// redeemed; successFlg is read from the server response.
    /// </summary>
    public string migrationKey;
    public bool   successFlg;
    
    public migrationData(){
        identifier = GM.IdentifierData.identifier;
        APITOKEN = savedata.getHashApiToken(GM.IdentifierData.APITOKEN ,identifier );
    }
}
