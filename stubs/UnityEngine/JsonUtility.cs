// Stand-in for the Unity engine: JsonUtility with Unity's serializer rules, over System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Public fields and [SerializeField] fields of [Serializable] types (base classes included), arrays and
	/// List&lt;T&gt;, enums as integers. The object is constructed first and only keys present overwrite, unknown
	/// keys are ignored; as with Unity's serializer, strings, arrays, lists and nested objects are never left null.
	/// </summary>
	public static class JsonUtility
	{
		private const int MaxDepth = 10;

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json))
			{
				return null;
			}
			using (JsonDocument document = JsonDocument.Parse(json))
			{
				// For a type derived from UnityEngine.Object this gives null, because Read leaves
				// non-composite types at the passed existing value; Unity throws an
				// ArgumentException for such types instead.
				return Read(document.RootElement, type, null, 0);
			}
		}

		public static string ToJson(object obj)
		{
			if (obj == null)
			{
				return "";
			}
			var stream = new MemoryStream();
			using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			{
				// Any value is written here, so a bare array, string or number at the top level
				// gives JSON text; Unity's JsonUtility supports only a plain class or struct, a
				// MonoBehaviour or a ScriptableObject there.
				Write(writer, obj, obj.GetType(), 0);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		private static List<FieldInfo> Fields(Type type)
		{
			var fields = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
			{
				var own = new List<FieldInfo>();
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType))
					{
						own.Add(f);
					}
				}
				fields.InsertRange(0, own);
			}
			return fields;
		}

		private static Type ElementType(Type type)
		{
			if (type.IsArray)
			{
				return type.GetElementType();
			}
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
		}

		private static bool IsComposite(Type type)
		{
			return !type.IsPrimitive && !type.IsEnum && type != typeof(string) && ElementType(type) == null
				&& !type.FullName.StartsWith("System.") && !typeof(Object).IsAssignableFrom(type)
				&& (type.IsDefined(typeof(SerializableAttribute), false) || (type.IsValueType && type.Namespace == "UnityEngine"));
		}

		private static bool IsSerializable(Type type)
		{
			Type element = ElementType(type);
			if (element != null)
			{
				return ElementType(element) == null && IsSerializable(element);
			}
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || IsComposite(type);
		}

		/// <summary>What Unity's serializer puts in a null field: "", an empty collection, a default object.</summary>
		private static object Default(Type type, int depth)
		{
			if (type == typeof(string))
			{
				return "";
			}
			if (type.IsArray)
			{
				return Array.CreateInstance(type.GetElementType(), 0);
			}
			if (ElementType(type) != null)
			{
				return Activator.CreateInstance(type);
			}
			return depth < MaxDepth && IsComposite(type) ? Fill(Activator.CreateInstance(type, true), depth + 1) : null;
		}

		private static object Fill(object obj, int depth)
		{
			foreach (FieldInfo f in Fields(obj.GetType()))
			{
				if (f.GetValue(obj) == null)
				{
					f.SetValue(obj, Default(f.FieldType, depth));
				}
			}
			return obj;
		}

		private static object Read(JsonElement e, Type type, object existing, int depth)
		{
			if (type == typeof(string))
			{
				return e.ValueKind == JsonValueKind.String ? e.GetString() : existing;
			}
			if (type == typeof(bool))
			{
				return e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False ? e.GetBoolean() : existing;
			}
			if (type.IsEnum || type.IsPrimitive)
			{
				if (e.ValueKind != JsonValueKind.Number)
				{
					return existing;
				}
				return type.IsEnum ? Enum.ToObject(type, e.GetInt64()) : Convert.ChangeType(e.GetDouble(), type);
			}
			Type element = ElementType(type);
			if (element != null)
			{
				if (e.ValueKind != JsonValueKind.Array)
				{
					return existing;
				}
				var items = new List<object>();
				foreach (JsonElement item in e.EnumerateArray())
				{
					items.Add(Read(item, element, Default(element, depth), depth + 1));
				}
				if (type.IsArray)
				{
					Array array = Array.CreateInstance(element, items.Count);
					for (int i = 0; i < items.Count; i++)
					{
						array.SetValue(items[i], i);
					}
					return array;
				}
				var list = (IList)Activator.CreateInstance(type);
				foreach (object item in items)
				{
					list.Add(item);
				}
				return list;
			}
			if (!IsComposite(type) || e.ValueKind != JsonValueKind.Object || depth > MaxDepth)
			{
				return existing;
			}
			object obj = existing ?? Activator.CreateInstance(type, true);
			foreach (FieldInfo f in Fields(type))
			{
				JsonElement value;
				if (e.TryGetProperty(f.Name, out value))
				{
					f.SetValue(obj, Read(value, f.FieldType, f.GetValue(obj), depth + 1));
				}
			}
			return Fill(obj, depth);
		}

		private static void Write(Utf8JsonWriter writer, object value, Type type, int depth)
		{
			if (value == null)
			{
				value = Default(type, depth);
			}
			if (value is string s)
			{
				writer.WriteStringValue(s);
			}
			else if (value is bool b)
			{
				writer.WriteBooleanValue(b);
			}
			else if (type.IsEnum)
			{
				writer.WriteNumberValue(Convert.ToInt64(value));
			}
			else if (value is float f)
			{
				writer.WriteNumberValue(f);
			}
			else if (value is double d)
			{
				writer.WriteNumberValue(d);
			}
			else if (type.IsPrimitive)
			{
				writer.WriteNumberValue(Convert.ToInt64(value));
			}
			else if (ElementType(type) != null)
			{
				writer.WriteStartArray();
				foreach (object item in (IEnumerable)value)
				{
					Write(writer, item, ElementType(type), depth + 1);
				}
				writer.WriteEndArray();
			}
			else
			{
				writer.WriteStartObject();
				if (value != null && depth <= MaxDepth)
				{
					foreach (FieldInfo field in Fields(type))
					{
						writer.WritePropertyName(field.Name);
						Write(writer, field.GetValue(value), field.FieldType, depth + 1);
					}
				}
				writer.WriteEndObject();
			}
		}
	}
}
