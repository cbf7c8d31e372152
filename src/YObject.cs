/*
 * Per-GameObject hub that has one slot for each public property whose type is a YBehaviour. The
 * slots are filled and cleared by reflection through a static map from property type to
 * PropertyInfo, which the static constructor builds. Registration tries the behaviour's exact type
 * first, then walks its base types toward YBehaviour.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System;

[ExecuteInEditMode]
[DisallowMultipleComponent]
public sealed class YObject : MonoBehaviour 
{
  public PlayerController PlayerController { get; set; }

  static Dictionary<Type, PropertyInfo> properties = new Dictionary<Type, PropertyInfo>();
  
  bool isDuplicate;

  void Awake()
  {
    // A duplicate destroys itself and sets isDuplicate so that its OnDestroy leaves alone the
    // original's manager entry, which has the same GameObject key.
    if (GetComponents<YObject>().Length > 1)
    {
      isDuplicate = true;
      Destroy(this);
    }
    else
    {
      YObjectManager.AddYObject(this);
    }
  }
  void OnDestroy()
  {
    if (!isDuplicate)
    {
      YObjectManager.RemoveYObject(this);
    }
  }

  public bool RegisterYBehaviour<T>(T ybehaviour) where T : YBehaviour
  {
    PropertyInfo property;
    Type type = ybehaviour.GetType();

    // Get prop for type T
    if (properties.TryGetValue(type, out property))
    {
      // An exact type match overwrites the slot unconditionally, while the base-type path below
      // fills only an empty slot.
      property.SetValue(this, ybehaviour, null);
      return true;
    }

    // Check for inherited type and see if it's empty
    Type ybehaviourType = typeof(YBehaviour);
    while ((type = type.BaseType) != ybehaviourType && !properties.TryGetValue(type, out property)) ;
    // For B deriving from A, with a slot typed A, the walk finds A. Reaching YBehaviour leaves
    // property null from the failed lookup, so false is returned.
    if (property != null && property.GetValue(this, null) == null)
    {
      property.SetValue(this, ybehaviour, null);
      return true;
    }

    return false;
  }
  public bool UnregisterYBehaviour<T>(T ybehaviour) where T : YBehaviour
  {
    if (ybehaviour == null) return false;

    PropertyInfo property;
    Type type = ybehaviour.GetType();

    // Get prop for type T
    if (properties.TryGetValue(type, out property))
    {
      // An exact type match clears the slot only if it still holds this very instance.
      if (!ReferenceEquals(property.GetValue(this, null), ybehaviour)) return false;
      property.SetValue(this, null, null);
      return true;
    }

    // Check for inherited type and see if it's same as the ybehaviour
    Type ybehaviourType = typeof(YBehaviour);
    while ((type = type.BaseType) != ybehaviourType && !properties.TryGetValue(type, out property)) ;
    if (property != null && ReferenceEquals(property.GetValue(this, null), ybehaviour))
    {
      property.SetValue(this, null, null);
      return true;
    }

    return false;
  }

  static void PopulatePropertiesDictionary()
  {
    PropertyInfo[] props = typeof(YObject).GetProperties();
    Type ybehaviourType = typeof(YBehaviour);

    for (int i = 0; i < props.Length; i++)
    {
      Type propertyType = props[i].PropertyType;
      if (ybehaviourType.IsAssignableFrom(propertyType))
      {
        // Property types must be distinct: Dictionary.Add throws if two properties share a type.
        properties.Add(propertyType, props[i]);
      }
    }
  }

  static YObject()
  {
    PopulatePropertiesDictionary();
  }
}
