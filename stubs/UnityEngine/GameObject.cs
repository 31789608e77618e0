// Stand-in for UnityEngine.GameObject
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : UnityEngine.Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, typeof(Transform)) { }

        internal GameObject(string name, Type transformType)
        {
            m_Name = name;
            m_Transform = (Transform)Activator.CreateInstance(transformType, true);
            Attach(m_Transform);
        }

        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy); }
        }

        /// <summary>Active in a loaded scene (prefab assets never are): the objects that get messages.</summary>
        internal bool ActiveInScene { get { return !m_IsAsset && !m_Destroyed && activeInHierarchy; } }

        public bool activeSelf { get { return m_ActiveSelf; } }
        /// <summary>
        /// Any string is stored here, while Unity throws when the tag is not defined in the tag
        /// manager.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }
        /// <summary>The loaded scene; a prefab asset has none (not valid).</summary>
        public SceneManagement.Scene scene { get { return m_IsAsset ? default : SceneManagement.SceneManager.GetActiveScene(); } }
        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_Transform; } }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (Object obj in Engine.LiveObjects())
            {
                if (obj is GameObject go && go.ActiveInScene && go.m_Tag == tag)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string path = rooted ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (Object obj in Engine.LiveObjects())
            {
                if (!(obj is GameObject go) || !go.ActiveInScene || go.m_Name != first || (rooted && go.m_Transform.m_Parent != null))
                {
                    continue;
                }
                if (slash < 0)
                {
                    return go;
                }
                Transform found = go.m_Transform.Find(path.Substring(slash + 1));
                if (found != null && found.m_GameObject.ActiveInScene)
                {
                    return found.m_GameObject;
                }
            }
            return null;
        }

        internal void Attach(Component component)
        {
            component.m_GameObject = this;
            m_Components.Add(component);
            Engine.RegisterComponent(component);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
                {
                    ReplaceTransform(new RectTransform());
                    return m_Transform;
                }
                return null;
            }
            for (Type t = componentType; t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (CustomAttributeData data in t.GetCustomAttributesData())
                {
                    if (data.AttributeType == typeof(RequireComponent) && data.ConstructorArguments.Count == 1
                        && data.ConstructorArguments[0].Value is Type required && !required.IsAbstract && !required.IsInterface
                        && !required.IsAssignableFrom(componentType) && GetComponentOfType(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            Engine.Activate(component);
            return component;
        }

        /// <summary>Swaps the Transform for a RectTransform, keeping its place, values and children.</summary>
        void ReplaceTransform(Transform replacement)
        {
            Transform old = m_Transform;
            replacement.m_GameObject = this;
            replacement.m_LocalPosition = old.m_LocalPosition;
            replacement.m_LocalRotation = old.m_LocalRotation;
            replacement.m_LocalScale = old.m_LocalScale;
            replacement.m_Parent = old.m_Parent;
            replacement.m_Children.AddRange(old.m_Children);
            foreach (Transform child in old.m_Children)
            {
                child.m_Parent = replacement;
            }
            if (old.m_Parent != null)
            {
                old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = replacement;
            }
            m_Components[0] = replacement;
            m_Transform = replacement;
            Engine.RegisterComponent(replacement);
            old.m_Destroyed = true;
        }

        internal Component GetComponentOfType(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public bool CompareTag(string tag) { return m_Tag == tag; }

        public T GetComponentInChildren<T>()
        {
            List<T> results = new List<T>();
            CollectInChildren(results, false, true);
            return results.Count > 0 ? results[0] : default(T);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<T> results = new List<T>();
            CollectInChildren(results, includeInactive, true);
            return results.Count > 0 ? results[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> results = new List<T>();
            CollectInChildren(results, includeInactive, false);
            return results.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            results.Clear();
            CollectInChildren(results, false, false);
        }

        /// <summary>Depth-first from this object, components in order; inactive objects only when asked.</summary>
        internal bool CollectInChildren<T>(List<T> results, bool includeInactive, bool firstOnly)
        {
            if (includeInactive || activeInHierarchy)
            {
                foreach (Component c in m_Components)
                {
                    if (c is T t)
                    {
                        results.Add(t);
                        if (firstOnly)
                        {
                            return true;
                        }
                    }
                }
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                if (child.m_GameObject.CollectInChildren(results, includeInactive, firstOnly))
                {
                    return true;
                }
            }
            return false;
        }

        internal T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (t.m_GameObject.activeInHierarchy)
                {
                    T found = t.m_GameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> results = new List<T>();
            GetComponents(results);
            return results.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in m_Components)
            {
                if (c is T t)
                {
                    results.Add(t);
                }
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            bool was = ActiveInScene;
            m_ActiveSelf = value;
            Engine.ActivationChanged(this, was);
        }
    }
}
