// Stand-in for the engine's core services (UnityEngine): logging, random numbers, application,
// resources, screen, cursor, legacy input and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Log,
        Exception
    }

    public static class Debug
    {
        public static void Log(object message) => Application.Write(message?.ToString() ?? "Null", LogType.Log);
        public static void LogError(object message) => Application.Write(message?.ToString() ?? "Null", LogType.Error);
        public static void LogException(Exception exception) => Application.Write(exception.ToString(), LogType.Exception);
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static bool isQuitting;

        /// <summary>
        /// isPlaying is always true in this stub, while Unity returns false in edit mode.
        /// </summary>
        public static bool isPlaying => true;

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>
        /// This stub's Quit only sends OnApplicationQuit to live scripts and sets a flag the host
        /// reads; it never ends the process, as Unity's player does.
        /// </summary>
        public static void Quit()
        {
            foreach (var go in EngineLoop.LiveObjects())
            {
                foreach (var c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                        EngineLoop.Send(mb, "OnApplicationQuit");
                }
            }
            isQuitting = true;
        }

        internal static void Write(string message, LogType type) => logMessageReceived?.Invoke(message, "", type);
    }

    public static class Random
    {
        /// <summary>
        /// The generator starts from the fixed seed 0, so runs repeat until InitState is called;
        /// Unity seeds from its own startup state.
        /// </summary>
        private static System.Random random = new System.Random(0);

        public static void InitState(int seed) => random = new System.Random(seed);

        public static float value => (float)random.NextDouble();

        /// <summary>The upper bound is excluded for ints, as in the engine.</summary>
        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive <= minInclusive ? minInclusive : random.Next(minInclusive, maxExclusive);

        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>What the project's Resources folders hold, by path; the host fills it.</summary>
        public static void Register(string path, Object asset) => assets[path] = asset;

        public static T Load<T>(string path) where T : Object
        {
            if (!assets.TryGetValue(path, out var asset))
                return null;
            if (asset is T t)
                return t;
            return asset is GameObject go ? go.GetComponent<T>() : null;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1920 by 1080 here, while Unity reports the real window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    /// <summary>The legacy input manager; the host has no scroll wheel, so every axis rests at 0.</summary>
    public static class Input
    {
        public static float GetAxis(string axisName) => 0f;
    }

    public enum HideFlags
    {
        None = 0
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
        public RequireComponent(Type type, Type type2) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }
}
