using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class MenuCamera : UnityEngine.MonoBehaviour
{
    public Camera Camera { get; }
    public Menu.TargetCamera MenuCameraType { get; }
}
