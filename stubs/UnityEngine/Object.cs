// Stand-in for the engine's object model (UnityEngine.Object, GameObject, Component, Behaviour and
// MonoBehaviour): a plain scene of objects driven frame by frame by EngineLoop. The scene itself is
// not in the source, so objects it would hold are blank placeholders made on first use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		string objName = string.Empty;
		internal bool destroyed;

		public virtual string name { get { return objName; } set { objName = value; } }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		internal static bool IsNull(Object o) { return ((object)o) == null || o.destroyed; }

		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		/// <summary>
		/// An original that is neither a GameObject nor a Component is returned as is, not copied,
		/// unlike the engine, which makes a new copy of any object.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject go = original as GameObject;
			if (go == null) {
				Component c = original as Component;
				if (c == null) return original;
				go = c.gameObject;
			}
			GameObject clone = go.CloneTree(null, go.name + "(Clone)");
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			clone.AwakeTree();
			if (original is Component) return clone.GetComponent(original.GetType());
			return clone;
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t) {
			if (IsNull(obj)) return;
			EngineLoop.ScheduleDestroy(obj, Time.time + t);
		}

		internal virtual void DestroyNow() { destroyed = true; }
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		Transform trans;
		bool activeSelf = true;
		internal bool placeholder;
		internal bool isPrefab;

		public string tag { get; set; }
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false, false) { }

		internal GameObject(string name, bool placeholder, bool prefab) {
			this.name = name;
			tag = "Untagged";
			this.placeholder = placeholder;
			isPrefab = prefab;
			trans = placeholder ? new RectTransform() : new Transform();
			trans.Bind(this);
			components.Add(trans);
			if (!prefab) EngineLoop.roots.Add(this);
		}

		public Transform transform { get { return trans; } }
		public GameObject gameObject { get { return this; } }

		internal bool activeInHierarchy {
			get {
				if (!activeSelf || destroyed || isPrefab) return false;
				Transform p = trans.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value) {
			if (activeSelf == value) return;
			activeSelf = value;
			if (value) {
				AwakeTree();
			} else {
				EngineLoop.StopCoroutinesUnder(this);
			}
		}

		internal void AwakeTree() {
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.awoken) mb.RunAwake();
			}
			foreach (Transform child in trans.children.ToArray()) child.gameObject.AwakeTree();
		}

		public bool CompareTag(string t) { return tag == t; }

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }

		public Component GetComponent(Type type) {
			foreach (Component c in components) {
				if (type.IsInstanceOfType(c)) return c;
			}
			// On a placeholder object, a missing concrete component is added and returned instead
			// of null, unlike the engine, which returns null.
			if (placeholder && !type.IsAbstract && typeof(Component).IsAssignableFrom(type) && type != typeof(Transform)) {
				return AddComponent(type);
			}
			return null;
		}

		public Component GetComponent(string type) {
			foreach (Component c in components) {
				if (c.GetType().Name == type) return c;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type);
			c.Bind(this);
			components.Add(c);
			Inspector.FillFields(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && activeInHierarchy) mb.RunAwake();
			return c;
		}

		/// <summary>
		/// Only root objects are searched. When no active root matches, an inactive root of that
		/// name is returned, or a blank placeholder root is made. The engine searches the whole
		/// hierarchy, returns only active objects and gives null when none matches.
		/// </summary>
		public static GameObject Find(string name) {
			string[] parts = name.TrimStart('/').Split('/');
			GameObject found = null;
			foreach (GameObject g in EngineLoop.roots) {
				if (g.destroyed || g.name != parts[0]) continue;
				if (g.activeInHierarchy) { found = g; break; }
				if (found == null) found = g;
			}
			if (found == null) found = new GameObject(parts[0], true, false);
			if (parts.Length == 1) return found;
			return found.transform.FindChild(string.Join("/", parts, 1, parts.Length - 1)).gameObject;
		}

		/// <summary>
		/// Only root objects are checked, unlike the engine, which finds a tagged active object at
		/// any depth.
		/// </summary>
		public static GameObject FindWithTag(string tag) {
			foreach (GameObject g in EngineLoop.roots) {
				if (!g.destroyed && g.activeInHierarchy && g.tag == tag) return g;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject g in EngineLoop.roots) {
				if (!g.destroyed && g.activeInHierarchy && g.tag == tag) found.Add(g);
			}
			return found.ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, false); }

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, true); }

		/// <summary>requireReceiver false is the engine's DontRequireReceiver: no receiver is not logged.</summary>
		internal void SendMessage(string methodName, object value, bool hasValue, bool requireReceiver = true) {
			bool received = false;
			foreach (Component c in components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null) continue;
				MethodInfo m = EngineLoop.FindMethod(mb.GetType(), methodName, hasValue);
				if (m == null) continue;
				received = true;
				object[] args = m.GetParameters().Length == 0 ? new object[0] : new object[] { EngineLoop.ConvertArg(value, m.GetParameters()[0].ParameterType) };
				try {
					object ret = m.Invoke(mb, args);
					IEnumerator routine = ret as IEnumerator;
					if (routine != null) mb.StartCoroutine(routine);
				} catch (TargetInvocationException e) {
					Debug.LogException(e.InnerException);
				} catch (ArgumentException) {
					Debug.LogError("Failed to call function " + methodName + " of class " + mb.GetType().Name + " with a " + value.GetType().Name);
				}
			}
			if (!received && requireReceiver) Debug.Log("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}

		internal GameObject CloneTree(Transform parent, string cloneName) {
			GameObject clone = new GameObject(cloneName, placeholder, false);
			clone.activeSelf = activeSelf;
			clone.tag = tag;
			clone.layer = layer;
			clone.transform.CopyFrom(transform);
			if (parent != null) clone.transform.SetParentLocal(parent);
			foreach (Component c in components) {
				if (c is Transform) continue;
				Component copy = c.CloneFor(clone);
				clone.components.Add(copy);
			}
			foreach (Transform child in transform.children) child.gameObject.CloneTree(clone.transform, child.gameObject.name);
			return clone;
		}

		internal override void DestroyNow() {
			if (destroyed) return;
			foreach (Transform child in trans.children.ToArray()) child.gameObject.DestroyNow();
			EngineLoop.StopCoroutinesUnder(this);
			foreach (Component c in components) c.destroyed = true;
			if (trans.parent != null) trans.parent.children.Remove(trans);
			EngineLoop.roots.Remove(this);
			base.DestroyNow();
		}
	}

	public class Component : Object {
		GameObject owner;

		internal void Bind(GameObject go) { owner = go; }

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public T GetComponent<T>() where T : class { return owner.GetComponent<T>(); }
		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }

		internal virtual Component CloneFor(GameObject go) {
			// The copy is shallow. Fields that point at objects in the original tree still point
			// at those originals, unlike the engine's Instantiate, which redirects them to the
			// matching copies.
			Component copy = (Component)MemberwiseClone();
			copy.owner = go;
			copy.AfterClone();
			return copy;
		}

		internal virtual void AfterClone() { }

		internal override void DestroyNow() {
			base.DestroyNow();
			if (owner != null) owner.components.Remove(this);
		}
	}

	public class Behaviour : Component {
		bool isEnabled = true;
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken;
		internal bool started;

		public bool useGUILayout { get; set; }

		internal override void AfterClone() { awoken = false; started = false; }

		internal void RunAwake() {
			awoken = true;
			EngineLoop.Call(this, "Awake");
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.Start(this, routine); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null, false); }

		public Coroutine StartCoroutine(string methodName, object value) { return StartCoroutine(methodName, value, true); }

		Coroutine StartCoroutine(string methodName, object value, bool hasValue) {
			MethodInfo m = EngineLoop.FindMethod(GetType(), methodName, hasValue);
			if (m == null) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 0 ? new object[0] : new object[] { EngineLoop.ConvertArg(value, m.GetParameters()[0].ParameterType) };
			return StartCoroutine((IEnumerator)m.Invoke(this, args));
		}

		public void StopCoroutine(Coroutine routine) {
			if (routine != null) routine.done = true;
		}
	}

	public class HideInInspector : Attribute { }

	// Fills the public fields that the scene's Inspector would have set with blank placeholders: a
	// root object named after the field (GameObject or engine component) or a blank asset.
	internal static class Inspector {
		const int ArraySize = 48;

		internal static void FillFields(Component c) {
			if (c.GetType().Assembly == typeof(Object).Assembly) return;
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				if (f.IsDefined(typeof(HideInInspector), true)) continue;
				Type t = f.FieldType;
				if (t.IsArray && IsEngineType(t.GetElementType())) {
					Array a = (Array)f.GetValue(c);
					if (a != null && a.Length > 0) continue;
					a = Array.CreateInstance(t.GetElementType(), ArraySize);
					for (int i = 0; i < ArraySize; i++) a.SetValue(Blank(t.GetElementType(), f.Name), i);
					f.SetValue(c, a);
				} else if (IsEngineType(t) && Object.IsNull((Object)f.GetValue(c))) {
					f.SetValue(c, Blank(t, f.Name));
				}
			}
		}

		static bool IsEngineType(Type t) {
			return typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly;
		}

		internal static Object Blank(Type t, string name) {
			if (t == typeof(GameObject)) return GameObject.Find(name);
			if (typeof(Component).IsAssignableFrom(t)) return GameObject.Find(name).GetComponent(t);
			Object o = (Object)Activator.CreateInstance(t);
			o.name = name;
			return o;
		}
	}
}
