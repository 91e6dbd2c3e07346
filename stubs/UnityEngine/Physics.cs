// Stand-in for the Unity engine, not Unity: plain physics. Colliders are boxes in the world;
// triggers send OnTriggerEnter/OnTriggerExit; rays hit enabled non-trigger colliders; the
// CharacterController stops at walls and stands on floors; a NavMeshAgent walks straight.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }

    public class Rigidbody : Component
    {
        public bool isKinematic, useGravity = true;
        Vector3 velocity;

        // Impulse adds force/mass, Force adds force*dt/mass; the mass is 1.
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (!isKinematic) velocity += mode == ForceMode.Impulse ? force : force * Time.deltaTime;
        }

        // Moves by its velocity under gravity. Only the level's solid colliders (those that no body
        // carries) stop it: at its sides, and below, where it lands and slows. Kinematic: no velocity.
        void Move(float dt)
        {
            if (isKinematic) { velocity = Vector3.zero; return; }
            if (useGravity) velocity.y -= 9.81f * dt;
            Bounds(out var min, out var max);
            Func<int, bool> carried = i => Physics.bodies[i] != null;
            Vector3 low = new Vector3(min.x, min.y + 0.05f, min.z), high = new Vector3(max.x, Math.Max(max.y, min.y + 0.1f), max.z);
            var step = new Vector3(velocity.x * dt, 0, 0);
            if (Physics.Blocked(low, high, step, carried)) { velocity.x = 0; step.x = 0; }
            if (Physics.Blocked(low + step, high + step, new Vector3(0, 0, velocity.z * dt), carried)) velocity.z = 0;
            step.z = velocity.z * dt;
            float ground = Physics.Ground(min + step, max + step, carried);
            step.y = velocity.y * dt;
            if (min.y + step.y <= ground)
            {
                step.y = ground - min.y;
                velocity.y = 0;
                float speed = new Vector3(velocity.x, 0, velocity.z).magnitude, slowed = Math.Max(0, speed - 9.81f * dt);
                if (speed > 0) { velocity.x *= slowed / speed; velocity.z *= slowed / speed; }
            }
            transform.position += step;
        }

        // The box of its own solid colliders, or its position if it has none.
        void Bounds(out Vector3 min, out Vector3 max)
        {
            min = max = transform.position;
            bool any = false;
            int n = Physics.Boxes();
            for (int i = 0; i < n; i++)
                if (Physics.solid[i] && Physics.bodies[i] == this)
                {
                    Vector3 a = Physics.mins[i], b = Physics.maxs[i];
                    if (any) { a = new Vector3(Math.Min(a.x, min.x), Math.Min(a.y, min.y), Math.Min(a.z, min.z)); b = new Vector3(Math.Max(b.x, max.x), Math.Max(b.y, max.y), Math.Max(b.z, max.z)); }
                    min = a; max = b; any = true;
                }
        }

        internal static void MoveAll()
        {
            foreach (var c in Engine.Live().ToArray())
                if (c is Rigidbody b && !b.destroyed) b.Move(Time.deltaTime);
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        protected abstract void LocalBox(out Vector3 center, out Vector3 size);

        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;

        [NonSerialized] Vector3 box_min, box_max, box_center, box_size;
        [NonSerialized] int box_stamp = -1;

        // The box in the world that holds the local box as the transform places it.
        internal void WorldBox(out Vector3 min, out Vector3 max)
        {
            LocalBox(out var c, out var s);
            int stamp = transform.Stamp;
            if (stamp != box_stamp || !Same(c, box_center) || !Same(s, box_size))
            {
                Place(c, s, out box_min, out box_max);
                box_stamp = stamp; box_center = c; box_size = s;
            }
            min = box_min; max = box_max;
        }

        static bool Same(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;

        void Place(Vector3 c, Vector3 s, out Vector3 min, out Vector3 max)
        {
            Vector3 pos = transform.position, scale = transform.lossyScale;
            Quaternion rot = transform.rotation;
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int i = 0; i < 8; i++)
            {
                var p = pos + rot * Vector3.Scale(scale, c + new Vector3((i & 1) == 0 ? -s.x : s.x, (i & 2) == 0 ? -s.y : s.y, (i & 4) == 0 ? -s.z : s.z) / 2);
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
        }

        // The Rigidbody or CharacterController that carries the collider, on it or a parent.
        internal Component Body
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    Component b = t.GetComponent<Rigidbody>() ?? (Component)t.GetComponent<CharacterController>();
                    if (b != null) return b;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        protected override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2f;
        protected override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = new Vector3(radius * 2, height, radius * 2); }
    }

    public class CharacterController : CapsuleCollider
    {
        public float stepOffset = 0.3f;
        public bool isGrounded { get; private set; }

        // Moves by the motion, but not sideways into a solid collider above the feet that it does
        // not already stand in, and not down through a solid collider under the feet.
        public void Move(Vector3 motion)
        {
            if (!enabled) return;
            Vector3 pos = transform.position;
            Box(pos, out var min, out var max);
            min.y += stepOffset;
            var side = new Vector3(motion.x, 0, motion.z);
            if (!Blocked(min, max, side)) pos += side;
            else if (!Blocked(min, max, new Vector3(motion.x, 0, 0))) pos.x += motion.x;
            else if (!Blocked(min, max, new Vector3(0, 0, motion.z))) pos.z += motion.z;
            Box(pos, out min, out max);
            float feet = min.y, ground = Physics.Ground(min, max, i => Mine(Physics.colliders[i]));
            pos.y = Math.Max(feet + motion.y, ground) - center.y + height / 2;
            transform.position = pos;
            isGrounded = Math.Abs(Math.Max(feet + motion.y, ground) - ground) < 0.01f;
        }

        void Box(Vector3 pos, out Vector3 min, out Vector3 max)
        {
            min = pos + center - new Vector3(radius, height / 2, radius);
            max = pos + center + new Vector3(radius, height / 2, radius);
        }

        bool Mine(Collider c) => c == this || c.transform == transform || c.transform.parent == transform;

        bool Blocked(Vector3 min, Vector3 max, Vector3 step) => Physics.Blocked(min, max, step, i => Mine(Physics.colliders[i]));
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
        public Transform transform => collider?.transform;
    }

    public struct LayerMask
    {
        // The project's layers: Unity's built-in ones and the game's "Level".
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Level" };
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string name) => Array.IndexOf(names, name);
        public static int GetMask(params string[] layers)
        {
            int mask = 0;
            foreach (var l in layers) if (NameToLayer(l) >= 0) mask |= 1 << NameToLayer(l);
            return mask;
        }
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        internal static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax) =>
            amin.x < bmax.x && amax.x > bmin.x && amin.y < bmax.y && amax.y > bmin.y && amin.z < bmax.z && amax.z > bmin.z;

        internal static List<Collider> colliders;
        internal static List<Component> bodies;
        static int colliders_at = -1;

        // The colliders of the active objects, each with its body, found again when the scene changes.
        static void Gather()
        {
            if (colliders_at == Engine.structure) return;
            colliders = new List<Collider>();
            bodies = new List<Component>();
            foreach (var c in Engine.Live())
                if (c is Collider col) { colliders.Add(col); bodies.Add(col.Body); }
            colliders_at = Engine.structure;
        }

        internal static Vector3[] mins, maxs;
        internal static bool[] solid;
        static int boxes_frame = -1, boxes_at = -1;

        // The world boxes of the colliders, and which are solid, found once a frame (and again
        // after the scene changes); returns how many.
        internal static int Boxes()
        {
            Gather();
            if (boxes_frame == Time.frameCount && boxes_at == colliders_at) return colliders.Count;
            mins = new Vector3[colliders.Count];
            maxs = new Vector3[colliders.Count];
            solid = new bool[colliders.Count];
            for (int i = 0; i < colliders.Count; i++)
            {
                colliders[i].WorldBox(out mins[i], out maxs[i]);
                solid[i] = colliders[i].enabled && !colliders[i].destroyed && !colliders[i].isTrigger;
            }
            boxes_frame = Time.frameCount;
            boxes_at = colliders_at;
            return colliders.Count;
        }

        // Whether the box, moved by the step, runs into a solid collider that it did not already
        // overlap, leaving out those that skip names.
        internal static bool Blocked(Vector3 min, Vector3 max, Vector3 step, Func<int, bool> skip)
        {
            int n = Boxes();
            for (int i = 0; i < n; i++)
                if (solid[i] && Overlap(min + step, max + step, mins[i], maxs[i]) && !Overlap(min, max, mins[i], maxs[i]) && !skip(i)) return true;
            return false;
        }

        // The top of the highest solid collider under the box that lies at or below its bottom,
        // leaving out those that skip names, or minus infinity.
        internal static float Ground(Vector3 min, Vector3 max, Func<int, bool> skip)
        {
            float top = float.NegativeInfinity;
            int n = Boxes();
            for (int i = 0; i < n; i++)
                if (solid[i] && mins[i].x < max.x && maxs[i].x > min.x && mins[i].z < max.z && maxs[i].z > min.z && maxs[i].y <= min.y + 0.01f && !skip(i))
                    top = Math.Max(top, maxs[i].y);
            return top;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) =>
            Raycast(origin, direction, out hit, Mathf.Infinity, ~0);

        // The nearest solid collider on the layers of the mask that the ray meets; a collider
        // that holds the origin is not met.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            Vector3 d = direction.normalized;
            if (d.magnitude == 0) return false;
            float best = maxDistance;
            int n = Boxes();
            for (int i = 0; i < n; i++)
            {
                Collider c = colliders[i];
                Vector3 min = mins[i], max = maxs[i];
                if (!solid[i] || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float enter = 0, exit = float.MaxValue;
                bool inside = true, miss = false;
                for (int a = 0; a < 3 && !miss; a++)
                {
                    float o = a == 0 ? origin.x : a == 1 ? origin.y : origin.z, v = a == 0 ? d.x : a == 1 ? d.y : d.z;
                    float lo = a == 0 ? min.x : a == 1 ? min.y : min.z, hi = a == 0 ? max.x : a == 1 ? max.y : max.z;
                    inside &= o >= lo && o <= hi;
                    if (Math.Abs(v) < 1e-9f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / v, t2 = (hi - o) / v;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (miss || inside || enter > exit || enter > best) continue;
                best = enter;
                hit = new RaycastHit { point = origin + d * enter, collider = c };
            }
            return hit.collider != null;
        }

        // Enter and exit messages for triggers that start or stop overlapping another collider,
        // where one of the two is carried by a Rigidbody or a CharacterController.
        internal static void CheckTriggers()
        {
            boxes_frame = -1;
            int n = Boxes();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < n; i++)
            {
                Collider a = colliders[i];
                if (bodies[i] == null || !a.enabled || a.destroyed) continue;
                for (int j = 0; j < n; j++)
                {
                    Collider b = colliders[j];
                    if (i == j || (!a.isTrigger && !b.isTrigger) || !b.enabled || b.destroyed || bodies[j] == bodies[i]) continue;
                    if (bodies[j] != null && j < i) continue;
                    if (Overlap(mins[i], maxs[i], mins[j], maxs[j])) now.Add((a, b));
                }
            }
            foreach (var pair in contacts)
                if (!now.Contains(pair) && pair.Item1.Live && pair.Item2.Live) Message(pair, "OnTriggerExit");
            foreach (var pair in now)
                if (!contacts.Contains(pair)) Message(pair, "OnTriggerEnter");
            contacts.Clear();
            contacts.UnionWith(now);
        }

        static void Message((Collider, Collider) pair, string name)
        {
            Tell(pair.Item1, pair.Item2, name);
            Tell(pair.Item2, pair.Item1, name);
        }

        // To the scripts on the collider's object and on its body's object.
        static void Tell(Collider to, Collider other, string name)
        {
            Engine.SendToObject(to.gameObject, name, other);
            var body = to.Body;
            if (body != null && body.gameObject != to.gameObject) Engine.SendToObject(body.gameObject, name, other);
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, baseOffset, stoppingDistance;
        public bool updateRotation = true;
        public Vector3 velocity { get; private set; }
        public float remainingDistance { get; private set; }
        Vector3 destination;
        bool has_path;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            has_path = true;
            Walk(0);
            return true;
        }

        // Where Unity puts an agent that is on: baseOffset over the mesh's plane.
        internal void Stand() => transform.position = new Vector3(transform.position.x, baseOffset, transform.position.z);

        // Straight toward the destination at its speed, on the navigation mesh's plane at height 0.
        void Walk(float dt)
        {
            Vector3 pos = transform.position;
            var to = new Vector3(destination.x - pos.x, 0, destination.z - pos.z);
            remainingDistance = to.magnitude;
            velocity = remainingDistance > stoppingDistance ? to.normalized * speed : Vector3.zero;
            float step = Math.Min(speed * dt, remainingDistance);
            Stand();
            transform.position += to.normalized * step;
        }

        internal static void MoveAll()
        {
            foreach (var c in Engine.Live().ToArray())
                if (c is NavMeshAgent a && a.enabled && a.has_path && !a.destroyed) a.Walk(Time.deltaTime);
        }
    }
}

namespace Unity.AI.Navigation
{
    // Bakes nothing: the agents walk straight.
    public class NavMeshSurface : UnityEngine.Behaviour
    {
        public void BuildNavMesh() { }
        public void RemoveData() { }
    }
}
