// Stand-in for UnityEngine.Transform: the hierarchy, lookups by name or path, and plain positions.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Quaternion localRotation { get; set; } = Quaternion.identity;

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// World rotation here is just the local rotation, and position and lossyScale ignore every
		/// parent's rotation, unlike Unity, which composes rotations down the hierarchy.
		/// </summary>
		public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }
		public Vector3 eulerAngles { get { return localEulerAngles; } set { localEulerAngles = value; } }

		public Vector3 lossyScale
		{
			get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); }
		}

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition); }
			set { localPosition = parent == null ? value : Vector3.Scale(value - parent.position, Vector3.Inverse(parent.lossyScale)); }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Transform root { get { return parent == null ? this : parent.root; } }
		public int childCount { get { return children.Count; } }

		public void SetParent(Transform newParent) { SetParent(newParent, true); }

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			bool wasActive = gameObject.activeInHierarchy;
			Vector3 world = position;
			Detach();
			if (newParent != null) AttachTo(newParent);
			if (worldPositionStays) position = world;
			if (newParent != null && newParent.gameObject.registered) gameObject.Register();
			if (!wasActive && gameObject.activeInHierarchy) gameObject.ActivateTree();
		}

		internal void AttachTo(Transform newParent)
		{
			parentTransform = newParent;
			newParent.children.Add(this);
		}

		internal void Detach()
		{
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = null;
		}

		public Transform GetChild(int index) { return children[index]; }

		/// <summary>Finds a child by name or by a path such as "ButtonArea/OKButton"; a placeholder creates the missing steps.</summary>
		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = current.children.FirstOrDefault(c => c && c.name == part);
				if (next == null)
				{
					// Unity returns null at any missing step; here a placeholder object creates
					// it.
					if (!current.gameObject.placeholder) return null;
					next = current.gameObject.ChildPlaceholder(part).transform;
				}
				current = next;
			}
			return current;
		}

		public Transform FindChild(string path) { return Find(path); }

		public Vector3 InverseTransformPoint(Vector3 p) { return Vector3.Scale(p - position, Vector3.Inverse(lossyScale)); }

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}
}
