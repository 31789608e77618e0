// Stand-in for Sirenix.OdinInspector.ShowInInspectorAttribute
namespace Sirenix.OdinInspector
{
    public sealed class ShowInInspectorAttribute : System.Attribute
    {
        public ShowInInspectorAttribute() { }
    }
}
