// Stand-in for the MiniJSON_Old JSON helper: Hashtable, ArrayList, strings, numbers and booleans,
// handed on to System.Text.Json.
using System.Collections;
using System.Text.Json;

public static class MiniJSON_Old
{
	public static string JsonEncode(object json)
	{
		return JsonSerializer.Serialize(json);
	}

	/// <summary>Objects become Hashtable, arrays ArrayList, numbers double; null on bad input.</summary>
	public static object JsonDecode(string json)
	{
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				return Convert(doc.RootElement);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object Convert(JsonElement e)
	{
		switch (e.ValueKind)
		{
		case JsonValueKind.Object:
			Hashtable h = new Hashtable();
			foreach (JsonProperty p in e.EnumerateObject())
				h[p.Name] = Convert(p.Value);
			return h;
		case JsonValueKind.Array:
			ArrayList a = new ArrayList();
			foreach (JsonElement v in e.EnumerateArray())
				a.Add(Convert(v));
			return a;
		case JsonValueKind.String: return e.GetString();
		case JsonValueKind.Number: return e.GetDouble();
		case JsonValueKind.True: return true;
		case JsonValueKind.False: return false;
		default: return null;
		}
	}
}
