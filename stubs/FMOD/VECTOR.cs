// Stand-in for FMOD.VECTOR
namespace FMOD
{
    public struct VECTOR
    {
        public float x;
        public float y;
        public float z;
    }
}
