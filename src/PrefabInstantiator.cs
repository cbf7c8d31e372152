/*
 * On Start, clones Prefab and passes Parameters to the clone's Initialise, which throws if too few
 * are given; a missing Prefab only logs a warning.
 */
using FullInspector;
using UnityEngine;

public class PrefabInstantiator : BaseBehavior {

    public ConfiguredOnSpawn Prefab;
    public object[] Parameters;
    public ConfiguredOnSpawn Instance;

    void Start() {
        if (Prefab != null) {
            Instance = Instantiate(Prefab);
            Instance.Initialise(Parameters);
        }
        else {
            Debug.LogWarningFormat("Possible lost reference in PrefabInstantiator on {0}", name);
        }
    }
}
