// The start of the game outside the engine: makes the scene's root objects with the components
// and Inspector values that the scene would hold, runs frames, and takes taps (a message sent to an
// object by its path).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Scene {
	/// <summary>Game time that a tap may take to settle.</summary>
	public const float SettleSeconds = 20f;

	/// <summary>Loads the scene and starts the game against the server at selectUrl.</summary>
	public static void Start(string selectUrl, string dataDir) {
		EngineLoop.Reset();
		Resources.Prefab = Prefabs.Fill;
		Application.persistentDataPath = dataDir;
		GM.SERVER_SELECT = selectUrl;

		List<GameObject> roots = new List<GameObject>();
		GameObject gm = Root("GM", roots);
		GM settings = gm.AddComponent<GM>();
		settings.DEBUG_MODE = false;
		settings.VERSION_NUM = 1;
		settings.GOLD_PURCHASE = true;
		settings.HERO_PURCHASE = true;
		settings.DUNGEON_PURCHASE = false;
		settings.EVRYPLAY_ON = true;

		// Damage numbers find their canvas three parents up (UInumber.setPosition).
		GameObject.Find("gameCanvas/damageArea/damagePanel");
		// The virtual pad sits in the lower left corner, above the bottom bar.
		GameObject.Find("VirtualPad").GetComponent<RectTransform>().anchoredPosition = new Vector2(250, 350);

		GameObject www = Root("wwwWrapper", roots);
		www.AddComponent<wwwWrapper>();
		www.AddComponent<savedata>();
		www.AddComponent<ranking>();
		Root("main", roots).AddComponent<main>();
		// One pad under two field names: gameController.virtualPad is playerController.VirtualPad.
		Root("gameController", roots).AddComponent<gameController>().virtualPad = GameObject.Find("VirtualPad");
		GameObject cam = Root("Main Camera", roots);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<camera>();
		Root("cameraTarget", roots).AddComponent<cameraTarget>();
		GameObject player = Root("playerController", roots);
		player.AddComponent<playerController>();
		// What the hits compare (the hero model keeps its own "player"), and its body.
		player.tag = "Player";
		Prefabs.Box(player, 1f);
		GameObject everyPlay = Root("everyPlayObj", roots);
		everyPlay.AddComponent<evryPlayController>();
		GameObject.Find("menuCanvas/configPanel").AddComponent<config>().everPlayObj = everyPlay;
		Root("purchaseHeroObj", roots).AddComponent<purchaseHeros>();
		// Panels that the scene holds closed.
		List<GameObject> closed = new List<GameObject>();
		Root("webView", closed).AddComponent<webview>();
		Root("menuCanvas/inventory", closed).AddComponent<inventory>();
		Root("menuCanvas/purchacePanel", closed).AddComponent<purchase>();
		Root("frontCanvas/messageView", closed).AddComponent<messageView>();

		// The scene is loaded: every object wakes up at once, then the first frames run.
		foreach (GameObject g in roots) g.SetActive(true);
		Settle();
	}

	static GameObject Root(string name, List<GameObject> roots) {
		GameObject g = GameObject.Find(name);
		g.SetActive(false);
		roots.Add(g);
		return g;
	}

	public static void Settle() { EngineLoop.Settle(SettleSeconds); }

	/// <summary>
	/// "path method [argument]": sends the message, then runs frames until things settle.
	/// "swipe up|down|left|right": a short swipe from the middle of the screen.
	/// "playerController virtualPadUp" (Down, Left, Right): the pad button is pressed and held for a
	/// step, then let go.
	/// "wait seconds": frames run for that long.
	/// "click path [n]": the Button at path (the n-th of that name beside it, 0 the first) is pressed:
	/// its onClick listeners run.
	/// "type path text": the text is entered in the input field at path.
	/// An argument "@path" is the object at that path.
	/// </summary>
	public static void Tap(string line) {
		string[] parts = line.Trim().Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (parts[0] == "swipe") {
			Swipe(parts[1]);
			return;
		}
		if (parts[0] == "wait") {
			EngineLoop.Run(float.Parse(parts[1], CultureInfo.InvariantCulture));
			return;
		}
		if (parts[0] == "click") {
			GameObject button = GameObject.Find(parts[1]);
			if (parts.Length > 2) {
				int n = int.Parse(parts[2], CultureInfo.InvariantCulture);
				foreach (Transform t in button.transform.parent) {
					if (t.gameObject.name == button.name && n-- == 0) button = t.gameObject;
				}
			}
			button.GetComponent<Button>().onClick.Invoke();
			Settle();
			return;
		}
		if (parts[0] == "type") {
			GameObject.Find(parts[1]).transform.FindChild("Text").GetComponent<Text>().text = parts.Length < 3 ? string.Empty : parts[2];
			return;
		}
		GameObject target = GameObject.Find(parts[0]);
		if (parts.Length < 3) {
			target.SendMessage(parts[1]);
		} else {
			target.SendMessage(parts[1], Argument(parts[2]));
		}
		if (parts[1].StartsWith("virtualPad") && !parts[1].StartsWith("virtualPadOff")) {
			HoldPad(target, parts[1].Substring("virtualPad".Length));
		}
		Settle();
	}

	static void HoldPad(GameObject player, string direction) {
		Vector2 pad = GameObject.Find("VirtualPad").GetComponent<RectTransform>().anchoredPosition;
		Input.Press(pad * (Screen.width / 960f), TouchPhase.Stationary);
		EngineLoop.Frame();
		Input.Lift();
		player.SendMessage("virtualPadOff_" + direction.ToLower());
	}

	static void Swipe(string direction) {
		Vector2 from = new Vector2(Screen.width / 2, Screen.height / 2);
		Vector2 by = direction == "up" ? new Vector2(0, 100) : direction == "down" ? new Vector2(0, -100)
			: direction == "left" ? new Vector2(-100, 0) : new Vector2(100, 0);
		Input.Press(from, TouchPhase.Began);
		EngineLoop.Frame();
		Input.Press(from + by, TouchPhase.Ended);
		EngineLoop.Frame();
		Input.Lift();
		Settle();
	}

	static object Argument(string s) {
		if (s.StartsWith("@")) return GameObject.Find(s.Substring(1));
		int i;
		float f;
		if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
		if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
		if (s == "true" || s == "false") return s == "true";
		return s;
	}

	/// <summary>The texts under an object, as the screen would show them: "path: text" a line; a bar
	/// (an object scaled across) shows its width.</summary>
	public static string Texts(string path) {
		StringBuilder sb = new StringBuilder();
		Collect(GameObject.Find(path).transform, path, sb);
		return sb.ToString();
	}

	static void Collect(Transform t, string path, StringBuilder sb) {
		Text text = t.gameObject.GetComponent("Text") as Text;
		if (text != null && text.text != string.Empty) {
			sb.Append(path).Append(t.gameObject.active ? ": " : " (hidden): ").Append(text.text).Append('\n');
		}
		if (t.localScale.x != 1f) sb.Append(path).Append(" (bar): ").Append(t.localScale.x.ToString("0.00", CultureInfo.InvariantCulture)).Append('\n');
		foreach (Transform child in t) Collect(child, path + "/" + child.gameObject.name, sb);
	}
}
