// Stand-in for Sirenix.OdinInspector.InfoMessageType
namespace Sirenix.OdinInspector
{
    /// <summary>
    /// Only None and Info exist here; Odin also defines Warning and Error.
    /// </summary>
    public enum InfoMessageType
    {
        None = 0,
        Info = 1,
    }
}
