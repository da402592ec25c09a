// Stand-in for the game's server (not in the source): a plain HttpListener on 127.0.0.1.
// GET: the address list at select/data/, the sample world's JSON files under data/ (served as
// MessagePack encrypted with the game's Crypt.AES) and a blank image under img/.
// POST (multipart part "data", encrypted MessagePack): Users/getApiToken, getData, saveData,
// getMigrationKey, setMigrationKey, purchase and Ranking/get/{map}, with their state in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using Crypt;
using MsgPack;

public class GameServer {
	// The smallest valid PNG (1x1, transparent): the blank image for every image path.
	static readonly byte[] BlankImage = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

	/// <summary>Whether Users/purchase answers paid; false unless a test sets it.</summary>
	public static bool PurchasePaid;

	readonly HttpListener listener = new HttpListener();
	readonly string dataDir;
	readonly string baseUrl;
	readonly ObjectPacker packer = new ObjectPacker();
	readonly AES aes = new AES();
	readonly object gate = new object();
	readonly Dictionary<string, string> tokens = new Dictionary<string, string>();
	readonly Dictionary<string, byte[]> saves = new Dictionary<string, byte[]>();
	readonly Dictionary<string, string> migrationKeys = new Dictionary<string, string>();
	Thread thread;

	public GameServer(int port, string dataDir) {
		this.dataDir = dataDir;
		baseUrl = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add(baseUrl);
	}

	/// <summary>The address the game's GM.SERVER_SELECT points at.</summary>
	public string SelectUrl { get { return baseUrl + "select/data/"; } }

	public static void Main(string[] args) {
		int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
		string data = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data");
		GameServer server = new GameServer(port, data);
		server.Start();
		Console.WriteLine("game server stand-in on " + server.SelectUrl);
		Thread.Sleep(Timeout.Infinite);
	}

