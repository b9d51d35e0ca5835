// Stand-in for the Unity engine (UnityEngine): MonoBehaviour and the player loop that the host (the example, the tests) drives a frame at a time.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool mAwoken, mStarted;

		// runs at once to the first yield
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(this, routine);
			PlayerLoop.sCoroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		public void Invoke(string method, float time)
		{
			PlayerLoop.sInvokes.Add((this, method, Time.time + time));
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour mOwner;
		IEnumerator mRoutine;
		float mUntil;
		int mFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			mOwner = owner;
			mRoutine = routine;
		}

		internal bool Due
		{
			get { return mFrame < PlayerLoop.sFrame && mUntil <= Time.time; }
		}

		internal void Step()
		{
			bool more = false;
			mFrame = PlayerLoop.sFrame;
			try
			{
				more = mRoutine.MoveNext();
			}
			finally
			{
				if (!more)
				{
					PlayerLoop.sCoroutines.Remove(this);
				}
			}
			// only WaitForSeconds delays past the next frame; a yielded Coroutine is not waited
			// for, unlike in Unity.
			WaitForSeconds wait = mRoutine.Current as WaitForSeconds;
			mUntil = wait == null ? 0 : Time.time + wait.mSeconds;
		}
	}

	public class WaitForSeconds
	{
		internal float mSeconds;

		public WaitForSeconds(float seconds)
		{
			mSeconds = seconds;
		}
	}

	public static class Time
	{
		public static float time;
		/// <summary>
		/// fixed: every frame adds exactly 0.05 s here, whereas Unity measures each frame's length.
		/// </summary>
		public static float deltaTime = 0.05f;
	}

	public enum KeyCode
	{
		/// <summary>
		/// Escape is the only key here, with Unity's value; other key names fail to parse.
		/// </summary>
		Escape = 27
	}

	public static class Input
	{
		internal static HashSet<KeyCode> sDown = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key)
		{
			return sDown.Contains(key);
		}

		// the host: the key goes down in the next frame
		public static void Press(KeyCode key)
		{
			sDown.Add(key);
		}
	}

	public static class PlayerLoop
	{
		internal static List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> sCoroutines = new List<Coroutine>();
		internal static List<(MonoBehaviour owner, string method, float time)> sInvokes = new List<(MonoBehaviour, string, float)>();
		internal static List<Object> sDoomed = new List<Object>();
		internal static int sFrame;

		internal static bool Live(MonoBehaviour behaviour)
		{
			return !behaviour.mDestroyed && behaviour.gameObject.activeInHierarchy;
		}

		internal static void Wake(MonoBehaviour behaviour)
		{
			if (!behaviour.mAwoken && Live(behaviour))
			{
				behaviour.mAwoken = true;
				Call(behaviour, "Awake", null);
			}
		}

		internal static void Call(object target, string method, object value)
		{
			MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null)
			{
				m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new object[] { value }, null);
			}
		}

		// Awake, Start, Update, due Invokes, then coroutine steps, for active objects only
		public static void Frame()
		{
			sFrame++;
			Time.time += Time.deltaTime;
			sBehaviours.RemoveAll(b => b.mDestroyed);
			MonoBehaviour[] all = sBehaviours.ToArray();
			foreach (MonoBehaviour b in all)
			{
				Wake(b);
				if (Live(b) && b.enabled && !b.mStarted)
				{
					b.mStarted = true;
					Call(b, "Start", null);
				}
			}
			foreach (MonoBehaviour b in all)
			{
				if (Live(b) && b.enabled && b.mStarted)
				{
					Call(b, "Update", null);
				}
			}
			foreach (var invoke in sInvokes.ToArray())
			{
				if (invoke.owner.mDestroyed || invoke.time <= Time.time && Live(invoke.owner))
				{
					sInvokes.Remove(invoke);
					if (!invoke.owner.mDestroyed)
					{
						Call(invoke.owner, invoke.method, null);
					}
				}
			}
			foreach (Coroutine c in sCoroutines.ToArray())
			{
				if (!Live(c.mOwner))
				{
					sCoroutines.Remove(c);
				}
				else if (c.Due)
				{
					c.Step();
				}
			}
			Input.sDown.Clear();
			sDoomed.ForEach(Object.DestroyImmediate);
			sDoomed.Clear();
		}

		public static void Run(float seconds)
		{
			for (float end = Time.time + seconds - 0.001f; Time.time < end; )
			{
				Frame();
			}
		}

		// runs frames until nothing waits (at most 20 s of game time)
		public static void Idle()
		{
			int frames = 0;
			do
			{
				Frame();
			}
			while (++frames < 400 && (sCoroutines.Exists(c => Live(c.mOwner)) || sInvokes.Exists(i => Live(i.owner))
				|| sBehaviours.Exists(b => Live(b) && b.enabled && !b.mStarted)));
		}
	}
}
