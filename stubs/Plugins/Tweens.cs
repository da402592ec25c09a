// Stand-ins for the tween plug-ins iTween and LeanTween: a tween runs over its time in game time,
// moving its value linearly (easing is not modelled), then sets the end value and makes its
// onupdate/oncomplete calls, since the game moves on in those callbacks.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine {
	internal class Tween {
		static readonly List<Tween> active = new List<Tween>();

		internal GameObject target;
		internal float delay, duration, elapsed;
		internal bool ignoreTimeScale, started;
		internal Action begin;
		internal Action<float> apply;
		internal Action complete;

		internal static int Count { get { return active.Count; } }

		internal static Tween Add(GameObject target, float duration, Action<float> apply) {
			Tween t = new Tween();
			t.target = target;
			t.duration = duration;
			t.apply = apply;
			active.Add(t);
			return t;
		}

		internal static void Cancel(GameObject target) { active.RemoveAll(t => t.target == target); }
		internal static void Clear() { active.Clear(); }

		internal static void StepAll(float dt, float unscaledDt) {
			foreach (Tween t in active.ToArray()) {
				if (!active.Contains(t)) continue;
				if (Object.IsNull(t.target)) { active.Remove(t); continue; }
				float step = t.ignoreTimeScale ? unscaledDt : dt;
				if (t.delay > 0) { t.delay -= step; continue; }
				try {
					if (!t.started) { t.started = true; if (t.begin != null) t.begin(); }
					t.elapsed += step;
					float p = t.duration <= 0 ? 1f : Math.Min(1f, t.elapsed / t.duration);
					t.apply(p);
					if (p >= 1f) {
						active.Remove(t);
						if (t.complete != null) t.complete();
					}
				} catch (Exception e) {
					active.Remove(t);
					Debug.LogException(e);
				}
			}
		}
	}
}

public enum LeanTweenType { linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInOutElastic, easeOutSine }

public class LTDescr {
	internal Tween tween;
	internal Action<float> onUpdate;

	public LTDescr setEase(LeanTweenType ease) { return this; }
	public LTDescr setDelay(float delay) { tween.delay = delay; return this; }
	public LTDescr setOnComplete(Action onComplete) { tween.complete = onComplete; return this; }
	public LTDescr setOnUpdate(Action<float> update) { onUpdate = update; return this; }
	/// <summary>
	/// The Vector2, Vector3 and Color update callbacks are dropped here, as are the matching value
	/// tweens; LeanTween calls them each frame.
	/// </summary>
	public LTDescr setOnUpdate(Action<Vector2> update) { return this; }
	public LTDescr setOnUpdate(Action<Vector3> update) { return this; }
	public LTDescr setOnUpdate(Action<Color> update) { return this; }
}

public static class LeanTween {
	static LTDescr Make(GameObject go, float time, Func<Action<float>> begin) {
		LTDescr d = new LTDescr();
		Action<float> step = null;
		d.tween = Tween.Add(go, time, p => step(p));
		d.tween.begin = () => { step = begin(); };
		return d;
	}

	static Vector3 Lerp(Vector3 a, Vector3 b, float p) { return Vector3.Lerp(a, b, p); }

	static Vector3 OnPath(Vector3[] path, float p) {
		if (path.Length == 1) return path[0];
		float f = p * (path.Length - 1);
		int i = Math.Min((int)f, path.Length - 2);
		return Lerp(path[i], path[i + 1], f - i);
	}

	public static LTDescr value(GameObject go, float from, float to, float time) {
		LTDescr d = null;
		d = Make(go, time, () => p => { if (d.onUpdate != null) d.onUpdate(from + (to - from) * p); });
		return d;
	}
	public static LTDescr value(GameObject go, Vector2 from, Vector2 to, float time) { return Make(go, time, () => p => { }); }
	public static LTDescr value(GameObject go, Vector3 from, Vector3 to, float time) { return Make(go, time, () => p => { }); }
	public static LTDescr value(GameObject go, Color from, Color to, float time) { return Make(go, time, () => p => { }); }

