// Not part of Unity's API: the small host that plays the engine's part. The example registers its
// scene builder here, loads the scene and steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal class Call
        {
            public MonoBehaviour owner;
            public string method;
            public double at;
        }

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double at;
            public int frame;
        }

        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static Action builder;
        static int frame;
        static List<Routine> routines = new List<Routine>();
        internal static List<Call> invokes = new List<Call>();
        internal static List<Object> pendingDestroy = new List<Object>();
        internal static List<MonoBehaviour> toWake = new List<MonoBehaviour>();
        internal static bool loading;
        internal static bool pendingLoad;

        /// <summary>
        /// The labels that OnGUI drew in the last frame.
        /// </summary>
        public static IReadOnlyList<string> Labels
        {
            get { return GUI.labels; }
        }

        /// <summary>
        /// Starts afresh: every object goes, even those kept across loads, then the scene is built.
        /// </summary>
        public static void Load(Action sceneBuilder)
        {
            foreach (GameObject go in GameObject.all.ToList())
            {
                DestroyNow(go);
            }
            routines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            pendingLoad = false;
            Time.now = 0;
            builder = sceneBuilder;
            Build();
        }

        /// <summary>
        /// Components created while the builder runs wake when it returns, in creation order, and
        /// start before any input reaches them; an object destroyed in Awake goes before Start.
        /// </summary>
        static void Build()
        {
            loading = true;
            try
            {
                builder();
            }
            finally
            {
                loading = false;
            }
            List<MonoBehaviour> created = toWake.ToList();
            toWake.Clear();
            foreach (MonoBehaviour behaviour in created)
            {
                if (behaviour.gameObject.activeInHierarchy)
                {
                    Wake(behaviour);
                }
            }
            DestroyPending();
            StartPending();
        }

        static void StartPending()
        {
            foreach (MonoBehaviour behaviour in Live().Where(b => !b.started).ToList())
            {
                if (IsLive(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
        }

        public static void Step(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.now += deltaTime;
            StartPending();
            foreach (MonoBehaviour behaviour in Live().Where(b => b.started).ToList())
            {
                if (IsLive(behaviour))
                {
                    Send(behaviour, "Update");
                }
            }
            foreach (Call call in invokes.Where(c => c.at <= Time.now + 1e-6).ToList())
            {
                invokes.Remove(call);
                if (!call.owner.destroyed)
                {
                    Send(call.owner, call.method);
                }
            }
            foreach (Routine routine in routines.ToList())
            {
                if (routine.owner.destroyed || !routine.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(routine);
                }
                else if (routine.frame <= frame && routine.at <= Time.now + 1e-6)
                {
                    routines.Remove(routine);
                    Resume(routine);
                }
            }
            GUI.labels.Clear();
            // OnGUI runs once per step here, while Unity calls it several times a frame, once per
            // GUI event; the labels hold only this single pass.
            foreach (MonoBehaviour behaviour in Live().Where(b => b.started).ToList())
            {
                Send(behaviour, "OnGUI");
            }
            DestroyPending();
            if (pendingLoad)
            {
                pendingLoad = false;
                foreach (GameObject go in GameObject.all.Where(g => g.transform.parent == null && !g.keep).ToList())
                {
                    DestroyNow(go);
                }
                Build();
            }
        }

        static void DestroyPending()
        {
            while (pendingDestroy.Count > 0)
            {
                Object target = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (target is GameObject go)
                {
                    DestroyNow(go);
                }
                else if (target is Component component && !component.destroyed)
                {
                    RemoveComponent(component);
                }
            }
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            return GameObject.all.ToList().SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(IsLive);
        }

        static bool IsLive(MonoBehaviour behaviour)
        {
            return !behaviour.destroyed && behaviour.awoken && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        internal static void Wake(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
            {
                Send(behaviour, "OnEnable");
            }
        }

        /// <summary>
        /// Calls a message by name, public or private; an exception is logged and the frame goes on.
        /// </summary>
        internal static void Send(MonoBehaviour behaviour, string message)
        {
            (Type, string) key = (behaviour.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                method = messages[key] = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            }
            if (method == null)
            {
                return;
            }
            try
            {
                // Any message that returns an IEnumerator becomes a coroutine here, Awake and
                // Update included, whereas Unity runs only some messages, such as Start, that way
                // and reports an error for Awake or Update.
                if (method.Invoke(behaviour, null) is IEnumerator routine)
                {
                    StartCoroutine(behaviour, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Resume(new Routine { owner = owner, body = body });
        }

        /// <summary>
        /// A WaitForSeconds resumes after that much game time; anything else on the next frame.
        /// </summary>
        static void Resume(Routine routine)
        {
            try
            {
                if (!routine.body.MoveNext())
                {
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.Log(e);
                return;
            }
            WaitForSeconds wait = routine.body.Current as WaitForSeconds;
            // Anything but WaitForSeconds, null or a nested IEnumerator alike, waits one frame: a
            // routine that yields another IEnumerator is not held until that one ends, as Unity
            // would hold it.
            routine.at = wait == null ? 0 : Time.now + wait.seconds;
            routine.frame = frame + 1;
            routines.Add(routine);
        }

        static void DestroyNow(GameObject target)
        {
            if (target.destroyed)
            {
                return;
            }
            List<GameObject> tree = target.Tree();
            List<MonoBehaviour> enabled = tree.Where(go => go.activeInHierarchy).SelectMany(go => go.Behaviours()).Where(b => b.awoken && b.enabled).ToList();
            foreach (MonoBehaviour behaviour in enabled)
            {
                Send(behaviour, "OnDisable");
            }
            foreach (MonoBehaviour behaviour in tree.SelectMany(go => go.Behaviours()).Where(b => b.awoken))
            {
                Send(behaviour, "OnDestroy");
            }
            target.transform.SetParent(null);
            foreach (GameObject go in tree)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
                GameObject.all.Remove(go);
            }
        }

        static void RemoveComponent(Component component)
        {
            if (component is MonoBehaviour behaviour && behaviour.awoken)
            {
                if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                {
                    Send(behaviour, "OnDisable");
                }
                Send(behaviour, "OnDestroy");
            }
            component.destroyed = true;
            component.gameObject.components.Remove(component);
        }

        /// <summary>
        /// Clones the object with its whole child tree and components at the scene root. Public
        /// fields are copied; references inside the cloned tree point at the copies.
        /// </summary>
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject clone = CopyTree(original, null, copies);
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            foreach (KeyValuePair<Object, Object> pair in copies.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
            {
                for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    // Only public fields are copied: a private SerializeField field stays at its
                    // default, and a public object that is not an engine Object, array or generic
                    // list is shared with the original, where Instantiate would copy serialized
                    // ones.
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    {
                        field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), copies));
                    }
                }
            }
            List<MonoBehaviour> created = clone.Tree().SelectMany(go => go.Behaviours()).ToList();
            if (loading)
            {
                toWake.AddRange(created);
            }
            else
            {
                created.Where(b => b.gameObject.activeInHierarchy).ToList().ForEach(Wake);
            }
            return clone;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
            copy.transform.SetParent(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.rotation = source.transform.rotation;
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                Component made = (Component)Activator.CreateInstance(component.GetType());
                made.gameObject = copy;
                copy.components.Add(made);
                copies[component] = made;
            }
            foreach (Transform child in source.transform.children.ToList())
            {
                CopyTree(child.gameObject, copy.transform, copies);
            }
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> copies)
        {
            if (value is Object obj && copies.TryGetValue(obj, out Object copy))
            {
                return copy;
            }
            if (value is Array array)
            {
                Array result = (Array)array.Clone();
                for (int i = 0; i < result.Length; i++)
                {
                    result.SetValue(Remap(result.GetValue(i), copies), i);
                }
                return result;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList result = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    result.Add(Remap(item, copies));
                }
                return result;
            }
            return value;
        }
    }
}
