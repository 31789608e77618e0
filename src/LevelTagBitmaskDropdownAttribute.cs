using System;
using UnityEngine;

/// <summary>
/// Inspector bitmask of level tags for an int field.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class LevelTagBitmaskDropdownAttribute : PropertyAttribute
{
}
