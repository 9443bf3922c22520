// Stand-in for the Unity engine: its frame loop, time, input, log, resources and scenes, kept plain.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        public const float fixedStep = 0.02f;  // one frame is one fixed step

        public static void Frame()
        {
            Time.deltaTime = fixedStep * Time.timeScale;
            Time.time += Time.deltaTime;
            var scripts = SceneManagement.SceneManager.objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
            if (Time.timeScale > 0)
                Run(scripts, "FixedUpdate");
            Run(scripts, "Update");
            Object.EndFrame();
            Input.keyDown = null;
        }

        static void Run(MonoBehaviour[] scripts, string method)
        {
            foreach (var b in scripts)
                if (b != null && b.gameObject.activeSelf)
                    b.Run(method);
        }
    }

    public static class Time
    {
        public static float deltaTime, time;
        public static float timeScale = 1;
    }

    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();   // held by the host
        public static string keyDown;                                                             // the key going down this frame

        /// <summary>
        /// An axis that was never set gives 0 here, unlike Unity, which throws for an axis name it
        /// does not know.
        /// </summary>
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);

        public static bool GetKeyDown(string name) => name == keyDown;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static void Add(string path, GameObject prefab)  // kept inactive and outside the scene
        {
            prefab.SetActive(false);
            SceneManagement.SceneManager.objects.Remove(prefab);
            prefabs[path] = prefab;
        }

        public static T Load<T>(string path) where T : Object => prefabs.GetValueOrDefault(path) as T;
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit() => quitting?.Invoke();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();   // builders, by build index
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static int active;

        /// <summary>
        /// The old objects end and the builder runs at once, within this call, unlike Unity, which
        /// finishes loading in the next frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            foreach (var o in objects.ToArray())
                o.End();
            active = sceneBuildIndex;
            scenes[sceneBuildIndex]();
        }

        public static Scene GetActiveScene() => new Scene { buildIndex = active };
    }
}
