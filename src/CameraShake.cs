using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class CameraShake : UnityEngine.MonoBehaviour
{
    public void StartShake(CameraShake.ShakeProperties properties) { throw new System.NotImplementedException(); }
    public class ShakeProperties
    {
    }
}
