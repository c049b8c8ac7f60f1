// Stand-in for the MiniJSON library: the same calls, handing on to .NET's System.Text.Json.
// Objects read as Dictionary<string, object>, arrays as List<object>, numbers as long or double.
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON {

public static class Json {
	public static object Deserialize(string json) {
		try {
			using (JsonDocument document = JsonDocument.Parse(json)) {
				return Read(document.RootElement);
			}
		} catch (JsonException) {
			return null;
		}
	}

	static object Read(JsonElement e) {
		switch (e.ValueKind) {
			case JsonValueKind.Object:
				Dictionary<string, object> obj = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) obj[p.Name] = Read(p.Value);
				return obj;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach (JsonElement item in e.EnumerateArray()) list.Add(Read(item));
				return list;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				long l;
				return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}

	public static string Serialize(object obj) {
		return JsonSerializer.Serialize(obj);
	}
}

}
