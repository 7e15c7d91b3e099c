// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour (no engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 52, HideAndDontSave = 61 }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		static int s_nextId;
		internal bool m_destroyed;
		readonly int m_id = ++s_nextId;

		string m_name;

		public string name
		{
			get { return this is Component c && c.m_gameObject != null ? c.m_gameObject.name : m_name; }
			set
			{
				if (this is Component c && c.m_gameObject != null)
					c.m_gameObject.name = value;
				else
					m_name = value;
			}
		}
		public HideFlags hideFlags { get; set; }

		public int GetInstanceID()
		{
			return m_id;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			return this == other as Object;
		}

		public override int GetHashCode()
		{
			return m_id;
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
				return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static void Destroy(Object obj, float t = 0f)
		{
			if (!IsNull(obj))
				PlayerLoop.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
		{
			if (!IsNull(obj))
				PlayerLoop.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
				go.transform.root.gameObject.m_dontDestroy = true;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			T copy = Instantiate(original);
			GameObject go = copy as GameObject ?? (copy as Component)?.gameObject;
			go?.transform.SetParent(parent, false);
			return copy;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			GameObject go = copy as GameObject ?? (copy as Component)?.gameObject;
			if (go != null)
			{
				go.transform.position = position;
				go.transform.rotation = rotation;
			}
			return copy;
		}

		public static Object Instantiate(Object original)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is Component c)
				return Cloner.Clone(c.gameObject).GetComponent(c.GetType());
			if (original is GameObject g)
				return Cloner.Clone(g);
			Object asset = (Object)Activator.CreateInstance(original.GetType(), true);
			Cloner.CopyFields(original, asset, null, true);
			asset.name = original.name + "(Clone)";
			return asset;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			if (typeof(GameObject).IsAssignableFrom(type))
				return PlayerLoop.Objects.Where(g => g.activeInHierarchy).ToArray();
			List<Object> found = new List<Object>();
			foreach (GameObject go in PlayerLoop.Objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.m_components)
						if (type.IsInstanceOfType(c) && !c.m_destroyed)
							found.Add(c);
			// As in Unity, the array is of the type asked for, so a cast to T[] holds.
			Object[] typed = typeof(Object).IsAssignableFrom(type) ? (Object[])Array.CreateInstance(type, found.Count) : new Object[found.Count];
			found.CopyTo(typed);
			return typed;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_dontDestroy;
		internal readonly bool m_isPrefab;
		Transform m_transform;

		public string tag = "Untagged";
		public int layer;
		public bool isStatic;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_isPrefab = PlayerLoop.BuildingPrefab;
			m_transform = (Transform)AddComponent(typeof(Transform));
			if (!m_isPrefab)
				PlayerLoop.Objects.Add(this);
			foreach (Type t in components)
				AddComponent(t);
		}

		public Transform transform
		{
			get { return m_transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return m_activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (!m_activeSelf || m_destroyed || m_isPrefab)
					return false;
				Transform parent = m_transform.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		public bool active
		{
			get { return activeSelf; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (value == m_activeSelf)
				return;
			List<GameObject> tree = Descendants().ToList();
			bool[] before = tree.Select(g => g.activeInHierarchy).ToArray();
			m_activeSelf = value;
			for (int i = 0; i < tree.Count; i++)
				if (before[i] != tree[i].activeInHierarchy)
					tree[i].ActiveChanged(!before[i]);
		}

		internal void ActiveChanged(bool nowActive)
		{
			foreach (Component c in m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_destroyed)
					continue;
				if (nowActive)
				{
					mb.AwakeOnce();
					if (mb.enabled && gameObject.activeInHierarchy)
						mb.Call("OnEnable");
				}
				else if (mb.enabled && mb.m_awoken)
					mb.Call("OnDisable");
			}
		}

		internal IEnumerable<GameObject> Descendants()
		{
			yield return this;
			foreach (Transform child in m_transform.m_children.ToArray())
				foreach (GameObject g in child.gameObject.Descendants())
					yield return g;
		}

		public bool CompareTag(string t)
		{
			return tag == t;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && GetComponent(t) == null)
						AddComponent(t);
			Component c = AddComponentRaw(type);
			if (c is MonoBehaviour mb && activeInHierarchy && !PlayerLoop.Cloning)
			{
				mb.AwakeOnce();
				if (mb.enabled && activeInHierarchy && !mb.m_destroyed)
					mb.Call("OnEnable");
			}
			return c;
		}

		internal Component AddComponentRaw(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c) && !c.m_destroyed)
					return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			return m_components.FirstOrDefault(c => c.GetType().Name == type && !c.m_destroyed);
		}

		public T[] GetComponents<T>()
		{
			return GetComponents(typeof(T)).Cast<T>().ToArray();
		}

		public Component[] GetComponents(Type type)
		{
			return m_components.Where(c => type.IsInstanceOfType(c) && !c.m_destroyed).ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			return GetComponentsInChildren(type, includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			return Descendants().Where(g => includeInactive || g.activeInHierarchy || g.m_isPrefab)
				.SelectMany(g => g.GetComponents(type)).ToArray();
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_transform; t != null; t = t.parent)
			{
				Component c = t.gameObject.GetComponent(type);
				if (c != null)
					return c;
			}
			return null;
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			for (Transform t = m_transform; t != null; t = t.parent)
				found.AddRange(t.gameObject.GetComponents<T>());
			return found.ToArray();
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_destroyed)
					received |= mb.Call(methodName, value, true);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (GameObject g in Descendants().Where(g => g.activeInHierarchy).ToArray())
				g.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			for (Transform t = m_transform; t != null; t = t.parent)
				t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				// As in Unity, a path starts at a root object only when it begins with '/'; else at any object of that name.
				string[] parts = name.Trim('/').Split('/');
				foreach (GameObject root in PlayerLoop.Objects.Where(g => (g.transform.parent == null || !name.StartsWith("/")) && g.activeInHierarchy && g.name == parts[0]).ToArray())
				{
					Transform found = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
					if (found != null && found.gameObject.activeInHierarchy)
						return found.gameObject;
				}
				return null;
			}
			return PlayerLoop.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectsWithTag(tag).FirstOrDefault();
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindWithTag(tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return PlayerLoop.Objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return m_gameObject.transform; }
		}

		public string tag
		{
			get { return m_gameObject.tag; }
			set { m_gameObject.tag = value; }
		}

		public bool CompareTag(string t)
		{
			return m_gameObject.tag == t;
		}

		public T GetComponent<T>()
		{
			return m_gameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return m_gameObject.GetComponent(type);
		}

		public Component GetComponent(string type)
		{
			return m_gameObject.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return m_gameObject.GetComponents<T>();
		}

		public Component[] GetComponents(Type type)
		{
			return m_gameObject.GetComponents(type);
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return m_gameObject.GetComponentInChildren<T>(includeInactive);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			return m_gameObject.GetComponentInChildren(type, includeInactive);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return m_gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			return m_gameObject.GetComponentsInChildren(type, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return m_gameObject.GetComponentInParent<T>();
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			return m_gameObject.GetComponentsInParent<T>(includeInactive);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			m_gameObject.SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			m_gameObject.SendMessage(methodName, value, options);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			m_gameObject.BroadcastMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			m_gameObject.BroadcastMessage(methodName, parameter, options);
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			m_gameObject.SendMessageUpwards(methodName, value, options);
		}
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
					return;
				m_enabled = value;
				if (this is MonoBehaviour mb && mb.m_awoken && gameObject.activeInHierarchy)
					mb.Call(value ? "OnEnable" : "OnDisable");
			}
		}

		internal void SetEnabledRaw(bool value)
		{
			m_enabled = value;
		}

		public bool isActiveAndEnabled
		{
			get { return m_enabled && !m_destroyed && gameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken;
		internal bool m_started;
		internal readonly List<PlayerLoop.Routine> m_routines = new List<PlayerLoop.Routine>();
		internal readonly List<PlayerLoop.Invocation> m_invokes = new List<PlayerLoop.Invocation>();

		public bool useGUILayout { get; set; }

		internal void AwakeOnce()
		{
			if (m_awoken)
				return;
			m_awoken = true;
			PlayerLoop.Behaviours.Add(this);
			Call("Awake");
		}

		static readonly Dictionary<(Type, string), MethodInfo[]> s_methods = new Dictionary<(Type, string), MethodInfo[]>();

		internal static MethodInfo[] FindMethods(Type type, string name)
		{
			if (!s_methods.TryGetValue((type, name), out MethodInfo[] found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())));
				found = list.ToArray();
				s_methods[(type, name)] = found;
			}
			return found;
		}

		// Calls a message method by name as the engine does: one with a parameter when a value is sent, else one without.
		internal bool Call(string methodName, object value = null, bool withValue = false)
		{
			MethodInfo[] methods = FindMethods(GetType(), methodName);
			if (methods.Length == 0)
				return false;
			MethodInfo m = methods.FirstOrDefault(x => x.GetParameters().Length == (withValue && value != null ? 1 : 0))
				?? methods.FirstOrDefault(x => x.GetParameters().Length == 1 && (value == null ? !x.GetParameters()[0].ParameterType.IsValueType : x.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
				?? methods.FirstOrDefault(x => x.GetParameters().Length == 0);
			if (m == null)
				return false;
			object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
			try
			{
				object result = m.Invoke(this, args);
				if (result is IEnumerator routine)
					StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return PlayerLoop.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo m = FindMethods(GetType(), methodName).FirstOrDefault();
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
			return PlayerLoop.Start(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			foreach (PlayerLoop.Routine r in m_routines.Where(r => r.m_methodName == methodName))
				r.m_stopped = true;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (PlayerLoop.Routine r in m_routines.Where(r => r.m_root == routine))
				r.m_stopped = true;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
				routine.m_routine.m_stopped = true;
		}

		public void StopAllCoroutines()
		{
			foreach (PlayerLoop.Routine r in m_routines)
				r.m_stopped = true;
		}

		public void Invoke(string methodName, float time)
		{
			m_invokes.Add(new PlayerLoop.Invocation(methodName, Time.time + time, -1f));
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			m_invokes.Add(new PlayerLoop.Invocation(methodName, Time.time + time, repeatRate));
		}

		public void CancelInvoke()
		{
			m_invokes.Clear();
		}

		public void CancelInvoke(string methodName)
		{
			m_invokes.RemoveAll(i => i.m_method == methodName);
		}

		public bool IsInvoking(string methodName)
		{
			return m_invokes.Any(i => i.m_method == methodName);
		}

		public bool IsInvoking()
		{
			return m_invokes.Count > 0;
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
