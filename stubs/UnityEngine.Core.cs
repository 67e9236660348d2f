// Stand-in for the core of the Unity engine: objects, game objects, components, transforms and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private static int s_NextInstanceId;

		private string m_Name = "";
		private readonly int m_InstanceId = ++s_NextInstanceId;
		internal bool m_Destroyed;
		internal bool m_DestroyPending;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value ?? ""; }
		}

		public int GetInstanceID()
		{
			return m_InstanceId;
		}

		// Unity's "fake null": a destroyed object compares equal to null.
		internal static bool IsNull(Object o)
		{
			return (object)o == null || o.m_Destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a);
			bool bNull = IsNull(b);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
			{
				return false;
			}
			return this == (Object)other;
		}

		public override int GetHashCode()
		{
			return m_InstanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		// Destroyed at the end of the current frame (after LateUpdate).
		public static void Destroy(Object obj)
		{
			EngineLoop.ScheduleDestroy(obj);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		private readonly Transform m_Transform;
		private bool m_ActiveSelf = true;
		private string m_Tag = "Untagged";
		private int m_Layer;

		public GameObject(string name) : this(name, null)
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
			m_Transform = rect ? new RectTransform() : new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			EngineLoop.Register(this);
			if (components != null)
			{
				foreach (Type type in components)
				{
					if (type != typeof(Transform) && type != typeof(RectTransform))
					{
						AddComponent(type);
					}
				}
			}
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public string tag
		{
			get { return m_Tag; }
			set { m_Tag = value ?? "Untagged"; }
		}

		public int layer
		{
			get { return m_Layer; }
			// There is no range check here, whereas Unity rejects a layer outside 0 to 31 with an
			// error; this stub stores any int.
			set { m_Layer = value; }
		}

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (!m_ActiveSelf || m_Destroyed)
				{
					return false;
				}
				Transform parent = m_Transform.m_Parent;
				return (object)parent == null || parent.m_GameObject.activeInHierarchy;
			}
		}

		public bool CompareTag(string tag)
		{
			return m_Tag == tag;
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed)
			{
				return;
			}
			m_ActiveSelf = value;
			EngineLoop.SyncHierarchy(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (m_Destroyed)
			{
				Debug.LogError("AddComponent on a destroyed GameObject '" + name + "'.");
				return null;
			}
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent asking for invalid type " + componentType);
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				Debug.LogError("A GameObject already has a Transform; AddComponent(" + componentType.Name + ") ignored.");
				return null;
			}
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				AddRequired(require.m_Type0);
				AddRequired(require.m_Type1);
				AddRequired(require.m_Type2);
			}
			Component component = (Component)Activator.CreateInstance(componentType, true);
			component.m_GameObject = this;
			m_Components.Add(component);
			EngineLoop.Register(component);
			if (component is Behaviour && activeInHierarchy)
			{
				EngineLoop.SyncBehaviour((Behaviour)component);
			}
			return component;
		}

		private void AddRequired(Type type)
		{
			if (type == null || typeof(Transform).IsAssignableFrom(type))
			{
				return;
			}
			if (GetComponent(type) == null)
			{
				AddComponent(type);
			}
		}

		public T GetComponent<T>()
		{
			Component c = GetComponent(typeof(T));
			return c == null ? default(T) : (T)(object)c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> result = new List<T>();
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && c is T)
				{
					result.Add((T)(object)c);
				}
			}
			return result.ToArray();
		}

		// This object is always searched; descendants only when active, unless includeInactive.
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			Component c = GetComponentInChildren(typeof(T), includeInactive);
			return c == null ? default(T) : (T)(object)c;
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			// Unlike Unity, which finds a component only on an active GameObject when
			// includeInactive is false, this stub searches the object itself whatever its own
			// active state.
			Component c = GetComponent(type);
			if (c != null)
			{
				return c;
			}
			foreach (Transform child in m_Transform.m_Children)
			{
				GameObject go = child.m_GameObject;
				if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy))
				{
					continue;
				}
				c = go.GetComponentInChildren(type, includeInactive);
				if (c != null)
				{
					return c;
				}
			}
			return null;
		}

		// This object is always searched; ancestors only when active, unless includeInactive.
		public T GetComponentInParent<T>(bool includeInactive)
		{
			Component c = GetComponent(typeof(T));
			Transform parent = m_Transform.m_Parent;
			while (c == null && (object)parent != null)
			{
				GameObject go = parent.m_GameObject;
				if (includeInactive || go.activeInHierarchy)
				{
					c = go.GetComponent(typeof(T));
				}
				parent = parent.m_Parent;
			}
			return c == null ? default(T) : (T)(object)c;
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return (object)m_GameObject == null ? null : m_GameObject.transform; }
		}

		public override string name
		{
			get { return (object)m_GameObject == null ? base.name : m_GameObject.name; }
			set
			{
				if ((object)m_GameObject == null)
				{
					base.name = value;
				}
				else
				{
					m_GameObject.name = value;
				}
			}
		}

		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return m_GameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return m_GameObject.GetComponentInChildren<T>(false);
		}

		public T GetComponentInParent<T>()
		{
			return m_GameObject.GetComponentInParent<T>(false);
		}

		// Called once the component is attached to its GameObject, for engine-side registration.
		internal virtual void OnAttached()
		{
		}
	}

	public class Behaviour : Component
	{
		private bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
				{
					return;
				}
				m_Enabled = value;
				if ((object)m_GameObject != null && !m_Destroyed)
				{
					EngineLoop.SyncBehaviour(this);
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get
			{
				MonoBehaviour mono = this as MonoBehaviour;
				if (mono != null)
				{
					return mono.m_EnableSent;
				}
				return m_Enabled && !m_Destroyed && (object)m_GameObject != null && m_GameObject.activeInHierarchy;
			}
		}
	}

	public class Transform : Component
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		private Vector3 m_LocalPosition = Vector3.zero;
		private Quaternion m_LocalRotation = Quaternion.identity;
		private Vector3 m_LocalScale = Vector3.one;

		internal Transform()
		{
		}

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public int childCount
		{
			get { return m_Children.Count; }
		}

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= m_Children.Count)
			{
				throw new UnityException("Transform child out of bounds");
			}
			return m_Children[index];
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (IsNull(parent))
			{
				parent = null;
			}
			if (ReferenceEquals(parent, m_Parent))
			{
				return;
			}
			for (Transform t = parent; (object)t != null; t = t.m_Parent)
			{
				if (ReferenceEquals(t, this))
				{
					Debug.LogError("Cannot make '" + name + "' a child of itself or of its own descendant.");
					return;
				}
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			if ((object)m_Parent != null)
			{
				m_Parent.m_Children.Remove(this);
			}
			m_Parent = parent;
			if ((object)parent != null)
			{
				parent.m_Children.Add(this);
			}
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				m_LocalScale = (object)parent == null ? worldScale : Divide(worldScale, parent.lossyScale);
			}
			EngineLoop.SyncHierarchy(m_GameObject);
		}

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 position
		{
			get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = (object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return (object)m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		// Local point to world, composing translation, rotation and scale through every parent.
		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, position);
			return (object)m_Parent == null ? p : m_Parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = (object)m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
			return Divide(Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition), m_LocalScale);
		}

		private static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}
	}

	public sealed class RectTransform : Transform
	{
		// No layout: the anchored position is the local x and y.
		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message)
		{
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_EnableSent;
		internal bool m_Started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				throw new NullReferenceException("routine is null");
			}
			return EngineLoop.StartCoroutine(this, routine, null);
		}

		// Finds an IEnumerator method of any access level by name.
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo method = EngineLoop.FindMethod(GetType(), methodName, 0);
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			if (!EngineLoop.CanStartCoroutine(this))
			{
				return null;
			}
			IEnumerator routine = (IEnumerator)method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
			return EngineLoop.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			EngineLoop.StopCoroutines(this, c => c.m_MethodName == methodName);
		}

		public void StopAllCoroutines()
		{
			EngineLoop.StopCoroutines(this, null);
		}

		// Calls the method (any access level) after delay seconds of scaled time.
		public void Invoke(string methodName, float time)
		{
			EngineLoop.AddInvoke(this, methodName, time);
		}

		public void CancelInvoke()
		{
			EngineLoop.CancelInvokes(this, null);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal bool m_Finished;
		internal int m_ResumeFrame;
		internal bool m_WaitTime;
		internal bool m_Realtime;
		internal double m_ResumeTime;
		internal Coroutine m_WaitFor;
		internal List<Coroutine> m_Waiters;

		internal Coroutine()
		{
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	/// <summary>
	/// Unlike Unity, whose constructor takes the wait time, this stub has only the default
	/// constructor, so the time can only be set through waitTime.
	/// </summary>
	public class WaitForSecondsRealtime : YieldInstruction
	{
		public float waitTime
		{
			get;
			set;
		}
	}

	public static class Time
	{
		internal static double s_Time;
		internal static double s_UnscaledTime;
		internal static double s_FixedTime;
		internal static float s_DeltaTime;
		internal static float s_UnscaledDeltaTime;
		internal static bool s_InFixedStep;
		private static float m_FixedDeltaTime = 0.02f;
		private static float m_TimeScale = 1f;
		private static int m_FrameCount;

		// Inside FixedUpdate (and the physics callbacks) this is fixedDeltaTime, as in Unity.
		public static float deltaTime
		{
			get { return s_InFixedStep ? m_FixedDeltaTime : s_DeltaTime; }
		}

		public static float unscaledDeltaTime
		{
			get { return s_UnscaledDeltaTime; }
		}

		public static float fixedDeltaTime
		{
			get { return m_FixedDeltaTime; }
			set { m_FixedDeltaTime = value; }
		}

		public static float time
		{
			get { return (float)(s_InFixedStep ? s_FixedTime : s_Time); }
		}

		public static float timeScale
		{
			get { return m_TimeScale; }
			set { m_TimeScale = value < 0f ? 0f : value; }
		}

		public static int frameCount
		{
			get { return m_FrameCount; }
		}

		internal static void BeginFrame(float seconds)
		{
			m_FrameCount++;
			s_UnscaledDeltaTime = seconds;
			// There is no cap here, whereas Unity limits deltaTime to Time.maximumDeltaTime; this
			// stub scales whatever frame length the host passes, however long.
			s_DeltaTime = seconds * m_TimeScale;
			s_Time += s_DeltaTime;
			s_UnscaledTime += seconds;
		}

		internal static void ResetState()
		{
			s_Time = 0;
			s_UnscaledTime = 0;
			s_FixedTime = 0;
			s_DeltaTime = 0f;
			s_UnscaledDeltaTime = 0f;
			s_InFixedStep = false;
			m_FixedDeltaTime = 0.02f;
			m_TimeScale = 1f;
			m_FrameCount = 0;
		}
	}
	public struct LayerMask
	{
		private int m_Mask;

		public static implicit operator int(LayerMask mask)
		{
			return mask.m_Mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}
	}
}
