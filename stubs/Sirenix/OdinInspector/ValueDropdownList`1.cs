// Stand-in for Sirenix.OdinInspector.ValueDropdownList<T>
namespace Sirenix.OdinInspector
{
    public class ValueDropdownList<T> : System.Collections.Generic.List<Sirenix.OdinInspector.ValueDropdownItem<T>>
    {
        public ValueDropdownList() { }
        public void Add(string text, T value) { Add(new ValueDropdownItem<T>(text, value)); }
    }
}
