// Stands in for the ChemiJson library: a JSON reader and writer with the callers' API, built on System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace ChemiJson
{
	public abstract class JsonObject
	{
		public string Name { get; set; }

		public string GetName()
		{
			return Name;
		}

		public abstract object GetValue();

		internal abstract void Write(Utf8JsonWriter writer);

		// JSON text of the value alone; a member's name is written by its parent object.
		public override string ToString()
		{
			MemoryStream stream = new MemoryStream();
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			{
				Write(writer);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	public class JsonStringValue : JsonObject
	{
		private string m_strValue;

		public JsonStringValue(string name, string value)
		{
			Name = name;
			m_strValue = value;
		}

		public override object GetValue()
		{
			return m_strValue;
		}

		internal override void Write(Utf8JsonWriter writer)
		{
			if (m_strValue == null)
				writer.WriteNullValue();
			else
				writer.WriteStringValue(m_strValue);
		}
	}

	public class JsonNumericValue : JsonObject
	{
		private double m_dValue;

		public JsonNumericValue(double value)
		{
			m_dValue = value;
		}

		public JsonNumericValue(string name, double value)
		{
			Name = name;
			m_dValue = value;
		}

		public override object GetValue()
		{
			return m_dValue;
		}

		internal override void Write(Utf8JsonWriter writer)
		{
			writer.WriteNumberValue(m_dValue);
		}
	}

	// Also holds JSON null, as a null value.
	public class JsonBooleanValue : JsonObject
	{
		private bool? m_isValue;

		public JsonBooleanValue(string name, bool? value)
		{
			Name = name;
			m_isValue = value;
		}

		public override object GetValue()
		{
			return m_isValue;
		}

		internal override void Write(Utf8JsonWriter writer)
		{
			if (m_isValue.HasValue)
				writer.WriteBooleanValue(m_isValue.Value);
			else
				writer.WriteNullValue();
		}
	}

	public abstract class JsonCollection : JsonObject, IEnumerable<JsonObject>
	{
		protected List<JsonObject> m_lItems = new List<JsonObject>();

		public int Count
		{
			get { return m_lItems.Count; }
		}

		public JsonObject this[int index]
		{
			get { return m_lItems[index]; }
		}

		public void Add(JsonObject item)
		{
			m_lItems.Add(item);
		}

		public void RemoveAt(int index)
		{
			m_lItems.RemoveAt(index);
		}

		public override object GetValue()
		{
			return m_lItems;
		}

		public IEnumerator<JsonObject> GetEnumerator()
		{
			return m_lItems.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_lItems.GetEnumerator();
		}
	}

	public class JsonArrayCollection : JsonCollection
	{
		internal override void Write(Utf8JsonWriter writer)
		{
			writer.WriteStartArray();
			foreach (JsonObject item in m_lItems)
				item.Write(writer);
			writer.WriteEndArray();
		}
	}

	public class JsonObjectCollection : JsonCollection
	{
		// The first member of that name, or null when there is none.
		public JsonObject this[string name]
		{
			get
			{
				foreach (JsonObject item in m_lItems)
				{
					if (item.Name == name)
						return item;
				}
				return null;
			}
		}

		internal override void Write(Utf8JsonWriter writer)
		{
			writer.WriteStartObject();
			foreach (JsonObject item in m_lItems)
			{
				writer.WritePropertyName(item.Name ?? string.Empty);
				item.Write(writer);
			}
			writer.WriteEndObject();
		}
	}

	public class JsonTextParser
	{
		// Throws JsonException on text that is not JSON.
		public JsonObject Parse(string text)
		{
			using (JsonDocument document = JsonDocument.Parse(text))
			{
				return Convert(null, document.RootElement);
			}
		}

		private static JsonObject Convert(string name, JsonElement element)
		{
			switch (element.ValueKind)
			{
			case JsonValueKind.Object:
				JsonObjectCollection obj = new JsonObjectCollection();
				obj.Name = name;
				foreach (JsonProperty property in element.EnumerateObject())
					obj.Add(Convert(property.Name, property.Value));
				return obj;
			case JsonValueKind.Array:
				JsonArrayCollection array = new JsonArrayCollection();
				array.Name = name;
				foreach (JsonElement item in element.EnumerateArray())
					array.Add(Convert(null, item));
				return array;
			case JsonValueKind.String:
				return new JsonStringValue(name, element.GetString());
			case JsonValueKind.Number:
				return new JsonNumericValue(name, element.GetDouble());
			case JsonValueKind.True:
				return new JsonBooleanValue(name, true);
			case JsonValueKind.False:
				return new JsonBooleanValue(name, false);
			default:
				return new JsonBooleanValue(name, null);
			}
		}
	}
}
