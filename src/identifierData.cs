/*
 * Holds the device identifier together with platform, system language and OS strings read from
 * Unity. The constructor reads a Base64 string from PlayerPrefs, passes it through Crypt.AES
 * DecryptAESLocal and decodes it as UTF-8; if nothing is stored, the identifier stays empty.
 * setIdentifier runs the same steps in reverse (UTF-8, EncryptAESLocal, Base64) and writes the
 * result under the same key, which is "identifierDev" when GM.DEBUG is set.
 */
using UnityEngine;
using MsgPack.Serialization;

public class identifierData {
    public string identifier;
    public string APITOKEN;
    public string pushToken;
    public string deviceType;
    public string language;    
    public string os;

	public bool dataLoadedFlg;

    public identifierData() { 	
		identifier = string.Empty;
		
		string key = "identifier";
		// Debug builds keep their id under their own key, as setIdentifier and config.cs do.
		if(GM.DEBUG){
			key = "identifierDev";
		}
		if(PlayerPrefs.HasKey(key))
		{
			Crypt.AES cs = new Crypt.AES();
			byte[] b = System.Convert.FromBase64String(PlayerPrefs.GetString(key));
            byte[] decb = cs.DecryptAESLocal(b);
            identifier = System.Text.Encoding.UTF8.GetString(decb);
        }
		
        pushToken = string.Empty;
        deviceType = Application.platform.ToString();
        language = Application.systemLanguage.ToString();
        os = SystemInfo.operatingSystem;
    }

    public void setIdentifier()
    {
        string key="identifier";
        
		if(GM.DEBUG){
			key="identifierDev";
		}

        Crypt.AES cs = new Crypt.AES();

        byte[] source = System.Text.Encoding.UTF8.GetBytes(identifier);
        byte[] b = cs.EncryptAESLocal(source);

        string tempid = System.Convert.ToBase64String(b);

        PlayerPrefs.SetString(key,tempid);
    }
}
