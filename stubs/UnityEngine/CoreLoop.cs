// Stand-in for Unity's player loop: a deterministic frame loop (1/60 s a frame), coroutines, Invoke, destruction and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;

		public WaitForSeconds(float seconds)
		{
			m_seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public void Reset()
		{
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }

		public float progress
		{
			get { return isDone ? 1f : 0f; }
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly PlayerLoop.Routine m_routine;

		internal Coroutine(PlayerLoop.Routine routine)
		{
			m_routine = routine;
		}
	}

	public static class Time
	{
		internal static float s_deltaTime;
		internal static bool s_inFixedStep;

		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float maximumDeltaTime = 0.3333333f;

		public static float deltaTime
		{
			get { return s_inFixedStep ? fixedDeltaTime : s_deltaTime; }
		}

		public static float smoothDeltaTime
		{
			get { return s_deltaTime; }
		}

		public static float unscaledDeltaTime
		{
			get { return PlayerLoop.FrameLength; }
		}

		public static float time { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	// Not part of Unity: the loop the host (and the tests) drive, and the scene list the host fills.
	public static class PlayerLoop
	{
		public const float FrameLength = 1f / 60f;

		// Scene name -> builder of the scene's root objects. Filled by the host.
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public static readonly List<string> SceneOrder = new List<string>();
		public static bool QuitRequested { get; internal set; }

		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
		internal static bool BuildingPrefab;
		internal static bool Cloning;
		static readonly List<(Object obj, float time)> s_toDestroy = new List<(Object, float)>();
		static string s_pendingScene;
		static AsyncOperation s_pendingLoad;

		internal sealed class Invocation
		{
			internal readonly string m_method;
			internal float m_due;
			internal readonly float m_repeat;

			internal Invocation(string method, float due, float repeat)
			{
				m_method = method;
				m_due = due;
				m_repeat = repeat;
			}
		}

		internal sealed class Routine
		{
			internal MonoBehaviour m_owner;
			internal IEnumerator m_root;
			internal string m_methodName;
			internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
			internal object m_wait;
			internal float m_waitUntil;
			internal bool m_stopped;
			internal bool m_done;
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Routine r = new Routine { m_owner = owner, m_root = routine, m_methodName = methodName };
			r.m_stack.Push(routine);
			owner.m_routines.Add(r);
			Advance(r);
			return new Coroutine(r);
		}

		// Runs the routine until its next wait.
		static void Advance(Routine r)
		{
			r.m_wait = null;
			while (r.m_stack.Count > 0 && !r.m_stopped)
			{
				IEnumerator top = r.m_stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					r.m_stopped = true;
					break;
				}
				if (!more)
				{
					r.m_stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested && !(current is CustomYieldInstruction))
				{
					r.m_stack.Push(nested);
					continue;
				}
				r.m_wait = current;
				if (current is WaitForSeconds wait)
					r.m_waitUntil = Time.time + wait.m_seconds;
				return;
			}
			r.m_done = true;
		}

		static bool Ready(Routine r, string phase)
		{
			object w = r.m_wait;
			switch (w)
			{
				case WaitForEndOfFrame _:
					return phase == "end";
				case WaitForFixedUpdate _:
					return phase == "fixed";
				case WaitForSeconds _:
					return phase == "update" && Time.time >= r.m_waitUntil;
				case Coroutine c:
					return phase == "update" && (c.m_routine.m_done || c.m_routine.m_stopped);
				case AsyncOperation op:
					return phase == "update" && op.isDone;
				case CustomYieldInstruction custom:
					return phase == "update" && !custom.keepWaiting;
				default:
					return phase == "update";
			}
		}

		static void ResumeRoutines(string phase)
		{
			foreach (MonoBehaviour mb in Behaviours.ToArray())
			{
				if (mb.m_routines.Count == 0)
					continue;
				foreach (Routine r in mb.m_routines.ToArray())
				{
					if (r.m_done || r.m_stopped || mb.m_destroyed || !mb.gameObject.activeInHierarchy)
					{
						r.m_stopped |= !r.m_done;
						mb.m_routines.Remove(r);
						continue;
					}
					if (Ready(r, phase))
						Advance(r);
				}
			}
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			return Behaviours.ToArray().Where(mb => !mb.m_destroyed && mb.isActiveAndEnabled);
		}

		public static void Frame()
		{
			if (QuitRequested)
				return;
			Time.frameCount++;
			Time.s_deltaTime = Math.Min(FrameLength, Time.maximumDeltaTime) * Time.timeScale;
			Time.time += Time.s_deltaTime;
			Time.timeSinceLevelLoad += Time.s_deltaTime;
			Time.unscaledTime += FrameLength;
			Time.realtimeSinceStartup += FrameLength;

			RunStarts();
			while (Time.timeScale > 0f && Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.s_inFixedStep = true;
				foreach (MonoBehaviour mb in Live())
					mb.Call("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				Time.s_inFixedStep = false;
				ResumeRoutines("fixed");
			}
			foreach (MonoBehaviour mb in Live())
				mb.Call("Update");
			RunInvokes();
			ResumeRoutines("update");
			foreach (MonoBehaviour mb in Live())
				mb.Call("LateUpdate");
			ResumeRoutines("end");
			RunDestroys();
			Input.EndFrame();
			if (s_pendingScene != null)
				LoadScene();
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count && !QuitRequested; i++)
				Frame();
		}

		public static void Wait(float seconds)
		{
			Frames(Mathf.CeilToInt(seconds / FrameLength));
		}

		static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour mb in Live().Where(m => !m.m_started).ToArray())
				{
					mb.m_started = true;
					any = true;
					mb.Call("Start");
				}
			}
		}

		static void RunInvokes()
		{
			foreach (MonoBehaviour mb in Behaviours.ToArray())
			{
				if (mb.m_invokes.Count == 0 || mb.m_destroyed || !mb.gameObject.activeInHierarchy)
					continue;
				foreach (Invocation inv in mb.m_invokes.ToArray())
				{
					if (inv.m_due > Time.time + 1e-5f || !mb.m_invokes.Contains(inv))
						continue;
					if (inv.m_repeat > 0f)
						inv.m_due += inv.m_repeat;
					else
						mb.m_invokes.Remove(inv);
					mb.Call(inv.m_method);
				}
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			s_toDestroy.Add((obj, Time.time + delay));
		}

		static void RunDestroys()
		{
			foreach (var entry in s_toDestroy.ToArray())
			{
				if (entry.time > Time.time + 1e-5f)
					continue;
				s_toDestroy.Remove(entry);
				DestroyNow(entry.obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
				return;
			if (obj is GameObject go)
			{
				foreach (GameObject g in go.Descendants().Reverse().ToArray())
				{
					foreach (Component c in g.m_components.ToArray())
						DestroyComponent(c);
					g.m_destroyed = true;
					Objects.Remove(g);
				}
				go.transform.SetParentRaw(null);
			}
			else if (obj is Component c && !(c is Transform))
			{
				DestroyComponent(c);
				c.gameObject.m_components.Remove(c);
			}
			else
				obj.m_destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed)
			{
				if (mb.enabled && mb.gameObject.activeInHierarchy)
					mb.Call("OnDisable");
				mb.Call("OnDestroy");
				Behaviours.Remove(mb);
			}
			c.m_destroyed = true;
		}

		internal static AsyncOperation RequestScene(string name)
		{
			s_pendingScene = name;
			s_pendingLoad = new AsyncOperation();
			return s_pendingLoad;
		}

		// Replaces the scene now: what is not DontDestroyOnLoad goes, the scene's builder makes the new roots.
		public static void LoadScene(string name)
		{
			RequestScene(name);
			LoadScene();
		}

		static void LoadScene()
		{
			string name = s_pendingScene;
			AsyncOperation op = s_pendingLoad;
			s_pendingScene = null;
			if (!Scenes.TryGetValue(name, out Action build))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				op.isDone = true;
				return;
			}
			foreach (GameObject root in Objects.Where(g => g.transform.parent == null && !g.m_dontDestroy).ToArray())
				DestroyNow(root);
			Application.s_loadedLevelName = name;
			Application.s_loadedLevel = SceneOrder.IndexOf(name);
			Time.timeSinceLevelLoad = 0f;
			build();
			op.isDone = true;
			foreach (MonoBehaviour mb in Live())
				mb.Call("OnLevelWasLoaded", Application.s_loadedLevel, true);
		}

		// Sends an application message (OnApplicationPause, OnApplicationFocus, OnApplicationQuit) to every behaviour.
		public static void SendApplicationMessage(string message, object value = null)
		{
			foreach (MonoBehaviour mb in Live())
				mb.Call(message, value, value != null);
		}

		// Clears every object and the clock: a fresh start for a test.
		public static void Reset()
		{
			// What the torn-down behaviours make as they go (a singleton asked for in OnDisable) goes in the next pass.
			for (int pass = 0; pass < 10 && Objects.Count > 0; pass++)
			{
				foreach (GameObject g in Objects.ToArray())
					g.m_dontDestroy = false;
				foreach (GameObject root in Objects.Where(g => g.transform.parent == null).ToArray())
					DestroyNow(root);
			}
			Objects.Clear();
			Behaviours.Clear();
			s_toDestroy.Clear();
			s_pendingScene = null;
			QuitRequested = false;
			Time.time = Time.fixedTime = Time.unscaledTime = Time.realtimeSinceStartup = Time.timeSinceLevelLoad = 0f;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Random.seed = 0;
			Input.Clear();
			Application.s_loadedLevelName = "";
			Resources.ClearCache();
		}
	}
}
