using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Idle instances sit inactive in pool under PoolTransform, and spawnedInstances tracks the ones
/// handed out. An instance should be in only one of the two.
/// </summary>
public class PrefabPool<T> where T : Component {
    public Transform PoolTransform { get; private set; }
    private T prefab;
    /// <summary>
    /// 100 is only the starting capacity; the list grows as needed.
    /// </summary>
    private readonly List<T> pool = new List<T>(100);
    private readonly HashSet<T> spawnedInstances = new HashSet<T>();

    public PrefabPool(T prefab, int precount, Transform poolTransform) {
        PoolTransform = poolTransform;
        this.prefab = prefab;
        // A precount of zero or less creates nothing up front.
        for (int i = 0; i < precount; i++) {
            T clone = Object.Instantiate(this.prefab);
            clone.transform.SetParent(poolTransform);
            clone.gameObject.SetActive(false);
            pool.Add(clone);
        }
    }

    /// <summary>
    /// Spawns an instance in parent as a child of PoolTransform
    /// </summary>
    public T Spawn() {
        // Passing allowNullParent false with a null parent keeps pooled instances under
        // PoolTransform, and new ones are put there.
        T spawnedInstance = SpawnInstance(null, false);
        spawnedInstance.gameObject.SetActive(true);
        return spawnedInstance;
    }

    ///<summary> 
    /// Spawns an instance in parent
    /// </summary>
    public T Spawn(Transform parent) {
        // allowNullParent is true here, so a null parent moves the instance to the scene root.
        T spawnedInstance = SpawnInstance(parent, true);
        spawnedInstance.gameObject.SetActive(true);
        return spawnedInstance;
    }

    /// <summary>
    /// Spawns an instance as a child of PoolTransform and sets its global position
    /// </summary>
    public T Spawn(Vector3 position) {
        T spawnedInstance = SpawnInstance(null, false);
        // Position is set before activation, so OnEnable sees the final pose.
        spawnedInstance.transform.position = position;
        spawnedInstance.gameObject.SetActive(true);
        return spawnedInstance;
    }

    /// <summary>
    /// Spawns an instance as a child of PoolTransform and sets its global rotation
    /// </summary>
    public T Spawn(Quaternion rotation) {
        T spawnedInstance = SpawnInstance(null, false);
        spawnedInstance.transform.rotation = rotation;
        spawnedInstance.gameObject.SetActive(true);
        return spawnedInstance;
    }

    /// <summary>
    /// Spawns an instance and sets its global position. If the instance doesn't have parent specified, is set as a child of PoolTransform.
    /// </summary>
    public T Spawn(Transform parent, Vector3 position) {
        T spawnedInstance = SpawnInstance(parent, true);
        spawnedInstance.transform.position = position;
        spawnedInstance.gameObject.SetActive(true);
        return spawnedInstance;
    }

    /// <summary>
    /// Spawns an instance and sets its global rotation. If the instance doesn't have parent specified, is set as a child of PoolTransform.
    /// </summary>
    public T Spawn(Transform parent, Quaternion rotation) {
        T spawnedInstance = SpawnInstance(parent, true);
        spawnedInstance.transform.rotation = rotation;
        spawnedInstance.gameObject.SetActive(true);
        return spawnedInstance;
    }

    /// <summary>
    /// Spawns an instance as a child of PoolTransform sets its global position and rotation
    /// </summary>
    public T Spawn(Vector3 position, Quaternion rotation) {
        T spawnedInstance = SpawnInstance(null, false);
        spawnedInstance.transform.position = position;
        spawnedInstance.transform.rotation = rotation;
        spawnedInstance.gameObject.SetActive(true);
        return spawnedInstance;
    }

    /// <summary>
    /// Spawns an instance sets its global position and rotation. If the instance doesn't have parent specified, is set as a child of PoolTransform.
    /// </summary>
    public T Spawn(Transform parent, Vector3 position, Quaternion rotation) {
        T spawnedInstance = SpawnInstance(parent, true);
        spawnedInstance.transform.position = position;
        spawnedInstance.transform.rotation = rotation;
        spawnedInstance.gameObject.SetActive(true);
        return spawnedInstance;
    }

    /// <summary>
    /// Spawns a number of instances and set them as childs of newParent
    /// </summary>
    public void SpawnGroup(int count, Transform newParent, T[] spawnedIntances = null) {
        SpawnInstances(count, newParent, true, spawnedIntances);
    }

