// Stand-in for UnityEngine.Object
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextInstanceID;

        internal readonly int m_InstanceID;
        internal string m_Name = "";
        internal bool m_Destroyed;
        internal bool m_Dying;
        internal bool m_Awoken;
        internal bool m_EnabledSent;

        public Object()
        {
            m_InstanceID = ++s_NextInstanceID;
            Engine.Register(this);
        }

        /// <summary>
        /// A destroyed object still gives and takes a name here; Unity throws when either is tried.
        /// </summary>
        public string name
        {
            get { return this is Component c && c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name; }
            set
            {
                if (this is Component c && c.m_GameObject != null)
                {
                    c.m_GameObject.m_Name = value;
                }
                else
                {
                    m_Name = value;
                }
            }
        }

        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        public static void Destroy(Object obj, float t) { Engine.QueueDestroy(obj, t); }
        public static void Destroy(Object obj) { Engine.QueueDestroy(obj, 0f); }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object obj in Engine.LiveObjects())
            {
                if (obj is T found && Engine.IsLoadedActive(obj))
                {
                    return found;
                }
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object obj in Engine.LiveObjects())
            {
                if (obj is T t && Engine.IsLoadedActive(obj))
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)ObjectCloner.Instantiate(original, parent, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)ObjectCloner.Instantiate(original, null, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)ObjectCloner.Instantiate(original, null, null, null);
        }

        static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }
        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode() { return m_InstanceID; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
    }
}
