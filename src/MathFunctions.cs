using System;
using System.Collections.Generic;
using UnityEngine;

public static class MathFunctions
{
    /// <summary>
    /// Least common multiple of the values, e.g. 2 and 3 give 6. Zeros are skipped and an empty
    /// input gives 1, so the result can always be used as a divisor.
    /// </summary>
    public static int LeastCommonMultiple(int[] values)
    {
        int result = 1;
        foreach (int value in values)
        {
            if (value == 0)
            {
                continue;
            }
            int magnitude = Math.Abs(value);
            result = result / GreatestCommonDivisor(result, magnitude) * magnitude;
        }
        return result;
    }

    static int GreatestCommonDivisor(int a, int b)
    {
        while (b != 0)
        {
            int remainder = a % b;
            a = b;
            b = remainder;
        }
        return a;
    }

    /// <summary>
    /// Every integer grid position in the box spanned by the two corners, given in any order. With
    /// inclusive false the upper end of each axis is left out.
    /// </summary>
    public static Vector3[] GetWorldPositionsInVolume(Vector3 from, Vector3 to, bool inclusive)
    {
        int minX = Math.Min(Mathf.RoundToInt(from.x), Mathf.RoundToInt(to.x));
        int minY = Math.Min(Mathf.RoundToInt(from.y), Mathf.RoundToInt(to.y));
        int minZ = Math.Min(Mathf.RoundToInt(from.z), Mathf.RoundToInt(to.z));
        int endX = Math.Max(Mathf.RoundToInt(from.x), Mathf.RoundToInt(to.x)) + (inclusive ? 1 : 0);
        int endY = Math.Max(Mathf.RoundToInt(from.y), Mathf.RoundToInt(to.y)) + (inclusive ? 1 : 0);
        int endZ = Math.Max(Mathf.RoundToInt(from.z), Mathf.RoundToInt(to.z)) + (inclusive ? 1 : 0);

        var positions = new List<Vector3>();
        for (int x = minX; x < endX; x++)
        {
            for (int y = minY; y < endY; y++)
            {
                for (int z = minZ; z < endZ; z++)
                {
                    positions.Add(new Vector3(x, y, z));
                }
            }
        }
        return positions.ToArray();
    }

    /// <summary>
    /// Sets bounds to the smallest box holding every transform's position, without allocating.
    /// </summary>
    public static void GetBoundsNonAlloc(ref Bounds bounds, Transform[] transforms)
    {
        bounds = new Bounds(transforms[0].position, Vector3.zero);
        for (int i = 1; i < transforms.Length; i++)
        {
            bounds.Encapsulate(transforms[i].position);
        }
    }

    /// <summary>
    /// The viewport rectangle that the camera sees the bounds' eight corners in.
    /// </summary>
    public static void BoundsToViewportRect(Bounds bounds, Camera camera, out Rect rect)
    {
        Vector3 min = bounds.min;
        Vector3 max = bounds.max;
        float minX = float.PositiveInfinity, minY = float.PositiveInfinity;
        float maxX = float.NegativeInfinity, maxY = float.NegativeInfinity;
        for (int corner = 0; corner < 8; corner++)
        {
            var point = new Vector3((corner & 1) == 0 ? min.x : max.x, (corner & 2) == 0 ? min.y : max.y, (corner & 4) == 0 ? min.z : max.z);
            Vector3 viewport = camera.WorldToViewportPoint(point);
            minX = Math.Min(minX, viewport.x);
            minY = Math.Min(minY, viewport.y);
            maxX = Math.Max(maxX, viewport.x);
            maxY = Math.Max(maxY, viewport.y);
        }
        rect = new Rect(minX, minY, maxX - minX, maxY - minY);
    }
}
