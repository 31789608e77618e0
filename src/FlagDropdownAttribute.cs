using System;
using UnityEngine;

/// <summary>
/// Inspector dropdown of gameplay flag ids for string and string[] fields.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class FlagDropdownAttribute : PropertyAttribute
{
}
