// Stand-in for BestHTTP's JSON: encoding and decoding handed on to System.Text.Json, decoded into
// Dictionary<string, object>, List<object>, double, string and bool.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace BestHTTP.JSON
{
	public static class Json
	{
		public static string Encode(object json)
		{
			return JsonSerializer.Serialize(json);
		}

		/// <summary>Null for text that is not JSON.</summary>
		public static object Decode(string json)
		{
			try
			{
				using JsonDocument document = JsonDocument.Parse(json);
				return Convert(document.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object Convert(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					return element.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
				case JsonValueKind.Array:
					return element.EnumerateArray().Select(Convert).ToList();
				case JsonValueKind.Number:
					return element.GetDouble();
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
