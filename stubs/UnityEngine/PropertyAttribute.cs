// Stand-in for UnityEngine.PropertyAttribute
namespace UnityEngine
{
    public class PropertyAttribute : System.Attribute
    {
    }
}
