// Stand-in for BepInEx, the plugin loader: the members that the plugin calls.
using System;
using System.Collections.Generic;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version) { }
    }

    public class BaseUnityPlugin : MonoBehaviour
    {
        public ConfigFile Config { get; } = new();
    }
}

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
        private readonly Dictionary<(string, string), ConfigEntryBase> entries = new();

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            // Entries live only in memory and the description is ignored, while BepInEx also saves
            // them to a config file.
            if (!entries.TryGetValue((section, key), out ConfigEntryBase entry)) entries[(section, key)] = entry = new ConfigEntry<T> { Value = defaultValue };
            return (ConfigEntry<T>)entry;
        }
    }

    public abstract class ConfigEntryBase
    {
        public abstract object BoxedValue { get; }
    }

    public class ConfigEntry<T> : ConfigEntryBase
    {
        public T Value;
        public override object BoxedValue => Value;
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        public static GameObject ManagerObject;
    }
}
