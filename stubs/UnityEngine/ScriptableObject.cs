// Stand-in for UnityEngine.ScriptableObject
using System;

namespace UnityEngine
{
    public class ScriptableObject : UnityEngine.Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.AwakeAsset(instance);
            return instance;
        }
    }
}
