// Stand-in for Sirenix.OdinInspector.InfoBoxAttribute
namespace Sirenix.OdinInspector
{
    public sealed class InfoBoxAttribute : System.Attribute
    {
        public string Message;
        public InfoMessageType InfoMessageType;
        public string VisibleIf;

        public InfoBoxAttribute(string message, InfoMessageType infoMessageType = InfoMessageType.Info, string visibleIfMemberName = null)
        {
            Message = message;
            InfoMessageType = infoMessageType;
            VisibleIf = visibleIfMemberName;
        }
    }
}
