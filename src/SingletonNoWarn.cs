using UnityEngine;

/// <summary>
/// Like Singleton, but silent when there is no instance, and it also finds the instance on an
/// inactive object of the scene.
/// </summary>
public abstract class SingletonNoWarn<T> : MonoBehaviour where T : MonoBehaviour
{
    static T cachedInstance;

    public static T Instance
    {
        get
        {
            if (cachedInstance == null)
            {
                foreach (var candidate in Resources.FindObjectsOfTypeAll<T>())
                {
                    // TEMP: filter out prefab assets (gameObject.scene.IsValid()) once GameObject.scene exists.
                    cachedInstance = candidate;
                    break;
                }
            }
            return cachedInstance;
        }
    }
}
