// Stand-in for UnityEngine.LayerMask
namespace UnityEngine
{
    public struct LayerMask
    {
        [SerializeField] int m_Bits;

        public static implicit operator int(LayerMask mask) { return mask.m_Bits; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Bits = intVal }; }
    }
}
