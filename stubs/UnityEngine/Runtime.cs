// Stand-in for the engine's runtime services: game time, logging, the application, PlayerPrefs (kept
// in a file under Application.persistentDataPath), Resources (blank prefabs and assets), the screen,
// input (one finger the host moves).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {

	public static class Time {
		static float scaledTime, unscaledTime, delta;
		public static float timeScale = 1f;
		public static float deltaTime { get { return delta; } }
		public static float time { get { return scaledTime; } }
		public static float realtimeSinceStartup { get { return unscaledTime; } }

		internal static void Advance(float dt) {
			delta = dt * timeScale;
			scaledTime += delta;
			unscaledTime += dt;
		}
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
		public static void LogException(Exception e) {
			string at = e.StackTrace == null ? string.Empty : e.StackTrace.Split('\n')[0].Trim();
			Console.WriteLine("EXCEPTION: " + e.GetType().Name + ": " + e.Message + " " + at);
		}
		/// <summary>
		/// Draws nothing; in the engine, the ray shows in the editor's scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
	}

	public enum RuntimePlatform { Android, IPhonePlayer }
	public enum SystemLanguage { English, Japanese }

	public static class Application {
		/// <summary>The device's data folder; the host sets it.</summary>
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "game-data");
		public static int targetFrameRate { get; set; }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static bool quitRequested;

		/// <summary>
		/// Only sets a flag and logs; the engine closes the application.
		/// </summary>
		public static void Quit() {
			quitRequested = true;
			Debug.Log("Application.Quit");
		}

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }

		public static void CaptureScreenshot(string path) {
			Debug.Log("Application.CaptureScreenshot " + path);
			// Writes an empty file, unlike the engine, which saves a PNG of the screen.
			File.WriteAllBytes(Path.Combine(persistentDataPath, path), new byte[0]);
		}
	}

	public static class PlayerPrefs {
		static Dictionary<string, JsonElement> prefs;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, JsonElement> Prefs {
			get {
				if (prefs == null || loadedFrom != FilePath) {
					loadedFrom = FilePath;
					prefs = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
						: new Dictionary<string, JsonElement>();
				}
				return prefs;
			}
		}

		static void Set(string key, object value) {
			Prefs[key] = JsonSerializer.SerializeToElement(value);
			Directory.CreateDirectory(Application.persistentDataPath);
			// Every change is written to the file at once, unlike the engine, which saves on quit
			// or on PlayerPrefs.Save.
			File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
		}

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Prefs.Remove(key)) File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs)); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key, int defaultValue) { JsonElement e; return Prefs.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? (int)e.GetDouble() : defaultValue; }
		public static float GetFloat(string key, float defaultValue) { JsonElement e; return Prefs.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? (float)e.GetDouble() : defaultValue; }
		public static string GetString(string key, string defaultValue) { JsonElement e; return Prefs.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue; }
		public static string GetString(string key) { return GetString(key, string.Empty); }
	}

	public static class Resources {
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		/// <summary>What a prefab holds (its scripts, tag, children, colliders): the host fills a blank prefab when it is first loaded.</summary>
		public static Action<string, GameObject> Prefab;

		public static Object Load(string path) { return Load(path, typeof(GameObject)); }

		public static Object Load(string path, Type type) {
			string key = type.Name + ":" + path;
			Object o;
			if (!loaded.TryGetValue(key, out o)) {
				// A blank object is made for any path, so Load never returns null, unlike the
				// engine, which returns null for a missing asset.
				o = type == typeof(GameObject) || type == typeof(Object) ? new GameObject(path.Substring(path.LastIndexOf('/') + 1), true, true) : (Object)Activator.CreateInstance(type);
				o.name = path.Substring(path.LastIndexOf('/') + 1);
				loaded[key] = o;
				if (o is GameObject && Prefab != null) Prefab(path, (GameObject)o);
			}
			return o;
		}

		public static Object GetBuiltinResource(Type type, string path) { return Load(path, type); }
		public static void UnloadUnusedAssets() { }
		internal static void Clear() { loaded.Clear(); }
	}

	public enum ScreenOrientation { Portrait = 1, Landscape = 3 }

	public static class Screen {
		public static int width = 1080;
		public static int height = 1920;
		public static ScreenOrientation orientation { get; set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>The touch screen: one finger, which the host puts down, moves and lifts.</summary>
	public static class Input {
		static bool touching;
		static Touch finger;

		public static bool multiTouchEnabled { get; set; }
		public static int touchCount { get { return touching ? 1 : 0; } }
		public static Vector3 mousePosition { get { return finger.position; } }
		public static Touch GetTouch(int index) {
			if (!touching || index != 0) throw new ArgumentException("Index out of bounds.");
			return finger;
		}
		/// <summary>
		/// The button number is ignored; any button reads as the one finger.
		/// </summary>
		public static bool GetMouseButtonUp(int button) { return touching && finger.phase == TouchPhase.Ended; }

		/// <summary>Puts the finger at position in the given phase, for the frames until the next call.</summary>
		public static void Press(Vector2 position, TouchPhase phase) {
			Touch t = new Touch();
			t.deltaPosition = touching ? position - finger.position : Vector2.zero;
			t.position = position;
			t.phase = phase;
			finger = t;
			touching = true;
		}

		public static void Lift() { touching = false; }
	}

	public static class SystemInfo {
		public static int systemMemorySize { get { return 2048; } }
		public static string operatingSystem { get { return "Android OS (stand-in)"; } }
	}

	public static class QualitySettings {
		public static int vSyncCount { get; set; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
	}

	public static class Profiler {
		public static uint usedHeapSize { get { return (uint)GC.GetTotalMemory(false); } }
	}

	public static class AudioListener {
		public static float volume { get; set; }
	}

	public static class RectTransformUtility {
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
			// rect and cam are ignored: the point is only shifted so the screen's center is the
			// origin, and the result is always true. The engine maps the point into the
			// rectangle's own space and returns false when it misses the rectangle's plane.
			localPoint = new Vector2(screenPoint.x - Screen.width / 2f, screenPoint.y - Screen.height / 2f);
			return true;
		}
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight }
}
