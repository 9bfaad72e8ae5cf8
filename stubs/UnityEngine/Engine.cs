// Stand-in of the Unity engine: the frame loop, time, invoked calls and scene loading. Engine is
// the host's side of it: the program registers its scenes and steps the frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal const float frameTime = 0.02f;
        internal static double now, levelLoadTime;
        internal static string sceneName;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly HashSet<GameObject> doomed = new HashSet<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public double due;
            public float repeat;
        }

        /// <summary>
        /// The build runs each time the scene of that name is loaded.
        /// </summary>
        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>
        /// An object kept outside the scene, as a prefab asset is, for Instantiate to copy.
        /// </summary>
        public static GameObject Prefab(string name) => new GameObject(name, false);

        /// <summary>
        /// One frame: Start for behaviours not started yet, FixedUpdate, the physics step, Update,
        /// the invoked calls that are due, then destroyed objects leave the scene.
        /// </summary>
        public static void Frame()
        {
            now += frameTime;
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (!behaviour.started && Runs(behaviour))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (Runs(behaviour))
                {
                    Call(behaviour, "FixedUpdate");
                }
            }
            Physics.Step(frameTime);
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (Runs(behaviour))
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (Invocation invocation in invokes.ToArray())
            {
                while (invokes.Contains(invocation) && invocation.due <= now && Runs(invocation.target))
                {
                    if (invocation.repeat > 0)
                    {
                        invocation.due += invocation.repeat;
                    }
                    else
                    {
                        invokes.Remove(invocation);
                    }
                    Call(invocation.target, invocation.method);
                }
            }
            foreach (GameObject gameObject in doomed.ToArray())
            {
                Remove(gameObject);
            }
            doomed.Clear();
        }

        static MonoBehaviour[] Behaviours() => objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();

        static bool Runs(MonoBehaviour behaviour) => !behaviour.destroyed && behaviour.gameObject.activeInHierarchy;

        static void Remove(GameObject gameObject)
        {
            gameObject.destroyed = true;
            objects.Remove(gameObject);
            gameObject.components.ForEach(c => c.destroyed = true);
            invokes.RemoveAll(i => i.target.gameObject == gameObject);
            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                Remove(child.gameObject);
            }
        }

        internal static void Enable(MonoBehaviour behaviour)
        {
            if (!behaviour.awake)
            {
                behaviour.awake = true;
                Call(behaviour, "Awake");
            }
            Call(behaviour, "OnEnable");
        }

        /// <summary>
        /// Calls the behaviour's method of that name, private ones too, if it has one.
        /// </summary>
        internal static void Call(MonoBehaviour behaviour, string name, params object[] arguments)
        {
            Type type = behaviour.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(type, name)] = method;
            }
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }

        /// <summary>
        /// Destroys every object of the scene and builds the named scene again.
        /// </summary>
        internal static void LoadScene(string name)
        {
            foreach (GameObject gameObject in objects.ToArray())
            {
                Remove(gameObject);
            }
            invokes.Clear();
            doomed.Clear();
            Physics.contacts.Clear();
            sceneName = name;
            levelLoadTime = now;
            scenes[name]();
        }
    }

    public static class Time
    {
        public static float time => (float)Engine.now;
        public static float deltaTime => Engine.frameTime;
        public static float fixedDeltaTime => Engine.frameTime;
        public static float timeSinceLevelLoad => (float)(Engine.now - Engine.levelLoadTime);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);

        public static Scene GetActiveScene() => new Scene { name = Engine.sceneName };
    }
}
