// Stand-in for the Unity engine: its frame loop, time, keys, log and resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The engine's own frame loop, driven by the host: the one part here that is not Unity's API.
    /// </summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        internal static int frame;

        /// <summary>Presses a key for the next frame.</summary>
        public static void Press(KeyCode key) => pressed.Add(key);

        /// <summary>Clicks a button as a user does: only an enabled, interactable button fires.</summary>
        public static void Click(UI.Button button)
        {
            if (button.enabled && button.interactable) button.onClick.Invoke();
        }

        /// <summary>Steps one frame: Start, Update, due coroutines, scene loads.</summary>
        public static void Step()
        {
            frame++;
            (keysDown, pressed) = (pressed, keysDown);
            List<MonoBehaviour> scripts = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour script in scripts.Where(s => !s.started && s.enabled))
            {
                script.started = true;
                if (!script.destroyed) script.Call("Start");
            }
            foreach (MonoBehaviour script in scripts.Where(s => s.started && s.enabled))
            {
                if (!script.destroyed) script.Call("Update");
            }
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (!coroutine.done && !coroutine.owner.destroyed && coroutine.Due) coroutine.Resume();
            }
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            foreach (AsyncOperation load in loads.ToList()) load.Advance();
            keysDown.Clear();
        }

        /// <summary>Steps frames for the given seconds of game time.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 60); i++) Step();
        }

        /// <summary>Empties the world, for a fresh start.</summary>
        public static void Reset()
        {
            objects.ToList().ForEach(Object.Destroy);
            coroutines.Clear();
            loads.Clear();
            pressed.Clear();
            keysDown.Clear();
            frame = 0;
            SceneManager.Reset();
        }
    }

    public static class Time
    {
        public static float deltaTime => 1f / 60f;
    }

    public enum KeyCode
    {
        Space = 32,
        C = 99,
        Z = 122
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => EngineLoop.keysDown.Contains(key);
    }

    public static class Debug
    {
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Resources
    {
        // One asset for each file in Resources/<path> beside the program, named by the file's name.
        public static T[] LoadAll<T>(string path) where T : Object, new()
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (!Directory.Exists(folder)) return new T[0];
            return Directory.GetFiles(folder).OrderBy(f => f).Select(f => new T { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
        }
    }
}
