// Stand-in for Sirenix.OdinInspector.ShowIfAttribute
namespace Sirenix.OdinInspector
{
    public sealed class ShowIfAttribute : System.Attribute
    {
        public string MemberName;
        public object Value;
        public bool Animate;

        public ShowIfAttribute(string memberName, bool animate = true)
        {
            MemberName = memberName;
            Animate = animate;
        }

        public ShowIfAttribute(string memberName, object optionalValue, bool animate = true)
        {
            MemberName = memberName;
            Value = optionalValue;
            Animate = animate;
        }
    }
}
