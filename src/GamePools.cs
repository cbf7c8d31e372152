/*
 * Static registry mapping string keys to PoolsCollection instances; because the dictionary is
 * static, entries outlive any GamePools instance and stay until removed by key.
 */
using UnityEngine;
using System.Collections.Generic;

public class GamePools
{
  // Can be trimmed if needed
  static Dictionary<string, PoolsCollection> scenePools = new Dictionary<string, PoolsCollection>();

  public GamePools()
  {
  }

  public static bool AddPoolsCollection(string poolsCollectionKey, PoolsCollection poolsCollection)
  {
    // An existing key is never overwritten: the first collection registered under it stays and
    // false is returned.
    if (!scenePools.ContainsKey(poolsCollectionKey))
    {
      scenePools.Add(poolsCollectionKey, poolsCollection);
      return true;
    }
    return false;
  }

  public static void RemovePoolsCollection(string poolsCollectionKey)
  {
    scenePools.Remove(poolsCollectionKey);
  }

  public static PoolsCollection GetPoolsCollection(string poolsCollectionKey, bool logMissingPool = true)
  {
    PoolsCollection poolsCollection;
    if (scenePools.TryGetValue(poolsCollectionKey, out poolsCollection))
    {
      // A key can remain while its value compares equal to null; that is logged as an error and
      // the null value is still returned.
      if(poolsCollection == null)
      {
        Debug.LogError("Something went wrong! A scene pool has been destroyed but the pools dictionary still contains its key. Returning null.");
      }
    }
    else if(logMissingPool)
    {
      // A missing key returns null through the out default; pass logMissingPool false when absence
      // is expected.
      Debug.LogWarning("Couldn'd find a pool collection with key " + poolsCollectionKey + ". Returning null.");
    }
    
    return poolsCollection;
  }
}
