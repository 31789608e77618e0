// Stand-in for UnityEngine.Resources
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class Resources
    {
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        internal static void ClearCache() { s_Loaded.Clear(); }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object obj in Engine.LiveObjects())
            {
                if (obj is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        static string Root { get { return Path.Combine(Application.dataPath, "Resources"); } }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> found = new List<T>();
            string folder = Path.Combine(Root, path);
            if (Directory.Exists(folder))
            {
                // Only .json files load, each as a ScriptableObject, while Unity's LoadAll returns
                // any asset type in the folder.
                List<string> files = new List<string>(Directory.GetFiles(folder, "*.json", SearchOption.AllDirectories));
                files.Sort(StringComparer.Ordinal);
                foreach (string file in files)
                {
                    string relative = Path.GetRelativePath(Root, file).Replace('\\', '/');
                    if (LoadFile(relative.Substring(0, relative.Length - ".json".Length)) is T t)
                    {
                        found.Add(t);
                    }
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Only Resources/path.json data assets load here, while Unity's Load also finds textures,
        /// prefabs and other assets at the path.
        /// </summary>
        public static Object Load(string path) { return LoadFile(path.Replace('\\', '/')); }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        /// <summary>A data asset: Resources/path.json, whose "m_Script" names its ScriptableObject class; the same path gives the same object.</summary>
        static Object LoadFile(string path)
        {
            if (s_Loaded.TryGetValue(path, out Object cached) && cached != null)
            {
                return cached;
            }
            string file = Path.Combine(Root, path + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            string json = File.ReadAllText(file);
            string script;
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                script = doc.RootElement.TryGetProperty("m_Script", out JsonElement e) ? e.GetString() : null;
            }
            Type type = FindType(script);
            if (type == null)
            {
                Debug.LogError("The referenced script (" + script + ") on this asset is missing: " + path);
                return null;
            }
            Engine.BeginDefer();
            try
            {
                ScriptableObject asset = ScriptableObject.CreateInstance(type);
                asset.name = Path.GetFileName(path);
                s_Loaded[path] = asset;
                JsonUtility.FromJsonOverwrite(json, asset);
                return asset;
            }
            finally
            {
                Engine.EndDefer();
            }
        }

        static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (System.Reflection.ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t != null && (t.FullName == name || t.Name == name) && typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract)
                    {
                        return t;
                    }
                }
            }
            return null;
        }
    }
}
