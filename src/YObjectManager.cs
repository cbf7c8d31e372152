/*
 * Global map from GameObject to its YObject, filled and emptied by YObject's Awake and OnDestroy.
 * Lookups use TryGetYObject or the GetYObject extension.
 */
using UnityEngine;
using System.Collections.Generic;

public static class YObjectManager
{
  const string yObjectFilePath = "/Scripts/YObject/YObject.cs";
  static Dictionary<GameObject, YObject> yObjects = new Dictionary<GameObject, YObject>();

  public static void AddYObject(YObject yObject)
  {
    // Dictionary.Add throws if the GameObject is already registered.
    yObjects.Add(yObject.gameObject, yObject);
  }
  public static void RemoveYObject(YObject yObject)
  {
    yObjects.Remove(yObject.gameObject);
  }

  public static bool TryGetYObject(GameObject gameObject, out YObject yObject)
  {
    return yObjects.TryGetValue(gameObject, out yObject);
  }

  public static YObject GetYObject(this GameObject go)
  {
    // returns null if not found 
    YObject yo;
    TryGetYObject(go, out yo);
    return yo;
  }
}
