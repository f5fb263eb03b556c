// Stand-in for the Unity player loop: it keeps the one world of objects, sends the life-cycle
// messages in Unity's order, runs coroutines, loads scenes from builders the host registers and
// copies objects for Instantiate. The host (example/) and the tests drive it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Frames are simulated at a fixed step of 30 a second.</summary>
        public const float FrameStep = 1f / 30;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        // Above 0 while a scene or a copy is being built: Awake and OnEnable wait until it is whole.
        internal static int building;
        internal static int pendingScene = -1;

        public static void RegisterScene(int index, Action builder) => scenes[index] = builder;

        /// <summary>Destroys every object not kept by DontDestroyOnLoad, then builds the scene.</summary>
        public static void LoadScene(int index)
        {
            foreach (GameObject g in objects.Where(g => !g.transform.parent && !g.keepOnLoad).ToList())
                Destroy(g);
            if (!scenes.TryGetValue(index, out Action builder))
            {
                Debug.Log("Scene with build index " + index + " couldn't be loaded because it is not registered.");
                return;
            }
            building++;
            try { builder(); }
            finally { building--; }
            foreach (GameObject g in objects.ToList())
                foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList())
                    if (!m.awoken && g.activeInHierarchy)
                        Wake(m);
        }

        /// <summary>Starts a fresh world: every object destroyed, time back to its start.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.Where(g => !g.transform.parent).ToList())
                Destroy(g);
            coroutines.Clear();
            Physics.overlapping.Clear();
            pendingScene = -1;
            Time.timeScale = 1;
            Time.now = 0;
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameStep); i > 0; i--)
                Frame();
        }

        /// <summary>One frame: Start, Update, coroutines, LateUpdate, triggers, then a pending load.</summary>
        public static void Frame()
        {
            Time.Advance(FrameStep);
            List<MonoBehaviour> behaviours = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour m in behaviours.Where(m => !m.started && m.isActiveAndEnabled))
            {
                m.started = true;
                Send(m, "Start");
            }
            foreach (MonoBehaviour m in behaviours.Where(m => m.started && m.isActiveAndEnabled))
                Send(m, "Update");
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && Ready(c))
                    Resume(c);
            coroutines.RemoveAll(c => c.done);
            foreach (MonoBehaviour m in behaviours.Where(m => m.started && m.isActiveAndEnabled))
                Send(m, "LateUpdate");
            // Triggers are handled after LateUpdate here, whereas Unity runs its physics step,
            // trigger messages included, before Update.
            Physics.SendTriggers();
            if (pendingScene >= 0)
            {
                int scene = pendingScene;
                pendingScene = -1;
                LoadScene(scene);
            }
        }

        public static void Quit()
        {
            foreach (MonoBehaviour m in Object.FindObjectsOfType<MonoBehaviour>())
                Send(m, "OnApplicationQuit");
        }

        /// <summary>The first object of that name, an active one before an inactive one.</summary>
        public static GameObject Find(string name) =>
            objects.Where(g => g.name == name).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();

        /// <summary>Sets a field, private or not, by a dotted path: what a scene file does.</summary>
        public static void Set(object target, string path, object value)
        {
            int dot = path.LastIndexOf('.');
            if (dot >= 0)
                target = Get(target, path.Substring(0, dot));
            Field(target.GetType(), path.Substring(dot + 1)).SetValue(target, value);
        }

        public static object Get(object target, string path)
        {
            foreach (string part in path.Split('.'))
                target = Field(target.GetType(), part).GetValue(target);
            return target;
        }

        static FieldInfo Field(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
                if (t.GetField(name, Members) is FieldInfo f)
                    return f;
            throw new MissingFieldException(type.Name, name);
        }

        internal static void Wake(MonoBehaviour m)
        {
            if (!m.awoken)
            {
                m.awoken = true;
                Send(m, "Awake");
            }
            if (m.isActiveAndEnabled)
                Send(m, "OnEnable");
        }

        internal static void ActiveChanged(GameObject g, bool nowActive)
        {
            if (building > 0)
                return;
            foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (nowActive && g.activeInHierarchy)
                    Wake(m);
                else if (!nowActive)
                {
                    if (m.awoken && m.isEnabled)
                        Send(m, "OnDisable");
                    StopCoroutines(m);
                }
            }
            foreach (Transform child in g.transform.children.ToList())
                if (child.gameObject.active)
                    ActiveChanged(child.gameObject, nowActive);
        }

        /// <summary>
        /// Destroying sends OnDisable to active behaviours but never OnDestroy, which Unity sends
        /// to each awoken behaviour.
        /// </summary>
        internal static void Destroy(GameObject g)
        {
            if (!g)
                return;
            if (g.activeInHierarchy)
                ActiveChanged(g, false);
            g.transform.parent?.children.Remove(g.transform);
            MarkDestroyed(g);
        }

        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            objects.Remove(g);
            foreach (Component c in g.components)
            {
                c.destroyed = true;
                StopCoroutines(c);
            }
            foreach (Transform child in g.transform.children)
                MarkDestroyed(child.gameObject);
        }

        internal static void StopCoroutines(Component owner)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == owner)
                    c.done = true;
        }

        static bool Ready(Coroutine c) => c.waitingOn switch
        {
            WaitForSeconds _ => Time.time >= c.resumeAt,
            IEnumerator instruction => !instruction.MoveNext(),
            _ => true,
        };

        internal static void Resume(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
                c.waitingOn = c.routine.Current;
                if (c.waitingOn is WaitForSeconds wait)
                    c.resumeAt = Time.time + wait.seconds;
            }
            catch (Exception e)
            {
                c.done = true;
                LogException(e);
            }
        }

        internal static void Send(MonoBehaviour m, string method) => Invoke(m, method, null, false);

        /// <summary>Calls the method on every behaviour of the object, even disabled ones.</summary>
        internal static void SendMessage(GameObject g, string method, object value, bool hasValue)
        {
            // A method that no behaviour has is skipped silently, whereas Unity's SendMessage by
            // default logs an error when nothing receives it.
            foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList())
                Invoke(m, method, value, hasValue);
        }

        static void Invoke(MonoBehaviour m, string name, object value, bool hasValue)
        {
            MethodInfo method = Method(m.GetType(), name, hasValue);
            if (method == null)
                return;
            try
            {
                object result = method.Invoke(m, method.GetParameters().Length == 1 ? new[] { value } : null);
                if (result is IEnumerator routine)
                    m.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        internal static MethodInfo Method(Type type, string name, bool hasValue)
        {
            if (methods.TryGetValue((type, name, hasValue), out MethodInfo found))
                return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(Members).Where(mi => mi.Name == name && mi.GetParameters().Length <= (hasValue ? 1 : 0))
                    .OrderByDescending(mi => mi.GetParameters().Length).FirstOrDefault();
            return methods[(type, name, hasValue)] = found;
        }

        /// <summary>Printed as Unity logs an exception; the frame goes on.</summary>
        public static void LogException(Exception e)
        {
            // Only the first stack frame is printed, where Unity's console keeps the whole trace.
            string where = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Debug.Log(e.GetType().Name + ": " + e.Message + (where != null ? " (" + where + ")" : ""));
        }

        /// <summary>
        /// Copies an object with its children and components as Unity serializes them: values,
        /// lists, arrays and [Serializable] classes deep, references into the copied hierarchy
        /// pointed at the copies, other references kept.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent, Action<Transform> place)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            building++;
            try
            {
                copy = CopyTree(original, map);
                copy.name = original.name + "(Clone)";
                copy.transform.SetParent(parent, false);
                place?.Invoke(copy.transform);
                foreach (KeyValuePair<object, object> pair in map.ToList())
                    if (pair.Key is Component c && !(c is Transform))
                        CopyFields(c, pair.Value, map);
            }
            finally { building--; }
            if (copy.activeInHierarchy)
                ActiveChanged(copy, true);
            return copy;
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes)
            {
                tag = source.tag,
                layer = source.layer,
                active = source.active,
            };
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component added = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(added);
                map[c] = added;
            }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Members))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        static void CopyFields(object source, object copy, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(source.GetType()))
                f.SetValue(copy, CopyValue(f.GetValue(source), map));
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value.GetType().IsValueType || value is string)
                return value;
            if (value is Object o)
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(CopyValue(item, map));
                return copy;
            }
            if (value.GetType().IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, map);
                return copy;
            }
            // Fields of other class types come out null, whereas Unity, which does not serialize
            // them, leaves the copy with the value its constructor set.
            return null;
        }

        /// <summary>
        /// What Unity's serializer gives a new component: serialized strings, lists, arrays and
        /// [Serializable] class fields are never null.
        /// </summary>
        internal static void InitSerialized(object target)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type type = f.FieldType;
                if (f.GetValue(target) != null)
                    continue;
                if (type == typeof(string))
                    f.SetValue(target, "");
                else if (type.IsArray)
                    f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                else if (typeof(IList).IsAssignableFrom(type) || (type.IsClass && !typeof(Object).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false)))
                {
                    object value = Activator.CreateInstance(type, true);
                    InitSerialized(value);
                    f.SetValue(target, value);
                }
            }
        }
    }
}
