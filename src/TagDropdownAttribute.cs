using System;
using UnityEngine;

/// <summary>
/// Inspector dropdown of Unity tags for a string field.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class TagDropdownAttribute : PropertyAttribute
{
}
