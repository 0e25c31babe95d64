// Stand-in of the Unity engine (not Unity): the frame loop, messages, copies, removal, Invoke,
// coroutines and scenes, plus the host side that the example and the tests drive (not Unity API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>One frame is 0.02 s with one physics step.</summary>
        public const float Step = 0.02f;
        /// <summary>Set by Application.Quit.</summary>
        public static bool quitAsked;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> toAwake = new List<MonoBehaviour>();
        internal static bool inFixedUpdate;
        internal static Scene activeScene;
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly List<(MonoBehaviour owner, string method, float due, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object target, float due)> doomed = new List<(Object, float)>();
        static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
        static int pendingScene = -1, frame;
        static float time;

        /// <summary>Empties the world, the scenes and the input, for a new run.</summary>
        public static void Reset()
        {
            objects.Clear(); toAwake.Clear(); scenes.Clear(); invokes.Clear(); coroutines.Clear(); doomed.Clear(); loading.Clear();
            Physics2D.Reset();
            Input.held.Clear(); Input.before.Clear(); Input.mouse = Vector3.zero;
            pendingScene = -1; activeScene = new Scene(); quitAsked = false; Time.timeScale = 1; time = 0;
        }

        /// <summary>Adds a scene in build order; build makes its objects with new GameObject.</summary>
        public static void RegisterScene(string name, Action build) => scenes.Add((name, build));

        /// <summary>Takes a built object and its children out of the scene: it gets no messages and
        /// no query finds it, but Instantiate copies it.</summary>
        public static GameObject Prefab(GameObject root)
        {
            objects.Remove(root);
            toAwake.RemoveAll(b => b.gameObject == root);
            root.transform.children.ForEach(child => Prefab(child.gameObject));
            return root;
        }

        /// <summary>Holds these keys and mouse buttons (Mouse0, Mouse1) from the next frame on.</summary>
        public static void Hold(params KeyCode[] keys) => Input.held = new HashSet<KeyCode>(keys);

        /// <summary>Puts the cursor at this screen position, in pixels.</summary>
        public static void MoveMouse(float x, float y) => Input.mouse = new Vector3(x, y, 0);

        /// <summary>The components of type T on active objects of the scene, in the order made.</summary>
        public static List<T> FindAll<T>()
            => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Frame();
            }
        }

        /// <summary>Start, FixedUpdate and the physics step (while timeScale > 0), Update,
        /// coroutines, due Invoke calls, removal of destroyed objects, then a pending scene load.</summary>
        public static void Frame()
        {
            Awake();
            foreach (var b in Live().FindAll(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            // Unity runs fewer fixed steps per frame when timeScale is below 1. Here any timeScale
            // above 0 gives exactly one FixedUpdate and one physics step each frame.
            if (Time.timeScale > 0)
            {
                inFixedUpdate = true;
                Live().FindAll(b => b.started).ForEach(b => Call(b, "FixedUpdate"));
                inFixedUpdate = false;
                Physics2D.Step(Step);
            }
            Live().FindAll(b => b.started).ForEach(b => Call(b, "Update"));
            foreach (var c in coroutines.ToList().Where(c => c.frame != frame))
            {
                // The yielded value is ignored, so each yield waits one frame, whereas Unity waits
                // as the value says (for example, a WaitForSeconds for its seconds). The routine
                // also keeps running while its object is inactive, whereas Unity stops it.
                if (c.owner == null || !c.routine.MoveNext())
                {
                    coroutines.Remove(c);
                }
            }
            time += Step * Time.timeScale;
            foreach (var i in invokes.Where(i => i.due <= time).OrderBy(i => i.due).ToList())
            {
                invokes.Remove(i);
                if (i.owner != null)
                {
                    if (i.repeat >= 0)
                    {
                        invokes.Add((i.owner, i.method, i.due + i.repeat, i.repeat));
                    }
                    Call(i.owner, i.method);
                }
            }
            foreach (var d in doomed.Where(d => d.due <= time).ToList())
            {
                doomed.Remove(d);
                Remove(d.target);
            }
            if (pendingScene >= 0)
            {
                Load();
            }
            Input.before = new HashSet<KeyCode>(Input.held);
            frame++;
        }

        static List<MonoBehaviour> Live() => FindAll<MonoBehaviour>().FindAll(b => b.enabled);

        static void Awake()
        {
            foreach (var b in toAwake.Where(b => b.gameObject.activeInHierarchy).ToList())
            {
                toAwake.Remove(b);
                Call(b, "Awake");
            }
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls a message by name, private or public, on a behaviour that is still live.</summary>
        static void Call(MonoBehaviour b, string name, params object[] args)
        {
            if (!methods.TryGetValue((b.GetType(), name), out var m))
            {
                m = methods[(b.GetType(), name)] = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            // Every message here needs enabled, Awake included. Unity calls Awake on a disabled
            // component of an active object, but here such a behaviour is taken off the Awake
            // queue without ever being awakened.
            if (m != null && b.enabled && b.gameObject.activeInHierarchy && !b.destroyed)
            {
                m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
            }
        }

        internal static void Send(GameObject target, string message, object argument)
        {
            foreach (var b in target.components.OfType<MonoBehaviour>().Where(b => b.started).ToList())
            {
                Call(b, message, argument);
            }
        }

        internal static void Schedule(MonoBehaviour owner, string method, float delay, float repeat)
            => invokes.Add((owner, method, time + delay, repeat));

        /// <summary>Runs to the first yield at once, then one step a frame.</summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine, frame = frame };
            if (routine.MoveNext())
            {
                coroutines.Add(c);
            }
            return c;
        }

        /// <summary>Copies the object with its children and components. Public fields are copied;
        /// references into the copied hierarchy point at the copy, lists and arrays are new.</summary>
        internal static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = Clone(source, map);
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
            {
                // Only public fields are copied. Private fields, which Unity copies when they are
                // serialized, keep the defaults of a new instance.
                foreach (var field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    field.SetValue(pair.Value, Map(field.GetValue(pair.Key), map));
                }
                if (pair.Key is Transform t)
                {
                    ((Transform)pair.Value).localPos = t.localPos;
                    ((Transform)pair.Value).localAngle = t.localAngle;
                }
            }
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var made in map.Values)
            {
                if (made is GameObject g)
                {
                    objects.Add(g);
                }
                else if (made is MonoBehaviour b)
                {
                    toAwake.Add(b);
                }
            }
            Awake();
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, false) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var made = (Component)Activator.CreateInstance(c.GetType());
                made.gameObject = go;
                go.components.Add(made);
                map[c] = made;
            }
            foreach (var child in source.transform.children)
            {
                Clone(child.gameObject, map).transform.parent = go.transform;
            }
            return go;
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out var mapped) ? mapped : o;
            }
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Map(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                {
                    copy.Add(Map(item, map));
                }
                return copy;
            }
            return value;
        }

        internal static void Destroy(Object target, float delay) => doomed.Add((target, time + delay));

        static void Remove(Object target)
        {
            if (target is GameObject g)
            {
                g.transform.children.ToList().ForEach(child => Remove(child.gameObject));
                g.transform.parent = null;
                objects.Remove(g);
                g.components.ForEach(c => c.destroyed = true);
            }
            else if (target is Component c)
            {
                c.gameObject.components.Remove(c);
            }
            target.destroyed = true;
        }

        internal static AsyncOperation RequestLoad(object scene)
        {
            pendingScene = scene is int index ? index : scenes.FindIndex(s => s.name == (string)scene);
            if (pendingScene < 0 || pendingScene >= scenes.Count)
            {
                throw new ArgumentException("Scene not registered: " + scene);
            }
            var operation = new AsyncOperation();
            loading.Add(operation);
            return operation;
        }

        /// <summary>Destroys every object of the old scene, then builds the new one.</summary>
        static void Load()
        {
            objects.ToList().ForEach(Remove);
            toAwake.Clear(); invokes.Clear(); coroutines.Clear(); doomed.Clear();
            Physics2D.Reset();
            activeScene = new Scene { buildIndex = pendingScene, name = scenes[pendingScene].name };
            pendingScene = -1;
            scenes[activeScene.buildIndex].build();
            Awake();
            loading.ForEach(op => op.isDone = true);
            loading.Clear();
        }
    }
}
