using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the sound of a bullet hitting metal. Awake copies the serialized fields into statics, so
/// MetalHitSound can be called without an instance.
/// </summary>
public class HitSoundEffects : MonoBehaviour
{
    public static AudioSource source;
    [SerializeField]
    AudioSource s_source;
    public static List<AudioClip> metalHitClips;
    [SerializeField]
    List<AudioClip> s_metalHitClips;

    void Awake()
    {
        source = s_source;
        metalHitClips = s_metalHitClips;
    }

    public static void MetalHitSound()
    {
        source.PlayOneShot(metalHitClips[Random.Range(0, metalHitClips.Count)]);
    }
}
