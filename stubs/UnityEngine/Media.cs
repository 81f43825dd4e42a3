// Stand-in for UnityEngine's audio, particles, animation, materials and sprites. Nothing is heard or
// drawn: each keeps what it was last asked (the clip played, playing or not, the trigger set).
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class Sprite : Object { }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;
        /// <summary>The clip of the last PlayOneShot.</summary>
        public AudioClip lastPlayed;

        public void PlayOneShot(AudioClip clip) { lastPlayed = clip; }
    }

    public class ParticleSystem : Component
    {
        public float time;
        public bool isPlaying;

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        /// <summary>The last trigger set.</summary>
        public string lastTrigger;

        public void SetTrigger(string name) { lastTrigger = name; }
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;

        public void SetTextureOffset(string name, Vector2 value)
        {
            if (name == "_MainTex") mainTextureOffset = value;
        }
    }

    public class SkinnedMeshRenderer : Component
    {
        public Material material = new Material();
    }
}
