// Stand-in for the Unity engine: Physics, ray and sphere queries and the fixed-step simulation (bodies, triggers, collisions).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        internal const float Skin = 0.01f;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers = true;

        // Touching pairs of the last step; true for trigger pairs.
        private static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return First(Sweep(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction, false), out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Sweep(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction, true).ToArray();
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return First(Sweep(ray.origin, ray.direction, radius, maxDistance, layerMask, queryTriggerInteraction, false), out hitInfo);
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Sweep(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction, true).ToArray();
        }

        private static bool First(List<RaycastHit> hits, out RaycastHit hitInfo)
        {
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        // Hits sorted by distance. A ray or a single cast skips colliders it starts inside; the "All" sphere casts
        // report them at distance 0 with normal -direction and point zero. The floor (y = 0, layer "Ground",
        // collider null) is reported only by the single-hit queries, whose callers check the collider.
        private static List<RaycastHit> Sweep(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, QueryTriggerInteraction query, bool all)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 d = direction.normalized;
            if (d.sqrMagnitude < 0.5f)
            {
                return hits;
            }
            bool triggers = query == QueryTriggerInteraction.Collide || (query == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (c.isTrigger && !triggers) || (layerMask & (1 << c.gameObject.layer)) == 0
                    || !PhysicsGeometry.Cast(c, origin, d, radius, maxDistance, out float t, out Vector3 n))
                {
                    continue;
                }
                if (t >= 0f)
                {
                    hits.Add(new RaycastHit(c, origin + d * t - n * radius, n, t));
                }
                else if (all && radius > 0f)
                {
                    hits.Add(new RaycastHit(c, Vector3.zero, d * -1f, 0f));
                }
            }
            // Unity has no implicit ground: its queries return true only for hits on real
            // colliders, so there hitInfo.collider is never null, while in this stub the
            // single-hit queries also hit a floor plane at y = 0 and return it with a null
            // collider and the normal Vector3.up.
            if (!all && (layerMask & (1 << LayerMask.NameToLayer("Ground"))) != 0 && d.y < 0f && origin.y - radius >= 0f)
            {
                float t = (origin.y - radius) / -d.y;
                if (t <= maxDistance)
                {
                    hits.Add(new RaycastHit(null, origin + d * t - Vector3.up * radius, Vector3.up, t));
                }
            }
            // Unity leaves the order of RaycastAll and SphereCastAll results undefined, while this
            // stub sorts every result list by distance, nearest first.
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        // One fixed step: moves the Rigidbodies, finds the touching pairs, pushes the bodies out of the static world, then
        // reports the trigger and collision pairs that began, go on or ended.
        // Pairs meet only when at least one side belongs to a Rigidbody or CharacterController, and never within one body.
        // A pair whose collider was destroyed is dropped without a message; one that was disabled or deactivated gets
        // its Exit on the sides still active.
        internal static void Simulate(float step)
        {
            Rigidbody[] rigidbodies = Object.FindObjectsOfType<Rigidbody>();
            foreach (Rigidbody body in rigidbodies)
            {
                body.Step(step);
            }
            List<Collider> colliders = new List<Collider>();
            List<Component> bodies = new List<Component>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.enabled)
                {
                    colliders.Add(c);
                    bodies.Add(c.Body);
                }
            }
            Dictionary<(Collider, Collider), bool> now = new Dictionary<(Collider, Collider), bool>();
            List<(Collider, Collider, Vector3, Vector3)> contacts = new List<(Collider, Collider, Vector3, Vector3)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if ((bodies[i] == null && bodies[j] == null) || bodies[i] == bodies[j])
                    {
                        continue;
                    }
                    bool trigger = colliders[i].isTrigger || colliders[j].isTrigger;
                    if (PhysicsGeometry.Gap(colliders[i], colliders[j], out Vector3 pi, out Vector3 pj, out Vector3 n) < (trigger ? 0f : Skin))
                    {
                        now[(colliders[i], colliders[j])] = trigger;
                        contacts.Add((colliders[i], colliders[j], (pi + pj) * 0.5f, n));
                    }
                }
            }
            foreach (Rigidbody body in rigidbodies)
            {
                body.PushOut();
            }
            Dictionary<(Collider, Collider), bool> before = touching;
            touching = now;
            foreach ((Collider a, Collider b, Vector3 point, Vector3 normal) in contacts)
            {
                bool trigger = now[(a, b)];
                string phase = before.ContainsKey((a, b)) || before.ContainsKey((b, a)) ? "Stay" : "Enter";
                Notify(a, b, trigger, phase, point, normal);
            }
            foreach (KeyValuePair<(Collider, Collider), bool> pair in before)
            {
                Collider a = pair.Key.Item1, b = pair.Key.Item2;
                if (a != null && b != null && !now.ContainsKey((a, b)) && !now.ContainsKey((b, a)))
                {
                    Notify(a, b, pair.Value, "Exit", Vector3.zero, Vector3.up);
                }
            }
        }

        private static void Notify(Collider a, Collider b, bool trigger, string phase, Vector3 point, Vector3 normal)
        {
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            Send(a, b, message, trigger, point, normal);
            Send(b, a, message, trigger, point, normal * -1f);
        }

        // Tells the scripts on self's object, and on its Rigidbody's object if that is another one, about other.
        private static void Send(Collider self, Collider other, string message, bool trigger, Vector3 point, Vector3 normal)
        {
            if (self == null || other == null)
            {
                return;
            }
            Rigidbody body = self.attachedRigidbody;
            object value = other;
            if (!trigger)
            {
                ContactPoint[] contacts = { new ContactPoint(point, normal) };
                value = new Collision(other, Velocity(self) - Velocity(other), contacts);
            }
            GameObject target = self.gameObject;
            if (target.activeInHierarchy)
            {
                target.SendMessage(message, value);
            }
            if (body != null && body.gameObject != target && body.gameObject.activeInHierarchy)
            {
                body.gameObject.SendMessage(message, value);
            }
        }

        private static Vector3 Velocity(Collider c)
        {
            Rigidbody body = c.attachedRigidbody;
            if (body != null)
            {
                return body.velocity;
            }
            CharacterController controller = c as CharacterController;
            return controller != null ? controller.velocity : Vector3.zero;
        }
    }
}
