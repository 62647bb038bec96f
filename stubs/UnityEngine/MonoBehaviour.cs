// Stand-in for Unity's MonoBehaviour and coroutines. Does for real: StartCoroutine (runs at once up
// to the first yield; then `yield return null` resumes next frame after Update, WaitForSeconds in
// scaled time, a yielded Coroutine or IEnumerator is waited for), StopAllCoroutines, Invoke in
// scaled time. The life cycle messages themselves are sent by World.cs.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal Coroutine waiter;      // the coroutine that waits for this one to end
		internal bool waiting;          // waits for another coroutine (which resumes this one)
		internal int yieldFrame;
		internal double resumeAt = double.NegativeInfinity;

		internal bool Due { get { return !done && !waiting && Time.frameCount > yieldFrame && Time.Reached(resumeAt); } }

		internal void Step()
		{
			while (!done)
			{
				bool more;
				try { more = routine.MoveNext(); }
				catch (Exception e) { Debug.Exception(e); more = false; }
				if (more && done)
					return;
				if (!more)
				{
					done = true;
					Coroutine w = waiter;
					waiter = null;
					if (w != null && !w.done)
					{
						w.waiting = false;
						w.Step();
					}
					return;
				}
				object current = routine.Current;
				if (current is IEnumerator nested)
					current = owner.StartNested(nested);
				if (current is Coroutine other)
				{
					if (other.done)
						continue;
					other.waiter = this;
					waiting = true;
					return;
				}
				yieldFrame = Time.frameCount;
				resumeAt = current is WaitForSeconds wait ? Time.now + wait.seconds : double.NegativeInfinity;
				return;
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started, enableNotified;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!go.isLive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return StartNested(routine);
		}
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

		internal Coroutine StartNested(IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = this, routine = routine };
			World.routines.Add(c);
			c.Step();
			return c;
		}

		public void StopAllCoroutines() { World.StopCoroutines(this); }

		public void Invoke(string methodName, float time)
		{
			World.invokes.Add(new World.Invocation { owner = this, method = methodName, due = Time.now + time });
		}

		public static void print(object message) { Debug.Log(message); }
	}
}
