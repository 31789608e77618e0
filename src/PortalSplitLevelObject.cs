using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class PortalSplitLevelObject : LevelObject
{
    public string InvertedPaletteName { get; }
    public static event Action<PortalSplitLevelObject> OnPortalSplitTriggered;
}
