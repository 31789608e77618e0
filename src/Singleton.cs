using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class Singleton<T> : UnityEngine.MonoBehaviour
{
    public static T instance { get; }
    public static T Instance { get; }
}
