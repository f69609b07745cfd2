// Stand-in for the engine's (Unity's) clock, log, application paths, attributes and small components,
// written from what the project calls.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Game time: each frame moves it on by one fixed step.
    /// </summary>
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime => fixedDeltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Console.WriteLine("[Warning] " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.WriteLine("[Error] " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Console.WriteLine("[Exception] " + exception);
    }

    public static class Application
    {
        private static string _dataPath;

        /// <summary>
        /// The folder the program runs from, with no trailing slash, unless the host sets another.
        /// </summary>
        public static string dataPath
        {
            get => _dataPath ?? AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, '/');
            set => _dataPath = value?.TrimEnd(Path.DirectorySeparatorChar, '/');
        }
    }

    public class AsyncOperation : YieldInstruction { }

    public static class Resources
    {
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public class Camera : Behaviour { }

    public class AudioListener : Behaviour { }

    public class Sprite : Object { }

    public sealed class SerializeField : Attribute { }

    public abstract class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : PropertyAttribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip) => this.tooltip = tooltip;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;

        public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}
