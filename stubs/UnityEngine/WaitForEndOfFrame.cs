// Stand-in for UnityEngine.WaitForEndOfFrame
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : UnityEngine.YieldInstruction
    {
        public WaitForEndOfFrame() { }
    }
}
