using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class SingletonNoWarn<T> : UnityEngine.MonoBehaviour
{
    public static T Instance { get; }
}
