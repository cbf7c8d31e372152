/*
 * Names the component a pool clones, defaulting to its own Transform on Reset.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class PrefabPoolItem : MonoBehaviour {
    public Component Prefab;

    private void Reset() {
        Prefab = transform;
    }
}
