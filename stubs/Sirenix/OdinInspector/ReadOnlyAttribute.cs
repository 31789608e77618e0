// Stand-in for Sirenix.OdinInspector.ReadOnlyAttribute
namespace Sirenix.OdinInspector
{
    public sealed class ReadOnlyAttribute : System.Attribute
    {
        public ReadOnlyAttribute() { }
    }
}
