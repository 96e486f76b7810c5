// Stand-in for Unity's AudioSource and AudioClip: nothing is heard; the sounds played are counted.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Stand-in record: how many sounds were played.</summary>
        public int playCount { get; private set; }

        public void PlayOneShot(AudioClip clip)
        {
            playCount++;
        }
    }
}
