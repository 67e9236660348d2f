// Stand-in for the player loop of the Unity engine: script messages, coroutines, invokes, deferred destroys and frames, driven by a host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		private sealed class PendingInvoke
		{
			public MonoBehaviour target;
			public string methodName;
			public double dueTime;
			public bool cancelled;
		}

		private const BindingFlags k_DeclaredInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private const float k_FrameSeconds = 1f / 60f;

		// Every exception caught from a message, coroutine step or invoke, in order.
		public static readonly List<Exception> exceptions = new List<Exception>();

		// Raised at the end of Reset so other stand-ins can clear their own state.
		public static event Action onReset;

		private static readonly List<GameObject> m_GameObjects = new List<GameObject>();
		private static readonly List<MonoBehaviour> m_Behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
		private static readonly List<PendingInvoke> m_Invokes = new List<PendingInvoke>();
		private static readonly List<Object> m_PendingDestroy = new List<Object>();
		private static readonly Dictionary<(Type, string, Type), MethodInfo> m_MessageCache = new Dictionary<(Type, string, Type), MethodInfo>();
		private static double m_FixedAccumulator;
		private static bool m_Resetting;
		private static bool m_NeedsCompaction;

		// Runs one frame: Start, fixed steps (FixedUpdate then physics), Update, invokes,
		// coroutines, LateUpdate, deferred destroys, then clears one-frame input.
		public static void Frame(float seconds)
		{
			if (seconds < 0f)
			{
				seconds = 0f;
			}
			Time.BeginFrame(seconds);
			CallStarts();
			float fixedStep = Time.fixedDeltaTime;
			m_FixedAccumulator += Time.s_DeltaTime;
			if (fixedStep > 0f)
			{
				while (m_FixedAccumulator >= fixedStep - 1e-6)
				{
					m_FixedAccumulator -= fixedStep;
					Time.s_FixedTime += fixedStep;
					Time.s_InFixedStep = true;
					try
					{
						Broadcast("FixedUpdate");
						Physics2D.Simulate(fixedStep);
					}
					finally
					{
						Time.s_InFixedStep = false;
					}
				}
			}
			Broadcast("Update");
			RunInvokes();
			RunCoroutines();
			Broadcast("LateUpdate");
			ProcessDestroys();
			Input.EndFrame();
		}

		// Runs frames of 1/60 s until the given unscaled time has passed.
		public static void Run(float seconds)
		{
			double elapsed = 0;
			while (elapsed < seconds - 1e-6)
			{
				Frame(k_FrameSeconds);
				elapsed += k_FrameSeconds;
			}
		}

		// Destroys every object at once and returns the engine to its start state.
		public static void Reset()
		{
			m_Resetting = true;
			try
			{
				foreach (GameObject go in m_GameObjects.ToArray())
				{
					if (!go.m_Destroyed && (object)go.transform.m_Parent == null)
					{
						TryDestroyNow(go);
					}
				}
				foreach (GameObject go in m_GameObjects.ToArray())
				{
					TryDestroyNow(go);
				}
			}
			finally
			{
				m_Resetting = false;
			}
			m_GameObjects.Clear();
			m_Behaviours.Clear();
			m_Coroutines.Clear();
			m_Invokes.Clear();
			m_PendingDestroy.Clear();
			m_FixedAccumulator = 0;
			m_NeedsCompaction = false;
			Physics2D.ResetState();
			Time.ResetState();
			Input.ResetState();
			Screen.ResetState();
			Application.ResetState();
			Random.InitState(Random.DefaultSeed);
			PlayerPrefs.ResetCache();
			exceptions.Clear();
			Action handler = onReset;
			if (handler != null)
			{
				handler();
			}
		}

		private static void TryDestroyNow(GameObject go)
		{
			try
			{
				DestroyNow(go);
			}
			catch (Exception)
			{
				// Swallowed: Reset must always finish.
			}
		}

		internal static void ReportException(Exception e)
		{
			if (m_Resetting)
			{
				return;
			}
			Console.Error.WriteLine("exception: " + e);
			exceptions.Add(e);
		}

		internal static void Register(GameObject go)
		{
			m_GameObjects.Add(go);
		}

		internal static void Register(Component component)
		{
			MonoBehaviour mono = component as MonoBehaviour;
			if (mono != null)
			{
				m_Behaviours.Add(mono);
			}
			component.OnAttached();
		}

		// ---- Messages ----

		// The most-derived declaration of a message, any access level, found walking up the class
		// hierarchy; invoked virtually. A one-argument form is preferred when an argument is given.
		private static MethodInfo GetMessage(Type type, string message, Type argType)
		{
			(Type, string, Type) key = (type, message, argType);
			MethodInfo cached;
			if (m_MessageCache.TryGetValue(key, out cached))
			{
				return cached;
			}
			MethodInfo found = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				MethodInfo noArgs = null;
				foreach (MethodInfo m in t.GetMethods(k_DeclaredInstance))
				{
					if (m.Name != message || m.IsGenericMethodDefinition)
					{
						continue;
					}
					ParameterInfo[] ps = m.GetParameters();
					if (argType != null && ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(argType))
					{
						found = m;
						break;
					}
					if (ps.Length == 0)
					{
						noArgs = m;
					}
				}
				if (found == null)
				{
					found = noArgs;
				}
			}
			m_MessageCache[key] = found;
			return found;
		}

		internal static MethodInfo FindMethod(Type type, string methodName, int parameterCount)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(k_DeclaredInstance))
				{
					if (m.Name == methodName && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount)
					{
						return m;
					}
				}
			}
			return null;
		}

		internal static object Send(MonoBehaviour target, string message)
		{
			return Send(target, message, null, null);
		}

		internal static object Send(MonoBehaviour target, string message, object arg, Type argType)
		{
			MethodInfo method = GetMessage(target.GetType(), message, argType);
			if (method == null)
			{
				return null;
			}
			object[] args = method.GetParameters().Length == 0 ? null : new object[] { arg };
			try
			{
				return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				ReportException(e);
				return null;
			}
		}

		// Sends a message to every live MonoBehaviour of a GameObject, enabled or not (as Unity
		// does for physics callbacks).
		internal static void SendToObject(GameObject go, string message, object arg, Type argType)
		{
			if (Object.IsNull(go))
			{
				return;
			}
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mono = c as MonoBehaviour;
				if (mono != null && !mono.m_Destroyed)
				{
					Send(mono, message, arg, argType);
				}
			}
		}

		private static void Broadcast(string message)
		{
			foreach (MonoBehaviour mono in m_Behaviours.ToArray())
			{
				if (!mono.m_Destroyed && mono.m_Started && mono.m_EnableSent)
				{
					Send(mono, message);
				}
			}
		}

		private static void CallStarts()
		{
			foreach (MonoBehaviour mono in m_Behaviours.ToArray())
			{
				if (!mono.m_Destroyed && mono.m_EnableSent && !mono.m_Started)
				{
					mono.m_Started = true;
					IEnumerator routine = Send(mono, "Start") as IEnumerator;
					if (routine != null && mono.gameObject.activeInHierarchy)
					{
						StartCoroutine(mono, routine, null);
					}
				}
			}
		}

		// ---- Activation ----

		// Brings every behaviour of the hierarchy in line with its activation: depth first, parent
		// before children, and for each component Awake (the first time) then OnEnable, or OnDisable.
		internal static void SyncHierarchy(GameObject go)
		{
			if (go.m_Destroyed)
			{
				return;
			}
			if (!go.activeInHierarchy)
			{
				StopCoroutinesOf(go);
			}
			foreach (Component c in go.m_Components.ToArray())
			{
				Behaviour behaviour = c as Behaviour;
				if (behaviour != null)
				{
					SyncBehaviour(behaviour);
				}
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
			{
				if (ReferenceEquals(child.m_Parent, go.transform))
				{
					SyncHierarchy(child.m_GameObject);
				}
			}
		}

		internal static void SyncBehaviour(Behaviour behaviour)
		{
			MonoBehaviour mono = behaviour as MonoBehaviour;
			if (mono == null || mono.m_Destroyed)
			{
				return;
			}
			if (!mono.m_Awoken && mono.gameObject.activeInHierarchy)
			{
				mono.m_Awoken = true;
				Send(mono, "Awake");
			}
			bool shouldBeEnabled = !mono.m_Destroyed && mono.enabled && mono.gameObject.activeInHierarchy;
			if (shouldBeEnabled && !mono.m_EnableSent)
			{
				mono.m_EnableSent = true;
				Send(mono, "OnEnable");
			}
			else if (!shouldBeEnabled && mono.m_EnableSent)
			{
				mono.m_EnableSent = false;
				Send(mono, "OnDisable");
			}
		}

		// ---- Destroy ----

		internal static void ScheduleDestroy(Object obj)
		{
			if (Object.IsNull(obj) || obj.m_DestroyPending)
			{
				return;
			}
			obj.m_DestroyPending = true;
			m_PendingDestroy.Add(obj);
		}

		private static void ProcessDestroys()
		{
			while (m_PendingDestroy.Count > 0)
			{
				Object[] pending = m_PendingDestroy.ToArray();
				m_PendingDestroy.Clear();
				foreach (Object obj in pending)
				{
					DestroyNow(obj);
				}
			}
			Compact();
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj))
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null)
			{
				DestroyGameObject(go);
			}
			else if (obj is Transform)
			{
				obj.m_DestroyPending = false;
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
			}
			else if (obj is Component)
			{
				DestroyComponent((Component)obj);
			}
			else
			{
				obj.m_Destroyed = true;
			}
			m_NeedsCompaction = true;
		}

		private static void CollectHierarchy(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.transform.m_Children)
			{
				CollectHierarchy(child.m_GameObject, into);
			}
		}

		private static void DestroyGameObject(GameObject root)
		{
			List<GameObject> all = new List<GameObject>();
			CollectHierarchy(root, all);
			foreach (GameObject go in all)
			{
				StopCoroutinesOf(go);
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour mono = c as MonoBehaviour;
					if (mono != null && !mono.m_Destroyed && mono.m_EnableSent)
					{
						mono.m_EnableSent = false;
						Send(mono, "OnDisable");
					}
				}
			}
			foreach (GameObject go in all)
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour mono = c as MonoBehaviour;
					if (mono != null && !mono.m_Destroyed && mono.m_Awoken)
					{
						Send(mono, "OnDestroy");
					}
				}
			}
			Transform parent = root.transform.m_Parent;
			if ((object)parent != null)
			{
				parent.m_Children.Remove(root.transform);
				root.transform.m_Parent = null;
			}
			foreach (GameObject go in all)
			{
				StopCoroutinesOf(go);
				foreach (Component c in go.m_Components)
				{
					c.m_Destroyed = true;
				}
				go.m_Destroyed = true;
			}
		}

		private static void DestroyComponent(Component component)
		{
			MonoBehaviour mono = component as MonoBehaviour;
			if (mono != null)
			{
				if (mono.m_EnableSent)
				{
					mono.m_EnableSent = false;
					Send(mono, "OnDisable");
				}
				StopCoroutines(mono, null);
				if (mono.m_Awoken && !mono.m_Destroyed)
				{
					Send(mono, "OnDestroy");
				}
			}
			component.m_Destroyed = true;
			if ((object)component.m_GameObject != null)
			{
				component.m_GameObject.m_Components.Remove(component);
			}
		}

		private static void Compact()
		{
			if (!m_NeedsCompaction)
			{
				return;
			}
			m_NeedsCompaction = false;
			m_GameObjects.RemoveAll(go => go.m_Destroyed);
			m_Behaviours.RemoveAll(mono => mono.m_Destroyed);
			m_Invokes.RemoveAll(invoke => invoke.cancelled || invoke.target.m_Destroyed);
			m_Coroutines.RemoveAll(c => c.m_Finished);
			Physics2D.Compact();
		}

		// ---- Coroutines ----

		internal static bool CanStartCoroutine(MonoBehaviour owner)
		{
			if (owner.m_Destroyed || (object)owner.gameObject == null || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return false;
			}
			return true;
		}

		// Runs the routine at once up to its first yield.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!CanStartCoroutine(owner))
			{
				return null;
			}
			Coroutine coroutine = new Coroutine();
			coroutine.m_Owner = owner;
			coroutine.m_Routine = routine;
			coroutine.m_MethodName = methodName;
			m_Coroutines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		private static void Step(Coroutine coroutine)
		{
			if (coroutine.m_Finished)
			{
				return;
			}
			bool running;
			try
			{
				running = coroutine.m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				ReportException(e);
				running = false;
			}
			if (coroutine.m_Finished)
			{
				return;
			}
			if (!running)
			{
				Complete(coroutine);
				return;
			}
			object yielded = coroutine.m_Routine.Current;
			coroutine.m_ResumeFrame = Time.frameCount + 1;
			coroutine.m_WaitTime = false;
			coroutine.m_WaitFor = null;
			// Only WaitForSeconds, WaitForSecondsRealtime, Coroutine and IEnumerator yields are
			// told apart here. Any other yielded value resumes the coroutine in the next frame's
			// RunCoroutines pass, after Update and invokes. Unity instead gives its end-of-frame
			// and fixed-update yield instructions their own timing, and this stub does not.
			if (yielded is WaitForSeconds)
			{
				coroutine.m_WaitTime = true;
				coroutine.m_Realtime = false;
				coroutine.m_ResumeTime = Time.s_Time + ((WaitForSeconds)yielded).m_Seconds;
			}
			else if (yielded is WaitForSecondsRealtime)
			{
				coroutine.m_WaitTime = true;
				coroutine.m_Realtime = true;
				coroutine.m_ResumeTime = Time.s_UnscaledTime + ((WaitForSecondsRealtime)yielded).waitTime;
			}
			else if (yielded is Coroutine)
			{
				WaitFor(coroutine, (Coroutine)yielded);
			}
			else if (yielded is IEnumerator)
			{
				Coroutine inner = StartCoroutine(coroutine.m_Owner, (IEnumerator)yielded, null);
				WaitFor(coroutine, inner);
			}
		}

		private static void WaitFor(Coroutine waiter, Coroutine inner)
		{
			if (inner == null || inner.m_Finished)
			{
				return;
			}
			waiter.m_WaitFor = inner;
			if (inner.m_Waiters == null)
			{
				inner.m_Waiters = new List<Coroutine>();
			}
			inner.m_Waiters.Add(waiter);
		}

		// A coroutine that runs to its end resumes the coroutines waiting on it straight away.
		private static void Complete(Coroutine coroutine)
		{
			coroutine.m_Finished = true;
			m_NeedsCompaction = true;
			if (coroutine.m_Waiters == null)
			{
				return;
			}
			foreach (Coroutine waiter in coroutine.m_Waiters.ToArray())
			{
				if (!waiter.m_Finished && ReferenceEquals(waiter.m_WaitFor, coroutine) && IsRunnable(waiter))
				{
					waiter.m_WaitFor = null;
					Step(waiter);
				}
			}
			coroutine.m_Waiters = null;
		}

		private static bool IsRunnable(Coroutine coroutine)
		{
			MonoBehaviour owner = coroutine.m_Owner;
			return !owner.m_Destroyed && owner.gameObject.activeInHierarchy;
		}

		private static void RunCoroutines()
		{
			foreach (Coroutine coroutine in m_Coroutines.ToArray())
			{
				if (coroutine.m_Finished)
				{
					continue;
				}
				if (!IsRunnable(coroutine))
				{
					coroutine.m_Finished = true;
					continue;
				}
				if (Time.frameCount < coroutine.m_ResumeFrame)
				{
					continue;
				}
				if (coroutine.m_WaitFor != null)
				{
					if (!coroutine.m_WaitFor.m_Finished)
					{
						continue;
					}
					coroutine.m_WaitFor = null;
				}
				if (coroutine.m_WaitTime)
				{
					double now = coroutine.m_Realtime ? Time.s_UnscaledTime : Time.s_Time;
					if (now < coroutine.m_ResumeTime)
					{
						continue;
					}
				}
				Step(coroutine);
			}
			m_Coroutines.RemoveAll(c => c.m_Finished);
		}

		// Stopped coroutines end without resuming their waiters at once; those see it next frame.
		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine coroutine in m_Coroutines)
			{
				if (ReferenceEquals(coroutine.m_Owner, owner) && (match == null || match(coroutine)))
				{
					coroutine.m_Finished = true;
					m_NeedsCompaction = true;
				}
			}
		}

		private static void StopCoroutinesOf(GameObject go)
		{
			foreach (Coroutine coroutine in m_Coroutines)
			{
				if (ReferenceEquals(coroutine.m_Owner.m_GameObject, go))
				{
					coroutine.m_Finished = true;
					m_NeedsCompaction = true;
				}
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour target, string methodName, float delay)
		{
			PendingInvoke invoke = new PendingInvoke();
			invoke.target = target;
			invoke.methodName = methodName;
			invoke.dueTime = Time.s_Time + Math.Max(0f, delay);
			m_Invokes.Add(invoke);
		}

		internal static void CancelInvokes(MonoBehaviour target, string methodName)
		{
			foreach (PendingInvoke invoke in m_Invokes)
			{
				if (ReferenceEquals(invoke.target, target) && (methodName == null || invoke.methodName == methodName))
				{
					invoke.cancelled = true;
					m_NeedsCompaction = true;
				}
			}
		}

		private static void RunInvokes()
		{
			List<PendingInvoke> due = new List<PendingInvoke>();
			foreach (PendingInvoke invoke in m_Invokes)
			{
				if (!invoke.cancelled && Time.s_Time >= invoke.dueTime)
				{
					due.Add(invoke);
				}
			}
			due.Sort((a, b) => a.dueTime.CompareTo(b.dueTime));
			foreach (PendingInvoke invoke in due)
			{
				if (invoke.cancelled)
				{
					continue;
				}
				invoke.cancelled = true;
				if (invoke.target.m_Destroyed)
				{
					continue;
				}
				MethodInfo method = FindMethod(invoke.target.GetType(), invoke.methodName, 0);
				if (method == null)
				{
					Debug.LogError("Trying to Invoke method: " + invoke.target.GetType().Name + "." + invoke.methodName + " couldn't be called.");
					continue;
				}
				try
				{
					method.Invoke(invoke.target, BindingFlags.DoNotWrapExceptions, null, null, null);
				}
				catch (Exception e)
				{
					ReportException(e);
				}
			}
			m_Invokes.RemoveAll(invoke => invoke.cancelled || invoke.target.m_Destroyed);
		}
	}
}
