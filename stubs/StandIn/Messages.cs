// Part of the engine stand-in: finds and calls a script's messages (Awake, Update, OnClick, ...) by
// reflection, whatever their access, as Unity does.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
	public static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		/// <summary>The methods of that name on the type and its bases, most derived first.</summary>
		static MethodInfo[] All(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Flags))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) list.Add(m);
			return cache[(type, name)] = list.ToArray();
		}

		public static MethodInfo Find(Type type, string name, int parameterCount)
		{
			foreach (MethodInfo m in All(type, name))
				if (m.GetParameters().Length == parameterCount) return m;
			return null;
		}

		/// <summary>The one-parameter method of that name, for callers that must convert an argument to it.</summary>
		public static Type ParameterType(Type type, string name)
		{
			MethodInfo m = Find(type, name, 1);
			return m == null ? null : m.GetParameters()[0].ParameterType;
		}

		/// <summary>
		/// Calls the message on one component. Exceptions are logged and swallowed, as the engine does,
		/// so one failing script doesn't stop the frame.
		/// </summary>
		public static bool Call(object target, string name, object value, bool withValue)
		{
			MethodInfo[] methods = All(target.GetType(), name);
			if (methods.Length == 0) return false;
			MethodInfo method = null;
			if (withValue && value != null) method = Find(target.GetType(), name, 1);
			if (method == null) method = Find(target.GetType(), name, 0) ?? methods[0];
			object[] args = method.GetParameters().Length == 0 ? null : new object[] { value };
			try
			{
				object result = method.Invoke(target, args);
				if (result is System.Collections.IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
			}
			return true;
		}

		public static void LogException(Exception e)
		{
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}
	}
}
