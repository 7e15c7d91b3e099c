// Stand-in for the Sfs2X SmartFox client: SFSObject, typed key/value data sent with extension requests and responses.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Sfs2X.Util;

namespace Sfs2X.Entities.Data
{
	public interface ISFSObject
	{
		void PutInt(string key, int val);
		void PutBool(string key, bool val);
		void PutUtfString(string key, string val);
		void PutByteArray(string key, ByteArray val);
		int GetInt(string key);
		ISFSObject GetSFSObject(string key);
		ByteArray GetByteArray(string key);
	}

	public class SFSObject : ISFSObject
	{
		readonly Dictionary<string, object> m_data = new Dictionary<string, object>();

		public void PutInt(string key, int val)
		{
			m_data[key] = val;
		}

		public void PutBool(string key, bool val)
		{
			m_data[key] = val;
		}

		public void PutUtfString(string key, string val)
		{
			m_data[key] = val;
		}

		public void PutByteArray(string key, ByteArray val)
		{
			m_data[key] = val;
		}

		public int GetInt(string key)
		{
			object val;
			return m_data.TryGetValue(key, out val) ? (int)val : 0;
		}

		public ISFSObject GetSFSObject(string key)
		{
			object val;
			return m_data.TryGetValue(key, out val) ? (ISFSObject)val : null;
		}

		public ByteArray GetByteArray(string key)
		{
			object val;
			return m_data.TryGetValue(key, out val) ? (ByteArray)val : null;
		}

		// {"key": {"t": "int"|"bool"|"utf"|"bytes"|"obj", "v": value}, ...}; bytes as base64, obj a nested SFSObject.
		internal JsonObject ToWire()
		{
			JsonObject o = new JsonObject();
			foreach (KeyValuePair<string, object> pair in m_data)
			{
				string type;
				JsonNode val;
				if (pair.Value is int)
				{
					type = "int";
					val = JsonValue.Create((int)pair.Value);
				}
				else if (pair.Value is bool)
				{
					type = "bool";
					val = JsonValue.Create((bool)pair.Value);
				}
				else if (pair.Value is ByteArray)
				{
					type = "bytes";
					val = JsonValue.Create(Convert.ToBase64String(((ByteArray)pair.Value).Bytes));
				}
				else if (pair.Value is SFSObject)
				{
					type = "obj";
					val = ((SFSObject)pair.Value).ToWire();
				}
				else
				{
					type = "utf";
					val = JsonValue.Create((string)pair.Value);
				}
				o[pair.Key] = new JsonObject { ["t"] = type, ["v"] = val };
			}
			return o;
		}

		internal static SFSObject FromWire(JsonObject o)
		{
			SFSObject obj = new SFSObject();
			foreach (KeyValuePair<string, JsonNode> pair in o)
			{
				string type = (string)pair.Value["t"];
				JsonNode val = pair.Value["v"];
				switch (type)
				{
					case "int":
						obj.m_data[pair.Key] = val.GetValue<int>();
						break;
					case "bool":
						obj.m_data[pair.Key] = val.GetValue<bool>();
						break;
					case "utf":
						obj.m_data[pair.Key] = (string)val;
						break;
					case "bytes":
						obj.m_data[pair.Key] = new ByteArray(Convert.FromBase64String((string)val));
						break;
					case "obj":
						obj.m_data[pair.Key] = FromWire(val.AsObject());
						break;
					default:
						throw new FormatException("SFSObject: unknown type '" + type + "' for key " + pair.Key);
				}
			}
			return obj;
		}
	}
}
