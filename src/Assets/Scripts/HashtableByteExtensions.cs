using System;
using System.Collections;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace TelneFen.Support
{
	// Turns the hashtables the game sends over the network into bytes (UTF-8 JSON, each value tagged with its type) and back.
	public static class HashtableByteExtensions
	{
		public static byte[] toBytes(this Hashtable table)
		{
			return Encoding.UTF8.GetBytes(JsonSerializer.Serialize(Encode(table)));
		}

		public static Hashtable hashtableFromBytes(this byte[] bytes)
		{
			return (Hashtable)Decode(JsonDocument.Parse(Encoding.UTF8.GetString(bytes)).RootElement);
		}

		static object[] Tag(string type, object value)
		{
			return new[] { type, value };
		}

		static object Encode(object value)
		{
			switch (value)
			{
				case null: return Tag("n", null);
				case bool b: return Tag("b", b);
				case Enum e: return Tag("i", Convert.ToInt32(e));
				case int i: return Tag("i", i);
				case long l: return Tag("l", l);
				case float f: return Tag("f", f);
				case double d: return Tag("d", d);
				case string s: return Tag("s", s);
				case Vector2 v: return Tag("v2", new[] { v.x, v.y });
				case Vector3 v: return Tag("v3", new[] { v.x, v.y, v.z });
				case Quaternion q: return Tag("q", new[] { q.x, q.y, q.z, q.w });
				case Color c: return Tag("c", new[] { c.r, c.g, c.b, c.a });
				case IDictionary dict:
					Hashtable fields = new Hashtable();
					foreach (DictionaryEntry entry in dict)
						fields[entry.Key.ToString()] = Encode(entry.Value);
					return Tag("h", fields);
				case IList list:
					ArrayList items = new ArrayList();
					foreach (object item in list)
						items.Add(Encode(item));
					return Tag("a", items);
				default:
					return Encode(RRHashSerialization.ToHash(value));
			}
		}

		static object Decode(JsonElement tagged)
		{
			string type = tagged[0].GetString();
			JsonElement v = tagged[1];
			switch (type)
			{
				case "b": return v.GetBoolean();
				case "i": return v.GetInt32();
				case "l": return v.GetInt64();
				case "f": return v.GetSingle();
				case "d": return v.GetDouble();
				case "s": return v.GetString();
				case "v2": return new Vector2(v[0].GetSingle(), v[1].GetSingle());
				case "v3": return new Vector3(v[0].GetSingle(), v[1].GetSingle(), v[2].GetSingle());
				case "q": return new Quaternion(v[0].GetSingle(), v[1].GetSingle(), v[2].GetSingle(), v[3].GetSingle());
				case "c": return new Color(v[0].GetSingle(), v[1].GetSingle(), v[2].GetSingle(), v[3].GetSingle());
				case "h":
					Hashtable table = new Hashtable();
					foreach (JsonProperty p in v.EnumerateObject())
						table[p.Name] = Decode(p.Value);
					return table;
				case "a":
					ArrayList list = new ArrayList();
					foreach (JsonElement item in v.EnumerateArray())
						list.Add(Decode(item));
					return list.ToArray();
				default:
					return null;
			}
		}
	}
}
