using System;
using UnityEngine;

/// <summary>
/// Inspector dropdown of the level's timeline ids for an int field.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class TimelineDropdownAttribute : PropertyAttribute
{
}
