// Stand-in for Sirenix.OdinInspector.ButtonSizes
namespace Sirenix.OdinInspector
{
    public enum ButtonSizes
    {
        Large = 31,
    }
}
