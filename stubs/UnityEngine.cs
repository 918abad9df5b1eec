// Stand-in for the Unity engine, with no renderer or speaker; MonoBehaviour.RunFrame runs a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using N = System.Numerics.Quaternion;

namespace UnityEngine;

public class Object
{
    public string name;
    public static implicit operator bool(Object obj) => obj != null;
    /// <summary>
    /// Copies only the names and the child hierarchy, adding (Clone) to the root name. Unlike
    /// Unity, it copies no components besides Transform, and a non-GameObject original throws.
    /// </summary>
    public static T Instantiate<T>(T original) where T : Object => (T)(object)(original as GameObject).Clone(null);
    public static void DontDestroyOnLoad(Object target) { }
}

public class GameObject : Object
{
    internal static readonly List<GameObject> all = new();
    internal readonly List<Component> components = new();
    public readonly Transform transform;
    public bool activeSelf { get; private set; } = true;
    private int awake;

    public GameObject(string name, Transform parent = null)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        parent?.children.Add(transform);
        all.Add(this);
    }

    public static GameObject Find(string name) => all.Find(obj => obj.activeSelf && obj.name == name);

    public void SetActive(bool value)
    {
        activeSelf = value;
        Wake();
    }

    private void Wake()
    {
        while (activeSelf && awake < components.Count) components[awake++].Call("Awake");
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type type)
    {
        var component = (Component)Activator.CreateInstance(type);
        component.gameObject = this;
        components.Add(component);
        Wake();
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    internal GameObject Clone(Transform parent)
    {
        var copy = new GameObject(parent ? name : name + "(Clone)", parent);
        transform.children.ForEach(child => child.gameObject.Clone(copy.transform));
        return copy;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    /// <summary>
    /// Finds only non-public methods declared on the component's own type, so a public Awake is
    /// never called here, unlike in Unity.
    /// </summary>
    internal void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(this, null);
}

public class MonoBehaviour : Component
{
    private static readonly List<IEnumerator> routines = new();

    /// <summary>
    /// Routines sit in one static list and advance one step per frame whatever they yield, unlike
    /// Unity, which honours waits.
    /// </summary>
    public void StartCoroutine(IEnumerator routine) => routines.Add(routine);

    public static void RunFrame(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        // Only FixedUpdate is called, on components of active objects; Update never runs here,
        // unlike in Unity.
        GameObject.all.Where(obj => obj.activeSelf).SelectMany(obj => obj.components).ToList().ForEach(component => component.Call("FixedUpdate"));
        routines.RemoveAll(routine => !routine.MoveNext());
    }
}

public class Transform : Component
{
    internal readonly List<Transform> children = new();
    public Quaternion rotation = Quaternion.identity;
    /// <summary>
    /// A plain field, unlike Unity's forward, which follows rotation; setting one leaves the other
    /// unchanged.
    /// </summary>
    public Vector3 forward;

    public Transform Find(string path) => path.Split('/').Aggregate(this, (found, name) => found?.children.Find(child => child.gameObject.name == name));
}

public class ScriptableObject : Object
{
    public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
}

public struct Vector3
{
    public float x, y, z;
}

public struct Quaternion
{
    public float x, y, z, w;
    public static readonly Quaternion identity = new(N.Identity);
    private Quaternion(N q) => (x, y, z, w) = (q.X, q.Y, q.Z, q.W);
    private N Numerics => new(x, y, z, w);

    public Vector3 eulerAngles => new() { x = Degrees(Math.Asin(Math.Clamp(2f * (w * x - y * z), -1f, 1f))),
        y = Degrees(Math.Atan2(2f * (x * z + w * y), 1f - 2f * (x * x + y * y))), z = Degrees(Math.Atan2(2f * (x * y + w * z), 1f - 2f * (x * x + z * z))) };

    private static float Degrees(double radians) => (float)(radians * 180.0 / Math.PI + 360.0) % 360f;

    public static Quaternion LookRotation(Vector3 forward) => new(N.CreateFromYawPitchRoll((float)Math.Atan2(forward.x, forward.z),
        -(float)Math.Atan2(forward.y, Math.Sqrt(forward.x * forward.x + forward.z * forward.z)), 0f));

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new(N.Slerp(a.Numerics, b.Numerics, Math.Clamp(t, 0f, 1f)));
}

public static class Mathf
{
    public static float Abs(float f) => Math.Abs(f);
    public static float DeltaAngle(float current, float target) => 180f - ((current - target) % 360f + 540f) % 360f;
}

public static class Time
{
    public static float deltaTime;
}

// A line an asset: a path, then the last object's components.
public class AssetBundle : Object
{
    private readonly Transform assets = new GameObject("AssetBundle").transform;

    public static AssetBundle LoadFromStream(Stream stream)
    {
        AssetBundle bundle = new();
        foreach (string[] words in new StreamReader(stream).ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(line => line.Split(' ')))
        {
            Transform obj = words[0].Split('/').Aggregate(bundle.assets, (parent, name) => parent.Find(name) ?? new GameObject(name, parent).transform);
            words.Skip(1).ToList().ForEach(component => obj.gameObject.AddComponent(Type.GetType(component)));
        }
        return bundle;
    }

    public T LoadAsset<T>(string name) where T : Object
    {
        Object asset = assets.Find(name)?.gameObject;
        return asset as T ?? (asset ? (T)Activator.CreateInstance(typeof(T)) : null);
    }
}

public class AudioClip : Object
{
}

public class AudioSource : MonoBehaviour
{
    public float reverbZoneMix, spatialBlend, volume;
    public bool bypassListenerEffects, bypassEffects;
    public Audio.AudioMixerGroup outputAudioMixerGroup;
    public readonly List<AudioClip> played = new();
    public void PlayOneShot(AudioClip clip) => played.Add(clip);
}
