using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class CameraGravityPoint : UnityEngine.MonoBehaviour
{
    public static Vector3 CenterOfGravity { get; }
    public static bool HasCenterOfGravity { get; }
}
