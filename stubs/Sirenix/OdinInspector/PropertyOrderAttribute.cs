// Stand-in for Sirenix.OdinInspector.PropertyOrderAttribute
namespace Sirenix.OdinInspector
{
    public class PropertyOrderAttribute : System.Attribute
    {
        public float Order;

        public PropertyOrderAttribute(float order)
        {
            Order = order;
        }
    }
}
