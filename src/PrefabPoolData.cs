/*
 * Serializable pairing of a pool item with its pre-created instance count.
 */
using System;
using UnityEngine;

[Serializable]
public class PrefabPoolData {
    public PrefabPoolItem PrefabPoolItem;
    public int Precount;
}
