// Part of the Unity stand-in (stubs/Engine): objects, game objects, components and transforms,
// written from what src/ and play/ call. Not Unity's code.
using System.Collections;
using System.Collections.Generic;
using StandIn;

#pragma warning disable CS0660, CS0661 // == follows Unity's null rules; Equals stays by reference.

namespace UnityEngine
{
    public class Object
    {
        internal int order;
        internal bool destroyed;
        private string _name;

        public virtual string name
        {
            get => _name;
            set => _name = value;
        }

        internal virtual bool Alive => !destroyed;

        /// <summary>
        /// A destroyed object equals null, as in Unity.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }

            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null) && obj.Alive;

        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Host.Clone(original, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Host.Clone(original, parent, null);

        /// <summary>
        /// The rotation argument is ignored here, unlike Unity, which gives the clone that
        /// rotation.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Host.Clone(original, null, position);

        /// <summary>
        /// Rotation is ignored here as well, unlike Unity.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Host.Clone(original, parent, position);

        /// <summary>
        /// Only a GameObject is passed on, so a component given here reaches Host.Destroy as null,
        /// whereas Unity would remove just that component.
        /// </summary>
        public static void Destroy(Object obj) => Host.Destroy(obj as GameObject);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Component
        {
            foreach (GameObject go in Host.Objects)
            {
                T found = go.GetComponent<T>();
                if (found)
                {
                    return found;
                }
            }

            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool dontDestroy;
        private bool _activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Host.Attach(this, transform);
            Host.Register(this);
        }

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => _activeSelf;
        internal bool activeInHierarchy => active && !destroyed;

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }

            _activeSelf = value;
            Host.ActiveChanged(this);
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T found && found.Alive)
                {
                    return found;
                }
            }

            return null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Host.Attach(this, component);
            return component;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;

        public string tag
        {
            get => go.tag;
            set => go.tag = value;
        }

        public override string name
        {
            get => go.name;
            set => go.name = value;
        }

        internal override bool Alive => !destroyed && !go.destroyed;

        public T GetComponent<T>() where T : Component => go.GetComponent<T>();

        public T GetComponentInParent<T>() where T : Component
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.go.GetComponent<T>();
                if (found)
                {
                    return found;
                }
            }

            return null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            if (!go.activeInHierarchy)
            {
                return null;
            }

            T found = go.GetComponent<T>();
            if (found)
            {
                return found;
            }

            foreach (Transform child in transform.children)
            {
                found = child.GetComponentInChildren<T>();
                if (found)
                {
                    return found;
                }
            }

            return null;
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                if (this is MonoBehaviour)
                {
                    Host.Refresh(go);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableSent;

        public void Invoke(string methodName, float time) => Host.AddInvoke(this, methodName, time, 0f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Host.AddInvoke(this, methodName, time, repeatRate);

        public void StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
    }

    /// <summary>
    /// World position = parent's position + parent's scale × local position, cached until a
    /// transform above changes.
    /// </summary>
    public sealed class Transform : Component
    {
        [SerializeField] private Vector3 _localPosition;
        [SerializeField] private Vector3 _localScale = new Vector3(1f, 1f, 1f);

        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;
        private Vector3 _world, _lossyScale;
        private bool _dirty = true;

        public Transform parent => _parent;

        public Vector3 position
        {
            get
            {
                Clean();
                return _world;
            }
            set
            {
                if (_parent == null)
                {
                    _localPosition = value;
                }
                else
                {
                    _parent.Clean();
                    Vector3 offset = value - _parent._world, scale = _parent._lossyScale;
                    _localPosition = new Vector3(Divide(offset.x, scale.x), Divide(offset.y, scale.y), Divide(offset.z, scale.z));
                }

                MarkDirty();
            }
        }

        public Vector3 localScale
        {
            get => _localScale;
            set
            {
                _localScale = value;
                MarkDirty();
            }
        }

        /// <summary>
        /// Keeps the world position, as Unity's SetParent does by default.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            Attach(newParent);
            position = world;
            Host.ActiveChanged(go);
        }

        internal void Attach(Transform newParent)
        {
            _parent?.children.Remove(this);
            _parent = newParent;
            newParent?.children.Add(this);
            MarkDirty();
        }

        private void Clean()
        {
            if (!_dirty)
            {
                return;
            }

            if (_parent == null)
            {
                _world = _localPosition;
                _lossyScale = _localScale;
            }
            else
            {
                _parent.Clean();
                _world = _parent._world + Scale(_parent._lossyScale, _localPosition);
                _lossyScale = Scale(_parent._lossyScale, _localScale);
            }

            _dirty = false;
        }

        private void MarkDirty()
        {
            if (_dirty)
            {
                return;
            }

            _dirty = true;
            foreach (Transform child in children)
            {
                child.MarkDirty();
            }
        }

        private static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        private static float Divide(float value, float scale) => scale == 0f ? value : value / scale;
    }
}
