// Stand-in for Unity's physics, plain: bodies that move and slow down, sphere colliders that touch. No cushions, spin or rendering.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public float drag;

        // ForceMode.Force
        public void AddForce(Vector3 force) {
            // The change to velocity is applied at once. Unity applies ForceMode.Force during the
            // next physics step.
            velocity += force * (Time.fixedDeltaTime / mass);
        }

        public void Sleep() {
            velocity = Vector3.zero;
        }
    }

    public class SphereCollider : Component
    {
        internal static readonly List<SphereCollider> all = new List<SphereCollider>();

        public float radius = 0.5f;

        public SphereCollider() {
            all.Add(this);
        }
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
    }

    public static class Physics
    {
        // Below this speed a body stops.
        private const float STOP_SPEED = 0.5f;
        private static readonly HashSet<Tuple<SphereCollider, SphereCollider>> touching = new HashSet<Tuple<SphereCollider, SphereCollider>>();

        public static void Simulate(float step) {
            List<SphereCollider> colliders = SphereCollider.all.Where(c => c.gameObject.activeInHierarchy).ToList();
            foreach (Rigidbody body in colliders.Select(c => c.GetComponent<Rigidbody>()).Where(b => b != null)) {
                body.transform.position += body.velocity * step;
                body.velocity *= Math.Max(0f, 1f - body.drag * step);
                if (body.velocity.magnitude < STOP_SPEED) {
                    body.velocity = Vector3.zero;
                }
            }
            for (int i = 0; i < colliders.Count; ++i) {
                for (int j = i + 1; j < colliders.Count; ++j) {
                    Touch(colliders[i], colliders[j]);
                }
            }
        }

        private static void Touch(SphereCollider a, SphereCollider b) {
            Rigidbody bodyA = a.GetComponent<Rigidbody>(), bodyB = b.GetComponent<Rigidbody>();
            Vector3 between = b.transform.position - a.transform.position;
            var pair = Tuple.Create(a, b);
            bool active = a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy;
            if (!active || (bodyA == null && bodyB == null) || between.magnitude >= a.radius + b.radius) {
                touching.Remove(pair);
                return;
            }
            if (!touching.Add(pair)) {
                return;
            }
            // Mass is ignored here: the two normal velocities are simply swapped, with no bounce
            // or friction. Unity's solver weighs the response by each body's mass.
            if (bodyA != null && bodyB != null) {
                // Equal masses: the velocities along the line of centres change hands.
                Vector3 normal = between * (1f / between.magnitude);
                Vector3 alongA = normal * Vector3.Dot(bodyA.velocity, normal);
                Vector3 alongB = normal * Vector3.Dot(bodyB.velocity, normal);
                bodyA.velocity += alongB - alongA;
                bodyB.velocity += alongA - alongB;
            }
            a.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = b.gameObject });
            b.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = a.gameObject });
        }

        // A scene that is loaded leaves the colliders of the one before it behind.
        internal static void Clear() {
            SphereCollider.all.Clear();
            touching.Clear();
        }
    }
}
