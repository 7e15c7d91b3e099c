// Stand-in for Prime31's MiniJSON string extension: parses JSON into Hashtable / ArrayList / string / long / double / bool / null.
using System.Collections;
using System.Text.Json;

public static class MiniJsonExtensions
{
	public static Hashtable hashtableFromJson(this string json)
	{
		try
		{
			using (JsonDocument document = JsonDocument.Parse(json))
				return Read(document.RootElement) as Hashtable;
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object Read(JsonElement e)
	{
		switch (e.ValueKind)
		{
		case JsonValueKind.Object:
			Hashtable table = new Hashtable();
			foreach (JsonProperty p in e.EnumerateObject())
				table[p.Name] = Read(p.Value);
			return table;
		case JsonValueKind.Array:
			ArrayList list = new ArrayList();
			foreach (JsonElement item in e.EnumerateArray())
				list.Add(Read(item));
			return list;
		case JsonValueKind.String:
			return e.GetString();
		case JsonValueKind.Number:
			return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
		case JsonValueKind.True:
			return true;
		case JsonValueKind.False:
			return false;
		default:
			return null;
		}
	}
}
