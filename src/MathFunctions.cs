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
        Vector3 min = transforms[0].position;
        Vector3 max = min;
        for (int i = 1; i < transforms.Length; i++)
        {
            Vector3 p = transforms[i].position;
            min.x = Math.Min(min.x, p.x);
            min.y = Math.Min(min.y, p.y);
            min.z = Math.Min(min.z, p.z);
            max.x = Math.Max(max.x, p.x);
            max.y = Math.Max(max.y, p.y);
            max.z = Math.Max(max.z, p.z);
        }
        bounds.center = (min + max) / 2f;
        bounds.size = max - min;
    }

    /// <summary>
    /// The viewport rectangle that the camera sees the bounds' eight corners in.
    /// </summary>
    public static void BoundsToViewportRect(Bounds bounds, Camera camera, out Rect rect)
    {
        // Needs Camera.WorldToViewportPoint and a Rect(x, y, width, height) constructor, which the
        // engine stand-in does not declare yet.
        throw new NotImplementedException();
    }
}
