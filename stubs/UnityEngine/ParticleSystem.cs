// Stand-in for UnityEngine.ParticleSystem (main module writes through to its system) and ParticleSystemRenderer.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        int maxParticlesValue = 1000;

        public MainModule main => new MainModule(this);

        /// <summary>
        /// Play does nothing here, while Unity's Play starts emitting particles.
        /// </summary>
        public void Play() { }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public int maxParticles
            {
                get => system.maxParticlesValue;
                set => system.maxParticlesValue = value;
            }
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
    }
}
