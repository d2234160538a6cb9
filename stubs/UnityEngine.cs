// A plain stand-in for the Unity engine, not Unity itself: only the members that the game's code
// calls, so that it builds and runs outside the engine. Whoever plays Unity's part (the example,
// the tests) sets serialized fields, sends Awake/Update/OnDestroy, sets the frame's time and
// answers scene loads.
using System;

namespace UnityEngine
{
    public class MonoBehaviour
    {
        public string name { get; set; }
        public bool enabled { get; set; } = true;
    }

    public class GameObject
    {
        public bool activeSelf { get; private set; } = true;
        public void SetActive(bool value) => activeSelf = value;
    }

    public static class Debug
    {
        public static void Log(object message, MonoBehaviour context = null) => Console.WriteLine(message);
        public static void LogWarning(object message, MonoBehaviour context = null) => Console.WriteLine(message);
        public static void LogError(object message, MonoBehaviour context = null) => Console.WriteLine(message);
    }

    public static class Mathf
    {
        public static int Max(int a, int b) => Math.Max(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        /// <summary>The frame's real time, set by whoever plays Unity's part.</summary>
        public static float unscaledDeltaTime { get; set; }
        public static float deltaTime => unscaledDeltaTime * timeScale;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}

namespace UnityEngine.UI
{
    public class Slider
    {
        public float minValue { get; set; }
        public float maxValue { get; set; }
        public float value { get; set; }
    }

    public class Text
    {
        public string text { get; set; }
    }

    public class Button
    {
        public ClickEvent onClick { get; } = new ClickEvent();

        public sealed class ClickEvent
        {
            private Action _listeners;
            public void AddListener(Action listener) => _listeners += listener;
            public void RemoveListener(Action listener) => _listeners -= listener;
            public void Invoke() => _listeners?.Invoke();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        private static Scene _active;

        /// <summary>Raised by LoadScene with the build index; whoever plays Unity's part loads it.</summary>
        public static event Action<int> sceneLoadRequested;

        public static Scene GetActiveScene() => _active;

        public static void LoadScene(int sceneBuildIndex)
        {
            _active = new Scene { buildIndex = sceneBuildIndex };
            sceneLoadRequested?.Invoke(sceneBuildIndex);
        }
    }
}
