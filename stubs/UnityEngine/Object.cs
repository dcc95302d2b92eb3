// Stand-in for UnityEngine.Object, Component and Behaviour: names, destruction, cloning and lookups.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId = 1;
		readonly int instanceId = nextId++;
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool IsDead(Object o) { return (object)o == null || o.destroyed || o is Component c && (object)c.owner != null && c.owner.destroyed; }

		public static implicit operator bool(Object o) { return !IsDead(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool deadA = IsDead(a), deadB = IsDead(b);
			if (deadA || deadB) return deadA && deadB;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsDead(this); }

		public override int GetHashCode() { return instanceId; }

		public static void Destroy(Object obj, float t = 0f)
		{
			if (IsDead(obj)) return;
			if (t > 0f)
			{
				EngineLoop.delayed.Add(new EngineLoop.Delayed { time = Time.time + t, action = () => Destroy(obj) });
				return;
			}
			EngineLoop.pendingDestroy.Add(obj);
			if (obj is GameObject go) go.MarkDestroying();
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
		{
			if (IsDead(obj)) return;
			if (obj is GameObject go) go.DestroyNow();
			else if (obj is Component c) c.gameObject.RemoveComponent(c);
			else obj.destroyed = true;
		}

		/// <summary>As in Unity, only a root object is kept; for a child it warns and does nothing.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component c ? c.gameObject : target as GameObject;
			if (go == null) return;
			if (go.transform.parent != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
			else go.dontDestroy = true;
		}

		public static Object Instantiate(Object original) { return Clone.Copy(original); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Clone.Copy(original);
			Transform t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
			// The copy has already been registered and activated inside Clone.Copy before this
			// position and rotation are set. Unity applies them before the clone's Awake runs.
			if (t != null) { t.position = position; t.rotation = rotation; }
			return copy;
		}
		public static Object Instantiate(Object original, Transform parent)
		{
			Object copy = Clone.Copy(original);
			Transform t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
			// Likewise, the copy is activated as a root before it gets this parent, whereas in
			// Unity the clone's Awake already sees the parent.
			if (t != null) t.SetParent(parent, false);
			return copy;
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone.Copy(original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in GameObject.all.ToArray())
			{
				if (!go || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) if (c && type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public Component GetComponent(string type) { return owner.GetComponent(type); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { owner.SendMessage(method, value, options); }
		public void BroadcastMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { owner.BroadcastMessage(method, value, options); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (owner == null || !owner.activeInHierarchy || !awoken) return;
				Lifecycle.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && owner != null && owner.activeInHierarchy; } }

		internal bool awoken, started;
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	/// <summary>Finds and calls Unity's message methods (Awake, Start, Update, ...) by name.</summary>
	internal static class Lifecycle
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string method, int argCount = 0)
		{
			lock (cache)
			{
				if (cache.TryGetValue((type, method + argCount), out MethodInfo found)) return found;
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == method && m.GetParameters().Length == argCount);
					if (found != null) break;
				}
				cache[(type, method + argCount)] = found;
				return found;
			}
		}

		internal static bool Has(Component c, string method) { return Find(c.GetType(), method) != null; }

		internal static object Call(Component c, string method, params object[] args)
		{
			MethodInfo m = Find(c.GetType(), method, args.Length);
			if (m == null) return null;
			object result;
			try
			{
				result = m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
			if (result is IEnumerator routine && c is MonoBehaviour mb) return mb.StartCoroutine(routine);
			return result;
		}

		/// <summary>Awake and OnEnable for a behaviour that has just become active in the hierarchy.</summary>
		internal static void Activate(Component c)
		{
			if (c is Behaviour b)
			{
				if (!b.awoken)
				{
					b.awoken = true;
					Call(c, "Awake");
					if (!c || !c.gameObject.activeInHierarchy) return;
				}
				if (b.enabled) Call(c, "OnEnable");
			}
		}
	}

	/// <summary>Instantiate: copies a GameObject with its children, components and serialized fields.</summary>
	internal static class Clone
	{
		internal static Object Copy(Object original)
		{
			if (original is GameObject go) return CopyTree(go);
			if (original is Component c)
			{
				GameObject copy = CopyTree(c.gameObject);
				return copy.GetComponent(c.GetType());
			}
			if (original is TextAsset ta) return new TextAsset(ta.text) { name = ta.name };
			// Any other Object, such as a Material or a Font, comes back as the same instance
			// rather than a copy, unlike Unity, whose Instantiate clones every Object.
			return original;
		}

		static GameObject CopyTree(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			GameObject copy = Build(original, null, map);
			copy.name = original.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localScale = original.transform.localScale;
			copy.transform.localRotation = original.transform.localRotation;
			copy.Register();
			copy.ActivateTree();
			return copy;
		}

		static GameObject Build(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(original.name, false) { placeholder = original.placeholder };
			copy.activeSelfField = original.activeSelf;
			map[original] = copy;
			map[original.transform] = copy.transform;
			if (parent != null) copy.transform.AttachTo(parent);
			foreach (Component c in original.components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.owner = copy;
				n.name = c.name;
				copy.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in original.transform.children.ToArray())
			{
				GameObject cc = Build(child.gameObject, copy.transform, map);
				cc.transform.localPosition = child.localPosition;
				cc.transform.localScale = child.localScale;
				cc.transform.localRotation = child.localRotation;
			}
			return copy;
		}

		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
				}
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType()))
				f.SetValue(to, Remap(f.GetValue(from), map));
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			if (value is EventDelegate d) return d.Remapped(x => map.TryGetValue(x, out Object copied) ? copied : x);
			if (value is Array arr)
			{
				Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			// Any other reference value, such as a Dictionary or an instance of a plain class, is
			// shared by the original and the copy. Unity deep-copies serializable plain classes
			// and does not copy types it cannot serialize, such as Dictionary.
			return value;
		}
	}
}