	public static LTDescr scale(GameObject go, Vector3 to, float time) {
		return Make(go, time, () => { Vector3 from = go.transform.localScale; return p => go.transform.localScale = Lerp(from, to, p); });
	}
	public static LTDescr scale(RectTransform rt, Vector3 to, float time) { return scale(rt.gameObject, to, time); }

	public static LTDescr move(GameObject go, Vector3 to, float time) {
		return Make(go, time, () => { Vector3 from = go.transform.position; return p => go.transform.position = Lerp(from, to, p); });
	}
	public static LTDescr move(RectTransform rt, Vector3 to, float time) {
		return Make(rt.gameObject, time, () => { Vector3 from = rt.anchoredPosition; return p => rt.anchoredPosition = Lerp(from, to, p); });
	}
	public static LTDescr move(GameObject go, Vector3[] path, float time) {
		return Make(go, time, () => p => go.transform.position = OnPath(path, p));
	}
	public static LTDescr moveLocal(GameObject go, Vector3 to, float time) {
		return Make(go, time, () => { Vector3 from = go.transform.localPosition; return p => go.transform.localPosition = Lerp(from, to, p); });
	}
	public static LTDescr moveLocal(GameObject go, Vector3[] path, float time) {
		return Make(go, time, () => p => go.transform.localPosition = OnPath(path, p));
	}
	public static LTDescr moveY(GameObject go, float to, float time) {
		return Make(go, time, () => {
			float from = go.transform.position.y;
			return p => { Vector3 v = go.transform.position; v.y = from + (to - from) * p; go.transform.position = v; };
		});
	}
	public static LTDescr rotate(GameObject go, Vector3 to, float time) {
		// Turns only at the end, in one step, unlike LeanTween, which rotates over the time.
		return Make(go, time, () => p => { if (p >= 1f) go.transform.localRotation = Quaternion.Euler(to.x, to.y, to.z); });
	}
	public static LTDescr rotateY(GameObject go, float to, float time) {
		return Make(go, time, () => p => { if (p >= 1f) go.transform.localRotation = Quaternion.Euler(0, to, 0); });
	}
	public static LTDescr rotateAround(RectTransform rt, Vector3 axis, float degrees, float time) {
		return Make(rt.gameObject, time, () => { Quaternion from = rt.localRotation; return p => { if (p >= 1f) rt.localRotation = from * Quaternion.Euler(axis.x * degrees, axis.y * degrees, axis.z * degrees); }; });
	}

	public static void cancel(GameObject go) { Tween.Cancel(go); }
	/// <summary>
	/// callComplete is ignored and no onComplete runs, unlike LeanTween given true.
	/// </summary>
	public static void cancelAll(bool callComplete) { Tween.Clear(); }
}

public class iTween {
	public enum EaseType { linear, easeOutBounce }

	public static Hashtable Hash(params object[] args) {
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[((string)args[i]).ToLower()] = args[i + 1];
		return h;
	}

	static float F(Hashtable h, string key, float def) {
		return h.ContainsKey(key) ? Convert.ToSingle(h[key], System.Globalization.CultureInfo.InvariantCulture) : def;
	}

	static void Run(GameObject go, Hashtable h, Func<Action<float>> begin) {
		Action<float> step = null;
		Tween t = Tween.Add(go, F(h, "time", 1f), p => step(p));
		t.delay = Math.Max(0f, F(h, "delay", 0f));
		t.ignoreTimeScale = h.ContainsKey("ignoretimescale") && (bool)h["ignoretimescale"];
		t.begin = () => { step = begin(); };
		if (h.ContainsKey("oncomplete")) {
			GameObject receiver = h.ContainsKey("oncompletetarget") ? (GameObject)h["oncompletetarget"] : go;
			string method = (string)h["oncomplete"];
			t.complete = () => {
				// iTween calls back without requiring a receiver.
				if (h.ContainsKey("oncompleteparams")) receiver.SendMessage(method, h["oncompleteparams"], true, false);
				else receiver.SendMessage(method, null, false, false);
			};
		}
	}

