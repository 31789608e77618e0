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
                // Prefab assets should be skipped (gameObject.scene.IsValid()); the engine stand-in
                // does not declare GameObject.scene yet.
                var found = Resources.FindObjectsOfTypeAll<T>();
                if (found.Length > 0)
                {
                    cachedInstance = found[0];
                }
            }
            return cachedInstance;
        }
    }
}
