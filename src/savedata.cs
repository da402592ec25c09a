using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using MsgPack;
using Crypt;

/// <summary>
/// The player's progress (GM.MyData): gold, keys, heroes, floors, items and the config slots that
/// floor scripts set. It is kept on the device in PlayerPrefs and on the server.
/// </summary>
public class savedata : MonoBehaviour {
	public string identifier;
	public string APITOKEN;

	public int gold;
	public int key;
	public int selectedHero;
	public int equipedItem = 999;
	public List<item> items = new List<item>();
	public List<ownedHero> myHeros = new List<ownedHero>();
	public List<ownedDungeon> myDungeons = new List<ownedDungeon>();
	public List<int> configKeys = new List<int>();
	public List<int> configValues = new List<int>();

	public bool resetFlg;
	public bool savedFlg;

	/// <summary>
	/// Asks the server at GM.SERVER_SELECT for its addresses, gets the identifier and API token,
	/// then takes the save from PlayerPrefs or, when there is none or resetFlg is set, from the
	/// server. Yields true last.
	/// </summary>
	public IEnumerator load() {
		ObjectPacker packer = new ObjectPacker();

		IEnumerator _select = GM.request.GET(GM.SERVER_SELECT);
		yield return StartCoroutine(_select);
		string[] servers = packer.Unpack<string[]>((byte[])_select.Current);
		GM.DATA_SERVER = servers[0];
		GM.API_SERVER = servers[1];
		GM.IMAGE_SERVER = servers[2];

		GM.IdentifierData = new identifierData();
		IEnumerator _token = GM.request.POST(GM.GET_API_TOKEN, GM.IdentifierData);
		yield return StartCoroutine(_token);
		identifierData tokenData = packer.Unpack<identifierData>((byte[])_token.Current);
		// A new identifier is kept on the device; a known one stays as it is.
		if (GM.IdentifierData.identifier == string.Empty) {
			GM.IdentifierData.identifier = tokenData.identifier;
			GM.IdentifierData.setIdentifier();
		}
		GM.IdentifierData.APITOKEN = tokenData.APITOKEN;
		GM.IdentifierData.dataLoadedFlg = true;

		identifier = GM.IdentifierData.identifier;
		APITOKEN = getHashApiToken(GM.IdentifierData.APITOKEN, identifier);

		savedata loaded;
		if (!resetFlg && PlayerPrefs.HasKey(getSaveKey())) {
			AES aes = new AES();
			loaded = packer.Unpack<savedata>(aes.DecryptAESLocal(Convert.FromBase64String(PlayerPrefs.GetString(getSaveKey()))));
		} else {
			IEnumerator _user = GM.request.POST(GM.GET_USER_DATA, this);
			yield return StartCoroutine(_user);
			loaded = packer.Unpack<savedata>((byte[])_user.Current);
			resetFlg = false;
		}
		gold = loaded.gold;
		key = loaded.key;
		selectedHero = loaded.selectedHero;
		equipedItem = loaded.equipedItem;
		items = loaded.items ?? new List<item>();
		myHeros = loaded.myHeros ?? new List<ownedHero>();
		myDungeons = loaded.myDungeons ?? new List<ownedDungeon>();
		configKeys = loaded.configKeys ?? new List<int>();
		configValues = loaded.configValues ?? new List<int>();
		save();

		yield return true;
	}

	private string getSaveKey() {
		// Debug builds keep their save under their own key, as config.saveMustServer does.
		if (GM.DEBUG) {
			return "myDataDev";
		}
		return "myData";
	}

	/// <summary>
	/// Writes the save to PlayerPrefs as Base64 of the device-encrypted packed data.
	/// </summary>
	public void save() {
		ObjectPacker packer = new ObjectPacker();
		AES aes = new AES();
		PlayerPrefs.SetString(getSaveKey(), Convert.ToBase64String(aes.EncryptAESLocal(packer.Pack(this))));
	}

	/// <summary>
	/// The token the server checks: SHA-256 of the API token and the identifier, in hex.
	/// </summary>
	public static string getHashApiToken(string apiToken, string identifier) {
		using (SHA256 sha = SHA256.Create()) {
			byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(apiToken + identifier));
			return BitConverter.ToString(hash).Replace("-", string.Empty).ToLower();
		}
	}

	public string getDownloadDir() {
		return Application.persistentDataPath + "/download/";
	}

	public bool hasDownloadedData(string path) {
		return File.Exists(getDownloadDir() + path);
	}

	public byte[] getDownloadedData(string path) {
		return File.ReadAllBytes(getDownloadDir() + path);
	}

	public void saveFile(string path, byte[] data) {
		string filePath = getDownloadDir() + path;
		Directory.CreateDirectory(Path.GetDirectoryName(filePath));
		File.WriteAllBytes(filePath, data);
	}

	/// <summary>
	/// Adds a hero at level 1; returns false when the hero is already owned.
	/// </summary>
	public bool addHero(int id) {
		if (isOwnedHero(id)) {
			return false;
		}
		myHeros.Add(new ownedHero(id));
		return true;
	}

	public bool isOwnedHero(int id) {
		return getHero(id) != null;
	}

	public ownedHero getHero(int id) {
		return myHeros.Find(x => x.id == id);
	}

	public ownedHero getCurrentHero() {
		return getHero(selectedHero);
	}

	public ownedHero setCurrentHero(int id) {
		selectedHero = id;
		return getCurrentHero();
	}

	public bool IsClearedDungeonFloor(int id) {
		return myDungeons.Exists(x => x.id == id && x.cleared);
	}

	/// <summary>
	/// The value of config slot id, or defaultValue when the slot was never set.
	/// </summary>
	public int getConfig(int id, int defaultValue) {
		int i = configKeys.IndexOf(id);
		if (i == -1) {
			return defaultValue;
		}
		return configValues[i];
	}

	public void setConfig(int id, int value) {
		int i = configKeys.IndexOf(id);
		if (i == -1) {
			configKeys.Add(id);
			configValues.Add(value);
		} else {
			configValues[i] = value;
		}
	}
}
