/*
 * Unity property attribute carrying an optional enum name, null unless given.
 */
using UnityEngine;

public class EnumFlagsAttribute : PropertyAttribute
{
  public string EnumName;

  public EnumFlagsAttribute() 
  {
  }

  public EnumFlagsAttribute(string name)
  {
    EnumName = name;
  }
}
