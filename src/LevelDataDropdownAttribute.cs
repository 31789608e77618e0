using System;
using UnityEngine;

/// <summary>
/// Inspector dropdown of level ids for string and string[] fields.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class LevelDataDropdownAttribute : PropertyAttribute
{
}
