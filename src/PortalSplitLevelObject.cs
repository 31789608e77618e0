using System;
using UnityEngine;

/// <summary>
/// A portal block: a player passing through it announces the palette on its far side.
/// </summary>
public class PortalSplitLevelObject : LevelObject, ITriggerable
{
    public static event Action<PortalSplitLevelObject> OnPortalSplitTriggered;

    [SerializeField] private string invertedPaletteName;

    public string InvertedPaletteName => invertedPaletteName;

    public void Trigger(PlayerBehavior player)
    {
        OnPortalSplitTriggered?.Invoke(this);
    }
}
