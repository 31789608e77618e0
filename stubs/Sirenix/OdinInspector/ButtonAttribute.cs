// Stand-in for Sirenix.OdinInspector.ButtonAttribute
namespace Sirenix.OdinInspector
{
    public class ButtonAttribute : System.Attribute
    {
        public int ButtonHeight;

        public ButtonAttribute() { }

        public ButtonAttribute(ButtonSizes size)
        {
            ButtonHeight = (int)size;
        }
    }
}
