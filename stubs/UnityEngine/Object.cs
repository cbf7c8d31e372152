// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, ScriptableObject, Transform and RectTransform. Plain C# objects that the
// stand-in's Engine drives; no native engine behind them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private readonly EngineState engineState = new EngineState();

        /// <summary>
        /// What the engine keeps of the object, out of reach of reflection over the scripts'
        /// fields and properties, as native state would be.
        /// </summary>
        internal EngineState state { get { return engineState; } }

        internal sealed class EngineState
        {
            public bool destroyed;
            public bool awoken;
            public bool started;
            public bool enabledSent;
            public GameObject gameObject;
            public readonly List<IEnumerator> coroutines = new List<IEnumerator>();
        }
        private string objectName = string.Empty;

        public string name
        {
            get { var c = this as Component; return c != null && c.state.gameObject != null ? c.state.gameObject.name : objectName; }
            set { var c = this as Component; if (c != null && c.state.gameObject != null) { c.state.gameObject.name = value; } else { objectName = value; } }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.state.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.state.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public override bool Equals(object other)
        {
            return other is Object ? this == (Object)other : other == null && state.destroyed;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent);
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null);
        }

        public static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null))
            {
                Engine.QueueDestroy(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // This stub keeps the root of the target's hierarchy across loads. Unity only accepts
            // root GameObjects, or components on them, and ignores the call with a warning for a
            // child.
            GameObject go = target as GameObject ?? (target as Component).gameObject;
            go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        /// <summary>
        /// Inactive GameObjects are skipped, as in Unity. Disabled components are skipped here too,
        /// while Unity's FindObjectsOfType still returns them when their GameObject is active.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c) && c.isEnabled)
                    {
                        found.Add(c);
                    }
                }
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool keepOnLoad;
        internal bool isPrefab;
        private readonly Transform transformValue;

        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Transform or RectTransform is chosen here only, from the types passed to the
            // constructor. Unity replaces the Transform with a RectTransform when a component that
            // requires one is added later, which AddComponent in this stub does not do.
            bool isUI = components.Any(t => typeof(RectTransform).IsAssignableFrom(t) || t.Namespace == "UnityEngine.UI" || t.Namespace == "UnityEngine.EventSystems" || t.Name == "TextMeshProUGUI" || t == typeof(Canvas) || t == typeof(CanvasGroup));
            transformValue = isUI ? new RectTransform() : new Transform();
            transformValue.state.gameObject = this;
            this.components.Add(transformValue);
            Engine.Register(this);
            foreach (Type t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t))
                {
                    AddComponent(t);
                }
            }
        }

        public Transform transform { get { return transformValue; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get
            {
                return !state.destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            if (!value)
            {
                if (wasActive)
                {
                    Engine.SendDisable(this);
                }
                activeSelfValue = false;
            }
            else
            {
                activeSelfValue = true;
                if (activeInHierarchy)
                {
                    Engine.SendEnable(this);
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.state.gameObject = this;
            components.Add(component);
            if (activeInHierarchy)
            {
                Engine.WakeIfReady(component);
            }
            return component;
        }

        internal void AddClonedComponent(Component component)
        {
            component.state.gameObject = this;
            components.Add(component);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => !c.state.destroyed && type.IsInstanceOfType(c));
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.state.destroyed && c is T).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return transform.SelfAndDescendants().Select(t => t.gameObject).Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

    }

    public class Component : Object
    {
        public GameObject gameObject { get { return state.gameObject; } }

        public Transform transform { get { return state.gameObject.transform; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }

        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }

        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }

        /// <summary>Engine hooks for built-in components: enable, disable and the per-frame tick.</summary>
        internal virtual void EngineEnable() { }

        internal virtual void EngineDisable() { }

        internal virtual void EngineFrame() { }

        /// <summary>Whether the engine sends the component its messages: always, unless it is a disabled Behaviour.</summary>
        internal virtual bool isEnabled { get { return true; } }
    }

    public class Behaviour : Component
    {
        private bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                enabledValue = value;
                if (gameObject != null && gameObject.activeInHierarchy && state.awoken)
                {
                    if (value)
                    {
                        Engine.EnableComponent(this);
                    }
                    else
                    {
                        Engine.DisableComponent(this);
                    }
                }
            }
        }

        internal override bool isEnabled { get { return enabled; } }

        public bool isActiveAndEnabled { get { return !state.destroyed && enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Unity refuses to start a coroutine on an inactive GameObject and logs an error. This
        /// stub starts it without that check.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                state.coroutines.Add(routine);
            }
            return new Coroutine();
        }
    }

    public sealed class Coroutine
    {
        internal Coroutine()
        {
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = type.Name;
            return instance;
        }
    }

    public class Transform : Component
    {
        private Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentValue; }
            set { SetParent(value); }
        }

        public Transform root { get { return parentValue == null ? this : parentValue.root; } }

        public int childCount { get { return children.Count; } }

        public Vector3 position
        {
            get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
            set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
            set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        /// <summary>
        /// When worldPositionStays is true, only world position and rotation are restored here.
        /// Unity also adjusts localScale to keep the world scale, which this stub leaves unchanged.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            if (parentValue != null)
            {
                parentValue.children.Remove(this);
            }
            parentValue = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
            bool isActive = gameObject.activeInHierarchy;
            if (wasActive && !isActive)
            {
                Engine.SendDisable(gameObject);
            }
            else if (!wasActive && isActive)
            {
                Engine.SendEnable(gameObject);
            }
        }

        public Transform FindChild(string childName)
        {
            return Find(childName);
        }

        /// <summary>
        /// This stub matches direct children by exact name only. Unity's Transform.Find also takes
        /// a slash-separated path to deeper descendants.
        /// </summary>
        public Transform Find(string childName)
        {
            return children.FirstOrDefault(c => c.name == childName);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            // This stub scales the point by lossyScale and then rotates it, while Unity applies
            // the full local-to-world matrix. The two give different results under rotated parents
            // with non-uniform scale.
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in children.ToArray())
            {
                foreach (Transform t in child.SelfAndDescendants())
                {
                    yield return t;
                }
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        /// <summary>
        /// The rect is always centred, as with Unity's default pivot of 0.5, and sizeDelta is taken
        /// as its size. This stub has no pivot or anchors, and in Unity sizeDelta equals the size
        /// only when the anchors coincide.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x * 0.5f, -sizeDelta.y * 0.5f, sizeDelta.x, sizeDelta.y); } }
    }

    /// <summary>
    /// Instantiate's copy: the whole hierarchy, with public and [SerializeField] fields copied and
    /// references into the copied hierarchy pointed at their copies.
    /// </summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent)
        {
            if (original is ScriptableObject)
            {
                var copy = ScriptableObject.CreateInstance(original.GetType());
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone;
            using (Engine.DeferWakes())
            {
                clone = CloneHierarchy(source, map);
                clone.name = source.name + "(Clone)";
                foreach (var pair in map.ToList())
                {
                    if (pair.Key is Component)
                    {
                        CopyFields(pair.Key, pair.Value, map);
                    }
                }
                if (parent != null)
                {
                    clone.transform.SetParent(parent, false);
                }
            }
            return map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            clone.layer = source.layer;
            clone.activeSelfValue = source.activeSelfValue;
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Where(c => !(c is Transform) && !c.state.destroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.AddClonedComponent(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = CloneHierarchy(child.gameObject, map);
                childClone.transform.SetParent(clone.transform, false);
            }
            return clone;
        }

        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false)) || f.IsDefined(typeof(SerializeField), true);
                    if (!serialized || f.IsInitOnly && !f.IsPublic)
                    {
                        continue;
                    }
                    object value = f.GetValue(source);
                    Object reference = value as Object;
                    Object mapped;
                    if (!ReferenceEquals(reference, null) && map.TryGetValue(reference, out mapped))
                    {
                        value = mapped;
                    }
                    // Reference-type values such as lists end up shared between the original and
                    // the clone here. Unity's serialized copy gives the clone its own copies of
                    // serializable lists and classes. Public readonly fields are also copied here,
                    // although Unity does not serialize them.
                    f.SetValue(target, value);
                }
            }
        }
    }
}
