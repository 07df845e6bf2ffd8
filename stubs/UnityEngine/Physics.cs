// A plain stand-in for the Unity engine: physics on axis-aligned boxes, rotation ignored.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger { get; set; }

        /// <summary>The box is centred on the transform.</summary>
        internal Vector3 center => transform.position;

        internal virtual Vector3 halfExtents => new Vector3(0, 0, 0);
    }

    public class BoxCollider : Collider
    {
        /// <summary>
        /// The box always sits on the transform and ignores rotation; it has no offset like Unity's
        /// BoxCollider.center.
        /// </summary>
        public Vector3 size { get; set; } = new Vector3(1, 1, 1);

        internal override Vector3 halfExtents => size * 0.5f;
    }

    /// <summary>A box of 1 x 2 x 1.</summary>
    public class CharacterController : Collider
    {
        /// <summary>
        /// This is a fixed 1 x 2 x 1 box, whereas Unity's controller is a capsule with settable
        /// height and radius.
        /// </summary>
        internal override Vector3 halfExtents => new Vector3(0.5f, 1f, 0.5f);

        /// <summary>Moves the transform without colliding.</summary>
        public void Move(Vector3 motion)
        {
            // This passes through everything; Unity's Move stops and slides against colliders and
            // returns collision flags.
            transform.position = transform.position + motion;
        }
    }

    public enum RigidbodyConstraints
    {
        None = 0,
        FreezeRotation = 112
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }

        public RigidbodyConstraints constraints { get; set; }
    }

    /// <summary>
    /// This joins nothing; Unity's FixedJoint holds its body fixed to another.
    /// </summary>
    public class FixedJoint : Component
    {
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }

        public float distance { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>How far short of a collider a moving body stops, so it never starts a step inside it.</summary>
        private const float Skin = 0.001f;

        private static readonly List<(Collider, Collider)> ignored = new List<(Collider, Collider)>();

        private static List<(Collider, Collider)> touching = new List<(Collider, Collider)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(origin, new Vector3(0, 0, 0), direction, out hitInfo, maxDistance, layerMask);
        }

        /// <summary>The box is swept; its orientation is ignored.</summary>
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance, int layerMask)
        {
            return Cast(center, halfExtents, direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask)
        {
            foreach (Collider c in Colliders())
            {
                if (LayerMask.Selects(layerMask, c.gameObject.layer))
                {
                    Vector3 offset = new Vector3(0, 0, 0);
                    Vector3 h = c.halfExtents;
                    Vector3 d = position - c.center;
                    offset.x = Math.Max(Math.Abs(d.x) - h.x, 0);
                    offset.y = Math.Max(Math.Abs(d.y) - h.y, 0);
                    offset.z = Math.Max(Math.Abs(d.z) - h.z, 0);
                    if (offset.magnitude <= radius)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            ignored.Remove((collider1, collider2));
            ignored.Remove((collider2, collider1));
            if (ignore)
            {
                ignored.Add((collider1, collider2));
            }
        }

        private static bool Cast(Vector3 origin, Vector3 extents, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 unit = direction.normalized;
            foreach (Collider c in Colliders())
            {
                if (LayerMask.Selects(layerMask, c.gameObject.layer)
                    && Enter(origin, unit, c.center, c.halfExtents + extents, out float t)
                    && t <= maxDistance && (hitInfo.collider == null || t < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { collider = c, distance = t };
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>Where a ray enters a box; false when it misses or starts inside.</summary>
        private static bool Enter(Vector3 origin, Vector3 direction, Vector3 center, Vector3 half, out float enter)
        {
            enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float low = center[axis] - half[axis];
                float high = center[axis] + half[axis];
                if (direction[axis] == 0)
                {
                    if (origin[axis] < low || origin[axis] > high)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (low - origin[axis]) / direction[axis];
                float t2 = (high - origin[axis]) / direction[axis];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            return enter >= 0 && enter <= exit;
        }

        private static List<Collider> Colliders()
        {
            List<Collider> colliders = new List<Collider>();
            foreach (GameObject obj in Host.objects)
            {
                foreach (Component component in obj.Components)
                {
                    if (component is Collider collider && obj.activeInHierarchy)
                    {
                        colliders.Add(collider);
                    }
                }
            }
            return colliders;
        }

        /// <summary>Moves each body by its velocity, stopping it at the first solid collider in its way; then sends the trigger messages.</summary>
        internal static void Step()
        {
            List<Collider> colliders = Colliders();
            foreach (Collider own in colliders)
            {
                Rigidbody body = own.GetComponent<Rigidbody>();
                // No gravity is added, so a body moves only by the velocity scripts give it,
                // unlike a Unity Rigidbody, which falls by default.
                Vector3 motion = body == null ? new Vector3(0, 0, 0) : body.velocity * Time.deltaTime;
                float length = motion.magnitude;
                if (length == 0 || own.isTrigger)
                {
                    continue;
                }
                Vector3 direction = motion / length;
                float reach = length;
                foreach (Collider other in colliders)
                {
                    if (other != own && !other.isTrigger && !ignored.Contains((own, other)) && !ignored.Contains((other, own))
                        && Enter(own.center, direction, other.center, other.halfExtents + own.halfExtents, out float t) && t - Skin < reach)
                    {
                        reach = Math.Max(t - Skin, 0);
                        // A hit zeroes the whole velocity; Unity keeps the part along the surface,
                        // so a body can slide.
                        body.velocity = new Vector3(0, 0, 0);
                    }
                }
                own.transform.position = own.transform.position + direction * reach;
            }

            List<(Collider, Collider)> now = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    // Any collider pair that includes a trigger counts here; Unity sends trigger
                    // messages only when one of the two has a Rigidbody or CharacterController.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlap(a, b))
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach ((Collider a, Collider b) in now)
            {
                Touch(a, b, touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter");
            }
            foreach ((Collider a, Collider b) in touching)
            {
                if (!now.Contains((a, b)))
                {
                    Touch(a, b, "OnTriggerExit");
                }
            }
            touching = now;
        }

        private static bool Overlap(Collider a, Collider b)
        {
            Vector3 d = a.center - b.center;
            Vector3 h = a.halfExtents + b.halfExtents;
            return Math.Abs(d.x) < h.x && Math.Abs(d.y) < h.y && Math.Abs(d.z) < h.z;
        }

        private static void Touch(Collider a, Collider b, string message)
        {
            Host.Send(a.gameObject, message, b);
            Host.Send(b.gameObject, message, a);
        }

        internal static void Clear()
        {
            ignored.Clear();
            touching.Clear();
        }
    }
}
