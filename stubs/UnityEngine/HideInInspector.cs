// Stand-in for UnityEngine.HideInInspector
namespace UnityEngine
{
    public sealed class HideInInspector : System.Attribute
    {
        public HideInInspector() { }
    }
}
