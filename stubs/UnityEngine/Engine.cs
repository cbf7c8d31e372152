// Stand-in for the Unity player loop: the host registers scene builders and runs frames; the
// engine sends the script messages, steps physics, loads scenes and destroys objects.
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
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        private static readonly List<Component> pendingWakes = new List<Component>();
        private static int deferDepth;
        private static float fixedAccumulator;
        private static string pendingScene;
        private static bool quitRequested;

        public static bool HasQuit { get; private set; }

        /// <summary>What the camera sees, in world units; SpriteRenderer.isVisible reads it.</summary>
        public static Rect CameraView = new Rect(-16f, -9f, 32f, 18f);

        /// <summary>Registers the code that builds a scene, as a scene file would hold it.</summary>
        public static void AddScene(string sceneName, Action build)
        {
            sceneBuilders[sceneName] = build;
        }

        /// <summary>Loads the first scene at once, as the player does when it starts.</summary>
        public static void Start(string sceneName)
        {
            LoadScene(sceneName);
        }

        /// <summary>Runs one frame of the given real duration.</summary>
        public static void Frame(float realDeltaTime)
        {
            if (HasQuit)
            {
                return;
            }
            Time.frameCount++;
            Time.unscaledDeltaTime = realDeltaTime;
            Time.unscaledTime += realDeltaTime;
            // deltaTime is not clamped to Time.maximumDeltaTime as in Unity, so scripts see the
            // whole length of a long frame.
            Time.deltaTime = realDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Rewired.ReInput.BeginFrame();

            SendToAll("Start", b => !b.state.started, b => b.state.started = true);

            float frameDeltaTime = Time.deltaTime;
            fixedAccumulator += Time.deltaTime;
            int steps = 0;
            // At most 8 steps run per frame and any time still owed is then dropped, where Unity
            // bounds catch-up by Time.maximumDeltaTime. With fixedDeltaTime 0.02 s and a 0.05 s
            // frame, two steps run and 0.01 s carries to the next frame; the 1e-6 margin lets a
            // step run when float sums fall just short.
            while (Time.timeScale > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && steps < 8)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                steps++;
                Time.deltaTime = Time.fixedDeltaTime;
                SendToAll("FixedUpdate", b => b.state.started, null);
                Physics2D.Step(Time.fixedDeltaTime);
            }
            if (steps == 8)
            {
                fixedAccumulator = 0f;
            }
            Time.deltaTime = frameDeltaTime;

            SendToAll("Update", b => b.state.started, null);
            foreach (Component c in ActiveComponents<Component>())
            {
                c.EngineFrame();
            }
            foreach (MonoBehaviour b in ActiveComponents<MonoBehaviour>())
            {
                foreach (IEnumerator routine in b.state.coroutines.ToArray())
                {
                    if (b.state.coroutines.Contains(routine) && !routine.MoveNext())
                    {
                        b.state.coroutines.Remove(routine);
                    }
                }
            }
            EndOfFrame();
        }

        /// <summary>Runs frames of 1/60 s until the count is reached or the program quits.</summary>
        public static void Frames(int count)
        {
            for (int i = 0; i < count && !HasQuit; i++)
            {
                Frame(1f / 60f);
            }
        }

        /// <summary>Builds objects with their Awake held back until the builder is done.</summary>
        public static void Build(Action build)
        {
            using (DeferWakes())
            {
                build();
            }
        }

        /// <summary>Takes an object out of every scene: it gets no messages and no scene load touches it.</summary>
        public static T MakePrefab<T>(T prefab) where T : Object
        {
            GameObject go = prefab as GameObject ?? ((Component)(Object)prefab).gameObject;
            foreach (Transform t in go.transform.SelfAndDescendants())
            {
                t.gameObject.isPrefab = true;
                objects.Remove(t.gameObject);
            }
            return prefab;
        }

        public static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(o => !o.state.destroyed).ToArray();
        }

        public static void AddResource(string path, Object asset)
        {
            Resources.assets.Add(new KeyValuePair<string, Object>(path, asset));
        }

        public static void SetLayerName(int layer, string layerName)
        {
            LayerMask.names[layer] = layerName;
        }

        /// <summary>Ends the run: quit messages, every object destroyed, every registry emptied.</summary>
        public static void Reset()
        {
            SendQuit();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            destroyQueue.Clear();
            pendingWakes.Clear();
            sceneBuilders.Clear();
            deferDepth = 0;
            fixedAccumulator = 0f;
            pendingScene = null;
            quitRequested = false;
            HasQuit = false;
            Time.Reset();
            Resources.assets.Clear();
            LayerMask.names.Clear();
            Physics.ignoredLayers.Clear();
            Physics2D.Reset();
            GL.Batches.Clear();
            Rewired.ReInput.Reset();
            EventSystems.EventSystem.current = null;
            UI.Selectable.allSelectables.Clear();
            SceneManager.activeScene = default(Scene);
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void RequestQuit()
        {
            quitRequested = true;
        }

        internal static void RequestScene(string sceneName)
        {
            if (!sceneBuilders.ContainsKey(sceneName))
            {
                // An unknown scene throws here; Unity logs this error and loads nothing.
                throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            }
            pendingScene = sceneName;
        }

        internal static IDisposable DeferWakes()
        {
            deferDepth++;
            return new Deferral(new HashSet<GameObject>(objects));
        }

        private sealed class Deferral : IDisposable
        {
            private readonly HashSet<GameObject> existing;

            public Deferral(HashSet<GameObject> existing)
            {
                this.existing = existing;
            }

            public void Dispose()
            {
                deferDepth--;
                if (deferDepth > 0)
                {
                    return;
                }
                var toWake = objects.Where(o => !existing.Contains(o)).SelectMany(o => o.components).Concat(pendingWakes).Distinct().ToList();
                pendingWakes.Clear();
                foreach (Component c in toWake)
                {
                    WakeIfReady(c);
                }
            }
        }

        internal static void WakeIfReady(Component c)
        {
            if (deferDepth > 0)
            {
                pendingWakes.Add(c);
                return;
            }
            GameObject go = c.gameObject;
            if (c.state.awoken || c.state.destroyed || go.isPrefab || !go.activeInHierarchy)
            {
                return;
            }
            c.state.awoken = true;
            Send(c, "Awake");
            if (c.isEnabled)
            {
                EnableComponent(c);
            }
        }

        internal static void EnableComponent(Component c)
        {
            if (c.state.enabledSent || c.state.destroyed || !c.gameObject.activeInHierarchy)
            {
                return;
            }
            c.state.enabledSent = true;
            c.EngineEnable();
            Send(c, "OnEnable");
        }

        internal static void DisableComponent(Component c)
        {
            if (!c.state.enabledSent)
            {
                return;
            }
            c.state.enabledSent = false;
            Send(c, "OnDisable");
            c.EngineDisable();
        }

        internal static void SendEnable(GameObject go)
        {
            if (!go.activeSelf || go.state.destroyed)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (!c.state.awoken)
                {
                    WakeIfReady(c);
                }
                else if (c.isEnabled)
                {
                    EnableComponent(c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                SendEnable(child.gameObject);
            }
        }

        internal static void SendDisable(GameObject go)
        {
            foreach (Transform t in go.transform.SelfAndDescendants())
            {
                foreach (Component c in t.gameObject.components.ToArray())
                {
                    DisableComponent(c);
                    var mono = c as MonoBehaviour;
                    if (mono != null)
                    {
                        mono.state.coroutines.Clear();
                    }
                }
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!destroyQueue.Contains(obj))
            {
                destroyQueue.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.state.destroyed)
            {
                return;
            }
            var go = obj as GameObject;
            // Destroying a Transform takes its whole GameObject here; Unity refuses to destroy a
            // Transform and logs an error instead.
            if (go == null && obj is Transform)
            {
                go = ((Transform)obj).gameObject;
            }
            if (go != null)
            {
                SendDisable(go);
                foreach (Transform t in go.transform.SelfAndDescendants().ToArray())
                {
                    foreach (Component c in t.gameObject.components.ToArray())
                    {
                        if (c.state.awoken)
                        {
                            Send(c, "OnDestroy");
                        }
                        c.state.destroyed = true;
                    }
                    t.gameObject.state.destroyed = true;
                    objects.Remove(t.gameObject);
                }
                if (go.transform.parent != null)
                {
                    go.transform.parent.children.Remove(go.transform);
                }
                return;
            }
            var component = obj as Component;
            if (component != null)
            {
                DisableComponent(component);
                if (component.state.awoken)
                {
                    Send(component, "OnDestroy");
                }
                component.gameObject.components.Remove(component);
            }
            obj.state.destroyed = true;
        }

        private static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
            if (pendingScene != null)
            {
                string sceneName = pendingScene;
                pendingScene = null;
                LoadScene(sceneName);
            }
            if (quitRequested && !HasQuit)
            {
                SendQuit();
                HasQuit = true;
            }
        }

        private static void LoadScene(string sceneName)
        {
            Scene previous = SceneManager.activeScene;
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.state.destroyed && go.transform.parent == null && !go.keepOnLoad)
                {
                    DestroyNow(go);
                }
            }
            destroyQueue.Clear();
            if (previous.IsValid())
            {
                SceneManager.RaiseSceneUnloaded(previous);
            }
            SceneManager.activeScene = new Scene(sceneName);
            Build(sceneBuilders[sceneName]);
            SceneManager.RaiseSceneLoaded(SceneManager.activeScene);
        }

        private static void SendQuit()
        {
            foreach (MonoBehaviour b in objects.SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.state.awoken && !b.state.destroyed).ToArray())
            {
                Send(b, "OnApplicationQuit");
            }
        }

        /// <summary>The awoken components of active objects; behaviours only while enabled.</summary>
        internal static List<T> ActiveComponents<T>() where T : Component
        {
            var list = new List<T>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    list.AddRange(go.components.OfType<T>().Where(c => c.state.awoken && c.isEnabled));
                }
            }
            return list;
        }

        private static void SendToAll(string message, Func<MonoBehaviour, bool> filter, Action<MonoBehaviour> before)
        {
            foreach (MonoBehaviour b in ActiveComponents<MonoBehaviour>())
            {
                if (b.isActiveAndEnabled && filter(b))
                {
                    if (before != null)
                    {
                        before(b);
                    }
                    Send(b, message);
                }
            }
        }

        /// <summary>Calls the named message at any access level, found on the most derived type first.</summary>
        internal static void Send(Component c, string message, params object[] args)
        {
            if (!(c is MonoBehaviour))
            {
                return;
            }
            MethodInfo method = FindMessage(c.GetType(), message, args.Length);
            if (method == null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(c, method.GetParameters().Length == 0 ? null : args);
                // Any message that returns an IEnumerator is started as a coroutine here; Unity
                // allows that for Start and the collision and trigger messages and reports an
                // error for Update, for instance.
                if (result is IEnumerator)
                {
                    ((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                if (ThrowExceptions)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        /// <summary>When true, a script's exception stops the frame, so tests see it; the player only logs it.</summary>
        public static bool ThrowExceptions = true;

        internal static MethodInfo FindMessage(Type type, string message, int argCount)
        {
            Dictionary<string, MethodInfo> byName;
            if (!messages.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo>();
                messages[type] = byName;
            }
            string key = message + "/" + argCount;
            MethodInfo method;
            if (!byName.TryGetValue(key, out method))
            {
                for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == argCount && !m.IsAbstract);
                }
                byName[key] = method;
            }
            return method;
        }
    }
}
