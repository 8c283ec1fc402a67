// Stand-in of the Unity engine's physics: plain but real falling boxes, written from the calls
// that src/ makes. Bodies fall under gravity with linear drag and stop on the first box below
// them that they did not already overlap by half their height; boxes are axis-aligned, at their
// object's position plus the collider's center (not turned with the object). Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Rigidbody : Component
    {
        public Vector3 velocity;
        public float drag;
        bool kinematic;
        internal Vector3 force;

        // A kinematic body has zero velocity and doesn't move.
        public bool isKinematic
        {
            get { return kinematic; }
            set { kinematic = value; if (value) velocity = Vector3.zero; }
        }

        /// <summary>
        /// Used in the next Step as velocity plus force times dt with no mass, which matches
        /// Unity's default force mode only for a body of mass 1, Unity's default mass.
        /// </summary>
        public void AddForce(Vector3 f) { force += f; }
    }

    public class Collider : Component { }

    public sealed class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
        public Vector3 center;

        internal Vector3 Centre { get { return transform.position + center; } }
        internal Vector3 Min { get { return Centre - size * 0.5f; } }
        internal Vector3 Max { get { return Centre + size * 0.5f; } }
    }

    public struct RaycastHit
    {
        public float distance;
        public Transform transform;
        public Collider collider;
    }

    public sealed class Collision
    {
        public Collider collider;
        public Transform transform { get { return collider.transform; } }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public static class Physics
    {
        const float Gravity = -9.81f;
        const float Touch = 1e-4f;
        static HashSet<(BoxCollider, BoxCollider)> contacts = new HashSet<(BoxCollider, BoxCollider)>();

        static List<BoxCollider> Boxes()
        {
            List<BoxCollider> list = new List<BoxCollider>();
            foreach (GameObject go in EngineHost.objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components) if (c is BoxCollider box && !box.destroyed) list.Add(box);
            return list;
        }

        static bool Overlap(float aMin, float aMax, float bMin, float bMax) { return aMin < bMax - Touch && aMax > bMin + Touch; }

        // One step: the lowest bodies move first; a falling box stops on the first box below it, and
        // OnCollisionEnter goes to both objects.
        internal static void Step(float dt)
        {
            List<BoxCollider> boxes = Boxes();
            Dictionary<BoxCollider, float> startY = new Dictionary<BoxCollider, float>();
            foreach (BoxCollider box in boxes) startY[box] = box.Centre.y;
            List<Rigidbody> bodies = new List<Rigidbody>();
            foreach (GameObject go in EngineHost.objects.ToArray())
                if (go.activeInHierarchy && go.GetComponent<Rigidbody>() is Rigidbody rb && !rb.isKinematic) bodies.Add(rb);
            bodies.Sort((a, b) => Height(a).CompareTo(Height(b)));

            HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
            List<(BoxCollider, BoxCollider)> entered = new List<(BoxCollider, BoxCollider)>();
            foreach (Rigidbody rb in bodies)
            {
                Vector3 v = rb.velocity;
                v.y += Gravity * dt;
                v += rb.force * dt;
                rb.force = Vector3.zero;
                v *= Math.Max(0f, 1f - rb.drag * dt);
                rb.velocity = v;
                Vector3 move = v * dt;
                BoxCollider me = rb.GetComponent<BoxCollider>();
                BoxCollider below = null;
                // Only a downward move is checked, so sideways or upward movement passes through
                // other boxes, unlike Unity, which blocks solid colliders in every direction.
                if (me != null && move.y < 0)
                {
                    float bottom = me.Min.y, centre = me.Centre.y, best = float.MinValue;
                    foreach (BoxCollider other in boxes)
                    {
                        Vector3 omin = other.Min, omax = other.Max;
                        if (other == me || startY[other] >= startY[me]) continue;
                        if (!Overlap(me.Min.x, me.Max.x, omin.x, omax.x) || !Overlap(me.Min.z, me.Max.z, omin.z, omax.z)) continue;
                        // A box below that it overlaps by less than half its height pushes it back out, as
                        // Unity's solver does; one that it overlaps more deeply is passed through.
                        if (omax.y <= centre && omax.y >= bottom + move.y && omax.y > best)
                        {
                            best = omax.y;
                            below = other;
                        }
                    }
                    if (below != null)
                    {
                        move.y = best - bottom;
                        rb.velocity = Vector3.zero;
                    }
                }
                rb.transform.position += move;
                if (below != null)
                {
                    touching.Add((me, below));
                    if (!contacts.Contains((me, below))) entered.Add((me, below));
                }
            }
            contacts = touching;
            // Only a body landing on a box below raises OnCollisionEnter, and no OnCollisionStay
            // or OnCollisionExit is ever sent; Unity reports contacts from any side and sends all
            // three.
            foreach ((BoxCollider a, BoxCollider b) in entered)
            {
                Send(a, b);
                Send(b, a);
            }
        }

        static float Height(Rigidbody rb)
        {
            BoxCollider box = rb.GetComponent<BoxCollider>();
            return box != null ? box.Centre.y : rb.transform.position.y;
        }

        static void Send(BoxCollider to, BoxCollider other)
        {
            Collision collision = new Collision { collider = other };
            foreach (Component c in to.gameObject.components.ToArray())
                if (c is MonoBehaviour mb) EngineHost.Call(mb, "OnCollisionEnter", collision);
        }

        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray.origin, ray.direction, out hit); }

        // The nearest box along the ray, skipping a box that holds the origin.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit)
        {
            hit = new RaycastHit();
            float nearest = float.MaxValue;
            foreach (BoxCollider box in Boxes())
            {
                Vector3 min = box.Min, max = box.Max;
                if (Inside(origin.x, min.x, max.x) && Inside(origin.y, min.y, max.y) && Inside(origin.z, min.z, max.z)) continue;
                float enter = 0f, exit = float.MaxValue;
                if (!Slab(origin.x, direction.x, min.x, max.x, ref enter, ref exit)
                    || !Slab(origin.y, direction.y, min.y, max.y, ref enter, ref exit)
                    || !Slab(origin.z, direction.z, min.z, max.z, ref enter, ref exit)) continue;
                if (enter < nearest)
                {
                    nearest = enter;
                    hit = new RaycastHit { distance = enter, transform = box.transform, collider = box };
                }
            }
            return hit.collider != null;
        }

        static bool Inside(float p, float min, float max) { return p > min && p < max; }

        static bool Slab(float o, float d, float min, float max, ref float enter, ref float exit)
        {
            if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return enter <= exit;
        }

        // The colliders whose boxes the sphere touches.
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            List<Collider> list = new List<Collider>();
            foreach (BoxCollider box in Boxes())
            {
                Vector3 min = box.Min, max = box.Max;
                float dx = Math.Max(0, Math.Max(min.x - position.x, position.x - max.x));
                float dy = Math.Max(0, Math.Max(min.y - position.y, position.y - max.y));
                float dz = Math.Max(0, Math.Max(min.z - position.z, position.z - max.z));
                if (dx * dx + dy * dy + dz * dz <= radius * radius) list.Add(box);
            }
            return list.ToArray();
        }
    }
}
