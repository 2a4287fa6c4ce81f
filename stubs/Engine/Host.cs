// Part of the Unity stand-in (stubs/Engine): the world, the frame and the host calls that Unity's
// player and editor make (scene builders, frames, keys, pointer). Written here; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Host
    {
        public const float Step = 0.02f;

        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _fixedUpdaters = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> _updaters = new List<MonoBehaviour>();
        private static readonly List<GameObject> _visibilityWatched = new List<GameObject>();
        private static List<MonoBehaviour> _unstarted = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        private static readonly List<Camera> _cameras = new List<Camera>();
        private static readonly List<Invocation> _invokes = new List<Invocation>();
        private static readonly List<Routine> _routines = new List<Routine>();
        private static readonly List<GameObject> _pendingDestroy = new List<GameObject>();
        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Dictionary<Type, FieldInfo[]> _serialized = new Dictionary<Type, FieldInfo[]>();

        private static int _order, _frame, _deferred;
        private static double _time;
        private static string _pendingScene;
        private static Collider2D _hovered;
        private static bool _anyDestroyed;

        /// <summary>
        /// The pointer as a world position, or null when it is off the game.
        /// </summary>
        public static Vector2? Pointer { get; set; }

        /// <summary>
        /// Live, active objects in creation order.
        /// </summary>
        public static IEnumerable<GameObject> Objects => _objects.Where(go => go.activeInHierarchy);

        public static IReadOnlyList<Component> Components(GameObject go) => go.components;

        public static void RegisterScene(string name, Action build) => _scenes[name] = build;

        /// <summary>
        /// Destroys every object not given to DontDestroyOnLoad, builds the scene, then wakes its
        /// objects in creation order.
        /// </summary>
        public static void LoadScene(string name)
        {
            if (!_scenes.TryGetValue(name, out Action build))
            {
                throw new ArgumentException("no scene named " + name);
            }

            foreach (GameObject go in _objects.ToList())
            {
                if (go.transform.parent == null && !go.dontDestroy && !go.destroyed)
                {
                    DestroyNow(go);
                }
            }

            Sweep();
            _deferred++;
            build();
            _deferred--;
            foreach (GameObject go in _objects.ToList())
            {
                Refresh(go);
            }
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Step); i > 0; i--)
            {
                RunFrame();
            }
        }

        /// <summary>
        /// The keys down together for one frame.
        /// </summary>
        public static void Press(params KeyCode[] keys)
        {
            Array.ForEach(keys, Hold);
            RunFrame();
            Array.ForEach(keys, Release);
        }

        public static void Hold(KeyCode key) => Input.Hold(key);

        public static void Release(KeyCode key) => Input.Release(key);

        public static void RunFrame()
        {
            _frame++;
            _time += Time.deltaTime;
            Input.BeginFrame();

            List<MonoBehaviour> unstarted = _unstarted;
            _unstarted = new List<MonoBehaviour>();
            foreach (MonoBehaviour script in unstarted)
            {
                if (script.awoken && script.enabled && script.go.activeInHierarchy)
                {
                    script.started = true;
                    Send(script, "Start");
                }
                else if (script.Alive)
                {
                    _unstarted.Add(script);
                }
            }

            if (Time.timeScale > 0f)
            {
                // FixedUpdate runs exactly once per frame here, while Unity runs it once for each
                // fixed timestep that has passed, zero or more times a frame.
                SendToRunning(_fixedUpdaters, "FixedUpdate");
                Physics2D.Simulate();
            }

            PointerMessages();
            SendToRunning(_updaters, "Update");
            RunInvokes();
            RunRoutines();
            VisibilityMessages();

            while (_pendingDestroy.Count > 0 || _pendingScene != null)
            {
                foreach (GameObject go in _pendingDestroy.ToList())
                {
                    _pendingDestroy.Remove(go);
                    if (!go.destroyed)
                    {
                        DestroyNow(go);
                    }
                }

                Sweep();
                if (_pendingScene != null)
                {
                    string scene = _pendingScene;
                    _pendingScene = null;
                    LoadScene(scene);
                }
            }
        }

        internal static void RequestScene(string name) => _pendingScene = name;

        internal static void Register(GameObject go)
        {
            go.order = ++_order;
            _objects.Add(go);
        }

        internal static void Attach(GameObject go, Component component)
        {
            component.go = go;
            component.order = ++_order;
            go.components.Add(component);
            switch (component)
            {
                case MonoBehaviour script:
                    Type type = script.GetType();
                    _unstarted.Add(script);
                    if (Message(type, "FixedUpdate") != null)
                    {
                        _fixedUpdaters.Add(script);
                    }

                    if (Message(type, "Update") != null)
                    {
                        _updaters.Add(script);
                    }

                    if ((Message(type, "OnBecameVisible") ?? Message(type, "OnBecameInvisible")) != null)
                    {
                        _visibilityWatched.Add(go);
                    }

                    Refresh(go);
                    break;
                case Collider2D collider:
                    colliders.Add(collider);
                    break;
                case Rigidbody2D body:
                    bodies.Add(body);
                    break;
                case Camera camera:
                    _cameras.Add(camera);
                    break;
            }
        }

        /// <summary>
        /// Brings each script of the object in line with its active and enabled state: Awake once
        /// when first active, then OnEnable or OnDisable.
        /// </summary>
        internal static void Refresh(GameObject go)
        {
            if (_deferred > 0 || go.destroyed)
            {
                return;
            }

            foreach (Component component in go.components.ToList())
            {
                if (component is not MonoBehaviour script || !script.Alive)
                {
                    continue;
                }

                if (go.activeInHierarchy && !script.awoken)
                {
                    script.awoken = true;
                    Send(script, "Awake");
                }

                bool on = go.activeInHierarchy && script.enabled && script.awoken;
                if (on && !script.enableSent)
                {
                    script.enableSent = true;
                    Send(script, "OnEnable");
                }
                else if (!on && script.enableSent)
                {
                    script.enableSent = false;
                    Send(script, "OnDisable");
                }

                if (!go.activeInHierarchy)
                {
                    _routines.RemoveAll(routine => routine.owner == script);
                }
            }
        }

        /// <summary>
        /// Recomputes the active state below the object and sends the messages that follow.
        /// </summary>
        internal static void ActiveChanged(GameObject go)
        {
            List<GameObject> changed = new List<GameObject>();
            UpdateActive(go.transform, changed);
            foreach (GameObject g in changed)
            {
                Refresh(g);
            }
        }

        private static void UpdateActive(Transform t, List<GameObject> changed)
        {
            Transform parent = t.parent;
            bool active = t.go.activeSelf && (parent == null || parent.go.active);
            if (active == t.go.active)
            {
                return;
            }

            t.go.active = active;
            changed.Add(t.go);
            foreach (Transform child in t.children.ToList())
            {
                UpdateActive(child, changed);
            }
        }

        /// <summary>
        /// Clones the original's object with its children, copying serialized fields and pointing
        /// references inside the tree at the clone's own objects, then wakes the clone.
        /// </summary>
        internal static T Clone<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            _deferred++;
            GameObject root = CopyTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from)
                {
                    foreach (FieldInfo field in Serialized(from.GetType()))
                    {
                        field.SetValue(pair.Value, CopyValue(field.GetValue(from), map));
                    }
                }
            }

            root.name = source.name + "(Clone)";
            root.transform.Attach(parent);
            if (position.HasValue)
            {
                root.transform.position = position.Value;
            }
            else if (parent == null)
            {
                root.transform.position = source.transform.position;
            }

            List<GameObject> tree = new List<GameObject>();
            UpdateActive(root.transform, tree);
            _deferred--;
            foreach (GameObject go in tree)
            {
                Refresh(go);
            }

            return (T)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag };
            copy.active = false;
            if (!source.activeSelf)
            {
                copy.SetActive(false);
            }

            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components)
            {
                if (component is not Transform)
                {
                    Component clone = (Component)Activator.CreateInstance(component.GetType(), true);
                    Attach(copy, clone);
                    map[component] = clone;
                }
            }

            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.go, map).transform.Attach(copy.transform);
            }

            return copy;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object obj:
                    return map.TryGetValue(obj, out Object clone) ? clone : obj;
                case Array array:
                    Array arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    }

                    return arrayCopy;
                case IList list:
                    IList listCopy = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list)
                    {
                        listCopy.Add(CopyValue(item, map));
                    }

                    return listCopy;
                default:
                    return value;
            }
        }

        /// <summary>
        /// The fields Unity serializes: public or [SerializeField], on the class and its bases.
        /// </summary>
        public static FieldInfo[] Serialized(Type type)
        {
            if (_serialized.TryGetValue(type, out FieldInfo[] fields))
            {
                return fields;
            }

            List<FieldInfo> found = new List<FieldInfo>();
            // Any field type is kept here, while Unity skips fields whose type it cannot
            // serialize, such as Dictionary.
            for (Type t = type; t != typeof(Component); t = t.BaseType)
            {
                found.AddRange(t.GetFields(Members).Where(f => !f.IsInitOnly &&
                    (f.IsPublic || f.IsDefined(typeof(SerializeField)))));
            }

            return _serialized[type] = found.ToArray();
        }

        internal static void Destroy(GameObject go)
        {
            if (go && !_pendingDestroy.Contains(go))
            {
                _pendingDestroy.Add(go);
            }
        }

        private static void DestroyNow(GameObject go)
        {
            List<GameObject> tree = Collect(go.transform, new List<GameObject>());
            List<MonoBehaviour> scripts = tree.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour script in scripts.Where(s => s.enableSent))
            {
                script.enableSent = false;
                Send(script, "OnDisable");
            }

            foreach (MonoBehaviour script in scripts.Where(s => s.awoken))
            {
                Send(script, "OnDestroy");
            }

            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }

            go.transform.Attach(null);
            _anyDestroyed = true;
        }

        /// <summary>
        /// The object and everything below it.
        /// </summary>
        internal static List<GameObject> Collect(Transform t, List<GameObject> tree)
        {
            tree.Add(t.go);
            foreach (Transform child in t.children)
            {
                Collect(child, tree);
            }

            return tree;
        }

        /// <summary>
        /// Drops destroyed objects from the world's lists.
        /// </summary>
        private static void Sweep()
        {
            if (!_anyDestroyed)
            {
                return;
            }

            _anyDestroyed = false;
            _objects.RemoveAll(go => go.destroyed);
            _fixedUpdaters.RemoveAll(s => !s.Alive);
            _updaters.RemoveAll(s => !s.Alive);
            _visibilityWatched.RemoveAll(go => go.destroyed);
            colliders.RemoveAll(c => !c.Alive);
            bodies.RemoveAll(b => !b.Alive);
            _cameras.RemoveAll(c => !c.Alive);
            _invokes.RemoveAll(i => !i.owner.Alive);
            _routines.RemoveAll(r => !r.owner.Alive);
        }

        internal static MethodInfo Message(Type type, string name)
        {
            if (_messages.TryGetValue((type, name), out MethodInfo method))
            {
                return method;
            }

            for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                method = t.GetMethods(Members).FirstOrDefault(m => m.Name == name);
            }

            return _messages[(type, name)] = method;
        }

        internal static void Send(MonoBehaviour script, string name, object argument = null)
        {
            MethodInfo method = Message(script.GetType(), name);
            if (method != null)
            {
                Call(method, script, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
        }

        internal static void SendToObject(GameObject go, string name, object argument = null)
        {
            foreach (MonoBehaviour script in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (script.Alive)
                {
                    Send(script, name, argument);
                }
            }
        }

        private static object Call(MethodInfo method, object target, object[] arguments)
        {
            try
            {
                return method.Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                // A script's exception leaves the frame here, while Unity logs exceptions thrown
                // by script messages and goes on with the frame.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        private static bool Running(MonoBehaviour script) =>
            script.Alive && script.started && script.enabled && script.go.activeInHierarchy;

        private static void SendToRunning(List<MonoBehaviour> scripts, string name)
        {
            foreach (MonoBehaviour script in scripts.ToArray())
            {
                if (Running(script))
                {
                    Send(script, name);
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string name, float delay, float rate)
        {
            MethodInfo method = Message(owner.GetType(), name) ?? throw new MissingMethodException(owner.GetType().Name, name);
            _invokes.Add(new Invocation { owner = owner, method = method, due = _time + delay, rate = rate });
        }

        private static void RunInvokes()
        {
            foreach (Invocation invocation in _invokes.ToArray())
            {
                if (!invocation.owner.Alive || !invocation.owner.go.activeInHierarchy || invocation.due > _time + 1e-6)
                {
                    continue;
                }

                if (invocation.rate > 0f)
                {
                    do
                    {
                        invocation.due += invocation.rate;
                    }
                    while (invocation.due <= _time + 1e-6);
                }
                else
                {
                    _invokes.Remove(invocation);
                }

                Call(invocation.method, invocation.owner, null);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Routine started = new Routine { owner = owner, body = routine };
            _routines.Add(started);
            Advance(started);
        }

        private static void Advance(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                _routines.Remove(routine);
                return;
            }

            routine.wakeFrame = _frame + 1;
            // Any yielded value other than WaitForSeconds, a nested coroutine included, resumes on
            // the next frame here; Unity waits for a yielded coroutine to finish.
            routine.wakeTime = routine.body.Current is WaitForSeconds wait ? _time + wait.seconds : 0;
        }

        private static void RunRoutines()
        {
            foreach (Routine routine in _routines.ToArray())
            {
                if (_routines.Contains(routine) && routine.owner.Alive && _frame >= routine.wakeFrame &&
                    _time + 1e-6 >= routine.wakeTime)
                {
                    Advance(routine);
                }
            }
        }

        /// <summary>
        /// OnMouseOver goes to the last-created collider under the pointer; OnMouseExit to the one
        /// before, when that changes.
        /// </summary>
        private static void PointerMessages()
        {
            // Only OnMouseOver and OnMouseExit are sent; Unity also sends OnMouseEnter when the
            // pointer first moves onto a collider.
            Collider2D hit = null;
            if (Pointer.HasValue)
            {
                foreach (Collider2D collider in colliders)
                {
                    if (collider.InWorld && (!hit || collider.order > hit.order) && collider.Contains(Pointer.Value))
                    {
                        hit = collider;
                    }
                }
            }

            if (hit != _hovered && _hovered)
            {
                SendToObject(_hovered.gameObject, "OnMouseExit");
            }

            _hovered = hit;
            if (hit)
            {
                SendToObject(hit.gameObject, "OnMouseOver");
            }
        }

        /// <summary>
        /// OnBecameVisible and OnBecameInvisible as a SpriteRenderer's bounds enter or leave the first
        /// active camera's view (2 × orthographicSize high, 16/9 of that wide).
        /// </summary>
        private static void VisibilityMessages()
        {
            // Only the first active camera counts here, while Unity sends these messages for any
            // camera that sees the renderer, the editor's scene view included.
            Camera camera = _cameras.FirstOrDefault(c => c.Alive && c.enabled && c.go.activeInHierarchy);
            if (!camera)
            {
                return;
            }

            Vector3 eye = camera.transform.position;
            float halfHeight = camera.orthographicSize, halfWidth = halfHeight * 16f / 9f;
            foreach (GameObject go in _visibilityWatched.ToArray())
            {
                SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
                if (!sr)
                {
                    continue;
                }

                Vector3 at = go.transform.position;
                bool visible = go.activeInHierarchy &&
                    Math.Abs(at.x - eye.x) < halfWidth + sr.size.x / 2f &&
                    Math.Abs(at.y - eye.y) < halfHeight + sr.size.y / 2f;
                if (visible != sr.visible)
                {
                    sr.visible = visible;
                    SendToObject(go, visible ? "OnBecameVisible" : "OnBecameInvisible");
                }
            }
        }

        private sealed class Invocation
        {
            public MonoBehaviour owner;
            public MethodInfo method;
            public double due;
            public float rate;
        }

        private sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int wakeFrame;
            public double wakeTime;
        }
    }
}
