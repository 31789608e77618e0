/*
 * Exposes the first loaded object of type T as a static Instance, searched for again whenever the
 * stored one is null or destroyed.
 */
using System.Linq;

using UnityEngine;

// Scriptable object singleton
// Static
public abstract class SingletonScriptableObject<T> : ScriptableObject where T : ScriptableObject{
    private static T _instance;

    public static T Instance {
        get {
            if (!_instance) {
                _instance = Resources.FindObjectsOfTypeAll<T>().FirstOrDefault();
            }
            return _instance;
        }
    }
}
