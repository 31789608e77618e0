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
                // Prefab assets are listed too; only an object of the scene counts.
                foreach (var candidate in Resources.FindObjectsOfTypeAll<T>())
                {
                    if (candidate.gameObject.scene.IsValid())
                    {
                        cachedInstance = candidate;
                        break;
                    }
                }
            }
            return cachedInstance;
        }
    }
}
