// Stand-in for Sirenix.OdinInspector.TableListAttribute
namespace Sirenix.OdinInspector
{
    public class TableListAttribute : System.Attribute
    {
        public TableListAttribute() { }
    }
}
