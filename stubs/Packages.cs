// Stand-ins for Unity's UI, audio mixer and post-processing packages and for Steamworks
// (Steam's achievements service); not those packages: they keep the values the game sets.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public float fillAmount = 1;
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : UnityEngine.Object
    {
        public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }
    }
}

namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessProfile : UnityEngine.Object { }

    public class PostProcessVolume : MonoBehaviour
    {
        public float weight = 1;
        public PostProcessProfile profile;
    }
}

namespace Steamworks
{
    /// <summary>Keeps each achievement set, and prints each one the first time StoreStats stores it.</summary>
    public static class SteamUserStats
    {
        public static readonly HashSet<string> Set = new HashSet<string>(), Stored = new HashSet<string>();

        public static bool SetAchievement(string name) => Set.Add(name) || true;

        public static bool StoreStats()
        {
            foreach (var name in Set)
                if (Stored.Add(name)) Console.WriteLine($"Achievement stored: {name}");
            return true;
        }
    }
}
