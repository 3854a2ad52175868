// Stand-in for the Unity engine's JsonUtility: public fields and [SerializeField] private fields (not
// properties), through base classes, of [Serializable] classes and structs, lists and arrays; enums are
// written as ints and read from ints or names; fields holding UnityEngine.Object references are skipped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			var ms = new MemoryStream();
			using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				WriteObject(w, obj, 0);
			return System.Text.Encoding.UTF8.GetString(ms.ToArray());
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		/// <summary>
		/// A type derived from UnityEngine.Object gets a new instance here, where Unity's FromJson
		/// throws an ArgumentException and points to FromJsonOverwrite.
		/// </summary>
		public static object FromJson(string json, Type type)
		{
			object obj = New(type);
			FromJsonOverwrite(json, obj);
			return obj;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrWhiteSpace(json) || objectToOverwrite == null) return;
			// Malformed JSON throws System.Text.Json's JsonException here, where Unity throws an
			// ArgumentException with a JSON parse error.
			using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
				Overwrite(doc.RootElement, objectToOverwrite, 0);
		}

		static readonly Dictionary<Type, List<FieldInfo>> cache = new Dictionary<Type, List<FieldInfo>>();

		// Base class fields first, as Unity writes them.
		static List<FieldInfo> Fields(Type type)
		{
			List<FieldInfo> list;
			if (cache.TryGetValue(type, out list)) return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ValueType); t = t.BaseType)
			{
				var level = new List<FieldInfo>();
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Storable(f.FieldType))
						level.Add(f);
				list.InsertRange(0, level);
			}
			cache[type] = list;
			return list;
		}

		static Type ElementOf(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
			return null;
		}

		static bool Storable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
			Type e = ElementOf(t);
			if (e != null) return ElementOf(e) == null && Storable(e);
			if (t.IsArray || t.IsGenericType || t.IsPointer) return false;
			return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Namespace == "UnityEngine");
		}

		// A blank value of the type (also for Instantiate's copies of [Serializable] values).
		internal static object New(Type t)
		{
			if (t == typeof(string)) return "";
			if (t.IsValueType) return Activator.CreateInstance(t);
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		static void Overwrite(JsonElement e, object obj, int depth)
		{
			if (e.ValueKind != JsonValueKind.Object || depth > 10) return;
			foreach (FieldInfo f in Fields(obj.GetType()))
			{
				JsonElement v;
				if (e.TryGetProperty(f.Name, out v)) f.SetValue(obj, Read(v, f.FieldType, f.GetValue(obj), depth + 1));
			}
		}

		static object Read(JsonElement e, Type t, object existing, int depth)
		{
			try
			{
				if (t == typeof(string))
					return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Null ? null : e.GetRawText();
				if (t == typeof(bool))
					return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
				if (t.IsEnum)
					return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
				if (t.IsPrimitive)
				{
					long l;
					if (e.ValueKind == JsonValueKind.Number && e.TryGetInt64(out l)) return Convert.ChangeType(l, t);
					double d = e.ValueKind == JsonValueKind.String ? double.Parse(e.GetString(), CultureInfo.InvariantCulture) : e.GetDouble();
					return t == typeof(float) || t == typeof(double) ? Convert.ChangeType(d, t) : Convert.ChangeType(Math.Round(d), t);
				}
				if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? existing : null;
				Type el = ElementOf(t);
				if (el != null)
				{
					if (e.ValueKind != JsonValueKind.Array) return existing;
					var items = new List<object>();
					foreach (JsonElement item in e.EnumerateArray()) items.Add(Read(item, el, New(el), depth + 1));
					if (t.IsArray)
					{
						Array a = Array.CreateInstance(el, items.Count);
						for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
						return a;
					}
					var list = (IList)Activator.CreateInstance(t);
					foreach (object o in items) list.Add(o);
					return list;
				}
				object target = existing ?? New(t);
				Overwrite(e, target, depth);
				return target;
			}
			catch (Exception x) when (x is FormatException || x is InvalidOperationException || x is ArgumentException || x is OverflowException)
			{
				Debug.LogWarning("JsonUtility: a " + t.Name + " could not be read from " + e.GetRawText());
				return existing;
			}
		}

		static void WriteObject(Utf8JsonWriter w, object obj, int depth)
		{
			w.WriteStartObject();
			if (depth <= 10)
				foreach (FieldInfo f in Fields(obj.GetType()))
				{
					w.WritePropertyName(f.Name);
					WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
				}
			w.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
		{
			if (t == typeof(string)) { w.WriteStringValue((string)v ?? ""); return; }
			// A null list, array or [Serializable] class is written as null here; Unity's
			// serializer has no null for these and writes an empty array or an object of default
			// field values instead.
			if (v == null) { w.WriteNullValue(); return; }
			if (v is bool b) { w.WriteBooleanValue(b); return; }
			if (t.IsEnum) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
			if (v is float f) { w.WriteNumberValue(float.IsFinite(f) ? f : 0f); return; }
			if (v is double d) { w.WriteNumberValue(double.IsFinite(d) ? d : 0d); return; }
			if (v is ulong u) { w.WriteNumberValue(u); return; }
			if (t.IsPrimitive) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
			Type el = ElementOf(t);
			if (el != null)
			{
				w.WriteStartArray();
				foreach (object item in (IEnumerable)v) WriteValue(w, item, el, depth + 1);
				w.WriteEndArray();
				return;
			}
			WriteObject(w, v, depth);
		}
	}
}
