// Stand-in for UnityEngine.MissingReferenceException
namespace UnityEngine
{
    /// <summary>
    /// Drops the message it is given, unlike Unity's exception, which keeps it as Message.
    /// </summary>
    public class MissingReferenceException : System.SystemException
    {
        public MissingReferenceException(string message) { }
    }
}
