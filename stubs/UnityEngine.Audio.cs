// Stand-in for the Unity engine's audio mixer.
namespace UnityEngine.Audio;

public class AudioMixer : Object
{
    public AudioMixerGroup outputAudioMixerGroup = new();
}

public class AudioMixerGroup : Object
{
}
