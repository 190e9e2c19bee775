// Stand-in for Unity (UnityEngine): coroutines. StartCoroutine runs the first step at once; later steps run each frame
// after Update when what was yielded is over: null (next frame), WaitForSeconds (game time), WWW (done), a nested
// IEnumerator (run in place), a Coroutine (finished), an AsyncOperation (done). They stop with their object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_root;
		internal string m_name;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;
		internal double m_until;
		internal int m_frame;
		internal bool m_done;
	}

	public sealed class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	static class Coroutines
	{
		internal static readonly List<Coroutine> All = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!owner || owner.m_gameObject == null || !owner.m_gameObject.activeInHierarchy || owner.m_gameObject.m_asset)
			{
				Debug.LogWarning("Coroutine couldn't be started because the the game object '" + owner?.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_owner = owner, m_root = routine, m_name = name };
			co.m_stack.Push(routine);
			All.Add(co);
			Engine.Call(() => Step(co));
			return co;
		}

		internal static void Stop(Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in All.Where(which).ToList()) Finish(co);
		}

		static void Finish(Coroutine co) { co.m_done = true; All.Remove(co); }

		internal static void Resume()
		{
			foreach (Coroutine co in All.ToList())
			{
				if (co.m_done) continue;
				GameObject g = co.m_owner.m_gameObject;
				if (co.m_owner.m_destroyed || g == null || !g.activeInHierarchy) Finish(co);
				else if (Ready(co)) Step(co);
			}
		}

		static bool Ready(Coroutine co)
		{
			switch (co.m_wait)
			{
				case WaitForSeconds _: return Time.m_time >= co.m_until - 1e-4;
				case WWW w: return w.isDone;
				case Coroutine c: return c.m_done;
				case AsyncOperation a: return a.isDone;
				default: return Time.frameCount > co.m_frame;
			}
		}

		static void Step(Coroutine co)
		{
			while (!co.m_done)
			{
				IEnumerator e = co.m_stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Engine.Report(ex); Finish(co); return; }
				if (co.m_done) return;
				if (!more)
				{
					co.m_stack.Pop();
					if (co.m_stack.Count == 0) { Finish(co); return; }
					continue;
				}
				if (e.Current is IEnumerator nested) { co.m_stack.Push(nested); continue; }
				co.m_wait = e.Current;
				co.m_frame = Time.frameCount;
				if (e.Current is WaitForSeconds w) co.m_until = Time.m_time + w.m_seconds;
				return;
			}
		}
	}
}
