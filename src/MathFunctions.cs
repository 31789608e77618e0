using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public static class MathFunctions
{
    public static void BoundsToViewportRect(Bounds bounds, Camera camera, out Rect rect) { throw new System.NotImplementedException(); }
    public static void GetBoundsNonAlloc(ref Bounds bounds, IList<Transform> transforms) { throw new System.NotImplementedException(); }
    public static Vector3[] GetWorldPositionsInVolume(Vector3 from, Vector3 to, bool inclusive) { throw new System.NotImplementedException(); }
    public static int LeastCommonMultiple(IEnumerable<int> values) { throw new System.NotImplementedException(); }
}
