// Stand-in for UnityEngine.GameObject: components, activation, lookups and scene placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();

		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfField = true;
		internal bool placeholder;
		internal bool registered;
		internal bool dontDestroy;
		readonly Transform t;

		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type type in components) AddComponent(type);
		}

		internal GameObject(string name, bool register)
		{
			this.name = name;
			t = new Transform { owner = this };
			components.Add(t);
			if (register) Register();
		}

		/// <summary>A scene or prefab object whose content is not written: lookups create what they ask for.</summary>
		internal static GameObject Placeholder(string name, bool register = true)
		{
			var go = new GameObject(name, false) { placeholder = true };
			if (register) go.Register();
			return go;
		}

		internal void Register()
		{
			if (registered) return;
			registered = true;
			all.Add(this);
			foreach (Transform child in t.children) child.gameObject.Register();
		}

		public Transform transform { get { return t; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfField; } }

		public bool activeInHierarchy
		{
			get { return registered && !destroyed && activeSelfField && (t.parent == null || t.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (activeSelfField == value) return;
			bool before = activeInHierarchy;
			if (!value) SetTreeActive(false, before);
			activeSelfField = value;
			if (value && activeInHierarchy) ActivateTree();
		}

		void SetTreeActive(bool value, bool wasActive)
		{
			if (!wasActive) return;
			foreach (Transform child in t.children.ToArray())
				if (child.gameObject.activeSelfField) child.gameObject.SetTreeActive(value, true);
			foreach (Component c in components.ToArray())
				if (c is Behaviour b && b.awoken && b.enabled) Lifecycle.Call(c, "OnDisable");
			if (this is GameObject) EngineLoop.StopCoroutinesOf(this);
		}

		internal void ActivateTree()
		{
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray())
			{
				if (!activeInHierarchy) return;
				if (c) Lifecycle.Activate(c);
			}
			foreach (Transform child in t.children.ToArray()) child.gameObject.ActivateTree();
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponents<Component>().All(x => !r.type.IsInstanceOfType(x))) AddComponent(r.type);
			var c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			components.Add(c);
			if (placeholder) FillPlaceholderFields(c);
			if (activeInHierarchy) Lifecycle.Activate(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>How deep placeholder content is made: fields of fields stop here, so chains that refer back end.</summary>
		const int FillDepth = 6;
		static int filling;

		void FillPlaceholderFields(Component c)
		{
			if (filling >= FillDepth) return;
			filling++;
			try
			{
				foreach (FieldInfo f in Clone.SerializedFields(c.GetType()))
				{
					if (f.GetValue(c) != null) continue;
					if (f.FieldType == typeof(GameObject))
						f.SetValue(c, ChildPlaceholder(f.Name));
					else if (f.FieldType.IsInstanceOfType(c))
						f.SetValue(c, c);
					else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
						f.SetValue(c, f.FieldType == typeof(Transform) ? ChildPlaceholder(f.Name).transform : ChildPlaceholder(f.Name).GetComponent(f.FieldType));
				}
			}
			finally
			{
				filling--;
			}
		}

		internal GameObject ChildPlaceholder(string childName)
		{
			GameObject child = Placeholder(childName, false);
			child.transform.AttachTo(t);
			if (registered) child.Register();
			return child;
		}

		internal void RemoveComponent(Component c)
		{
			if (c is Behaviour b && b.awoken && b.enabled && activeInHierarchy) Lifecycle.Call(c, "OnDisable");
			if (c is Behaviour b2 && b2.awoken) Lifecycle.Call(c, "OnDestroy");
			components.Remove(c);
			c.destroyed = true;
		}

		public Component GetComponent(Type type)
		{
			Component found = components.FirstOrDefault(c => c && type.IsInstanceOfType(c));
			// Unlike Unity, which gives null when no component matches, a placeholder object adds
			// the missing concrete component here and returns that.
			if (found == null && placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface)
				found = AddComponent(type);
			return found;
		}

		public Component GetComponent(string type)
		{
			return components.FirstOrDefault(c => c && c.GetType().Name == type);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T[] GetComponents<T>() { return components.Where(c => c && c is T).Cast<T>().ToArray(); }

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T found = GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
			// A placeholder with no match in its tree falls back to GetComponent, which adds the
			// component; Unity would give null.
			if (found == null && placeholder) found = GetComponent<T>();
			return found;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}

		void Collect<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy && registered) return;
			list.AddRange(GetComponents<T>());
			foreach (Transform child in t.children) child.gameObject.Collect(list, includeInactive);
		}

		/// <summary>
		/// Inactive parents are searched here too, whereas Unity's GetComponentInParent without
		/// includeInactive looks only at active objects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform p = t; p != null; p = p.parent)
			{
				T found = p.gameObject.GetComponents<T>().FirstOrDefault();
				if (found != null) return found;
			}
			return default(T);
		}

		/// <summary>
		/// includeInactive is ignored: inactive parents are always searched, whereas Unity skips
		/// them unless it is true.
		/// </summary>
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			for (Transform p = t; p != null; p = p.parent) list.AddRange(p.gameObject.GetComponents<T>());
			return list.ToArray();
		}

		/// <summary>
		/// options is ignored: with RequireReceiver, Unity logs an error when no component has the
		/// method, but this stub stays silent.
		/// </summary>
		public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (Component c in components.ToArray())
			{
				if (!(c is MonoBehaviour)) continue;
				if (Lifecycle.Find(c.GetType(), method, 1) != null) Lifecycle.Call(c, method, value);
				else if (Lifecycle.Find(c.GetType(), method, 0) != null) Lifecycle.Call(c, method);
			}
		}

		public void BroadcastMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			SendMessage(method, value, options);
			foreach (Transform child in t.children.ToArray())
				if (child.gameObject.activeInHierarchy) child.gameObject.BroadcastMessage(method, value, options);
		}

		/// <summary>Finds an active object by name, or by a path such as "UI Root/Panel/Label".</summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in all.ToArray())
			{
				if (!go || go.t.parent != null || !go.activeInHierarchy) continue;
				if (parts.Length > 1)
				{
					if (go.name != parts[0]) continue;
					Transform found = go.t.Find(string.Join("/", parts.Skip(1)));
					if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
					continue;
				}
				GameObject hit = go.FindInTree(name);
				if (hit != null) return hit;
			}
			return null;
		}

		GameObject FindInTree(string name)
		{
			if (!activeInHierarchy) return null;
			if (this.name == name) return this;
			foreach (Transform child in t.children)
			{
				GameObject hit = child.gameObject.FindInTree(name);
				if (hit != null) return hit;
			}
			return null;
		}

		internal void MarkDestroying()
		{
			foreach (Transform child in t.children) child.gameObject.MarkDestroying();
		}

		internal void DestroyNow()
		{
			if (destroyed) return;
			if (activeInHierarchy) SetTreeActive(false, true);
			DestroyTree();
			t.Detach();
		}

		void DestroyTree()
		{
			foreach (Transform child in t.children.ToArray()) child.gameObject.DestroyTree();
			foreach (Component c in components.ToArray())
			{
				if (c is Behaviour b && b.awoken) Lifecycle.Call(c, "OnDestroy");
				c.destroyed = true;
			}
			EngineLoop.StopCoroutinesOf(this);
			destroyed = true;
			all.Remove(this);
		}
	}
}
