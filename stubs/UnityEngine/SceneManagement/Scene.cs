// Stand-in for UnityEngine.SceneManagement.Scene
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string m_Name;
        readonly string m_Path;

        internal Scene(string name, string path)
        {
            m_Name = name;
            m_Path = path;
        }

        public string name { get => m_Name; }
        public string path { get => m_Path; }
        public bool IsValid() { return m_Path != null; }
    }
}
