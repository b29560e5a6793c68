// Stand-in for the Unity engine: JsonUtility, real JSON with Unity's serializer rules (System.Text.Json underneath).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		// Unity stops at this depth of nested serializable classes
		const int MaxDepth = 10;
		static readonly ConcurrentDictionary<Type, FieldInfo[]> fieldCache = new ConcurrentDictionary<Type, FieldInfo[]>();

		public static string ToJson(object obj)
		{
			if (obj == null) {
				return "";
			}
			var stream = new MemoryStream();
			using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping })) {
				WriteObject(writer, obj, obj.GetType(), 0);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json)) {
				return default(T);
			}
			JsonDocument doc;
			try {
				doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
			} catch (JsonException e) {
				throw new ArgumentException("JSON parse error: " + e.Message, e);
			}
			using (doc) {
				if (doc.RootElement.ValueKind != JsonValueKind.Object) {
					throw new ArgumentException("JSON must represent an object type.");
				}
				object obj = Activator.CreateInstance(typeof(T), true);
				Populate(obj, typeof(T), doc.RootElement, 0);
				return (T)obj;
			}
		}

		// public fields and [SerializeField] ones of serializable types, base class first
		static FieldInfo[] Fields(Type type)
		{
			return fieldCache.GetOrAdd(type, t => {
				var chain = new List<Type>();
				for (var c = t; c != null && c != typeof(object) && c != typeof(ValueType); c = c.BaseType) {
					chain.Insert(0, c);
				}
				var fields = new List<FieldInfo>();
				foreach (var c in chain) {
					foreach (var f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) {
							continue;
						}
						if (IsSerializable(f.FieldType)) {
							fields.Add(f);
						}
					}
				}
				return fields.ToArray();
			});
		}

		static bool IsSerializable(Type t)
		{
			if (IsValue(t)) {
				return true;
			}
			var element = ElementType(t);
			if (element != null) {
				return ElementType(element) == null && (IsValue(element) || IsComposite(element));
			}
			return IsComposite(t);
		}

		static bool IsValue(Type t)
		{
			return t.IsPrimitive || t.IsEnum || t == typeof(string);
		}

		// a [Serializable] class or struct of the game's own (not the framework's, not a UnityEngine.Object)
		static bool IsComposite(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t.IsAbstract || t.IsInterface || t.IsArray) {
				return false;
			}
			if (t.Namespace != null && t.Namespace.StartsWith("System")) {
				return false;
			}
			if (typeof(Object).IsAssignableFrom(t)) {
				return false;
			}
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		// T of T[] or List<T>, else null
		static Type ElementType(Type t)
		{
			if (t.IsArray) {
				return t.GetArrayRank() == 1 ? t.GetElementType() : null;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				return t.GetGenericArguments()[0];
			}
			return null;
		}

		// a new instance whose nested class fields are new instances too, as Unity leaves them
		static object Fresh(Type t, int depth)
		{
			object obj = Activator.CreateInstance(t, true);
			FillNulls(obj, t, depth);
			return obj;
		}

		static void FillNulls(object obj, Type t, int depth)
		{
			foreach (var f in Fields(t)) {
				if (IsComposite(f.FieldType) && depth + 1 < MaxDepth) {
					object value = f.GetValue(obj);
					if (value == null) {
						f.SetValue(obj, Fresh(f.FieldType, depth + 1));
					} else {
						FillNulls(value, f.FieldType, depth + 1);
						if (f.FieldType.IsValueType) {
							f.SetValue(obj, value);
						}
					}
				}
			}
		}

		static void WriteObject(Utf8JsonWriter writer, object obj, Type t, int depth)
		{
			writer.WriteStartObject();
			foreach (var f in Fields(t)) {
				if (IsComposite(f.FieldType) && depth + 1 >= MaxDepth) {
					continue;
				}
				writer.WritePropertyName(f.Name);
				WriteValue(writer, f.GetValue(obj), f.FieldType, depth);
			}
			writer.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter writer, object value, Type t, int depth)
		{
			if (t == typeof(string)) {
				writer.WriteStringValue((string)value ?? "");
			} else if (t == typeof(bool)) {
				writer.WriteBooleanValue((bool)value);
			} else if (t == typeof(float)) {
				writer.WriteNumberValue((float)value);
			} else if (t == typeof(double)) {
				writer.WriteNumberValue((double)value);
			} else if (t == typeof(ulong)) {
				writer.WriteNumberValue((ulong)value);
			} else if (t == typeof(char)) {
				writer.WriteNumberValue((int)(char)value);
			} else if (IsValue(t)) {
				writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
			} else if (ElementType(t) != null) {
				writer.WriteStartArray();
				if (value != null) {
					foreach (object item in (IEnumerable)value) {
						WriteValue(writer, item, ElementType(t), depth);
					}
				}
				writer.WriteEndArray();
			} else {
				WriteObject(writer, value ?? Fresh(t, depth + 1), t, depth + 1);
			}
		}

		static void Populate(object obj, Type t, JsonElement json, int depth)
		{
			foreach (var f in Fields(t)) {
				bool composite = IsComposite(f.FieldType);
				if (composite && depth + 1 >= MaxDepth) {
					continue;
				}
				JsonElement element;
				if (json.TryGetProperty(f.Name, out element)) {
					f.SetValue(obj, Read(element, f.FieldType, f.GetValue(obj), depth));
				} else if (composite && f.GetValue(obj) == null) {
					f.SetValue(obj, Fresh(f.FieldType, depth + 1));
				}
			}
		}

		// the value of a field of type t from JSON; current is kept where the JSON does not fit
		static object Read(JsonElement json, Type t, object current, int depth)
		{
			if (t == typeof(string)) {
				switch (json.ValueKind) {
				case JsonValueKind.String: return json.GetString();
				case JsonValueKind.Number:
				case JsonValueKind.True:
				case JsonValueKind.False: return json.GetRawText();
				default: return current;
				}
			}
			if (t == typeof(bool)) {
				if (json.ValueKind == JsonValueKind.True || json.ValueKind == JsonValueKind.False) {
					return json.GetBoolean();
				}
				return json.ValueKind == JsonValueKind.Number ? json.GetDouble() != 0 : current;
			}
			if (IsValue(t)) {
				if (json.ValueKind == JsonValueKind.Number) {
					return ToNumber(json.GetRawText(), t) ?? current;
				}
				return json.ValueKind == JsonValueKind.String ? ToNumber(json.GetString(), t) ?? current : current;
			}
			var elementType = ElementType(t);
			if (elementType != null) {
				if (json.ValueKind != JsonValueKind.Array && json.ValueKind != JsonValueKind.Null) {
					return current;
				}
				var items = new List<object>();
				if (json.ValueKind == JsonValueKind.Array) {
					foreach (var item in json.EnumerateArray()) {
						object blank = elementType.IsValueType && !IsComposite(elementType) ? Activator.CreateInstance(elementType) : null;
						items.Add(Read(item, elementType, blank, depth));
					}
				}
				if (t.IsArray) {
					var array = Array.CreateInstance(elementType, items.Count);
					for (int i = 0; i < items.Count; i++) {
						array.SetValue(items[i], i);
					}
					return array;
				}
				var list = (IList)Activator.CreateInstance(t);
				foreach (object item in items) {
					list.Add(item);
				}
				return list;
			}
			object obj = current ?? Fresh(t, depth + 1);
			if (json.ValueKind == JsonValueKind.Object) {
				Populate(obj, t, json, depth + 1);
			}
			return obj;
		}

		// a number's text as the numeric type t (integers truncate), null if it does not fit
		static object ToNumber(string text, Type t)
		{
			var style = NumberStyles.Float;
			var culture = CultureInfo.InvariantCulture;
			try {
				if (t == typeof(float)) {
					return float.Parse(text, style, culture);
				}
				if (t == typeof(double)) {
					return double.Parse(text, style, culture);
				}
				var integer = t.IsEnum ? Enum.GetUnderlyingType(t) : t;
				long l;
				ulong u;
				object value;
				if (long.TryParse(text, NumberStyles.Integer, culture, out l)) {
					value = Convert.ChangeType(l, integer, culture);
				} else if (ulong.TryParse(text, NumberStyles.Integer, culture, out u)) {
					value = Convert.ChangeType(u, integer, culture);
				} else {
					value = Convert.ChangeType(Math.Truncate(double.Parse(text, style, culture)), integer, culture);
				}
				return t.IsEnum ? Enum.ToObject(t, value) : value;
			} catch (FormatException) {
				return null;
			} catch (OverflowException) {
				return null;
			} catch (InvalidCastException) {
				return null;
			}
		}
	}
}
