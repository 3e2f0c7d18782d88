// Stand-in for MiniJSON (the small JSON parser/writer for Unity), handed on to System.Text.Json.
// Deserialize gives Dictionary<string, object>, List<object>, string, long (integers), double (other
// numbers), bool or null; malformed text gives null. Serialize writes dictionaries, lists, strings,
// numbers, bools and null; any other value is written as its ToString() string.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (var doc = JsonDocument.Parse(json)) return Read(doc.RootElement);
			}
			catch (JsonException) { return null; }
		}

		static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var d = new Dictionary<string, object>();
					foreach (var p in e.EnumerateObject()) d[p.Name] = Read(p.Value);
					return d;
				case JsonValueKind.Array:
					var l = new List<object>();
					foreach (var i in e.EnumerateArray()) l.Add(Read(i));
					return l;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long n) ? n : (object)e.GetDouble();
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
			switch (o)
			{
				case null: w.WriteNullValue(); break;
				case string s: w.WriteStringValue(s); break;
				case bool b: w.WriteBooleanValue(b); break;
				case IDictionary d:
					w.WriteStartObject();
					foreach (DictionaryEntry p in d) { w.WritePropertyName(p.Key.ToString()); Write(w, p.Value); }
					w.WriteEndObject();
					break;
				case IList l:
					w.WriteStartArray();
					foreach (var i in l) Write(w, i);
					w.WriteEndArray();
					break;
				case float f: w.WriteNumberValue(f); break;
				case double f: w.WriteNumberValue(f); break;
				case decimal m: w.WriteNumberValue(m); break;
				case ulong u: w.WriteNumberValue(u); break;
				case sbyte or byte or short or ushort or int or uint or long: w.WriteNumberValue(Convert.ToInt64(o)); break;
				default: w.WriteStringValue(o.ToString()); break;
			}
		}
	}
}
