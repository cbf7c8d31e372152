/*
 * Registers itself under collectionKey on Awake and builds one PrefabPool per configured entry,
 * keyed by the prefab's GameObject, so callers can fetch a typed pool by passing the prefab. Pools
 * are built by reflection because the component type is known only at run time. If the key is
 * taken, no pools are built and this component is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class PoolsCollection : MonoBehaviour {
    public List<PrefabPoolData> Pools = new List<PrefabPoolData>();
    [SerializeField]
    private string collectionKey = string.Empty; // A key that that determines the association of this collection with a system
    [SerializeField]
    private bool isPersistent;
    /// <summary>
    /// Holds boxed PrefabPool&lt;X&gt; objects, where X is the prefab's runtime component type;
    /// GetPrefabPool casts them back.
    /// </summary>
    private readonly Dictionary<GameObject, object> poolsByPrefab = new Dictionary<GameObject, object>();

    public string CollectionKey { get { return collectionKey; } }

    private void Awake() {
        if (GamePools.AddPoolsCollection(collectionKey, this) == true) {
            for (int i = 0; i < Pools.Count; i++) {
                PrefabPoolData prefabPoolData = Pools[i];
                if (prefabPoolData.PrefabPoolItem == null || prefabPoolData.PrefabPoolItem.Prefab == null) {
                    Debug.LogWarning("Null prefab reference found in " + this + ". Skipping");
                    continue;
                }
                Component prefab = prefabPoolData.PrefabPoolItem.Prefab;
                Type prefabType = prefab.GetType();
                // The runtime type is looked up in its own assembly by full name: a component
                // Enemy with no namespace is found as "Enemy", one in namespace Game as
                // "Game.Enemy".
                if (string.IsNullOrEmpty(prefabType.Namespace) == true) {
                    Type convertedType = Assembly.GetAssembly(prefabType).GetType(prefabType.Name);
                    object typedPool = CreatePrefabPool(Convert.ChangeType(prefab, convertedType), prefabPoolData.Precount, transform);
                    // Two entries with the same prefab GameObject make Add throw, which ends the
                    // loop.
                    poolsByPrefab.Add(prefab.gameObject, typedPool);
                }
                else {
                    Type convertedType = Assembly.GetAssembly(prefabType).GetType(prefabType.Namespace + "." + prefabType.Name);
                    object typedPool = CreatePrefabPool(Convert.ChangeType(prefab, convertedType), prefabPoolData.Precount, transform);
                    poolsByPrefab.Add(prefab.gameObject, typedPool);
                }
            }
            if (isPersistent) {
                DontDestroyOnLoad(gameObject);
            }
        }
        else {
            Debug.LogWarning("A scene pool with the same name key already exists. The instance will be destroyed");
            Destroy(this);
        }
    }

    private void OnDestroy() {
        // A collection that lost its key to another is not the registered one, so destroying it
        // leaves the other registered.
        if (GamePools.GetPoolsCollection(collectionKey, false) == this) {
            GamePools.RemovePoolsCollection(collectionKey);
        }
    }

    /// <summary>
    /// Get the strongly typed PrefabPool associated with the provided prefab
    /// </summary>
    public PrefabPool<T> GetPrefabPool<T>(T prefab) where T : Component {
        if (prefab == null) {
            Debug.LogError("Trying to get a prefab pool for a null instance. Returning null");
            return null;
        }
        object matchingPool;
        poolsByPrefab.TryGetValue(prefab.gameObject, out matchingPool);
        if (matchingPool == null) {
            Debug.LogWarning("No pool found for the prefab " + prefab);
            return null;
        }
        // The pool was built for the exact runtime type, so asking with a base type, such as
        // Component for a pool of Enemy, yields null here.
        PrefabPool<T> convertedPool = matchingPool as PrefabPool<T>;
        if (convertedPool == null) {
            Debug.LogWarning("Cannot convert " + matchingPool.GetType() + " to a pool of " + typeof(T) + ". A pool for the given prefab exists but its spawnable component is not " + typeof(T));
        }
        return convertedPool;
    }

    private static object CreatePrefabPool(object prefab, int precount, Transform poolTransform) {
        Type type = typeof(PrefabPool<>);
        // Closing PrefabPool<> over prefab.GetType() and calling its (prefab, precount, transform)
        // constructor gives a pool for the prefab's concrete component.
        Type typedPool = type.MakeGenericType(prefab.GetType());
        return Activator.CreateInstance(typedPool, prefab, precount, poolTransform);
    }
}
