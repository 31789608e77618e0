// Stand-in for UnityEngine.ParticleSystem
namespace UnityEngine
{
    /// <summary>Draws none of the particles it emits.</summary>
    public sealed class ParticleSystem : UnityEngine.Component
    {
        public void Emit(int count) { }
    }
}
