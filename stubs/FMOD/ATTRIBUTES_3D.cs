// Stand-in for FMOD.ATTRIBUTES_3D
namespace FMOD
{
    public struct ATTRIBUTES_3D
    {
        public VECTOR position;
    }
}
