/*
 * Parameterless marker attribute that holds no data of its own.
 */
using System;
using UnityEngine;

public class ReferenceInYObjectAttribute : System.Attribute
{
  public ReferenceInYObjectAttribute()
  {

  }
}