	public void Start() {
		listener.Start();
		thread = new Thread(() => {
			while (listener.IsListening) {
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); } catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
			}
		});
		thread.IsBackground = true;
		thread.Start();
	}

	public void Stop() {
		listener.Stop();
		listener.Close();
	}

	void Serve(HttpListenerContext ctx) {
		string path = ctx.Request.Url.AbsolutePath.TrimStart('/');
		try {
			byte[] body = ctx.Request.HttpMethod == "POST" ? Answer(path, ReadPost(ctx.Request)) : Get(path);
			if (body == null) {
				ctx.Response.StatusCode = 404;
			} else {
				ctx.Response.ContentLength64 = body.Length;
				ctx.Response.OutputStream.Write(body, 0, body.Length);
			}
		} catch (Exception e) {
			Console.WriteLine("server: " + path + ": " + e.Message);
			ctx.Response.StatusCode = 500;
		}
		ctx.Response.Close();
	}

	byte[] Get(string path) {
		if (path == "select/data/") {
			return aes.EncryptAES(packer.Pack(new string[] { baseUrl + "data/", baseUrl + "api/", baseUrl + "img/" }));
		}
		if (path.StartsWith("img/")) return BlankImage;
		if (!path.StartsWith("data/")) return null;
		string file = Path.Combine(dataDir, path.Substring(5));
		// The language is the last part of most paths; a file without it serves every language.
		if (!File.Exists(file + ".json")) file = Path.GetDirectoryName(file);
		if (!File.Exists(file + ".json")) return null;
		using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file + ".json"))) {
			return aes.EncryptAES(JsonPack.Pack(doc.RootElement));
		}
	}

	// The part named "data" of a multipart body, decrypted.
	byte[] ReadPost(HttpListenerRequest request) {
		MemoryStream ms = new MemoryStream();
		request.InputStream.CopyTo(ms);
		byte[] raw = ms.ToArray();
		string boundary = request.ContentType.Substring(request.ContentType.IndexOf("boundary=") + 9);
		int start = IndexOf(raw, Encoding.ASCII.GetBytes("\r\n\r\n"), 0) + 4;
		int end = IndexOf(raw, Encoding.ASCII.GetBytes("\r\n--" + boundary + "--"), start);
		return aes.DecryptAES(raw.Skip(start).Take(end - start).ToArray());
	}

	static int IndexOf(byte[] hay, byte[] needle, int from) {
		for (int i = from; i <= hay.Length - needle.Length; i++) {
			int j = 0;
			while (j < needle.Length && hay[i + j] == needle[j]) j++;
			if (j == needle.Length) return i;
		}
		return -1;
	}

	byte[] Answer(string path, byte[] post) {
		lock (gate) {
			return aes.EncryptAES(Handle(path, post));
		}
	}

	// The caller must send the hash of its token and identifier, as savedata.getHashApiToken makes it.
	bool Authorized(string identifier, string hashedToken) {
		string token;
		return identifier != null && tokens.TryGetValue(identifier, out token) && savedata.getHashApiToken(token, identifier) == hashedToken;
	}

	byte[] Handle(string path, byte[] post) {
		switch (path) {
		case "api/Users/getApiToken": {
			identifierData id = packer.Unpack<identifierData>(post);
			if (string.IsNullOrEmpty(id.identifier)) id.identifier = Guid.NewGuid().ToString("N");
			if (!tokens.ContainsKey(id.identifier)) tokens[id.identifier] = Guid.NewGuid().ToString("N");
			id.APITOKEN = tokens[id.identifier];
			return packer.Pack(id);
		}
		case "api/Users/getData": {
			savedata user = packer.Unpack<savedata>(post);
			if (!Authorized(user.identifier, user.APITOKEN)) throw new UnauthorizedAccessException("bad token");
			byte[] save;
			if (saves.TryGetValue(user.identifier, out save)) return save;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(dataDir, "newUser.json")))) {
				return JsonPack.Pack(doc.RootElement);
			}
		}
		case "api/Users/saveData": {
			savedata user = packer.Unpack<savedata>(post);
			if (!Authorized(user.identifier, user.APITOKEN)) throw new UnauthorizedAccessException("bad token");
			saves[user.identifier] = post;
			return packer.Pack(true);
		}
		case "api/Users/getMigrationKey": {
			migrationData m = packer.Unpack<migrationData>(post);
			if (!Authorized(m.identifier, m.APITOKEN)) throw new UnauthorizedAccessException("bad token");
			m.migrationKey = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
			migrationKeys[m.migrationKey] = m.identifier;
			return packer.Pack(m);
		}
		case "api/Users/setMigrationKey": {
			migrationData m = packer.Unpack<migrationData>(post);
			if (!Authorized(m.identifier, m.APITOKEN)) throw new UnauthorizedAccessException("bad token");
			string from;
			byte[] save;
			m.successFlg = m.migrationKey != null && migrationKeys.TryGetValue(m.migrationKey, out from) && saves.TryGetValue(from, out save);
			if (m.successFlg) {
				saves[m.identifier] = saves[migrationKeys[m.migrationKey]];
				migrationKeys.Remove(m.migrationKey);
			}
			return packer.Pack(m);
		}
		case "api/Users/purchase": {
			purchaseClass p = packer.Unpack<purchaseClass>(post);
			p.status = PurchasePaid && Authorized(p.identifier, p.APITOKEN);
			return packer.Pack(p);
		}
		}
		if (path.StartsWith("api/Ranking/get/")) {
			ranking r = packer.Unpack<ranking>(post);
			if (!Authorized(r.identifier, r.APITOKEN)) throw new UnauthorizedAccessException("bad token");
			return packer.Pack(Rank(int.Parse(path.Substring("api/Ranking/get/".Length)), r.identifier));
		}
		throw new InvalidOperationException("no such API");
	}

	// Every saved player's best score on the floor, best first.
	rankingList Rank(int mapId, string me) {
		List<rankingData> all = new List<rankingData>();
		foreach (KeyValuePair<string, byte[]> s in saves) {
			savedata save = packer.Unpack<savedata>(s.Value);
			ownedDungeon d = save.myDungeons == null ? null : save.myDungeons.Find(x => x.id == mapId);
			if (d == null) continue;
			rankingData row = new rankingData();
			row.score = d.highScore;
			row.jobId = d.highScoreHero;
			row.userName = "player-" + s.Key.Substring(0, 6);
			row.meFlg = s.Key == me;
			all.Add(row);
		}
		all.Sort((a, b) => b.score.CompareTo(a.score));
		rankingList list = new rankingList();
		list.topList = new List<rankingData>();
		for (int i = 0; i < all.Count; i++) {
			all[i].rank = i + 1;
			if (i < 10) list.topList.Add(all[i]);
			if (all[i].meFlg) list.myRank = all[i];
		}
		return list;
	}
}
