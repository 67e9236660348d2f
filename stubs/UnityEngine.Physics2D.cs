// Stand-in for the 2D physics part of the Unity engine: circle colliders only, moved bodies, overlap messages and line casts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Rigidbody2D : Component
	{
		private bool m_HasMovePosition;
		private Vector2 m_MovePosition;
		private bool m_HasMoveRotation;
		private float m_MoveRotation;

		// Integrated into the position at each physics step unless kinematic.
		public Vector2 velocity
		{
			get;
			set;
		}

		public bool isKinematic
		{
			get;
			set;
		}

		public bool freezeRotation
		{
			get;
			set;
		}

		// The transform's world x and y.
		public Vector2 position
		{
			get { return transform.position; }
			set
			{
				Vector3 p = transform.position;
				transform.position = new Vector3(value.x, value.y, p.z);
			}
		}

		// Degrees about z, read from and written to the transform.
		public float rotation
		{
			get { return transform.eulerAngles.z; }
			set
			{
				Vector3 e = transform.eulerAngles;
				transform.rotation = Quaternion.Euler(e.x, e.y, value);
			}
		}

		// Applied at the next physics step.
		public void MovePosition(Vector2 position)
		{
			m_HasMovePosition = true;
			m_MovePosition = position;
		}

		// Applied at the next physics step.
		public void MoveRotation(float angle)
		{
			m_HasMoveRotation = true;
			m_MoveRotation = angle;
		}

		internal void Step(float deltaTime)
		{
			if (m_HasMovePosition)
			{
				m_HasMovePosition = false;
				position = m_MovePosition;
			}
			else if (!isKinematic && velocity != Vector2.zero)
			{
				position = position + velocity * deltaTime;
			}
			if (m_HasMoveRotation)
			{
				m_HasMoveRotation = false;
				rotation = m_MoveRotation;
			}
		}

		internal override void OnAttached()
		{
			Physics2D.Register(this);
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger
		{
			get;
			set;
		}

		public Vector2 offset
		{
			get;
			set;
		}

		// The Rigidbody2D on this object or the nearest parent.
		public Rigidbody2D attachedRigidbody
		{
			get { return (object)gameObject == null ? null : gameObject.GetComponentInParent<Rigidbody2D>(true); }
		}

		internal override void OnAttached()
		{
			Physics2D.Register(this);
		}
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius
		{
			get;
			set;
		} = 0.5f;

		internal Vector2 worldCenter
		{
			get { return transform.TransformPoint(offset); }
		}

		internal float worldRadius
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				return radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
			}
		}
	}

	public struct ContactPoint2D
	{
		public Vector2 point
		{
			get;
			internal set;
		}

		public Vector2 normal
		{
			get;
			internal set;
		}
	}

	// Describes the other side of a collision to the side receiving it.
	public class Collision2D
	{
		public Collider2D collider
		{
			get;
			internal set;
		}

		public ContactPoint2D[] contacts
		{
			get;
			internal set;
		}

		public GameObject gameObject
		{
			get { return (object)collider == null ? null : collider.gameObject; }
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider
		{
			get;
			internal set;
		}

		public static implicit operator bool(RaycastHit2D hit)
		{
			return (object)hit.collider != null;
		}
	}

	public static class Physics2D
	{
		private sealed class Contact
		{
			public CircleCollider2D a;
			public CircleCollider2D b;
			public bool trigger;
		}

		private static readonly List<Rigidbody2D> m_Bodies = new List<Rigidbody2D>();
		private static readonly List<Collider2D> m_Colliders = new List<Collider2D>();
		private static readonly Dictionary<long, Contact> m_Contacts = new Dictionary<long, Contact>();

		internal static void Register(Rigidbody2D body)
		{
			m_Bodies.Add(body);
		}

		internal static void Register(Collider2D collider)
		{
			m_Colliders.Add(collider);
		}

		internal static void Compact()
		{
			m_Bodies.RemoveAll(body => body.m_Destroyed);
			m_Colliders.RemoveAll(collider => collider.m_Destroyed);
		}

		internal static void ResetState()
		{
			m_Bodies.Clear();
			m_Colliders.Clear();
			m_Contacts.Clear();
		}

		private static bool IsLive(Collider2D collider)
		{
			return !collider.m_Destroyed && collider.enabled && collider.gameObject.activeInHierarchy;
		}

		private static long Key(Collider2D a, Collider2D b)
		{
			return ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID();
		}

		// One physics step, after the FixedUpdates of a fixed step.
		internal static void Simulate(float deltaTime)
		{
			foreach (Rigidbody2D body in m_Bodies.ToArray())
			{
				if (!body.m_Destroyed && body.gameObject.activeInHierarchy)
				{
					body.Step(deltaTime);
				}
			}

			List<CircleCollider2D> live = new List<CircleCollider2D>();
			foreach (Collider2D collider in m_Colliders)
			{
				CircleCollider2D circle = collider as CircleCollider2D;
				if (circle != null && IsLive(circle))
				{
					live.Add(circle);
				}
			}
			int count = live.Count;
			Vector2[] centers = new Vector2[count];
			float[] radii = new float[count];
			Rigidbody2D[] bodies = new Rigidbody2D[count];
			for (int i = 0; i < count; i++)
			{
				centers[i] = live[i].worldCenter;
				radii[i] = live[i].worldRadius;
				bodies[i] = live[i].attachedRigidbody;
			}

			HashSet<long> overlapping = new HashSet<long>();
			List<Contact> entered = new List<Contact>();
			for (int i = 0; i < count; i++)
			{
				for (int j = i + 1; j < count; j++)
				{
					if ((object)bodies[i] == null && (object)bodies[j] == null)
					{
						continue;
					}
					if (ReferenceEquals(bodies[i], bodies[j]))
					{
						continue;
					}
					float reach = radii[i] + radii[j];
					if ((centers[i] - centers[j]).sqrMagnitude >= reach * reach)
					{
						continue;
					}
					CircleCollider2D a = live[i];
					CircleCollider2D b = live[j];
					if (a.GetInstanceID() > b.GetInstanceID())
					{
						CircleCollider2D swap = a;
						a = b;
						b = swap;
					}
					long key = Key(a, b);
					overlapping.Add(key);
					if (!m_Contacts.ContainsKey(key))
					{
						Contact contact = new Contact();
						contact.a = a;
						contact.b = b;
						contact.trigger = a.isTrigger || b.isTrigger;
						m_Contacts[key] = contact;
						entered.Add(contact);
					}
				}
			}

			List<Contact> exited = new List<Contact>();
			foreach (KeyValuePair<long, Contact> entry in new List<KeyValuePair<long, Contact>>(m_Contacts))
			{
				if (overlapping.Contains(entry.Key))
				{
					continue;
				}
				m_Contacts.Remove(entry.Key);
				Contact contact = entry.Value;
				// A pair that ended because a collider went away is forgotten without a message.
				if (contact.trigger && IsLive(contact.a) && IsLive(contact.b))
				{
					exited.Add(contact);
				}
			}

			foreach (Contact contact in entered)
			{
				if (!IsLive(contact.a) || !IsLive(contact.b))
				{
					m_Contacts.Remove(Key(contact.a, contact.b));
					continue;
				}
				if (contact.trigger)
				{
					// Only enter messages come from this stub; Unity also sends OnTriggerStay2D
					// each step and, for solid contacts, OnCollisionStay2D and OnCollisionExit2D.
					SendTrigger("OnTriggerEnter2D", contact.a, contact.b);
					SendTrigger("OnTriggerEnter2D", contact.b, contact.a);
				}
				else
				{
					SendCollision(contact.a, contact.b);
					SendCollision(contact.b, contact.a);
				}
			}
			foreach (Contact contact in exited)
			{
				if (!IsLive(contact.a) || !IsLive(contact.b))
				{
					continue;
				}
				SendTrigger("OnTriggerExit2D", contact.a, contact.b);
				SendTrigger("OnTriggerExit2D", contact.b, contact.a);
			}
		}

		// To the collider's object, and to its rigidbody's object when that is another one.
		private static void SendToSide(Collider2D self, string message, object arg, Type argType)
		{
			GameObject go = self.gameObject;
			EngineLoop.SendToObject(go, message, arg, argType);
			Rigidbody2D body = self.attachedRigidbody;
			if ((object)body != null && !ReferenceEquals(body.gameObject, go))
			{
				EngineLoop.SendToObject(body.gameObject, message, arg, argType);
			}
		}

		private static void SendTrigger(string message, Collider2D self, Collider2D other)
		{
			SendToSide(self, message, other, typeof(Collider2D));
		}

		private static void SendCollision(CircleCollider2D self, CircleCollider2D other)
		{
			Vector2 selfCenter = self.worldCenter;
			Vector2 otherCenter = other.worldCenter;
			Vector2 normal = (selfCenter - otherCenter).normalized;
			if (normal == Vector2.zero)
			{
				normal = Vector2.up;
			}
			ContactPoint2D contact = new ContactPoint2D();
			contact.point = otherCenter + normal * other.worldRadius;
			contact.normal = normal;
			Collision2D collision = new Collision2D();
			collision.collider = other;
			collision.contacts = new ContactPoint2D[] { contact };
			SendToSide(self, "OnCollisionEnter2D", collision, typeof(Collision2D));
		}

		// The first enabled, non-trigger circle on an active object in the mask that the segment
		// meets, nearest to start; a circle containing start is hit at start.
		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
		{
			RaycastHit2D best = new RaycastHit2D();
			float bestFraction = float.MaxValue;
			Vector2 direction = end - start;
			foreach (Collider2D collider in m_Colliders)
			{
				CircleCollider2D circle = collider as CircleCollider2D;
				// Triggers are skipped here, unlike Unity, where queries hit triggers by default.
				if (circle == null || circle.isTrigger || !IsLive(circle) || (layerMask & (1 << circle.gameObject.layer)) == 0)
				{
					continue;
				}
				Vector2 center = circle.worldCenter;
				float radius = circle.worldRadius;
				Vector2 fromCenter = start - center;
				float fraction;
				if (fromCenter.sqrMagnitude <= radius * radius)
				{
					fraction = 0f;
				}
				else
				{
					float a = Vector2.Dot(direction, direction);
					if (a == 0f)
					{
						continue;
					}
					float b = 2f * Vector2.Dot(fromCenter, direction);
					float c = fromCenter.sqrMagnitude - radius * radius;
					float discriminant = b * b - 4f * a * c;
					if (discriminant < 0f)
					{
						continue;
					}
					fraction = (-b - (float)Math.Sqrt(discriminant)) / (2f * a);
					if (fraction < 0f || fraction > 1f)
					{
						continue;
					}
				}
				if (fraction < bestFraction)
				{
					bestFraction = fraction;
					best = new RaycastHit2D();
					// Only the collider is set; a Unity hit also carries point, normal, distance
					// and fraction.
					best.collider = circle;
				}
			}
			return best;
		}
	}
}
