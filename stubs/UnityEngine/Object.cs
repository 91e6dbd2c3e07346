// Stand-in for the Unity engine, not Unity: objects, game objects, components and transforms.
// A destroyed object compares equal to null; Instantiate copies a hierarchy (see Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string object_name = "";
        public virtual string name { get => object_name; set => object_name = value; }
        internal bool destroyed;

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object other ? this == other : o is null && Dead(this);
        public override int GetHashCode() => base.GetHashCode();

        // A game object at the end of the frame, with the children; anything else at once.
        public static void Destroy(Object obj)
        {
            // Only game objects wait for the end of the frame here, and any other object is marked
            // destroyed at once, while Unity delays destroying components as well until after the
            // current update loop.
            if (obj is GameObject go) Engine.destroyQueue.Add(go);
            else if (obj is not null) obj.destroyed = true;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Instantiate(original, position, rotation, null);

        // Of a game object, as the scripts copy them.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Engine.Clone(original as GameObject, position, rotation, parent)[original];

        public static Object FindObjectOfType(Type type, bool includeInactive = false)
        {
            foreach (var go in Engine.objects)
                if (!go.prefab && (includeInactive || go.activeInHierarchy))
                    foreach (var c in go.components)
                        if (type.IsInstanceOfType(c)) return c;
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when a tag is set that the
        /// project does not define.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        internal bool active = true, prefab;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
            Engine.structure++;
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !prefab && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.structure++;
            if (value) Engine.Wake(this);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.structure++;
            if (activeInHierarchy) Engine.Wake(this);
            return c;
        }

        public static GameObject Find(string name)
        {
            // Only whole names match here, while Unity's Find also accepts a path of names
            // separated by slashes.
            foreach (var go in Engine.objects) if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so changing it sends no OnEnable or OnDisable here, unlike
        /// Unity's enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        // Runs to the first yield at once; the frame loop resumes it.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Nothing here checks whether the object is active, while Unity refuses to start a
            // coroutine on an inactive game object.
            var r = new Engine.Routine { owner = this, body = routine };
            if (Engine.Advance(r)) Engine.routines.Add(r);
            return new Coroutine();
        }
    }

    public sealed class Coroutine { }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component, IEnumerable
    {
        Vector3 local_position;
        Quaternion local_rotation = Quaternion.identity;
        Transform parent_t;
        Vector3 local_scale = Vector3.one;
        internal readonly List<Transform> children = new List<Transform>();
        internal int version;

        // Changes whenever this transform or a parent moves, turns or scales.
        internal int Stamp => version + (parent_t == null ? 0 : parent_t.Stamp);

        public Transform parent { get => parent_t; set => SetParent(value); }
        public IEnumerator GetEnumerator() => children.GetEnumerator();

        // Keeps the position and rotation in the world.
        public void SetParent(Transform p)
        {
            // The local scale is left as it was here, so the world size can change, while Unity's
            // SetParent also adjusts the local scale to keep the world scale.
            Vector3 wp = position;
            Quaternion wr = rotation;
            parent_t?.children.Remove(this);
            parent_t = p;
            p?.children.Add(this);
            version++;
            Engine.structure++;
            position = wp;
            rotation = wr;
        }

        public Vector3 localPosition { get => local_position; set { local_position = value; version++; } }
        public Quaternion localRotation { get => local_rotation; set { local_rotation = value; version++; } }
        public Vector3 localScale { get => local_scale; set { local_scale = value; version++; } }
        public Vector3 lossyScale => parent_t == null ? localScale : Vector3.Scale(parent_t.lossyScale, localScale);

        public Vector3 position
        {
            get => parent_t == null ? local_position : parent_t.TransformPoint(local_position);
            set => localPosition = parent_t == null ? value : parent_t.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent_t == null ? local_rotation : parent_t.rotation * local_rotation;
            set => localRotation = parent_t == null ? value : Quaternion.Inverse(parent_t.rotation) * value;
        }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 d = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
        }

        public Vector3 TransformDirection(Vector3 d) => rotation * d;
    }
}
