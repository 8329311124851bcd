// Stand-in for the Unity 4 engine (UnityEngine): colliders and trigger messages. There is no
// physics simulation: a collider's bounds come from its transform, and each fixed step a collider
// that comes to overlap a trigger sends OnTriggerEnter (and OnTriggerExit when it leaves) to the
// scripts of both objects (disabled ones too), when one of them has a Rigidbody, as in Unity.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity, nothing moves or collides: no OnTriggerStay or OnCollision messages are sent,
	/// and a Rigidbody's velocity and isKinematic are only stored.
	/// </summary>
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public virtual Bounds bounds
		{
			// Any collider other than a box is a zero-size point at its position, where Unity uses
			// the shape's world extent.
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		public Rigidbody attachedRigidbody
		{
			get { return gameObject.GetComponent<Rigidbody>(); }
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		// The world box around the collider's eight corners.
		public override Bounds bounds
		{
			get
			{
				Vector3 half = size * 0.5f;
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
				Vector3 max = -min;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = center + new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
					Vector3 world = transform.TransformPoint(corner);
					min = Vector3.Min(min, world);
					max = Vector3.Max(max, world);
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}
	}

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
	}

	public static class Physics
	{
		internal static void Step(HashSet<long> overlaps)
		{
			List<Collider> colliders = new List<Collider>();
			foreach (GameObject go in Engine.LiveObjects())
				if (go.activeInHierarchy)
					foreach (Collider c in go.GetComponents<Collider>())
						if (c.enabled)
							colliders.Add(c);

			HashSet<long> now = new HashSet<long>();
			List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject)
						continue;
					if (a.attachedRigidbody == null && b.attachedRigidbody == null)
						continue;
					if (!a.bounds.Intersects(b.bounds))
						continue;
					long key = Key(a, b);
					now.Add(key);
					if (!overlaps.Contains(key))
						entered.Add(new KeyValuePair<Collider, Collider>(a, b));
				}

			List<long> left = new List<long>();
			foreach (long key in overlaps)
				if (!now.Contains(key))
					left.Add(key);
			overlaps.Clear();
			overlaps.UnionWith(now);

			foreach (KeyValuePair<Collider, Collider> pair in entered)
			{
				Send(pair.Key, "OnTriggerEnter", pair.Value);
				Send(pair.Value, "OnTriggerEnter", pair.Key);
			}
			foreach (long key in left)
			{
				Collider a = Find(colliders, (int)(key >> 32)), b = Find(colliders, (int)(key & 0xffffffff));
				if (a != null && b != null)
				{
					Send(a, "OnTriggerExit", b);
					Send(b, "OnTriggerExit", a);
				}
			}
		}

		static long Key(Collider a, Collider b)
		{
			int lo = System.Math.Min(a.instanceId, b.instanceId), hi = System.Math.Max(a.instanceId, b.instanceId);
			return ((long)lo << 32) | (uint)hi;
		}

		static Collider Find(List<Collider> colliders, int id)
		{
			foreach (Collider c in colliders)
				if (c.instanceId == id)
					return c;
			return null;
		}

		static void Send(Collider receiver, string message, Collider other)
		{
			if (receiver.destroyed || !receiver.gameObject.activeInHierarchy)
				return;
			foreach (Component c in receiver.gameObject.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed)
					Engine.Messages.Send((MonoBehaviour)c, message, other);
		}
	}
}
