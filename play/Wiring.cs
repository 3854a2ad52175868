// What a Unity scene's inspector would have wired: fills the reference fields a builder leaves empty with
// blank child objects named after the field, and gives null lists, arrays and serializable classes their
// empty values, as Unity's serializer does.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

public static class Wiring
{
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	/// <summary>Adds a child GameObject named <paramref name="name"/> under <paramref name="parent"/>.</summary>
	public static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		return go;
	}

	/// <summary>Adds a child with component T.</summary>
	public static T Child<T>(GameObject parent, string name) where T : Component
	{
		return Child(parent, name).AddComponent<T>();
	}

	/// <summary>Adds T to the object and fills its empty references.</summary>
	public static T Add<T>(GameObject go) where T : Component
	{
		T c = go.AddComponent<T>();
		Fill(c);
		return c;
	}

	/// <summary>Fills every empty serialized field of a game script; with <paramref name="references"/> false,
	/// only its lists and arrays.</summary>
	public static void Fill(Component c, bool references = true)
	{
		for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(Fields))
			{
				if (f.IsStatic || f.IsInitOnly || f.GetValue(c) != null)
					continue;
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
					continue;
				if (f.GetCustomAttribute<NonSerializedAttribute>() != null)
					continue;
				if (!references && !f.FieldType.IsArray && !typeof(IList).IsAssignableFrom(f.FieldType))
					continue;
				object value = Blank(f.FieldType, f.Name, c.gameObject);
				if (value != null)
					f.SetValue(c, value);
			}
		}
	}

	static object Blank(Type type, string name, GameObject owner)
	{
		if (type == typeof(GameObject))
			return Child(owner, name);
		if (type == typeof(Transform))
			return Child(owner, name).transform;
		if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && IsEngineType(type))
			return Child(owner, name).AddComponent(type);
		if (typeof(UnityEngine.Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
		{
			UnityEngine.Object o = (UnityEngine.Object)Activator.CreateInstance(type);
			o.name = name;
			return o;
		}
		if (type.IsArray)
			return Array.CreateInstance(type.GetElementType(), 0);
		if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType)
			return Activator.CreateInstance(type);
		if (type.IsClass && type != typeof(string) && type.IsSerializable && type.GetConstructor(Type.EmptyTypes) != null)
			return Activator.CreateInstance(type);
		return null;
	}

	// Game scripts are wired by the builders themselves: a blank one could take over a singleton.
	static bool IsEngineType(Type type)
	{
		return type.Namespace != null && (type.Namespace.StartsWith("UnityEngine") || type.Namespace == "TMPro");
	}

	/// <summary>What the inspector held for this object: data/&lt;file&gt; read with JsonUtility.FromJsonOverwrite.</summary>
	public static void FromData(string file, object target)
	{
		JsonUtility.FromJsonOverwrite(GameData.Read(file), target);
	}

	/// <summary>The art of catalogue items (sprites, textures), which data/ leaves out: a blank one named
	/// after the item's id (ItemId, id or skinID) in each empty field.</summary>
	public static void Art(IEnumerable items)
	{
		foreach (object item in items)
		{
			string id = null;
			foreach (string idField in new[] { "ItemId", "id", "skinID" })
			{
				FieldInfo f = item.GetType().GetField(idField);
				if (f != null && f.FieldType == typeof(string))
					id = (string)f.GetValue(item);
			}
			foreach (FieldInfo f in item.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.GetValue(item) != null || !typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) || f.FieldType.GetConstructor(Type.EmptyTypes) == null)
					continue;
				UnityEngine.Object o = (UnityEngine.Object)Activator.CreateInstance(f.FieldType);
				o.name = id;
				f.SetValue(item, o);
			}
		}
	}
}
