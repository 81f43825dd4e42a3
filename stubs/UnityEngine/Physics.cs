// Stand-in for UnityEngine's physics: every collider is a sphere (radius 0.5 unless set) at its
// transform's position. Overlap and ray queries (rays pass through triggers, as if they were on the
// Ignore Raycast layer, and through a collider they start in), and each frame the trigger messages
// (OnTriggerEnter, OnTriggerStay, OnTriggerExit) and OnCollisionEnter. Nothing moves by itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public float radius = 0.5f;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        internal bool Live { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }
    }

    public class SphereCollider : Collider { }

    public class CapsuleCollider : Collider { }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;

        /// <summary>
        /// The force is ignored in this stub, where nothing moves by itself; Unity's AddForce
        /// changes the velocity of a non-kinematic body.
        /// </summary>
        public void AddForce(Vector3 force) { }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public class Collision
    {
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> All()
        {
            return Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Collider>()).Where(c => c.enabled).ToList();
        }

        static bool Overlap(Collider a, Collider b)
        {
            return Vector3.Distance(a.transform.position, b.transform.position) <= a.radius + b.radius;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return All().Where(c => Vector3.Distance(position, c.transform.position) <= radius + c.radius).ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = float.MaxValue;
            foreach (Collider c in All())
            {
                Vector3 toCenter = c.transform.position - origin;
                if (c.isTrigger || toCenter.magnitude <= c.radius) continue;
                float along = Vector3.Dot(toCenter, dir);
                float miss = toCenter.sqrMagnitude - along * along;
                if (along < 0 || miss > c.radius * c.radius) continue;
                float t = along - (float)Math.Sqrt(c.radius * c.radius - miss);
                if (t <= maxDistance && t < best)
                {
                    best = t;
                    hitInfo = new RaycastHit { point = origin + dir * t, collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>One frame of contacts: pairs that share a Rigidbody never touch; a pair that stops
        /// touching because one side was disabled or destroyed gets no exit message, as in Unity.</summary>
        internal static void Step()
        {
            List<Collider> all = All();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (a.gameObject == b.gameObject || (ra != null && ra == rb) || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    bool isNew = !touching.Contains((a, b));
                    // Trigger messages here need no Rigidbody on either side, unlike Unity, where
                    // a trigger pair reports only when at least one collider has a Rigidbody.
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a, b, isNew ? "OnTriggerEnter" : "OnTriggerStay", b);
                        Send(b, a, isNew ? "OnTriggerEnter" : "OnTriggerStay", a);
                    }
                    else if (isNew && (ra != null || rb != null))
                    {
                        // isKinematic is not consulted, so two kinematic bodies still get
                        // OnCollisionEnter, unlike Unity, where one side needs a non-kinematic
                        // Rigidbody; the Collision passed carries no contact data.
                        Send(a, b, "OnCollisionEnter", new Collision());
                        Send(b, a, "OnCollisionEnter", new Collision());
                    }
                }
            foreach ((Collider a, Collider b) in touching)
                if (!now.Contains((a, b)) && a.Live && b.Live && (a.isTrigger || b.isTrigger))
                {
                    Send(a, b, "OnTriggerExit", b);
                    Send(b, a, "OnTriggerExit", a);
                }
            touching = now;
        }

        static void Send(Collider self, Collider other, string message, object arg)
        {
            if (!self.Live || !other.Live) return;
            var receivers = new List<GameObject> { self.gameObject };
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) receivers.Add(body.gameObject);
            foreach (GameObject go in receivers)
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                    Engine.Message(mb, message, arg);
        }

        internal static void Reset() { touching.Clear(); }
    }
}
