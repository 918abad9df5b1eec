// Stand-in for the Unity engine's audio mixer.
namespace UnityEngine.Audio;

public class AudioMixer : Object
{
    private readonly AudioMixerGroup[] groups = { new() { name = "Master" } };
    public AudioMixerGroup[] FindMatchingGroups(string subPath) => System.Array.FindAll(groups, group => group.name.StartsWith(subPath));
}

public class AudioMixerGroup : Object
{
}
