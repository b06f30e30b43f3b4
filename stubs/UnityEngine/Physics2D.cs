// Stand-in for Unity's 2D physics (Unity itself is not here; the physics engine is not rebuilt):
// colliders with world bounds, and each frame the trigger and collision messages of every pair of
// enabled colliders whose bounds overlap. A Rigidbody2D holds its velocity and forces; it moves nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        /// <summary>World-space bounds of the shape, through the object's position, rotation and scale.</summary>
        public abstract Bounds bounds { get; }

        internal Bounds BoundsOf(IEnumerable<Vector2> localPoints)
        {
            Vector3[] points = localPoints.Select(p => transform.TransformPoint(p + offset)).ToArray();
            Bounds b = new Bounds();
            b.SetMinMax(new Vector3(points.Min(p => p.x), points.Min(p => p.y), transform.position.z),
                new Vector3(points.Max(p => p.x), points.Max(p => p.y), transform.position.z));
            return b;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override Bounds bounds
        {
            get
            {
                Vector2 h = size * 0.5f;
                return BoundsOf(new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(-h.x, h.y), new Vector2(h.x, h.y) });
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                float r = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y)) * 2;
                return new Bounds(transform.TransformPoint(offset), new Vector3(r, r, 0));
            }
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };

        public override Bounds bounds { get { return BoundsOf(points); } }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;

        public void AddForce(Vector2 force) { velocity += force / mass * Time.fixedDeltaTime; }
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public Rigidbody2D rigidbody;
        public ContactPoint2D[] contacts;
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    internal static class Contacts
    {
        static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>Enter, Stay and Exit to the scripts on both objects of each pair, as triggers when either collider is one.</summary>
        internal static void Step()
        {
            Collider2D[] colliders = Host.Components.OfType<Collider2D>()
                .Where(c => c.enabled && c.gameObject.activeInHierarchy && c.gameObject.inScene).ToArray();
            Bounds[] bounds = colliders.Select(c => c.bounds).ToArray();
            HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D body = a.attachedRigidbody;
                    // Any two overlapping colliders send messages here, even when neither object
                    // has a Rigidbody2D, while Unity sends no trigger or collision messages
                    // between two colliders without a rigidbody.
                    if (a.gameObject == b.gameObject || (body != null && body == b.attachedRigidbody) || !Overlap(bounds[i], bounds[j]))
                        continue;
                    touching.Add((a, b));
                    Send(a, b, _touching.Contains((a, b)) ? "Stay2D" : "Enter2D", bounds[i], bounds[j]);
                }
            foreach ((Collider2D a, Collider2D b) in _touching.Where(p => !touching.Contains(p)).ToArray())
                Send(a, b, "Exit2D", new Bounds(), new Bounds());
            _touching = touching;
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;
        }

        static void Send(Collider2D a, Collider2D b, string phase, Bounds boundsA, Bounds boundsB)
        {
            if (a.isTrigger || b.isTrigger)
            {
                Host.SendToObject(a.gameObject, "OnTrigger" + phase, b);
                Host.SendToObject(b.gameObject, "OnTrigger" + phase, a);
                return;
            }
            Vector2 min = new Vector2(Mathf.Max(boundsA.min.x, boundsB.min.x), Mathf.Max(boundsA.min.y, boundsB.min.y));
            Vector2 max = new Vector2(Mathf.Min(boundsA.max.x, boundsB.max.x), Mathf.Min(boundsA.max.y, boundsB.max.y));
            // The only contact point here is the centre of the two bounds' overlap, not the
            // contacts of the actual shapes that Unity reports.
            ContactPoint2D[] contacts = { new ContactPoint2D { point = (min + max) * 0.5f } };
            Host.SendToObject(a.gameObject, "OnCollision" + phase, new Collision2D { collider = b, rigidbody = b.attachedRigidbody, contacts = contacts });
            Host.SendToObject(b.gameObject, "OnCollision" + phase, new Collision2D { collider = a, rigidbody = a.attachedRigidbody, contacts = contacts });
        }
    }
}
