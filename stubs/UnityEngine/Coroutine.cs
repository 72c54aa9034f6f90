// Stand-in for the Unity engine: Coroutine (a running IEnumerator of a MonoBehaviour) and its scheduler.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal static List<Coroutine> running = new List<Coroutine>();
		static int eofTick;
		IEnumerator routine;
		MonoBehaviour owner;
		internal bool done, stopped;
		object current;
		Coroutine waiter;
		int yieldFrame, yieldTick;
		double resumeTime;

		internal Coroutine(IEnumerator routine, MonoBehaviour owner)
		{
			this.routine = routine;
			this.owner = owner;
		}

		internal void run()
		{
			while (true)
			{
				bool more;
				try { more = routine.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogError(e.ToString());
					more = false;
				}
				if (stopped) return;
				if (!more)
				{
					done = true;
					if (waiter != null && !waiter.stopped && !waiter.done) waiter.run();
					return;
				}
				object y = routine.Current;
				if (y is IEnumerator) y = owner.StartCoroutine((IEnumerator)y);
				if (y is Coroutine && ((Coroutine)y).done) continue;
				if (y is Coroutine) ((Coroutine)y).waiter = this;
				current = y;
				yieldFrame = Time.frameCount;
				yieldTick = eofTick;
				if (y is WaitForSeconds) resumeTime = Time.timeD + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		bool ready(bool endOfFrame)
		{
			if (current is WaitForEndOfFrame) return endOfFrame && yieldTick < eofTick;
			if (endOfFrame) return false;
			if (current is Coroutine) return false;
			if (current is WWW) return ((WWW)current).isDone;
			if (yieldFrame >= Time.frameCount) return false;
			return !(current is WaitForSeconds) || Time.timeD >= resumeTime;
		}

		internal static void runPhase(bool endOfFrame)
		{
			if (endOfFrame) eofTick++;
			foreach (Coroutine c in running.ToArray())
				if (!c.done && !c.stopped && c.ready(endOfFrame)) c.run();
			running.RemoveAll(c => c.done || c.stopped);
		}

		internal static void stopAll(MonoBehaviour mb)
		{
			foreach (Coroutine c in running) if (ReferenceEquals(c.owner, mb)) c.stopped = true;
		}
	}
}
