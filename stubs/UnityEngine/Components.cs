// Stand-in for the engine's built-in components and assets. Nothing is rendered, played or
// simulated: each keeps the values the game writes so that they can be read back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace UnityEngine {

	public class Camera : Behaviour {
		public static Camera main {
			get {
				GameObject g = GameObject.FindWithTag("MainCamera");
				return g == null ? null : g.GetComponent<Camera>();
			}
		}
		public float orthographicSize { get; set; }
		public bool orthographic { get; set; }
		public float fieldOfView { get; set; }
		public Vector3 WorldToScreenPoint(Vector3 p) { return new Vector3(Screen.width / 2f + p.x * 60, Screen.height / 2f - p.z * 60, 0); }
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(p, Vector3.forward); }
	}

	public class Canvas : Behaviour {
		public Camera worldCamera { get; set; }
	}

	public class CanvasGroup : Component {
		public CanvasGroup() { alpha = 1f; }
		public float alpha { get; set; }
	}

	public class Light : Behaviour {
		public float intensity { get; set; }
		public float spotAngle { get; set; }
		public Color color { get; set; }
		public float range { get; set; }
	}

	public class Material : Object {
		public Color color { get; set; }
		public void SetTextureOffset(string name, Vector2 offset) { }
	}

	public class Renderer : Component {
		Material mat = new Material();
		public Material material { get { return mat; } set { mat = value; } }
		internal override void AfterClone() { Material old = mat; mat = new Material(); mat.color = old.color; }
	}

	public class Collider : Component {
		bool on = true;
		public bool enabled { get { return on; } set { on = value; } }
	}

	public class BoxCollider : Collider {
		public Vector3 center { get; set; }
		public Vector3 size { get; set; }
	}

	public class Animator : Behaviour {
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
	}

	public struct AnimatorStateInfo { }

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public void PlayOneShot(AudioClip clip) { }
	}

	public class ParticleSystem : Component {
		public float emissionRate { get; set; }
		/// <summary>
		/// IsAlive is always false in this stub, unlike Unity, where it stays true while the system
		/// is emitting or still has live particles.
		/// </summary>
		public bool IsAlive() { return false; }
	}

	public class Texture : Object { }

	public class Texture2D : Texture {
		public Texture2D() { }
		public Texture2D(int width, int height) { }
		internal byte[] data = new byte[0];
		/// <summary>
		/// Any bytes are accepted and true is returned here, unlike Unity, which returns false when
		/// the data is not an image it can decode.
		/// </summary>
		public bool LoadImage(byte[] bytes) { data = bytes; return true; }
	}

	public class Sprite : Object { }

	public class Font : Object { }

	/// <summary>Reads http:// and file:// URLs; the download is done when the constructor returns.</summary>
	public class WWW {
		static readonly HttpClient client = new HttpClient();
		public byte[] bytes { get; private set; }
		/// <summary>Why the download failed; null when it did not.</summary>
		public string error { get; private set; }

		public WWW(string url) {
			try {
				if (url.StartsWith("file://")) {
					bytes = File.ReadAllBytes(url.Substring("file://".Length));
				} else {
					bytes = client.GetByteArrayAsync(url).GetAwaiter().GetResult();
				}
			} catch (Exception e) {
				bytes = new byte[0];
				error = e.Message;
				Debug.Log("WWW " + url + ": " + e.Message);
			}
		}

		public Texture2D texture {
			get {
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(bytes);
				return t;
			}
		}
	}
}
