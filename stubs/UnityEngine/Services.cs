// Stand-in of the Unity engine: the phone's input and screen, the log, saved preferences and
// resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        /// <summary>
        /// The phone's tilt in g; the host sets it.
        /// </summary>
        public static Vector3 acceleration { get; set; }
    }

    public enum ScreenOrientation
    {
        LandscapeRight
    }

    public static class Screen
    {
        public static ScreenOrientation orientation { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>
    /// Kept in a file beside the program, so the saved values survive its next start.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values => values ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => Values.TryGetValue(key, out int value) ? value : 0;

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            File.WriteAllLines(file, Values.Select(p => p.Key + "=" + p.Value));
        }

        public static void DeleteAll()
        {
            Values.Clear();
            File.Delete(file);
        }
    }

    public class Texture : Object
    {
    }

    /// <summary>
    /// Assets are the .png files under Resources/ beside the program; a texture is known by its
    /// asset's name.
    /// </summary>
    public static class Resources
    {
        public static Object Load(string path) => Load(path, typeof(Texture));

        public static Object Load(string path, Type systemTypeInstance)
        {
            bool found = File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png"));
            return found && systemTypeInstance.IsAssignableFrom(typeof(Texture)) ? new Texture { name = Path.GetFileName(path) } : null;
        }
    }

    public class Camera : Component
    {
        /// <summary>
        /// The first camera of an active object tagged "MainCamera".
        /// </summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");
    }

    public class Light : Component
    {
        public Color color = new Color(1, 1, 1, 1);
        public float intensity = 1;
    }

    /// <summary>
    /// Holds the live particles that SetParticles gives it; it emits and moves none itself.
    /// </summary>
    public class ParticleSystem : Component
    {
        Particle[] alive = new Particle[0];
        int capacity = 1000;

        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public int maxParticles
            {
                get => system.capacity;
                set => system.capacity = value;
            }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
        }

        public int GetParticles(Particle[] particles)
        {
            int count = Math.Min(alive.Length, particles.Length);
            Array.Copy(alive, particles, count);
            return count;
        }

        public void SetParticles(Particle[] particles, int size) => alive = particles.Take(Math.Min(size, capacity)).ToArray();
    }
}
