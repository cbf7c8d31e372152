/*
 * Hands out integer IDs under a lock, reusing recycled ones before counting up from 1, with the
 * counter and recycled list marked for serialization.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class IDGenerator {
    [SerializeField]
    private int counter;
    [SerializeField]
    private readonly List<int> recycledIDs = new List<int>();

    private readonly object syncRoot = new object();

    public int Get() {
        lock (syncRoot) {
            if (recycledIDs.Count > 0) {
                // Recycled IDs come back oldest first; recycling the same ID twice makes Get
                // return it twice.
                int recycledID = recycledIDs[0];
                recycledIDs.RemoveAt(0);
                return recycledID;
            }
            return ++counter;
        }
    }

    public void Recycle(int id) {
        lock (syncRoot) {
            recycledIDs.Add(id);
        }
    }
}
