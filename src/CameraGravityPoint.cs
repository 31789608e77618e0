using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A point in a level that pulls the camera dolly toward it while enabled; with several points the
/// camera is pulled toward their average.
/// </summary>
public class CameraGravityPoint : MonoBehaviour
{
    private static readonly List<CameraGravityPoint> activePoints = new List<CameraGravityPoint>();

    public static bool HasCenterOfGravity => activePoints.Count > 0;

    public static Vector3 CenterOfGravity
    {
        get
        {
            Vector3 sum = Vector3.zero;
            foreach (var point in activePoints)
                sum += point.transform.position;
            return sum / activePoints.Count;
        }
    }

    private void OnEnable()
    {
        activePoints.Add(this);
    }

    private void OnDisable()
    {
        activePoints.Remove(this);
    }
}
