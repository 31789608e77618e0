using UnityEngine;

/// <summary>
/// Gives access to the one instance of T in the scene, found on first use and found again once it
/// is destroyed. Logs a warning when the scene has none.
/// </summary>
public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T cachedInstance;

    public static T Instance
    {
        get
        {
            if (cachedInstance == null)
            {
                cachedInstance = FindObjectOfType<T>();
                if (cachedInstance == null)
                {
                    Debug.LogWarningFormat("No instance of {0} found in the scene", typeof(T).Name);
                }
            }
            return cachedInstance;
        }
    }

    protected static T instance => Instance;
}
