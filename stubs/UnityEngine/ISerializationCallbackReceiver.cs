// Stand-in for UnityEngine.ISerializationCallbackReceiver
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnAfterDeserialize();
        void OnBeforeSerialize();
    }
}
