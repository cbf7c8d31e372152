/*
 * On Awake, instantiates each listed pools collection prefab whose key has no collection yet, so
 * an already registered collection is not duplicated; null entries are skipped with a warning.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScenePoolsSpawner : MonoBehaviour {
    [SerializeField]
    private List<PoolsCollection> poolsCollectionPrefabs = new List<PoolsCollection>();

    private void Awake() {
        for (int i = 0; i < poolsCollectionPrefabs.Count; i++) {
            var pools = poolsCollectionPrefabs[i];
            if (pools != null) {
                var existingPools = GamePools.GetPoolsCollection(pools.CollectionKey, false);
                if (existingPools == null) {
                    Instantiate(pools);
                }
            }
            else {
                Debug.LogWarning("Null pools collection detected in " + this + ". Skipping");
            }
        }
    }
}
