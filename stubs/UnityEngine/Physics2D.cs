// Stand-in of the Unity engine: plain 2D physics. Bodies move by their velocity, colliders are
// their bounds, and overlapping ones get OnCollisionEnter2D without bouncing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse,
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1.0f;
        public float drag;
        Vector2 m_force;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
            {
                velocity += force / mass;
            }
            else
            {
                m_force += force;
            }
        }

        internal void Move(float deltaTime)
        {
            // No gravity is applied, whereas a Unity Rigidbody2D falls by default with a gravity
            // scale of 1.
            velocity = (velocity + m_force / mass * deltaTime) / (1.0f + drag * deltaTime);
            m_force = Vector2.zero;
            transform.position += (Vector3)(velocity * deltaTime);
        }
    }

    public class Collider2D : Component
    {
        internal virtual Vector2 size2D { get { return Vector2.zero; } }

        public Bounds bounds { get { return new Bounds(transform.position, size2D); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 size2D { get { return size; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        /// <summary>
        /// The circle overlaps and is cast against as its bounding square, whereas Unity tests its
        /// round shape.
        /// </summary>
        internal override Vector2 size2D { get { return new Vector2(radius, radius) * 2.0f; } }
    }

    public class Collision2D
    {
        /// <summary>
        /// The other object.
        /// </summary>
        public GameObject gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 normal;
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Simulate(float deltaTime)
        {
            foreach (Rigidbody2D body in Engine.Live<Rigidbody2D>())
            {
                body.Move(deltaTime);
            }
            List<Collider2D> colliders = Engine.Live<Collider2D>();
            List<(Collider2D, Collider2D)> entered = new List<(Collider2D, Collider2D)>();
            HashSet<(Collider2D, Collider2D)> overlapping = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Bounds a = colliders[i].bounds, b = colliders[j].bounds;
                    // Any two overlapping colliders on different objects count, even if neither
                    // has a Rigidbody2D, whereas Unity reports no collision between two colliders
                    // that both lack one.
                    if (colliders[i].gameObject != colliders[j].gameObject
                        && Math.Abs(a.center.x - b.center.x) < a.extents.x + b.extents.x
                        && Math.Abs(a.center.y - b.center.y) < a.extents.y + b.extents.y)
                    {
                        overlapping.Add((colliders[i], colliders[j]));
                        if (!touching.Contains((colliders[i], colliders[j])))
                        {
                            entered.Add((colliders[i], colliders[j]));
                        }
                    }
                }
            }
            touching.Clear();
            touching.UnionWith(overlapping);
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                Collide(a.gameObject, b.gameObject);
                Collide(b.gameObject, a.gameObject);
            }
        }

        static void Collide(GameObject target, GameObject other)
        {
            foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Call(behaviour, "OnCollisionEnter2D", new Collision2D { gameObject = other });
            }
        }

        /// <summary>
        /// Sweeps a box (unturned: angle is not used) along direction and returns the first
        /// collider on a layer in layerMask that it meets, with the normal of the face it meets.
        /// </summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D first = new RaycastHit2D();
            float firstDistance = float.MaxValue;
            direction = direction.normalized;
            foreach (Collider2D collider in Engine.Live<Collider2D>())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                // The target grown by half the box, met by the box's centre.
                Bounds bounds = collider.bounds;
                float[] from = { origin.x, origin.y }, along = { direction.x, direction.y };
                float[] center = { bounds.center.x, bounds.center.y }, half = { bounds.extents.x + size.x * 0.5f, bounds.extents.y + size.y * 0.5f };
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                Vector2 normal = -direction;
                for (int axis = 0; axis < 2; axis++)
                {
                    if (Math.Abs(along[axis]) < 1e-6f)
                    {
                        exit = Math.Abs(from[axis] - center[axis]) < half[axis] ? exit : float.NegativeInfinity;
                        continue;
                    }
                    float near = (center[axis] - Math.Sign(along[axis]) * half[axis] - from[axis]) / along[axis];
                    float far = (center[axis] + Math.Sign(along[axis]) * half[axis] - from[axis]) / along[axis];
                    if (near > enter)
                    {
                        enter = near;
                        normal = axis == 0 ? new Vector2(-Math.Sign(along[0]), 0.0f) : new Vector2(0.0f, -Math.Sign(along[1]));
                    }
                    exit = Math.Min(exit, far);
                }
                if (enter > exit || exit < 0.0f || enter > distance)
                {
                    continue;
                }
                if (enter < 0.0f)
                {
                    // The box starts inside the target.
                    enter = 0.0f;
                    normal = -direction;
                }
                if (enter < firstDistance)
                {
                    firstDistance = enter;
                    first = new RaycastHit2D { collider = collider, normal = normal };
                }
            }
            return first;
        }
    }
}
