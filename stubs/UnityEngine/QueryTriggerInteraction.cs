// Stand-in for UnityEngine.QueryTriggerInteraction
namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        Ignore = 1,
    }
}
