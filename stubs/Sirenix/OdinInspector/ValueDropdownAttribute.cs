// Stand-in for Sirenix.OdinInspector.ValueDropdownAttribute
namespace Sirenix.OdinInspector
{
    public sealed class ValueDropdownAttribute : System.Attribute
    {
        public string MemberName;

        public ValueDropdownAttribute(string memberName)
        {
            MemberName = memberName;
        }
    }
}
