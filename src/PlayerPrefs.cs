/*
 * Derives from Unity's PlayerPrefs without adding members, so its static members are reached
 * through this name.
 */
using UnityEngine;
using System.Security.Cryptography;

public class PlayerPrefs: UnityEngine.PlayerPrefs
{

}
