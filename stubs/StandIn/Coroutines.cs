// Part of the engine stand-in: coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace StandIn
{
	internal enum Phase { Update, FixedUpdate, EndOfFrame }

	internal static class Coroutines
	{
		static List<Coroutine> running = new List<Coroutine>();

		public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, root = routine, methodName = methodName };
			c.stack.Push(routine);
			running.Add(c);
			Advance(c);
			return c;
		}

		public static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in running.ToArray())
				if (c.owner == (object)owner && match(c)) Finish(c);
		}

		public static void StopAll(Func<MonoBehaviour, bool> ownedBy)
		{
			foreach (Coroutine c in running.ToArray())
				if (ownedBy(c.owner)) Finish(c);
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			running.Remove(c);
		}

		/// <summary>Resumes every coroutine whose wait ends in this phase.</summary>
		public static void Resume(Phase phase)
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (c.done || !Ready(c, phase)) continue;
				c.waitingOn = null;
				Advance(c);
			}
		}

		static bool Ready(Coroutine c, Phase phase)
		{
			object w = c.waitingOn;
			if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
			if (w is WaitForFixedUpdate) return phase == Phase.FixedUpdate;
			if (phase != Phase.Update) return false;
			if (w is WaitForSeconds s) return Time.time >= s.resumeAt;
			if (w is Coroutine other) return other.done;
			if (w is AsyncOperation op) return op.isDone;
			if (w is WWW www) return www.isDone;
			return true;
		}

		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Messages.LogException(e);
					Finish(c);
					return;
				}
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) Finish(c);
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator nested)
				{
					c.stack.Push(nested);
					continue;
				}
				// The resume time is stored on the instruction itself, so two coroutines waiting
				// on one shared WaitForSeconds both resume at the time set by the later yield,
				// while in Unity each waits its own seconds.
				if (yielded is WaitForSeconds s) s.resumeAt = Time.time + s.seconds;
				c.waitingOn = yielded;
				return;
			}
		}

		public static void Reset() { running = new List<Coroutine>(); }
	}
}

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingOn;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		internal float resumeAt;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }
}
