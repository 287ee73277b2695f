// Stands in for MiniJSON: Deserialize to Dictionary<string,object>, List<object>, long, double, bool, string, null; Serialize back.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		// Null for null text; throws JsonException on text that is not JSON.
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;
			using (JsonDocument document = JsonDocument.Parse(json))
			{
				return Convert(document.RootElement);
			}
		}

		private static object Convert(JsonElement element)
		{
			switch (element.ValueKind)
			{
			case JsonValueKind.Object:
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach (JsonProperty property in element.EnumerateObject())
					dict[property.Name] = Convert(property.Value);
				return dict;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach (JsonElement item in element.EnumerateArray())
					list.Add(Convert(item));
				return list;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				long l;
				if (element.TryGetInt64(out l))
					return l;
				return element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}

		public static string Serialize(object obj)
		{
			MemoryStream stream = new MemoryStream();
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			{
				Write(writer, obj);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		/// <summary>
		/// Values other than null, string, bool, dictionary, list, float and double go through
		/// Convert.ToInt64: a char becomes its code, a decimal loses its fraction and a non-numeric
		/// object throws. MiniJSON writes a char as a string, a decimal as a number and other
		/// objects as strings.
		/// </summary>
		private static void Write(Utf8JsonWriter writer, object obj)
		{
			if (obj == null)
				writer.WriteNullValue();
			else if (obj is string)
				writer.WriteStringValue((string)obj);
			else if (obj is bool)
				writer.WriteBooleanValue((bool)obj);
			else if (obj is IDictionary)
			{
				writer.WriteStartObject();
				foreach (DictionaryEntry entry in (IDictionary)obj)
				{
					writer.WritePropertyName(entry.Key.ToString());
					Write(writer, entry.Value);
				}
				writer.WriteEndObject();
			}
			else if (obj is IList)
			{
				writer.WriteStartArray();
				foreach (object item in (IList)obj)
					Write(writer, item);
				writer.WriteEndArray();
			}
			else if (obj is float)
				writer.WriteNumberValue((float)obj);
			else if (obj is double)
				writer.WriteNumberValue((double)obj);
			else
				writer.WriteNumberValue(System.Convert.ToInt64(obj));
		}
	}
}
