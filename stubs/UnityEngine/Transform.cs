// Stand-in for the engine's Transform and RectTransform: a parent/child tree with local position,
// rotation and scale. FindChild on a scene or prefab object makes a blank child where the scene
// would have held one.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	public class Transform : Component, IEnumerable {
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTrans;
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; }
		public Vector3 localScale { get; set; }

		public Transform() {
			localRotation = Quaternion.identity;
			localScale = new Vector3(1, 1, 1);
		}

		internal void CopyFrom(Transform t) {
			localPosition = t.localPosition;
			localRotation = t.localRotation;
			localScale = t.localScale;
			RectTransform from = t as RectTransform, to = this as RectTransform;
			if (from != null && to != null) to.sizeDelta = from.sizeDelta;
		}

		public Transform parent {
			get { return parentTrans; }
			// Unlike Unity, whose parent setter keeps world position, rotation and scale, this
			// stub restores only world position and rotation, so localScale stays unchanged and
			// the world scale follows the new parent's lossyScale.
			set {
				Vector3 pos = position;
				Quaternion rot = rotation;
				SetParentLocal(value);
				position = pos;
				rotation = rot;
			}
		}

		internal void SetParentLocal(Transform p) {
			if (parentTrans != null) parentTrans.children.Remove(this);
			parentTrans = p;
			if (p != null) p.children.Add(this);
		}

		public Transform root { get { return parentTrans == null ? this : parentTrans.root; } }
		public int childCount { get { return children.Count; } }

		public Vector3 position {
			get { return parentTrans == null ? localPosition : parentTrans.TransformPoint(localPosition); }
			set { localPosition = parentTrans == null ? value : parentTrans.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentTrans == null ? localRotation : parentTrans.rotation * localRotation; }
			set { localRotation = parentTrans == null ? value : Quaternion.Inverse(parentTrans.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }

		internal Vector3 lossyScale {
			get {
				Vector3 s = localScale;
				return parentTrans == null ? s : Vector3.Scale(parentTrans.lossyScale, s);
			}
		}

		public Vector3 TransformPoint(Vector3 p) {
			return position + rotation * Vector3.Scale(lossyScale, p);
		}

		Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 s = lossyScale;
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
		}

		public void Rotate(Vector3 euler) { localRotation = localRotation * Quaternion.Euler(euler.x, euler.y, euler.z); }

		public void LookAt(Transform target) {
			Vector3 d = target.position - position;
			float yaw = Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg;
			float pitch = -Mathf.Atan2(d.y, Mathf.Sqrt(d.x * d.x + d.z * d.z)) * Mathf.Rad2Deg;
			rotation = Quaternion.Euler(pitch, yaw, 0);
		}

		public Transform FindChild(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				Transform found = null;
				foreach (Transform c in t.children) {
					if (!c.gameObject.destroyed && c.gameObject.name == part) { found = c; break; }
				}
				if (found == null) {
					if (!t.gameObject.placeholder) return null;
					GameObject blank = new GameObject(part, true, t.gameObject.isPrefab);
					blank.transform.SetParentLocal(t);
					found = blank.transform;
				}
				t = found;
			}
			return t;
		}

		public Transform Find(string path) { return FindChild(path); }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta { get; set; }
		/// <summary>
		/// Unlike Unity, where this is measured from the anchors to the pivot, this stub reads and
		/// writes localPosition x and y directly and leaves z as it was.
		/// </summary>
		public Vector2 anchoredPosition {
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}
}
