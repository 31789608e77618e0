using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public static class ExtensionMethods
{
    public static long GetEpochSeconds(this DateTime dt) { throw new System.NotImplementedException(); }
    public static void Invoke(this MonoBehaviour behaviour, Action action, float delay) { throw new System.NotImplementedException(); }
    public static Vector3 RoundPosition(this Vector3 v) { throw new System.NotImplementedException(); }
    public static void RoundPosition(this Transform t) { throw new System.NotImplementedException(); }
    public static void SortByDistanceToPosition(this List<LevelObject> list, Vector3 position, bool ascending) { throw new System.NotImplementedException(); }
    public static int Wrap(this int value, int length) { throw new System.NotImplementedException(); }
}