    /// <summary>
    /// Spawns a number of instances and set them as childs of PoolTransform
    /// </summary>
    public void SpawnGroup(int count, T[] spawnedIntances = null) {
        SpawnInstances(count, null, false, spawnedIntances);
    }

    /// <summary>
    /// Accepts only instances spawned by this pool and not yet despawned. A second Despawn of the
    /// same instance only logs.
    /// </summary>
    public void Despawn(T instance) {
        if (spawnedInstances.Remove(instance) == true) {
            DespawnInstance(instance);
        }
        else {
            Debug.LogWarning("Despawn failed! The instance does not belong to " + prefab.name + " prefab pool");
        }
    }

    public void DespawnAll() {
        // DespawnInstance does not touch spawnedInstances, so enumerating it here is allowed; it
        // is cleared afterwards.
        foreach (T instance in spawnedInstances) {
            DespawnInstance(instance);
        }
        spawnedInstances.Clear();
    }

    /// <summary>
    /// Destroys only idle instances. Spawned ones stay tracked and can still be despawned back into
    /// pool.
    /// </summary>
    public void DestroyResidualInstances() {
        for (int i = 0; i < pool.Count; i++) {
            Object.Destroy(pool[i].gameObject);
        }
        pool.Clear();
    }

    /// <summary>
    /// Worked example: count 5 with 3 pooled gives missing 2 and available 3, so 3 are reused and 2
    /// created. Count 2 with 3 pooled gives missing -1 and available 2. A non-null spawnedIntances
    /// must hold at least count slots.
    /// </summary>
    private void SpawnInstances(int count, Transform newParent, bool allowNullParent, T[] spawnedIntances) {
        int missingIntancesNumber = count - pool.Count;
        int availableInstancesNumber = missingIntancesNumber < 0 ? count : count - missingIntancesNumber;
        int i = 0;
        for (; i < availableInstancesNumber; i++) {
            T instance = pool[i];
            if (instance == null) {
                Debug.LogWarning("Null instance found in " + prefab.name + " prefab pool");
                // A replacement is created for the null slot. The slot itself is dropped by the
                // RemoveRange below.
                instance = CreateNewInstance(newParent, allowNullParent);
            }
            else if (allowNullParent == true || newParent != null) {
                instance.transform.SetParent(newParent);
            }
            if (spawnedIntances != null) {
                spawnedIntances[i] = instance;
            }
            instance.gameObject.SetActive(true);
            spawnedInstances.Add(instance);
        }
        // Removed in one call after the loop so indices stay valid while reading pool[i].
        pool.RemoveRange(0, availableInstancesNumber);
        for (; i < count; i++) {
            T clone = CreateNewInstance(newParent, allowNullParent);
            if (spawnedIntances != null) {
                spawnedIntances[i] = clone;
            }
            clone.gameObject.SetActive(true);
            spawnedInstances.Add(clone);
        }
    }

    private T SpawnInstance(Transform newParent, bool allowNullParent) {
        // Try to return the first valid instance in the pool. If there is not any, create a new one
        T instance = null;
        // Entries destroyed outside the pool compare equal to null in Unity and are discarded
        // here.
        while (instance == null && pool.Count > 0) {
            instance = pool[0];
            pool.RemoveAt(0);
            if (instance == null) {
                Debug.LogWarning("Null instance found in " + prefab.name + " prefab pool");
            }
        }
        if (instance == null) {
            instance = CreateNewInstance(newParent, allowNullParent);
        }
        else if (allowNullParent == true || newParent != null) {
            instance.transform.SetParent(newParent);
        }
        spawnedInstances.Add(instance);
        return instance;
    }

    private T CreateNewInstance(Transform newParent, bool allowNullParent) {
        T clone = Object.Instantiate(prefab);
        if (allowNullParent == true || newParent != null) {
            clone.transform.SetParent(newParent);
        }
        else {
            clone.transform.SetParent(PoolTransform);
        }
        return clone;
    }

    private void DespawnInstance(T instance) {
        // Deactivated before the reset, so the reset and reparent never happen on an active
        // object.
        instance.gameObject.SetActive(false);
        // Restores the prefab's own world pose, so the next Spawn that sets no position or
        // rotation starts from the prefab's values.
        instance.transform.position = prefab.transform.position;
        instance.transform.rotation = prefab.transform.rotation;
        instance.transform.SetParent(PoolTransform);
        pool.Add(instance);
    }
}
