// Part of the engine stand-in: Instantiate. Clones an object tree with its components' field values;
// references that point inside the tree are pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
	internal static class Cloner
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly engine = typeof(Object).Assembly;

		public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<object, object>(), original.GetType());
				// A copy that has no GameObject keeps the original's name unchanged here, while
				// Unity's Instantiate adds "(Clone)" to the name of every copy.
				copy.name = original.name;
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject clone = null;
			Player.Suspend(() =>
			{
				bool was = Player.buildingAssets;
				Player.buildingAssets = false;
				clone = CloneTree(source, null, map);
				Player.buildingAssets = was;
				foreach (var pair in map)
					if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, c.GetType());
				clone.name = source.name + "(Clone)";
				clone.transform.position = position ?? source.transform.position;
				clone.transform.rotation = rotation ?? source.transform.rotation;
				clone.transform.localScale = source.transform.localScale;
			});
			return original is Component comp ? (Object)map[comp] : clone;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.activeSelfFlag = source.activeSelf;
			map[source] = go;
			map[source.transform] = go.transform;
			if (parent != null)
			{
				go.transform.mParent = parent;
				parent.children.Add(go.transform);
			}
			go.transform.mLocalPosition = source.transform.mLocalPosition;
			go.transform.mLocalRotation = source.transform.mLocalRotation;
			go.transform.mLocalScale = source.transform.mLocalScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
				if (c is Behaviour b) ((Behaviour)copy).SetEnabledQuietly(b.enabled);
			}
			foreach (Transform child in source.transform.children) CloneTree(child.gameObject, go.transform, map);
			foreach (Component c in go.components) if (!(c is Transform)) Player.ComponentAdded(c);
			return go;
		}

		/// <summary>
		/// The engine's own components copy all their state; a script copies what Unity would save with it:
		/// public fields and [SerializeField] ones.
		/// </summary>
		static void CopyFields(object from, object to, Dictionary<object, object> map, Type type)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				bool engineType = t.Assembly == engine;
				foreach (FieldInfo f in t.GetFields(Flags))
				{
					if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					f.SetValue(to, Map(f.GetValue(from), map));
				}
			}
		}

		/// <summary>
		/// What Unity's serializer gives a new script: empty strings, arrays and lists, and fresh
		/// serializable objects, where the field was left null.
		/// </summary>
		public static void InitSerializedFields(object target)
		{
			for (Type t = target.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Flags))
				{
					if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral || f.GetValue(target) != null) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					Type type = f.FieldType;
					if (type == typeof(string)) f.SetValue(target, string.Empty);
					else if (type.IsArray) f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
					else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(type));
					else if (type.IsClass && type.IsSerializable && !typeof(Object).IsAssignableFrom(type) && type.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(type))
					{
						object fresh = Activator.CreateInstance(type, true);
						InitSerializedFields(fresh);
						f.SetValue(target, fresh);
					}
				}
		}

		static object Map(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			if (map.TryGetValue(value, out object mapped)) return mapped;
			if (value is Object || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
			Type type = value.GetType();
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(Map(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && type.IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in list) copy.Add(Map(item, map));
				return copy;
			}
			// A value of a class that is not marked serializable, or of a core-library class such
			// as a Dictionary, is shared here between the original and the clone; Unity does not
			// serialize such fields, so its clone keeps whatever the field's initializer gives.
			if (type.IsValueType || !type.IsSerializable || type.Assembly == typeof(object).Assembly) return value;
			object deep = Activator.CreateInstance(type, true);
			CopyFields(value, deep, map, type);
			return deep;
		}
	}
}
