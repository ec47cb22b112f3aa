// Part of the Unity stand-in (Unity itself is not rebuilt): MonoBehaviour, coroutines and Invoke.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Awake, OnEnable, Start, Update, LateUpdate and OnDisable are found by reflection, private or
	/// public. Made with new (not AddComponent), it is a plain object.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, live;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = this, routine = routine };
			Host.coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine == null) return;
			routine.done = true;
			Host.coroutines.Remove(routine);
		}

		public void Invoke(string methodName, float time)
		{
			Host.invokes.Add(new Host.Invocation { due = Host.time + time, target = this, method = methodName });
		}

		internal void Call(string method)
		{
			MethodInfo m = Host.Method(GetType(), method);
			if (m == null) return;
			try { m.Invoke(this, null); }
			catch (TargetInvocationException e) { Host.Report(e.InnerException); }
		}
	}

	public class WaitForEndOfFrame { }

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// Runs up to its first yield at once; null and WaitForEndOfFrame resume next frame,
	/// WaitForSeconds after that much game time, a Coroutine when it has ended. It stops with its
	/// owner's object.
	/// </summary>
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		object wait;
		double resumeAt;
		int steppedFrame;

		internal void Step()
		{
			steppedFrame = Host.frame;
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Host.Report(e); more = false; }
			if (!more)
			{
				done = true;
				Host.coroutines.Remove(this);
				return;
			}
			wait = routine.Current;
			if (wait is WaitForSeconds w) resumeAt = Host.time + w.seconds - 1e-6;
		}

		internal void Resume()
		{
			if (done || steppedFrame == Host.frame) return;
			if (!owner || !owner.gameObject.activeInHierarchy)
			{
				done = true;
				Host.coroutines.Remove(this);
				return;
			}
			if (wait is WaitForSeconds && Host.time < resumeAt) return;
			if (wait is Coroutine c && !c.done) return;
			Step();
		}
	}
}
