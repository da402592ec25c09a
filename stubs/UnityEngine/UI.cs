// Stand-in for the engine's UI, event and social parts (UnityEngine.UI, .Events, .EventSystems,
// .SocialPlatforms, Social, .SceneManagement): components keep what the game writes; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public class UnityEvent {
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}
}

namespace UnityEngine.UI {
	using UnityEngine.Events;

	public class Graphic : Behaviour {
		public Graphic() { color = Color.white; }
		public Color color { get; set; }
	}

	public class Text : Graphic {
		public Text() { text = string.Empty; }
		public string text { get; set; }
		public TextAnchor alignment { get; set; }
		public Font font { get; set; }
	}

	public class Image : Graphic {
		public Sprite sprite { get; set; }
	}

	public class RawImage : Graphic {
		public Texture texture { get; set; }
	}

	public class Selectable : Behaviour {
		public Selectable() { interactable = true; }
		public bool interactable { get; set; }
	}

	public class Button : Selectable {
		UnityEvent click = new UnityEvent();
		public UnityEvent onClick { get { return click; } }
		/// <summary>
		/// A clone gets a new, empty onClick, so listeners added to the original do not carry over,
		/// as in Unity for listeners added at run time.
		/// </summary>
		internal override void AfterClone() { click = new UnityEvent(); }
	}

	public class CanvasScaler : Behaviour {
		public float matchWidthOrHeight { get; set; }
	}
}

namespace UnityEngine.EventSystems {
	public class PointerEventData {
		public Vector2 position { get; set; }
	}
	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement {
	/// <summary>
	/// Has no members in this stub, unlike Unity, which loads and switches scenes here.
	/// </summary>
	public static class SceneManager { }
}

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		void Authenticate(Action<bool> callback);
		string userName { get; }
		string id { get; }
		Texture2D image { get; }
	}

	public interface ISocialPlatform {
		ILocalUser localUser { get; }
	}
}

namespace UnityEngine {
	using UnityEngine.SocialPlatforms;

	/// <summary>The device's game service: no account is signed in, and sign-in fails.</summary>
	public static class Social {
		class LocalUser : ILocalUser {
			public void Authenticate(Action<bool> callback) {
				Debug.Log("Social: sign-in asked, no account (fails)");
				callback(false);
			}
			public string userName { get { return string.Empty; } }
			public string id { get { return string.Empty; } }
			public Texture2D image { get { return null; } }
		}

		class LocalPlatform : ISocialPlatform {
			readonly ILocalUser user = new LocalUser();
			public ILocalUser localUser { get { return user; } }
		}

		public static ISocialPlatform Active = new LocalPlatform();
		public static ILocalUser localUser { get { return Active.localUser; } }
	}
}
