// Stand-in for the Unity engine (UnityEngine): behaviours, coroutines, frames, time, input and the
// log, written from the calls that the project's scripts make. Engine holds the driver's own calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Component
    {
        internal bool started;
        List<(IEnumerator routine, int frame, float until)> coroutines = new List<(IEnumerator, int, float)>();

        /// <summary>Runs the routine to its first yield at once; the engine resumes it in later frames.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            try
            {
                if (routine.MoveNext())
                    coroutines.Add((routine, Engine.frame, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0f)));
            }
            catch (Exception e)
            {
                Engine.Report(e);
            }
        }

        internal void StepCoroutines()
        {
            foreach (var coroutine in coroutines.Where(c => c.frame < Engine.frame && Time.time + 1e-4f >= c.until).ToList())
            {
                if (coroutines.Remove(coroutine)) StartCoroutine(coroutine.routine);
            }
        }

        /// <summary>A routine that stops is not resumed, even later in the frame that stops it.</summary>
        public void StopAllCoroutines() => coroutines.Clear();

        /// <summary>Calls the method of that name, whatever its access, as the engine does.</summary>
        internal void Call(string methodName)
        {
            if (!gameObject.InScene) return;
            for (Type type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method == null) continue;
                try
                {
                    method.Invoke(this, null);
                }
                catch (TargetInvocationException e)
                {
                    Engine.Report(e.InnerException);
                }
                return;
            }
        }

        internal override Component Clone()
        {
            MonoBehaviour copy = (MonoBehaviour)base.Clone();
            copy.started = false;
            copy.coroutines = new List<(IEnumerator, int, float)>();
            return copy;
        }
    }

    /// <summary>The stand-in's driver: a new scene, a key press, one frame.</summary>
    public static class Engine
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static int frame;

        public static void NewScene()
        {
            behaviours.Clear();
            pressed.Clear();
            frame = 0;
        }

        /// <summary>Holds the key down for the next frame.</summary>
        public static void Press(KeyCode key) => pressed.Add(key);

        /// <summary>Start for new behaviours, then Update, coroutines and LateUpdate for all.</summary>
        public static void Frame()
        {
            frame++;
            behaviours.RemoveAll(b => !b.gameObject.InScene);
            List<MonoBehaviour> live = behaviours.ToList();
            foreach (MonoBehaviour behaviour in live.Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (MonoBehaviour behaviour in live) behaviour.Call("Update");
            foreach (MonoBehaviour behaviour in live) behaviour.StepCoroutines();
            foreach (MonoBehaviour behaviour in live) behaviour.Call("LateUpdate");
            pressed.Clear();
        }

        internal static void Report(Exception e) => Debug.LogError(e.GetType().Name + ": " + e.Message);
    }

    public static class Time
    {
        public static float deltaTime => 0.1f;
        public static float time => Engine.frame * deltaTime;
    }

    public enum KeyCode { M, R, S, Space, UpArrow }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.pressed.Contains(key);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>Requests are answered before SendWebRequest returns, so the operation is always done.</summary>
    public class AsyncOperation
    {
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("[Warning] " + message);
        public static void LogError(object message) => Console.WriteLine("[Error] " + message);
    }

    public static class Application
    {
        public static string persistentDataPath => Directory.GetCurrentDirectory();
    }

    public class ScriptableObject : Object
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SerializeField : Attribute
    {
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}
