// Stand-in for Sirenix.OdinInspector.LabelTextAttribute
namespace Sirenix.OdinInspector
{
    public class LabelTextAttribute : System.Attribute
    {
        public string Text;

        public LabelTextAttribute(string text)
        {
            Text = text;
        }
    }
}
