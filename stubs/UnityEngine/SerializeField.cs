// Stand-in for UnityEngine.SerializeField
namespace UnityEngine
{
    public sealed class SerializeField : System.Attribute
    {
        public SerializeField() { }
    }
}
