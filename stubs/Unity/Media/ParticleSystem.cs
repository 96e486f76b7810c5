// Stand-in for Unity's ParticleSystem: nothing is drawn; playing and the start colour are recorded.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct MinMaxGradient
        {
            public Color color { get; set; }

            public MinMaxGradient(Color color)
            {
                this.color = color;
            }
        }

        /// <summary>Writes through to its particle system, as Unity's module does.</summary>
        public struct MainModule
        {
            internal ParticleSystem system;

            public MinMaxGradient startColor { get { return system.startColor; } set { system.startColor = value; } }
        }

        private MinMaxGradient startColor;

        public bool isPlaying { get; private set; }

        public MainModule main { get { return new MainModule { system = this }; } }

        public void Play(bool withChildren = true)
        {
            isPlaying = true;
        }

        public void Stop(bool withChildren = true)
        {
            isPlaying = false;
        }
    }
}
