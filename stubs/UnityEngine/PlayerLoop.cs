// Stand-in for Unity: the player loop (Awake, Start, Update, coroutines, OnApplicationQuit), Time,
// Input fed by the host, and Application. The host drives it one frame at a time with RunFrame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        private static readonly List<IEnumerator> routines = new List<IEnumerator>();

        internal static void Add(MonoBehaviour behaviour)
        {
            behaviours.Add(behaviour);
            // Awake runs at once even when the object is inactive, where Unity defers it until the
            // object becomes active.
            Call(behaviour, "Awake");
        }

        /// <summary>
        /// Runs one frame: Start for new behaviours, Update, then the coroutines that are not
        /// waiting on an unfinished operation. Input fed before this call is read in this frame only.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (var behaviour in behaviours.Where(b => b.isActiveAndEnabled).ToList())
            {
                if (started.Add(behaviour))
                {
                    Call(behaviour, "Start");
                }
            }
            foreach (var behaviour in behaviours.Where(b => b.isActiveAndEnabled).ToList())
            {
                Call(behaviour, "Update");
            }
            foreach (var routine in routines.ToList())
            {
                // Any other yielded value, a nested IEnumerator included, waits just one frame;
                // Unity would run a nested coroutine to its end first.
                if (!(routine.Current is AsyncOperation operation && !operation.isDone))
                {
                    Step(routine);
                }
            }
            Input.Clear();
        }

        /// <summary>
        /// Calls OnApplicationQuit on every behaviour, then forgets them all and resets the time.
        /// </summary>
        public static void Quit()
        {
            behaviours.ForEach(b => Call(b, "OnApplicationQuit"));
            behaviours.Clear();
            started.Clear();
            routines.Clear();
            Time.time = 0;
            Input.Clear();
        }

        internal static void StartCoroutine(IEnumerator routine)
        {
            // The routine is tied to no behaviour, so it keeps running after its object is
            // disabled or deactivated, where Unity stops it.
            routines.Add(routine);
            Step(routine);
        }

        private static void Step(IEnumerator routine)
        {
            try
            {
                if (routine.MoveNext())
                {
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            routines.Remove(routine);
        }

        private static void Call(MonoBehaviour behaviour, string method)
        {
            try
            {
                behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => PlayerLoop.StartCoroutine(routine);

        public void StartCoroutine(string methodName, object value = null)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            StartCoroutine((IEnumerator)method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value }));
        }
    }

    public class AsyncOperation
    {
        public virtual bool isDone => true;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        Q = 113
    }

    public static class Input
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly HashSet<string> buttons = new HashSet<string>();
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0;
        public static bool GetButton(string buttonName) => buttons.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => buttons.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        /// <summary>
        /// The host's side: holds an axis, a button or a key for the next frame.
        /// </summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static void PressButton(string buttonName) => buttons.Add(buttonName);
        public static void PressKey(KeyCode key) => keys.Add(key);

        internal static void Clear()
        {
            axes.Clear();
            buttons.Clear();
            keys.Clear();
        }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static bool isFocused => true;
        /// <summary>
        /// This returns the working directory, where Unity gives a per-user folder for the
        /// application.
        /// </summary>
        public static string persistentDataPath => Directory.GetCurrentDirectory();
    }
}
