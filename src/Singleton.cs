/*
 * Gives each MonoBehaviour type T one shared instance through Instance, which finds an existing
 * object in the scene or creates a new GameObject for it. Awake keeps the first instance and
 * destroys later duplicates, and destroying the kept instance blocks further lookups until another
 * singleton wakes.
 */
using UnityEngine;

[ExecuteInEditMode]
[ScriptExecutionOrder(-1000)]
public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
    private static T instance;
    /// <summary>
    /// Set when the current instance is destroyed; while true, Instance returns null rather than
    /// creating a fresh object.
    /// </summary>
    private static bool applicationIsQuitting = false;

    public static T Instance {
        get {
            return FindOrCreateInstance();
        }
    }

    protected void Awake() {
        applicationIsQuitting = false;
        if (instance == null) {
            FindOrCreateInstance();
            // OnAwake runs only for the Awake that found no instance set, not for duplicates.
            OnAwake();
        }
        else if (this != instance) {
            DestroyInstance(gameObject);
        }
    }

    protected virtual void OnAwake() { }

    private static void DestroyInstance(Object go) {
        Destroy(go);
    }

    private static T FindOrCreateInstance() {
        if (applicationIsQuitting) {
            if (Application.isEditor) {
                Debug.LogWarning("[Singleton] Instance '" + typeof(T) +
                "' already destroyed on application quit. " +
                "Won't create again - returning null.");
            }
            return null;
        }

        if (instance == null) {
            T[] instances = FindObjectsOfType<T>();
            if (instances != null && instances.Length > 0) {
                // The first object found is kept and every other one has its GameObject destroyed.
                instance = instances[0];
                if (instances.Length > 1) {
                    Debug.LogError("[Singleton] There should never be more than 1 singleton! The other instances will be destroyed!");
                    for (int i = 1; i < instances.Length; i++) {
                        DestroyInstance(instances[i].gameObject);
                    }
                }
            }
            else {
                var singleton = new GameObject();
                instance = singleton.AddComponent<T>();
                if (Application.isEditor) {
                    Debug.Log("[Singleton] Creating a new '" + typeof(T) + "' as no singleton instance exists.");
                }
            }
            instance.gameObject.name = typeof(T) + " [Singleton]";
        }

        return instance;
    }

    protected virtual void OnDestroy() {
        if (instance == this) {
            applicationIsQuitting = true;
        }
    }
}
