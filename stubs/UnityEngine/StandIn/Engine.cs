// Stand-in engine (not a Unity API): the object registry, the lifecycle messages, the frame loop,
// coroutines, Destroy and Instantiate. The host and the tests drive it with Frame/Run, Reset and
// Quit. Messages are found by reflection (private ones too); an exception in one is logged with
// Debug.LogException and the frame goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(Object target, float at)> destroyQueue = new List<(Object, float)>();
        private static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Dictionary<Coroutine, object> waits = new Dictionary<Coroutine, object>();
        private static readonly Dictionary<Coroutine, int> advancedFrame = new Dictionary<Coroutine, int>();

        internal static readonly Scene DontDestroyScene = new Scene("DontDestroyOnLoad", -1);

        /// <summary>The main thread's synchronization context, installed by Reset.</summary>
        public static FrameSynchronizationContext Context { get; private set; } = new FrameSynchronizationContext();

        /// <summary>True once Application.Quit has been called.</summary>
        public static bool QuitRequested { get; private set; }

        internal static void Register(GameObject go) => objects.Add(go);

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.isDestroyed && !g.isAsset).ToArray();

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            if (type == typeof(GameObject))
            {
                return LiveObjects().Where(g => g.activeInHierarchy);
            }
            return LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c) && !c.isDestroyed && (!(c is Behaviour b) || b.enabled));
        }

        internal static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

        /// <summary>The root objects of the scene and of DontDestroyOnLoad, in creation order.</summary>
        public static GameObject[] Roots() => LiveObjects().Where(g => g.transform.parent == null).ToArray();

        // ---------- components and lifecycle ----------

        internal static Component CreateComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return go.transform;
            }
            foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>(true))
            {
                foreach (Type needed in require.types.Where(t => t != null && go.GetComponent(t) == null))
                {
                    go.AddComponent(needed);
                }
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObjectRef = go;
            go.components.Add(component);
            return component;
        }

        internal static void ComponentAdded(Component component)
        {
            if (component is MonoBehaviour behaviour && component.gameObject.activeInHierarchy)
            {
                Wake(behaviour);
            }
        }

        private static void Wake(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.enabledFlag && !behaviour.onEnableSent && !behaviour.isDestroyed && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.onEnableSent = true;
                Send(behaviour, "OnEnable");
            }
        }

        private static void Sleep(MonoBehaviour behaviour)
        {
            if (behaviour.onEnableSent)
            {
                behaviour.onEnableSent = false;
                Send(behaviour, "OnDisable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (isActive == wasActive)
            {
                return;
            }
            foreach (GameObject each in Subtree(go))
            {
                foreach (MonoBehaviour behaviour in each.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (isActive && each.activeInHierarchy)
                    {
                        Wake(behaviour);
                    }
                    else if (!isActive)
                    {
                        Sleep(behaviour);
                        StopCoroutines(behaviour);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (behaviour is MonoBehaviour mono && mono.gameObject.activeInHierarchy)
            {
                if (mono.enabledFlag)
                {
                    Wake(mono);
                }
                else
                {
                    Sleep(mono);
                }
            }
        }

        private static List<GameObject> Subtree(GameObject go)
        {
            List<GameObject> list = new List<GameObject> { go };
            for (int i = 0; i < list.Count; i++)
            {
                list.AddRange(list[i].transform.children.Select(c => c.gameObject));
            }
            return list;
        }

        // ---------- messages ----------

        private static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            lock (methods)
            {
                if (!methods.TryGetValue((type, name + parameters), out MethodInfo method))
                {
                    for (Type t = type; t != null && method == null; t = t.BaseType)
                    {
                        method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
                    }
                    methods[(type, name + parameters)] = method;
                }
                return method;
            }
        }

        /// <summary>Sends a message with no argument (Awake, Update, OnApplicationQuit, ...).</summary>
        public static void Send(Component component, string message)
        {
            MethodInfo method = FindMethod(component.GetType(), message, 0);
            if (method == null)
            {
                return;
            }
            object result = Call(component, method, new object[0]);
            if (result is IEnumerator routine && component is MonoBehaviour behaviour)
            {
                StartCoroutine(behaviour, routine);
            }
        }

        /// <summary>Sends a message with one argument (OnTriggerEnter(Collider), ...), as the engine would.</summary>
        public static object Invoke(Component component, string message, object argument)
        {
            MethodInfo method = FindMethod(component.GetType(), message, 1);
            if (method != null)
            {
                return Call(component, method, new[] { argument });
            }
            method = FindMethod(component.GetType(), message, 0);
            return method == null ? null : Call(component, method, new object[0]);
        }

        private static object Call(Component component, MethodInfo method, object[] arguments)
        {
            try
            {
                return method.Invoke(component, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        // ---------- frame loop ----------

        /// <summary>Runs one frame: devices, scene loads, Start, FixedUpdate, Update, coroutines, LateUpdate, destroys.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            Devices.BeginFrame();
            Context.RunPosted();
            foreach (AsyncOperation operation in operations.ToArray())
            {
                if (!operation.Step())
                {
                    operations.Remove(operation);
                }
            }
            MonoBehaviour[] behaviours = Behaviours();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                if (behaviour.isActiveAndEnabled && !behaviour.isDestroyed && !behaviour.started)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            // FixedUpdate runs exactly once per frame while time is running, whatever the frame's
            // delta; Unity runs it on a fixed timestep, so a Unity frame can have none or several.
            if (Time.timeScale > 0f)
            {
                Each(behaviours, "FixedUpdate");
            }
            Each(behaviours, "Update");
            StepCoroutines();
            Each(behaviours, "LateUpdate");
            Time.time += Time.deltaTime;
            Time.unscaledTime += Time.unscaledDeltaTime;
            foreach ((Object target, float at) entry in destroyQueue.ToArray())
            {
                if (entry.at <= Time.time)
                {
                    destroyQueue.Remove(entry);
                    DestroyNow(entry.target);
                }
            }
        }

        /// <summary>Runs frames.</summary>
        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        /// <summary>Runs frames until the condition holds (at most maxFrames); returns whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 1000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                Frame();
            }
            return condition();
        }

        private static MonoBehaviour[] Behaviours() => LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();

        private static void Each(MonoBehaviour[] behaviours, string message)
        {
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.started && behaviour.isActiveAndEnabled && !behaviour.isDestroyed)
                {
                    Send(behaviour, message);
                }
            }
        }

        internal static void AddOperation(AsyncOperation operation) => operations.Add(operation);

        // ---------- coroutines ----------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine { owner = owner, root = routine, isInvoke = routine is InvokeRoutine };
            coroutine.stack.Push(routine);
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine coroutine, IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == owner && (c == coroutine && coroutine != null || c.root == routine && routine != null)).ToArray())
            {
                Finish(c);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, bool invokesOnly = false)
        {
            foreach (Coroutine c in coroutines.Where(c => ReferenceEquals(c.owner, owner) && (!invokesOnly || c.isInvoke)).ToArray())
            {
                Finish(c);
            }
        }

        private static void Finish(Coroutine coroutine)
        {
            coroutine.done = true;
            coroutines.Remove(coroutine);
            waits.Remove(coroutine);
            advancedFrame.Remove(coroutine);
        }

        private static void StepCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.done || advancedFrame.TryGetValue(coroutine, out int frame) && frame == Time.frameCount)
                {
                    continue;
                }
                if (coroutine.owner.isDestroyed || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    Finish(coroutine);
                    continue;
                }
                if (!Waiting(coroutine))
                {
                    Advance(coroutine);
                }
            }
        }

        private static bool Waiting(Coroutine coroutine)
        {
            if (!waits.TryGetValue(coroutine, out object wait))
            {
                return false;
            }
            switch (wait)
            {
                case float until:
                    return Time.time + Time.deltaTime < until - 0.0001f;
                case Coroutine other:
                    return !other.done;
                case AsyncOperation operation:
                    return !operation.isDone;
                case CustomYieldInstruction custom:
                    return custom.keepWaiting;
                default:
                    return false;
            }
        }

        private static void Advance(Coroutine coroutine)
        {
            advancedFrame[coroutine] = Time.frameCount;
            waits.Remove(coroutine);
            while (coroutine.stack.Count > 0)
            {
                IEnumerator top = coroutine.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(coroutine);
                    return;
                }
                if (coroutine.done)
                {
                    return;
                }
                if (!more)
                {
                    coroutine.stack.Pop();
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds seconds:
                        waits[coroutine] = Time.time + seconds.seconds;
                        return;
                    case CustomYieldInstruction custom:
                        if (custom.keepWaiting)
                        {
                            waits[coroutine] = custom;
                        }
                        // as in Unity, a yield instruction done at once still resumes on the next frame
                        return;
                    case IEnumerator nested:
                        coroutine.stack.Push(nested);
                        continue;
                    case Coroutine other:
                        if (!other.done)
                        {
                            waits[coroutine] = other;
                            return;
                        }
                        continue;
                    case AsyncOperation operation:
                        waits[coroutine] = operation;
                        return;
                    default:
                        return;
                }
            }
            Finish(coroutine);
        }

        internal static IEnumerator InvokeLater(MonoBehaviour owner, string method, float time, float repeatRate) => new InvokeRoutine(owner, method, time, repeatRate);

        private sealed class InvokeRoutine : IEnumerator
        {
            private readonly IEnumerator inner;

            public InvokeRoutine(MonoBehaviour owner, string method, float time, float repeatRate)
            {
                inner = Run(owner, method, time, repeatRate);
            }

            private static IEnumerator Run(MonoBehaviour owner, string method, float time, float repeatRate)
            {
                yield return new WaitForSeconds(time);
                while (true)
                {
                    Invoke(owner, method, null);
                    if (repeatRate < 0f)
                    {
                        yield break;
                    }
                    yield return new WaitForSeconds(repeatRate);
                }
            }

            public object Current => inner.Current;

            public bool MoveNext() => inner.MoveNext();

            public void Reset()
            {
            }
        }

        // ---------- destroy ----------

        internal static void QueueDestroy(Object target, float delay) => destroyQueue.Add((target, Time.time + delay));

        internal static void DestroyNow(Object target)
        {
            if (!Object.Alive(target))
            {
                return;
            }
            switch (target)
            {
                case GameObject go:
                    List<GameObject> subtree = Subtree(go);
                    if (go.activeInHierarchy)
                    {
                        foreach (MonoBehaviour behaviour in subtree.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray())
                        {
                            Sleep(behaviour);
                        }
                    }
                    foreach (MonoBehaviour behaviour in subtree.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray())
                    {
                        StopCoroutines(behaviour);
                        if (behaviour.awoken)
                        {
                            Send(behaviour, "OnDestroy");
                        }
                    }
                    go.transform.parentRef?.children.Remove(go.transform);
                    go.transform.parentRef = null;
                    foreach (GameObject each in subtree)
                    {
                        each.isDestroyed = true;
                        each.components.ForEach(c => c.isDestroyed = true);
                        objects.Remove(each);
                    }
                    break;
                case Transform transform:
                    DestroyNow(transform.gameObject);
                    break;
                case Component component:
                    if (component is MonoBehaviour mono)
                    {
                        Sleep(mono);
                        StopCoroutines(mono);
                        if (mono.awoken)
                        {
                            Send(mono, "OnDestroy");
                        }
                    }
                    component.isDestroyed = true;
                    component.gameObject.components.Remove(component);
                    break;
                default:
                    target.isDestroyed = true;
                    break;
            }
        }

        // ---------- scenes, quit and reset ----------

        internal static void UnloadScene()
        {
            foreach (GameObject root in Roots().Where(g => !g.keptOnLoad))
            {
                DestroyNow(root);
            }
        }

        /// <summary>Application.Quit: sends OnApplicationQuit to every live script.</summary>
        internal static void Quit()
        {
            // Only the flag and OnApplicationQuit happen here, so objects stay live and frames can
            // still run; a Unity player goes on to tear the scene down, sending OnDisable and
            // OnDestroy.
            QuitRequested = true;
            foreach (MonoBehaviour behaviour in LiveObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray())
            {
                Send(behaviour, "OnApplicationQuit");
            }
        }

        /// <summary>Destroys every object, stops everything and starts again in a fresh scene.</summary>
        public static void Reset(string sceneName = "Index")
        {
            foreach (GameObject root in Roots())
            {
                DestroyNow(root);
            }
            objects.Clear();
            coroutines.Clear();
            waits.Clear();
            advancedFrame.Clear();
            destroyQueue.Clear();
            operations.Clear();
            Resources.ClearCache();
            Prefabs.Clear();
            Devices.Reset();
            Time.timeScale = 1f;
            Time.time = 0f;
            Time.unscaledTime = 0f;
            Time.frameCount = 0;
            QuitRequested = false;
            SceneManager.Reset(sceneName);
            Context = new FrameSynchronizationContext();
            System.Threading.SynchronizationContext.SetSynchronizationContext(Context);
        }

        // ---------- instantiate ----------

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!Object.Alive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Dictionary<object, object> none = new Dictionary<object, object>();
                CopyFields(original, copy, none);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            clone.activeSelfFlag = false;
            foreach (KeyValuePair<object, object> pair in map.ToArray())
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            if (parent != null)
            {
                clone.transform.SetParent(parent, worldSpace);
            }
            if (position.HasValue)
            {
                clone.transform.position = position.Value;
                clone.transform.rotation = rotation.Value;
            }
            clone.activeSelfFlag = source.activeSelfFlag;
            ActiveChanged(clone, false);
            return original is GameObject ? clone : (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject clone = new GameObject(source.name, false) { tag = source.tag, layer = source.layer };
            clone.activeSelfFlag = source.activeSelfFlag;
            map[source] = clone;
            RectTransform from = (RectTransform)source.transform, to = (RectTransform)clone.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            to.sizeDelta = from.sizeDelta;
            to.anchorMin = from.anchorMin;
            to.anchorMax = from.anchorMax;
            to.pivot = from.pivot;
            foreach (Component component in source.components.Skip(1))
            {
                Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.gameObjectRef = clone;
                clone.components.Add(copy);
                if (component is Behaviour b)
                {
                    ((Behaviour)copy).enabledFlag = b.enabledFlag;
                }
                map[component] = copy;
            }
            foreach (Transform child in from.children)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.parentRef = to;
                to.children.Add(childClone.transform);
            }
            return clone;
        }

        private static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform) };

        private static void CopyFields(object from, object to, Dictionary<object, object> map, int depth = 0)
        {
            for (Type t = from.GetType(); t != null && !engineBases.Contains(t) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly && !engineType || field.IsNotSerialized)
                    {
                        continue;
                    }
                    if (!engineType && !(field.IsPublic || field.IsDefined(typeof(SerializeField))))
                    {
                        continue;
                    }
                    if (!engineType && (typeof(Delegate).IsAssignableFrom(field.FieldType) || field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
                    {
                        continue;
                    }
                    field.SetValue(to, CopyValue(field.GetValue(from), map, depth));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out object mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                    Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                    }
                    return arrayCopy;
            }
            Type type = value.GetType();
            if (type.IsValueType || depth > 8)
            {
                return value;
            }
            if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList listCopy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    listCopy.Add(CopyValue(item, map, depth + 1));
                }
                return listCopy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null && !(value is Delegate))
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            // An instance of a class without [Serializable] or without a parameterless constructor
            // is shared with the original here; Unity does not serialize a field of a class
            // lacking [Serializable], so a Unity copy keeps what its own initializer sets.
            return value;
        }
    }
}
