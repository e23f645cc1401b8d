// Stand-in for Unity's object model: Object (with Unity's fake null), GameObject, Component,
// Transform, MonoBehaviour and coroutines. Not the engine: only what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        public int GetInstanceID() => id;

        internal virtual bool Alive => !destroyed;

        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);

        public static void DontDestroyOnLoad(Object target) => Engine.Keep(target);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Instantiate(original, position, rotation, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var source = original as GameObject ?? ((Component)(object)original).gameObject;
            var clone = source.Clone(null);
            clone.name = source.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.transform.parent = parent;
            Engine.Place(clone);
            if (original is GameObject)
                return clone as T;
            return clone.components[source.components.IndexOf((Component)(object)original)] as T;
        }

        // Unity's fake null: a destroyed object compares equal to null.
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null, yNull = (object)y == null;
            if (xNull && yNull) return true;
            if (yNull) return !x.Alive;
            if (xNull) return !y.Alive;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive;

        public override int GetHashCode() => id;

        internal Object CloneFields()
        {
            var copy = (Object)MemberwiseClone();
            copy.id = ++nextId;
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool kept;
        internal bool inScene;
        internal bool dying;

        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.Place(this);
        }

        GameObject() { }

        public Transform transform => (Transform)components[0];

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            if (activeInHierarchy)
                Engine.AwakeAll(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            component.gameObject = this;
            Engine.FillSerialized(component);
            components.Add(component);
            if (inScene && activeInHierarchy)
                Engine.AwakeAll(this);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found)
        {
            if (!go.active)
                return;
            found.AddRange(go.components.OfType<T>());
            foreach (var child in go.transform.children)
                Collect(child.gameObject, found);
        }

        /// <summary>
        /// Matches the whole name only, so a name with slashes is not read as a hierarchy path,
        /// unlike Unity's GameObject.Find.
        /// </summary>
        public static GameObject Find(string name)
            => Engine.Scene.FirstOrDefault(go => go.name == name && go.activeInHierarchy);

        public static GameObject[] FindGameObjectsWithTag(string tag)
            => Engine.Scene.Where(go => go.tag == tag && go.activeInHierarchy).ToArray();

        internal GameObject Clone(Transform parent)
        {
            var clone = new GameObject { name = name, tag = tag, active = active };
            foreach (var component in components)
            {
                var copy = (Component)component.CloneFields();
                copy.gameObject = clone;
                copy.awoken = copy.started = false;
                if (copy is Transform t)
                {
                    t.children = new List<Transform>();
                    t.parentTransform = null;
                }
                clone.components.Add(copy);
            }
            clone.transform.parent = parent;
            foreach (var child in transform.children.ToList())
                child.gameObject.Clone(clone.transform);
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool awoken;
        internal bool started;

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        internal override bool Alive => !destroyed && gameObject.Alive;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default;
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        internal Transform parentTransform;

        /// <summary>
        /// A plain field in this stub: moving a parent leaves its children where they are, unlike
        /// Unity, where children follow.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        /// <summary>
        /// Looks at direct children's names only, while Unity's Transform.Find also follows a path
        /// such as "a/b".
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(child => child.name == name);

        /// <summary>
        /// Adds onto the stored Euler angles instead of composing the rotations as Unity does.
        /// </summary>
        public void Rotate(Vector3 eulers) => rotation = Quaternion.Euler(rotation.eulerAngles + eulers);
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal double resumeAt;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}
