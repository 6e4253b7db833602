// Stands in for Facebook.MiniJSON (Json.Deserialize/Serialize of the Facebook SDK for Unity), handing on to System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		// Objects become Dictionary<string,object>, arrays List<object>, numbers long or double; null on bad JSON.
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try { using (JsonDocument doc = JsonDocument.Parse(json)) return ToObject(doc.RootElement); }
			catch (JsonException) { return null; }
		}

		static object ToObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var d = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = ToObject(p.Value);
					return d;
				case JsonValueKind.Array:
					var l = new List<object>();
					foreach (JsonElement i in e.EnumerateArray()) l.Add(ToObject(i));
					return l;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: long n; return e.TryGetInt64(out n) ? (object)n : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		public static string Serialize(object obj)
		{
			var ms = new MemoryStream();
			using (var w = new Utf8JsonWriter(ms)) Write(w, obj);
			return Encoding.UTF8.GetString(ms.ToArray());
		}

		static void Write(Utf8JsonWriter w, object o)
		{
			if (o == null) w.WriteNullValue();
			else if (o is string s) w.WriteStringValue(s);
			else if (o is bool b) w.WriteBooleanValue(b);
			else if (o is char c) w.WriteStringValue(c.ToString());
			else if (o is IDictionary d)
			{
				w.WriteStartObject();
				foreach (DictionaryEntry kv in d) { w.WritePropertyName(kv.Key.ToString()); Write(w, kv.Value); }
				w.WriteEndObject();
			}
			else if (o is IEnumerable list)
			{
				w.WriteStartArray();
				foreach (object i in list) Write(w, i);
				w.WriteEndArray();
			}
			else if (o is float || o is double || o is decimal) w.WriteNumberValue(System.Convert.ToDouble(o, CultureInfo.InvariantCulture));
			else if (o is System.IConvertible && !(o is System.Enum) && !(o is System.DateTime)) w.WriteNumberValue(System.Convert.ToInt64(o, CultureInfo.InvariantCulture));
			else w.WriteStringValue(o.ToString());
		}
	}
}
