// Stand-in for the engine's physics, plain: every collider is a box without rotation (a BoxCollider
// its center and size, another collider a unit box) scaled by its object's lossy scale. Once a
// frame, pairs of boxes that begin to overlap get OnTriggerEnter; Raycast meets the nearest box. No
// rigid bodies, forces, gravity, animation or particle collisions.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public struct Ray {
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit {
		internal Collider hitCollider;
		internal Vector3 hitPoint;
		internal float hitDistance;
		public Collider collider { get { return hitCollider; } }
		public Transform transform { get { return hitCollider == null ? null : hitCollider.transform; } }
		public Vector3 point { get { return hitPoint; } }
		public float distance { get { return hitDistance; } }
	}

	public struct LayerMask {
		public static int GetMask(params string[] layerNames) { return 0; }
	}

	public static class Physics {
		static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, -1); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, -1); }

		/// <summary>The nearest box that the ray meets within maxDistance; a box the ray starts in is not met.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit();
			Vector3 d = ray.direction / (float)Math.Sqrt(ray.direction.sqrMagnitude);
			float best = maxDistance;
			foreach (Collider c in Colliders()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Vector3 min, max;
				Box(c, out min, out max);
				float enter = 0f, exit = float.PositiveInfinity;
				bool inside = true;
				float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, dir = { d.x, d.y, d.z };
				float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
				for (int i = 0; i < 3 && enter <= exit; i++) {
					if (o[i] < lo[i] || o[i] > hi[i]) inside = false;
					if (dir[i] == 0f) {
						if (o[i] < lo[i] || o[i] > hi[i]) enter = float.PositiveInfinity;
						continue;
					}
					float t1 = (lo[i] - o[i]) / dir[i], t2 = (hi[i] - o[i]) / dir[i];
					enter = Math.Max(enter, Math.Min(t1, t2));
					exit = Math.Min(exit, Math.Max(t1, t2));
				}
				if (inside || enter > exit || enter > best) continue;
				best = enter;
				hitInfo.hitCollider = c;
				hitInfo.hitDistance = enter;
				hitInfo.hitPoint = ray.origin + d * enter;
			}
			return hitInfo.hitCollider != null;
		}

		static List<Collider> Colliders() {
			List<Collider> list = new List<Collider>();
			foreach (GameObject g in EngineLoop.roots) {
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components) {
					Collider col = c as Collider;
					if (col != null && col.enabled && !col.destroyed) list.Add(col);
				}
			}
			return list;
		}

		static void Box(Collider c, out Vector3 min, out Vector3 max) {
			BoxCollider b = c as BoxCollider;
			Vector3 scale = c.transform.lossyScale;
			Vector3 center = c.transform.position + Vector3.Scale(scale, b == null ? Vector3.zero : b.center);
			Vector3 half = Vector3.Scale(scale, b == null ? new Vector3(1, 1, 1) : b.size) / 2f;
			half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
			min = center - half;
			max = center + half;
		}

		/// <summary>Sends OnTriggerEnter to both sides of each pair of boxes that began to overlap this frame.</summary>
		internal static void Step() {
			List<Collider> all = Colliders();
			Vector3[] min = new Vector3[all.Count], max = new Vector3[all.Count];
			for (int i = 0; i < all.Count; i++) Box(all[i], out min[i], out max[i]);
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			List<KeyValuePair<Collider, Collider>> began = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < all.Count; i++) {
				for (int j = i + 1; j < all.Count; j++) {
					if (all[i].transform.root == all[j].transform.root) continue;
					if (min[i].x >= max[j].x || min[j].x >= max[i].x || min[i].y >= max[j].y || min[j].y >= max[i].y || min[i].z >= max[j].z || min[j].z >= max[i].z) continue;
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(all[i], all[j]);
					now.Add(pair);
					if (!touching.Contains(pair)) began.Add(pair);
				}
			}
			touching = now;
			foreach (KeyValuePair<Collider, Collider> pair in began) {
				Enter(pair.Key, pair.Value);
				Enter(pair.Value, pair.Key);
			}
		}

		// The message goes to the scripts of the collider's object and of that object's root.
		static void Enter(Collider self, Collider other) {
			if (self.destroyed || other.destroyed) return;
			GameObject g = self.gameObject, root = self.transform.root.gameObject;
			g.SendMessage("OnTriggerEnter", other, true, false);
			if (root != g) root.SendMessage("OnTriggerEnter", other, true, false);
		}

		internal static void Clear() { touching.Clear(); }
	}
}
