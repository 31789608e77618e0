// Stand-in for UnityEngine.ExecuteInEditMode
namespace UnityEngine
{
    public sealed class ExecuteInEditMode : System.Attribute
    {
        public ExecuteInEditMode() { }
    }
}
