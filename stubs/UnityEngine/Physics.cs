// Stand-in for the Unity engine: colliders, rigidbodies, raycasts and the orthographic Camera.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}

	/// <summary>An axis-aligned box: center and size in local space, scaled by lossyScale.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal void Bounds(out Vector3 c, out Vector3 ext)
		{
			c = transform.TransformPoint(center);
			var s = Vector3.Scale(size, transform.lossyScale);
			ext = new Vector3(Math.Abs(s.x) / 2, Math.Abs(s.y) / 2, Math.Abs(s.z) / 2);
		}
		/// <summary>Overlap of the two boxes in x and y.</summary>
		internal bool Overlaps(BoxCollider o)
		{
			Bounds(out var a, out var ea); o.Bounds(out var b, out var eb);
			return Math.Abs(a.x - b.x) < ea.x + eb.x && Math.Abs(a.y - b.y) < ea.y + eb.y;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		/// <summary>A continuous force on a unit mass: the velocity grows by force * deltaTime.</summary>
		public void AddForce(Vector3 force) { velocity += force * Time.deltaTime; }
		internal override Component CloneEngine() { var r = (Rigidbody)base.CloneEngine(); r.velocity = Vector3.zero; return r; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	public static class Physics
	{
		/// <summary>Hits on the active box colliders whose x/y extent the ray crosses at the box's z, nearest first.</summary>
		public static RaycastHit[] RaycastAll(Ray ray)
		{
			var hits = new List<RaycastHit>();
			var d = ray.direction;
			if (d.z == 0) return hits.ToArray();
			foreach (var c in Engine.colliders)
			{
				if (!(c is BoxCollider b) || !Engine.Live(b)) continue;
				b.Bounds(out var center, out var ext);
				float t = (center.z - ray.origin.z) / d.z;
				var p = ray.origin + d * t;
				if (t >= 0 && Math.Abs(p.x - center.x) <= ext.x && Math.Abs(p.y - center.y) <= ext.y)
					hits.Add(new RaycastHit { collider = b, distance = t });
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits.ToArray();
		}
	}

	/// <summary>An orthographic camera covering the whole screen; Camera.main is the enabled camera of an active object tagged MainCamera.</summary>
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5;
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public static Camera main { get { return Engine.MainCamera(); } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(((p.x - c.x) / (orthographicSize * aspect) + 1) / 2 * Screen.width, ((p.y - c.y) / orthographicSize + 1) / 2 * Screen.height, p.z - c.z);
		}
		/// <summary>A ray from the camera plane at that screen point, along +z.</summary>
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward); }
	}
}
