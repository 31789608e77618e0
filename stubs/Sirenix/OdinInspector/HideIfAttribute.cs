// Stand-in for Sirenix.OdinInspector.HideIfAttribute
namespace Sirenix.OdinInspector
{
    public sealed class HideIfAttribute : System.Attribute
    {
        public string MemberName;
        public bool Animate;

        public HideIfAttribute(string memberName, bool animate = true)
        {
            MemberName = memberName;
            Animate = animate;
        }
    }
}
