// Stand-in for UnityEngine.ExecuteAlways
namespace UnityEngine
{
    public sealed class ExecuteAlways : System.Attribute
    {
        public ExecuteAlways() { }
    }
}
