// Stand-in for UnityEngine.ParticleSystem
namespace UnityEngine
{
    /// <summary>Counts the particles it emits; draws none.</summary>
    public sealed class ParticleSystem : UnityEngine.Component
    {
        public int particleCount { get; private set; }
        public void Emit(int count) { particleCount += count; }
    }
}
