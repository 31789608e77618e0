// Stand-in for UnityEngine.KeyCode
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum KeyCode
    {
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        B = 98,
        C = 99,
        G = 103,
        H = 104,
        Keypad2 = 258,
        Keypad3 = 259,
        Keypad4 = 260,
        Keypad5 = 261,
        Keypad6 = 262,
        Keypad8 = 264,
        Keypad9 = 265,
        KeypadMinus = 269,
        KeypadPlus = 270,
        LeftShift = 304,
        L = 108,
        M = 109,
        N = 110,
        None = 0,
        PageDown = 281,
        PageUp = 280,
        R = 114,
        Space = 32,
        T = 116,
        V = 118,
        X = 120,
        Y = 121,
    }
}
