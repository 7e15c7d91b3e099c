// Stand-in for UnityEngine's Resources, ScriptableObject and Instantiate's copying: prefabs and data assets are small JSON
// files resources/<path>.json; art and sound come back as blank named placeholders (no engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			return so;
		}
	}

	public static class Resources
	{
		static readonly Dictionary<(string, Type), Object> s_cache = new Dictionary<(string, Type), Object>();
		static string s_root;

		// The resources folder: PROGRAM_RESOURCES, else the "resources" folder beside Program.sln above the program or the working folder.
		public static string Root
		{
			get
			{
				if (s_root != null)
					return s_root;
				s_root = Environment.GetEnvironmentVariable("PROGRAM_RESOURCES");
				foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
					for (DirectoryInfo d = new DirectoryInfo(start); d != null && s_root == null; d = d.Parent)
						if (File.Exists(Path.Combine(d.FullName, "Program.sln")))
							s_root = Path.Combine(d.FullName, "resources");
				return s_root ?? (s_root = Path.Combine(Directory.GetCurrentDirectory(), "resources"));
			}
		}

		internal static void ClearCache()
		{
			s_cache.Clear();
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type type)
		{
			if (s_cache.TryGetValue((path, type), out Object cached))
				return cached;
			string file = Path.Combine(Root, path + ".json");
			Object result = null;
			if (File.Exists(file))
			{
				JsonElement json = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }).RootElement;
				if (typeof(ScriptableObject).IsAssignableFrom(type))
				{
					result = ScriptableObject.CreateInstance(type);
					JsonAssets.SetFields(result, json, null);
				}
				else if (type.IsAssignableFrom(typeof(GameObject)))
					result = JsonAssets.BuildPrefab(json);
				else if (typeof(Component).IsAssignableFrom(type))
					result = JsonAssets.BuildPrefab(json).GetComponent(type);
			}
			else if (!typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
			{
				result = (Object)Activator.CreateInstance(type, true);
				result.name = Path.GetFileName(path);
			}
			if (result != null)
				result.name = result.name ?? Path.GetFileName(path);
			s_cache[(path, type)] = result;
			return result;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { isDone = true };
		}
	}

	// Reads prefabs and assets from JSON: {"name", "active", "tag", "layer", "position", "rotation" (euler), "scale",
	// "components": [{"type": "Name", "field": value ...}], "children": [...]}. A value {"ref": "child/path"} points at an
	// object of the prefab (or a component of the field's type on it), {"resource": "path"} at another resource.
	static class JsonAssets
	{
		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

		internal static Type FindType(string name)
		{
			if (!s_types.TryGetValue(name, out Type found))
			{
				found = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
					.FirstOrDefault(t => t.FullName == name || t.Name == name);
				s_types[name] = found;
			}
			return found;
		}

		internal static GameObject BuildPrefab(JsonElement json)
		{
			List<(Component, JsonElement)> fields = new List<(Component, JsonElement)>();
			PlayerLoop.BuildingPrefab = true;
			GameObject root;
			try
			{
				root = Build(json, null, fields);
			}
			finally
			{
				PlayerLoop.BuildingPrefab = false;
			}
			foreach ((Component c, JsonElement e) in fields)
				SetFields(c, e, root);
			return root;
		}

		static GameObject Build(JsonElement json, Transform parent, List<(Component, JsonElement)> fields)
		{
			GameObject go = new GameObject(json.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject");
			go.transform.SetParentRaw(parent);
			if (json.TryGetProperty("active", out JsonElement active))
				go.m_activeSelf = active.GetBoolean();
			if (json.TryGetProperty("tag", out JsonElement tag))
				go.tag = tag.GetString();
			if (json.TryGetProperty("layer", out JsonElement layer))
				go.layer = layer.GetInt32();
			if (json.TryGetProperty("position", out JsonElement pos))
				go.transform.m_localPosition = (Vector3)Convert(pos, typeof(Vector3), null);
			if (json.TryGetProperty("rotation", out JsonElement rot))
				go.transform.m_localRotation = Quaternion.Euler((Vector3)Convert(rot, typeof(Vector3), null));
			if (json.TryGetProperty("scale", out JsonElement scale))
				go.transform.m_localScale = (Vector3)Convert(scale, typeof(Vector3), null);
			if (json.TryGetProperty("components", out JsonElement comps))
				foreach (JsonElement c in comps.EnumerateArray())
				{
					string typeName = c.GetProperty("type").GetString();
					Type type = FindType(typeName);
					if (type == null)
					{
						Debug.LogError("Prefab component type not found: " + typeName);
						continue;
					}
					// the Transform, or one a RequireComponent already added, is the prefab's own
					Component existing = go.m_components.FirstOrDefault(x => x.GetType() == type && !fields.Any(f => f.Item1 == x));
					fields.Add((existing ?? go.AddComponent(type), c));
				}
			if (json.TryGetProperty("children", out JsonElement children))
				foreach (JsonElement child in children.EnumerateArray())
					Build(child, go.transform, fields);
			return go;
		}

		internal static void SetFields(object target, JsonElement json, GameObject root)
		{
			foreach (JsonProperty p in json.EnumerateObject())
			{
				if (p.Name == "type" && target is Component)
					continue;
				MemberInfo member = null;
				for (Type t = target.GetType(); t != null && member == null; t = t.BaseType)
					member = (MemberInfo)t.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						?? t.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (member is FieldInfo f)
					f.SetValue(target, Convert(p.Value, f.FieldType, root));
				else if (member is PropertyInfo prop && prop.CanWrite)
					prop.SetValue(target, Convert(p.Value, prop.PropertyType, root));
				else
					Debug.LogError("No field " + p.Name + " on " + target.GetType().Name);
			}
		}

		static object Convert(JsonElement json, Type type, GameObject root)
		{
			if (json.ValueKind == JsonValueKind.Null)
				return null;
			if (json.ValueKind == JsonValueKind.Object && json.TryGetProperty("ref", out JsonElement refPath))
			{
				string path = refPath.GetString();
				Transform t = path == "" || path == "." ? root.transform : root.transform.Find(path);
				if (t == null)
					return null;
				if (type == typeof(GameObject))
					return t.gameObject;
				return t.gameObject.GetComponent(type);
			}
			if (json.ValueKind == JsonValueKind.Object && json.TryGetProperty("resource", out JsonElement res))
				return Resources.Load(res.GetString(), type);
			if (type == typeof(string))
				return json.GetString();
			if (type == typeof(object))
				return json.ValueKind == JsonValueKind.String ? json.GetString() : (object)json.GetDouble();
			if (type.IsEnum)
				return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString()) : Enum.ToObject(type, json.GetInt64());
			if (type.IsPrimitive)
				return System.Convert.ChangeType(json.ValueKind == JsonValueKind.True || json.ValueKind == JsonValueKind.False ? json.GetBoolean() : (object)json.GetDouble(), type);
			if (type.IsArray)
			{
				JsonElement[] items = json.EnumerateArray().ToArray();
				Array array = Array.CreateInstance(type.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++)
					array.SetValue(Convert(items[i], type.GetElementType(), root), i);
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JsonElement item in json.EnumerateArray())
					list.Add(Convert(item, type.GetGenericArguments()[0], root));
				return list;
			}
			object value = Activator.CreateInstance(type, true);
			if (json.ValueKind == JsonValueKind.Array)
			{
				// A vector, quaternion or colour written as [x, y, z ...]: fills the float fields in order.
				FieldInfo[] floats = type.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => f.FieldType == typeof(float)).ToArray();
				int i = 0;
				foreach (JsonElement item in json.EnumerateArray())
					floats[i++].SetValue(value, item.GetSingle());
				return value;
			}
			SetFields(value, json, root);
			return value;
		}
	}

	// What Instantiate copies: the whole hierarchy, with the engine's own components copied whole and the game's
	// components given their serialized fields (public or [SerializeField]); references inside the copy point at the copy.
	static class Cloner
	{
		internal static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool outer = !PlayerLoop.Cloning;
			PlayerLoop.Cloning = true;
			GameObject copy;
			try
			{
				copy = CloneTree(original, null, map);
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Key is Component && !(pair.Key is Transform))
						CopyFields(pair.Key, pair.Value, map, pair.Key.GetType().Assembly == typeof(Object).Assembly);
			}
			finally
			{
				PlayerLoop.Cloning = !outer;
			}
			copy.name = original.name + "(Clone)";
			if (outer)
				foreach (GameObject g in copy.Descendants().ToArray())
					if (g.activeInHierarchy)
						g.ActiveChanged(true);
			return copy;
		}

		static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(original.name);
			map[original] = go;
			map[original.transform] = go.transform;
			go.m_activeSelf = original.m_activeSelf;
			go.tag = original.tag;
			go.layer = original.layer;
			go.transform.SetParentRaw(parent);
			go.transform.m_localPosition = original.transform.m_localPosition;
			go.transform.m_localRotation = original.transform.m_localRotation;
			go.transform.m_localScale = original.transform.m_localScale;
			foreach (Component c in original.m_components)
				if (!(c is Transform) && !c.m_destroyed)
					map[c] = go.AddComponentRaw(c.GetType());
			foreach (Transform child in original.transform.m_children)
				CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, bool all)
		{
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// the engine's own serializable values (AnimationCurve's keys ...) keep all their data, as Unity's serializer does
					bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || t.Assembly == typeof(Object).Assembly) && !f.IsNotSerialized && !f.IsInitOnly;
					if (all || serialized)
						f.SetValue(to, all ? Remap(f.GetValue(from), map) : CopyValue(f.GetValue(from), f.FieldType, map, f.GetValue(to)));
				}
			if (from is Behaviour b)
				((Behaviour)to).SetEnabledRaw(b.enabled);
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			return value is Object o && map != null && map.TryGetValue(o, out Object mapped) ? mapped : value;
		}

		static object CopyValue(object value, Type type, Dictionary<Object, Object> map, object fallback)
		{
			if (value == null || value is string || type.IsValueType)
				return value;
			if (value is Object)
				return Remap(value, map);
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), array.GetType().GetElementType(), map, null), i);
				return copy;
			}
			if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					copy.Add(CopyValue(item, type.GetGenericArguments()[0], map, null));
				return copy;
			}
			if (value.GetType().IsSerializable && !(value is Delegate))
			{
				// as Unity's serializer: the parameterless constructor when there is one, else an uninitialized object
				object copy = value.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(value.GetType(), true)
					: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(value.GetType());
				CopyFields(value, copy, map, false);
				return copy;
			}
			return fallback;
		}
	}
}
