// Stand-in for the Unity engine's coroutine scheduler and yield instructions, no engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction {}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction {}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal bool done, fixedWait;
		internal int frame;
		internal float until;
		internal Coroutine child;
		internal Coroutine() {}
	}

	static class Coroutines
	{
		static readonly List<Coroutine> _running = new List<Coroutine>();

		internal static void Clear() { _running.Clear(); }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var co = new Coroutine { owner = owner, routine = routine, name = name };
			_running.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			bool more;
			try {
				more = co.routine.MoveNext();
			} catch (Exception e) {
				Engine.Report(e);
				more = false;
			}
			if (!more) {
				Finish(co);
				return;
			}
			object current = co.routine.Current;
			co.frame = Time.frameCount;
			co.until = 0;
			co.child = null;
			co.fixedWait = false;
			if (current is WaitForSeconds wait) co.until = Time.time + wait.seconds;
			else if (current is WaitForFixedUpdate) co.fixedWait = true;
			else if (current is Coroutine child) co.child = child;
			else if (current is IEnumerator nested) co.child = Start(co.owner, nested, null);
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			_running.Remove(co);
			foreach (Coroutine parent in _running.ToArray())
				if (parent.child == co && !parent.done && Alive(parent)) Advance(parent);
		}

		static bool Alive(Coroutine co) { return co.owner && co.owner.gameObject.active; }

		/// <summary>Resumes the coroutines whose wait is over: the fixed-step ones, or the frame's others.</summary>
		internal static void Resume(bool fixedStep)
		{
			foreach (Coroutine co in _running.ToArray()) {
				if (co.done || !_running.Contains(co)) continue;
				if (!Alive(co)) {
					_running.Remove(co);
					continue;
				}
				if (co.fixedWait != fixedStep || co.frame >= Time.frameCount && !fixedStep) continue;
				if (co.child != null && !co.child.done) continue;
				if (co.until > Time.time) continue;
				Advance(co);
			}
		}

		internal static void Stop(MonoBehaviour owner, string name)
		{
			_running.RemoveAll(co => co.owner == owner && (name == null || co.name == name));
		}

		internal static void StopAll(GameObject go)
		{
			_running.RemoveAll(co => ReferenceEquals(co.owner.gameObject, go));
		}
	}
}
