// Stand-in for Unity: UnityEngine.AudioClip and AudioSource. No sound is made.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        private float _volume = 1f;

        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