	// The end value: "position" or "scale" (Vector3), else the axes that are given.
	static Vector3 To(Hashtable h, string whole, Vector3 from) {
		if (h.ContainsKey(whole)) return (Vector3)h[whole];
		return new Vector3(F(h, "x", from.x), F(h, "y", from.y), F(h, "z", from.z));
	}

	static bool Local(Hashtable h) { return h.ContainsKey("islocal") && (bool)h["islocal"]; }

	public static void MoveTo(GameObject go, Hashtable h) {
		Run(go, h, () => {
			Transform tr = go.transform;
			bool local = Local(h);
			if (h.ContainsKey("path")) {
				Vector3[] path = (Vector3[])h["path"];
				// Snaps to the path point nearest the progress instead of moving smoothly along
				// the path as iTween does.
				return p => { Vector3 v = path[Math.Min(path.Length - 1, (int)(p * (path.Length - 1) + 0.5f))]; if (local) tr.localPosition = v; else tr.position = v; };
			}
			Vector3 from = local ? tr.localPosition : tr.position;
			Vector3 to = To(h, "position", from);
			return p => { Vector3 v = Vector3.Lerp(from, to, p); if (local) tr.localPosition = v; else tr.position = v; };
		});
	}

	public static void ScaleTo(GameObject go, Hashtable h) {
		Run(go, h, () => {
			Vector3 from = go.transform.localScale;
			Vector3 to = To(h, "scale", from);
			return p => go.transform.localScale = Vector3.Lerp(from, to, p);
		});
	}

	public static void RotateTo(GameObject go, Hashtable h) {
		Run(go, h, () => {
			Vector3 to = To(h, "rotation", go.transform.localRotation.eulerAngles);
			return p => { if (p >= 1f) go.transform.localRotation = Quaternion.Euler(to.x, to.y, to.z); };
		});
	}

	public static void RotateAdd(GameObject go, Hashtable h) {
		Run(go, h, () => {
			Quaternion from = go.transform.localRotation;
			Vector3 by = To(h, "amount", Vector3.zero);
			return p => { if (p >= 1f) go.transform.localRotation = from * Quaternion.Euler(by.x, by.y, by.z); };
		});
	}

	public static void ShakePosition(GameObject go, Hashtable h) {
		Run(go, h, () => {
			Vector3 from = go.transform.localPosition;
			// No shaking here: the object stays put and is set back to its start at the end, while
			// iTween shakes it over the time.
			return p => { if (p >= 1f) go.transform.localPosition = from; };
		});
	}

	public static void ValueTo(GameObject go, Hashtable h) {
		Run(go, h, () => {
			GameObject receiver = h.ContainsKey("onupdatetarget") ? (GameObject)h["onupdatetarget"] : go;
			string method = h.ContainsKey("onupdate") ? (string)h["onupdate"] : null;
			if (h["from"] is Color) {
				Color cfrom = (Color)h["from"], cto = (Color)h["to"];
				return p => { if (method != null) receiver.SendMessage(method, Color.Lerp(cfrom, cto, p), true, false); };
			}
			float from = F(h, "from", 0f), to = F(h, "to", 1f);
			return p => { if (method != null) receiver.SendMessage(method, from + (to - from) * p, true, false); };
		});
	}

	static void SetColor(GameObject go, Color c) {
		Renderer r = go.GetComponent<Renderer>();
		if (r != null) r.material.color = c;
		Graphic g = go.GetComponent<Graphic>();
		if (g != null) g.color = c;
	}

	static Color ColorOf(GameObject go) {
		Renderer r = go.GetComponent<Renderer>();
		return r != null ? r.material.color : Color.white;
	}

	public static void ColorTo(GameObject go, Color color, float time) {
		ColorTo(go, Hash("color", color, "time", time));
	}

	public static void ColorTo(GameObject go, Hashtable h) {
		Run(go, h, () => {
			Color from = ColorOf(go);
			Color to = h.ContainsKey("color") ? (Color)h["color"] : new Color(F(h, "r", from.r), F(h, "g", from.g), F(h, "b", from.b), F(h, "a", from.a));
			return p => SetColor(go, Color.Lerp(from, to, p));
		});
	}

	public static void Stop(GameObject go) { Tween.Cancel(go); }
}
