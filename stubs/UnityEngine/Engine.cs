// The engine stand-in's frame loop: what Unity's player loop does for the scripts. It runs the life
// cycle messages (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy),
// coroutines, Invoke, deferred Destroy and scene loads, on simulated time (a fixed step per frame),
// so runs repeat exactly. A host program drives it with Frame() or RunFor(seconds).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Simulated length of one frame, in unscaled seconds.</summary>
        public const float FrameTime = 0.02f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        static readonly HashSet<Renderer> visible = new HashSet<Renderer>();
        static string pendingScene;
        static AsyncOperation pendingSceneOperation;
        internal static bool creatingAsset;
        internal static bool creatingStandIn;
        internal static bool inFixedStep;
        static bool inEndOfFrame;
        static bool quitting;
        static bool focused;

        /// <summary>Name of the scene that is active now.</summary>
        public static string ActiveSceneName { get; private set; } = "";

        /// <summary>Runs after each fixed step's FixedUpdate calls (the 2D physics step).</summary>
        public static event Action AfterFixedUpdate;

        /// <summary>Runs once a frame, after the coroutines (tween runners, the UI event system).</summary>
        public static event Action AfterUpdate;

        public static int ExceptionCount { get; private set; }

        /// <summary>Registers what a scene holds: build creates its root objects when it loads.</summary>
        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>Loads a scene at once (the host's first scene).</summary>
        public static void LoadSceneNow(string name)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad && go.owner == null && !go.isAsset)
                {
                    DestroyNow(go);
                }
            }
            ActiveSceneName = name;
            Time.timeSinceLevelLoad = 0f;
            Action build;
            if (scenes.TryGetValue(name, out build))
            {
                build();
            }
            else
            {
                // An unknown scene still counts as loaded here: the old roots are already
                // destroyed, the name becomes active and sceneLoaded fires, whereas Unity logs an
                // error and leaves the current scene as it was.
                Debug.Log("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            }
            SceneManager.OnSceneLoaded(new Scene(name));
        }

        internal static void RequestScene(string name, AsyncOperation operation)
        {
            pendingScene = name;
            pendingSceneOperation = operation;
        }

        /// <summary>Sets a serialized field by name, as scene loading does.</summary>
        public static void SetField(object target, string field, object value)
        {
            FieldInfo f = FindField(target.GetType(), field);
            if (f == null)
            {
                throw new MissingFieldException(target.GetType().Name, field);
            }
            f.SetValue(target, value);
        }

        /// <summary>Reads a field by name, public or not.</summary>
        public static object GetField(object target, string field)
        {
            FieldInfo f = FindField(target.GetType(), field);
            if (f == null)
            {
                throw new MissingFieldException(target.GetType().Name, field);
            }
            return f.GetValue(target);
        }

        static FieldInfo FindField(Type type, string field)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    return f;
                }
            }
            return null;
        }

        /// <summary>
        /// Creates an object that stands in for one of the scene's, whose parts the scene file would
        /// hold: asked for a component or a child that it lacks, it answers with a blank one.
        /// </summary>
        public static GameObject SceneObject(string name, params Type[] components)
        {
            bool was = creatingStandIn;
            creatingStandIn = true;
            try
            {
                return new GameObject(name, components);
            }
            finally
            {
                creatingStandIn = was;
            }
        }

        /// <summary>Finds a script or engine type by its name.</summary>
        public static Type FindType(string name)
        {
            return Resources.FindType(name);
        }

        /// <summary>Creates a GameObject that is an asset (a prefab): its scripts don't run.</summary>
        public static GameObject CreateAsset(string name, IEnumerable<Type> componentTypes)
        {
            creatingAsset = true;
            try
            {
                GameObject go = new GameObject(name);
                foreach (Type t in componentTypes)
                {
                    go.AddComponent(t);
                }
                return go;
            }
            finally
            {
                creatingAsset = false;
            }
        }

        /// <summary>Runs the frame loop for the given simulated seconds (unscaled).</summary>
        public static void RunFor(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        /// <summary>Runs frames until the condition holds or the simulated time runs out.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            float end = Time.realtimeSinceStartup + maxSeconds;
            while (!condition())
            {
                if (Time.realtimeSinceStartup >= end)
                {
                    return false;
                }
                Frame();
            }
            return true;
        }

        /// <summary>One frame of the player loop.</summary>
        public static void Frame()
        {
            Time.BeginFrame(FrameTime);
            RunStarts();
            if (!focused)
            {
                // The app has the focus from its first frame on, as the player opens it.
                focused = true;
                foreach (MonoBehaviour mb in AllBehaviours().ToArray())
                {
                    Call(mb, "OnApplicationFocus", true);
                }
            }
            Time.fixedAccumulator += Time.deltaTime;
            while (Time.fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.fixedDeltaTime > 0f)
            {
                Time.fixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                inFixedStep = true;
                try
                {
                    Broadcast("FixedUpdate");
                    Guard(AfterFixedUpdate);
                    ResumeCoroutines(c => c.wait is WaitForFixedUpdate);
                }
                finally
                {
                    inFixedStep = false;
                }
                RunStarts();
            }
            Broadcast("Update");
            ResumeCoroutines(c => !(c.wait is WaitForFixedUpdate) && !(c.wait is WaitForEndOfFrame));
            RunInvokes();
            ClipEvents.Update();
            Guard(AfterUpdate);
            AdvanceSceneLoad();
            Broadcast("LateUpdate");
            CheckVisibility();
            // OnGUI runs once a frame here; Unity calls it at least twice a frame, once for each
            // GUI event such as layout and repaint, and again for input events.
            Broadcast("OnGUI");
            inEndOfFrame = true;
            ResumeCoroutines(c => c.wait is WaitForEndOfFrame);
            inEndOfFrame = false;
            ProcessDestroyQueue();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                AsyncOperation op = pendingSceneOperation;
                pendingScene = null;
                pendingSceneOperation = null;
                LoadSceneNow(scene);
                if (op != null)
                {
                    op.Finish();
                }
            }
            Input.EndFrame();
        }

        /// <summary>
        /// What a phone does when the player closes the app: OnApplicationPause(true), then
        /// OnApplicationFocus(false), then OnApplicationQuit on every script; then PlayerPrefs are saved.
        /// </summary>
        public static void Quit()
        {
            if (quitting)
            {
                return;
            }
            quitting = true;
            foreach (MonoBehaviour mb in AllBehaviours().ToArray())
            {
                Call(mb, "OnApplicationPause", true);
            }
            foreach (MonoBehaviour mb in AllBehaviours().ToArray())
            {
                Call(mb, "OnApplicationFocus", false);
            }
            foreach (MonoBehaviour mb in AllBehaviours().ToArray())
            {
                Call(mb, "OnApplicationQuit");
            }
            // No object is torn down here, so no OnDisable or OnDestroy follows the quit messages,
            // unlike Unity, which disables and destroys the scene's objects after
            // OnApplicationQuit.
            PlayerPrefs.Save();
        }

        /// <summary>Forgets every object and registration (a fresh start for a test).</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            Resources.ClearCache();
            pendingStart.Clear();
            coroutines.Clear();
            invokes.Clear();
            ClipEvents.Clear();
            destroyQueue.Clear();
            visible.Clear();
            scenes.Clear();
            pendingScene = null;
            pendingSceneOperation = null;
            ActiveSceneName = "";
            quitting = false;
            focused = false;
            AfterFixedUpdate = null;
            AfterUpdate = null;
            ExceptionCount = 0;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reload();
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        /// <summary>Every GameObject alive now, in creation order.</summary>
        public static IEnumerable<GameObject> LiveObjects()
        {
            return objects.Where(g => !g.destroyed && !g.isAsset);
        }

        static IEnumerable<MonoBehaviour> AllBehaviours()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.destroyed)
                    {
                        yield return mb;
                    }
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in AllBehaviours().ToArray())
            {
                if (mb.enabled && mb.started && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    Call(mb, message);
                }
            }
        }

        static void Guard(Action action)
        {
            if (action == null)
            {
                return;
            }
            try
            {
                action();
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        // ---- life cycle ----

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || c.gameObject.isAsset)
            {
                return;
            }
            SceneData.Fill(mb);
            if (c.gameObject.activeInHierarchy)
            {
                Activate(mb);
            }
        }

        static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && !mb.onEnableCalled && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable");
                if (!mb.started && !pendingStart.Contains(mb))
                {
                    pendingStart.Add(mb);
                }
            }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            StopCoroutines(mb, c => true);
            if (mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Call(mb, "OnDisable");
            }
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                MonoBehaviour[] batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    if (mb.started || mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy)
                    {
                        continue;
                    }
                    mb.started = true;
                    object result = Call(mb, "Start");
                    if (result is IEnumerator routine)
                    {
                        StartCoroutine(mb, routine);
                    }
                }
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool nowActive = go.activeInHierarchy;
            if (wasActive == nowActive)
            {
                return;
            }
            Propagate(go, nowActive);
        }

        static void Propagate(GameObject go, bool active)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    if (active)
                    {
                        Activate(mb);
                    }
                    else
                    {
                        Deactivate(mb);
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelfFlag && !child.gameObject.destroyed)
                {
                    Propagate(child.gameObject, active);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.gameObject == null || !mb.gameObject.activeInHierarchy)
            {
                return;
            }
            if (mb.enabled)
            {
                Activate(mb);
            }
            else if (mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Call(mb, "OnDisable");
            }
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + "." + name + "/" + argCount;
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
                if (found != null)
                {
                    break;
                }
            }
            methodCache[key] = found;
            return found;
        }

        /// <summary>Calls a message method (public or not) on a script if it has one.</summary>
        internal static object Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                LogException(e);
            }
            return null;
        }

        internal static object CallMessage(MonoBehaviour mb, string name, object value, bool rethrow = false)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, value == null ? 0 : 1) ?? FindMethod(mb.GetType(), name, 1) ?? FindMethod(mb.GetType(), name, 0);
            if (m == null)
            {
                if (rethrow)
                {
                    throw new MissingMethodException(mb.GetType().Name, name);
                }
                return null;
            }
            object[] args = m.GetParameters().Length == 0 ? new object[0] : new[] { value };
            if (rethrow)
            {
                return m.Invoke(mb, args);
            }
            return Call(mb, name, args);
        }

        /// <summary>Sends a physics or other message to every script on the object.</summary>
        public static void SendToObject(GameObject go, string message, object arg)
        {
            foreach (Component c in go.components.ToArray())
            {
                // Disabled scripts get nothing here; Unity still sends collision and trigger
                // messages to disabled MonoBehaviours.
                if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed && go.activeInHierarchy)
                {
                    if (arg == null)
                    {
                        Call(mb, message);
                    }
                    else
                    {
                        Call(mb, message, arg);
                    }
                }
            }
        }

        public static void LogException(Exception e)
        {
            ExceptionCount++;
            string where = (e.StackTrace ?? "").Split('\n').Select(l => l.Trim())
                .FirstOrDefault(l => l.Length > 0 && !l.StartsWith("at System.") && !l.StartsWith("at UnityEngine.Engine")) ?? "";
            // The exception becomes one plain log line with a single stack frame; Unity logs it as
            // an error with its full stack trace.
            Debug.Log(e.GetType().Name + ": " + e.Message + " " + where);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                // Written as a plain log line here; Unity reports this as an error.
                Debug.Log("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (ReferenceEquals(c.owner, owner) && which(c))
                {
                    c.done = true;
                    coroutines.Remove(c);
                }
            }
        }

        static void ResumeCoroutines(Func<Coroutine, bool> phase)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || !phase(c))
                {
                    continue;
                }
                bool fresh = c.wait is WaitForFixedUpdate ? c.fixedYield >= Time.fixedTime
                    : c.wait is WaitForEndOfFrame ? c.endOfFrameYield == Time.frameCount
                    : c.yieldFrame >= Time.frameCount;
                if (fresh)
                {
                    continue;
                }
                if (IsWaiting(c))
                {
                    continue;
                }
                Step(c);
            }
        }

        static bool IsWaiting(Coroutine c)
        {
            object w = c.wait;
            if (w is WaitForSeconds ws)
            {
                return Time.time < c.waitStart + ws.seconds;
            }
            if (w is CustomYieldInstruction cy)
            {
                try
                {
                    return cy.keepWaiting;
                }
                catch (Exception e)
                {
                    LogException(e);
                    c.done = true;
                    coroutines.Remove(c);
                    return true;
                }
            }
            if (w is Coroutine inner)
            {
                return !inner.done;
            }
            if (w is AsyncOperation op)
            {
                return !op.isDone;
            }
            return false;
        }

        static void Step(Coroutine c)
        {
            while (true)
            {
                if (c.done)
                {
                    return;
                }
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    c.done = true;
                    coroutines.Remove(c);
                    return;
                }
                if (c.done)
                {
                    return;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        c.done = true;
                        coroutines.Remove(c);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.wait = current;
                c.yieldFrame = Time.frameCount;
                c.fixedYield = Time.fixedTime;
                c.waitStart = Time.time;
                c.endOfFrameYield = inEndOfFrame ? Time.frameCount : -1;
                return;
            }
        }

        // ---- Invoke ----

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float repeat;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + delay, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Any(i => ReferenceEquals(i.owner, owner) && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry entry in invokes.OrderBy(i => i.due).ToArray())
            {
                if (!invokes.Contains(entry) || entry.due > Time.time)
                {
                    continue;
                }
                if (entry.owner.destroyed)
                {
                    invokes.Remove(entry);
                    continue;
                }
                if (entry.repeat > 0f)
                {
                    entry.due += entry.repeat;
                }
                else
                {
                    invokes.Remove(entry);
                }
                if (entry.owner.gameObject.activeInHierarchy)
                {
                    Call(entry.owner, entry.method);
                }
            }
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void ProcessDestroyQueue()
        {
            foreach (KeyValuePair<Object, float> entry in destroyQueue.ToArray())
            {
                if (entry.Value <= Time.time)
                {
                    destroyQueue.Remove(entry);
                    if (!entry.Key.destroyed)
                    {
                        DestroyNow(entry.Key);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                bool wasActive = go.activeInHierarchy;
                DestroyTree(go, wasActive);
                go.transform.DetachFromParent();
            }
            else if (obj is Component c)
            {
                // A Transform takes its whole GameObject with it here; Unity refuses to destroy a
                // Transform, logs an error and leaves the object.
                if (c is Transform)
                {
                    DestroyNow(c.gameObject);
                    return;
                }
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyTree(GameObject go, bool active)
        {
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject, active && child.gameObject.activeSelfFlag);
            }
            foreach (Component c in go.components.ToArray())
            {
                DestroyComponent(c, active);
            }
            go.destroyed = true;
            objects.Remove(go);
            foreach (GameObject owned in objects.Where(o => ReferenceEquals(o.owner, go)).ToArray())
            {
                DestroyNow(owned);
            }
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed)
            {
                return;
            }
            if (c is MonoBehaviour mb)
            {
                if (active)
                {
                    Deactivate(mb);
                }
                StopCoroutines(mb, x => true);
                invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
                if (mb.awoken)
                {
                    Call(mb, "OnDestroy");
                }
            }
            if (c is Renderer r)
            {
                visible.Remove(r);
            }
            c.destroyed = true;
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is Component comp)
            {
                GameObject copy = (GameObject)Clone(comp.gameObject, parent, worldPositionStays, position, rotation);
                int index = comp.gameObject.components.IndexOf(comp);
                return copy.components[index];
            }
            if (original is GameObject source)
            {
                return CloneGameObject(source, parent, worldPositionStays, position, rotation);
            }
            Object clone = (Object)Activator.CreateInstance(original.GetType(), true);
            SceneData.CopyFields(original, clone, new Dictionary<object, object>(), true);
            clone.destroyed = false;
            clone.name = original.name + "(Clone)";
            return clone;
        }

        static GameObject CloneGameObject(GameObject source, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            Dictionary<object, object> map = new Dictionary<object, object>();
            List<GameObject> created = new List<GameObject>();
            creatingAsset = true;
            GameObject root;
            try
            {
                root = BuildCopy(source, map, created);
            }
            finally
            {
                creatingAsset = false;
            }
            foreach (KeyValuePair<object, object> pair in map.ToArray())
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    SceneData.CopyFields(from, (Component)pair.Value, map, from.GetType().Assembly == typeof(Engine).Assembly);
                    if (from is Behaviour b)
                    {
                        ((Behaviour)pair.Value).SetEnabledSilently(b.enabled);
                        ClipEvents.Track((Behaviour)pair.Value);
                    }
                }
            }
            root.name = source.name + "(Clone)";
            foreach (GameObject go in created)
            {
                go.isAsset = false;
                go.sceneName = ActiveSceneName;
            }
            if (parent != null)
            {
                root.transform.SetParent(parent, false);
            }
            if (position.HasValue)
            {
                root.transform.position = position.Value;
                root.transform.rotation = rotation.Value;
            }
            else if (parent != null && worldPositionStays)
            {
                root.transform.position = source.transform.position;
                root.transform.rotation = source.transform.rotation;
            }
            foreach (GameObject go in created)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        SceneData.Fill(mb);
                    }
                }
            }
            if (root.activeInHierarchy)
            {
                Propagate(root, true);
            }
            return root;
        }

        static GameObject BuildCopy(GameObject source, Dictionary<object, object> map, List<GameObject> created)
        {
            GameObject go = new GameObject(source.name);
            created.Add(go);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelfFlag = source.activeSelfFlag;
            go.standIn = source.standIn;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform sr && go.transform is RectTransform dr)
            {
                dr.sizeDelta = sr.sizeDelta;
                dr.anchorMin = sr.anchorMin;
                dr.anchorMax = sr.anchorMax;
                dr.pivot = sr.pivot;
                dr.offsetMin = sr.offsetMin;
                dr.offsetMax = sr.offsetMax;
            }
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(go);
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = BuildCopy(child.gameObject, map, created);
                childCopy.transform.SetParent(go.transform, false);
            }
            return go;
        }

        // ---- scenes ----

        static void AdvanceSceneLoad()
        {
            AsyncOperation op = SceneManager.pendingAsync;
            if (op == null)
            {
                return;
            }
            if (op.progress < 0.9f)
            {
                op.progress = 0.9f;
            }
            else if (op.allowSceneActivation && pendingScene == null)
            {
                SceneManager.pendingAsync = null;
                RequestScene(op.sceneName, op);
            }
        }

        // ---- visibility ----

        static void CheckVisibility()
        {
            Camera cam = Camera.main;
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || go.isAsset)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is Renderer r) || c.destroyed)
                    {
                        continue;
                    }
                    // Only Camera.main and the object's position count here; Unity tests the
                    // renderer's bounds against every camera, the Scene view's included.
                    bool inView = go.activeInHierarchy && r.enabled && cam != null && cam.Sees(go.transform.position);
                    bool was = visible.Contains(r);
                    if (inView && !was)
                    {
                        visible.Add(r);
                        SendToObject(go, "OnBecameVisible", null);
                    }
                    else if (!inView && was)
                    {
                        visible.Remove(r);
                        if (!go.destroyed)
                        {
                            SendToObjectAnyState(go, "OnBecameInvisible");
                        }
                    }
                }
            }
        }

        static void SendToObjectAnyState(GameObject go, string message)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    Call(mb, message);
                }
            }
        }

        internal static bool IsVisible(Renderer r)
        {
            return visible.Contains(r);
        }
    }
}
