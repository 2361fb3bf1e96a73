// A plain stand-in for the Unity engine: the frame loop that the host (example/, tests/) drives, time, screen,
// cursor, input and scene loading, only the members called.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        // The scene's objects; the host removes a prefab from it to keep the prefab out of the scene.
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<GameObject> destroyed = new HashSet<GameObject>();
        private static readonly List<(MonoBehaviour owner, IEnumerator routine, double resumeAt)> coroutines = new List<(MonoBehaviour, IEnumerator, double)>();

        // One frame: Start once for new scripts, Update, the coroutines that are due, the agents' walk, then the
        // end of the frame (destroyed objects go, input moves on, a scene that was asked for is loaded).
        public static void Step()
        {
            Time.timeAsDouble += Time.deltaTime;
            var scripts = Shown<MonoBehaviour>().Where(s => s.enabled).ToList();
            foreach (var script in scripts.Where(s => !s.started))
            {
                script.started = true;
                if (script.Call("Start") is IEnumerator routine)
                {
                    Run(script, routine);
                }
            }
            foreach (var script in scripts.Where(s => s.enabled && s.gameObject.activeInHierarchy))
            {
                script.Call("Update");
            }
            foreach (var coroutine in coroutines.Where(c => c.resumeAt <= Time.timeAsDouble + 1e-6).ToList())
            {
                coroutines.Remove(coroutine);
                Run(coroutine.owner, coroutine.routine);
            }
            foreach (var agent in Shown<NavMeshAgent>().Where(a => a.enabled))
            {
                agent.Walk();
            }
            objects.RemoveAll(destroyed.Contains);
            coroutines.RemoveAll(c => destroyed.Contains(c.owner.gameObject));
            destroyed.Clear();
            Input.EndFrame();
            if (SceneManager.next >= 0)
            {
                objects.Clear();
                coroutines.Clear();
                SceneManager.loaded = SceneManager.next;
                SceneManager.next = -1;
                SceneManager.builders[SceneManager.loaded]();
            }
        }

        // The components of type T on the scene's shown objects.
        internal static IEnumerable<T> Shown<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>());

        internal static void Run(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                coroutines.Add((owner, routine, Time.timeAsDouble + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
            }
        }
    }

    public static class Time
    {
        public static float deltaTime = 0.02f;
        public static double timeAsDouble;
    }

    public static class Screen
    {
        public static int height = 1080;
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Application
    {
        // Set by Quit; the host then ends.
        public static bool quitCalled;

        public static void Quit() => quitCalled = true;
    }

    public enum KeyCode
    {
        Escape,
        Q,
        W,
        A,
        S,
        D,
        LeftShift,
        Alpha1,
        Alpha2,
        Keypad1,
        Keypad2,
        Mouse0,
        Mouse1
    }

    // The host sets the keys held and the mouse axes for each frame; the axes last one frame.
    public static class Input
    {
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !heldBefore.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !keys.Contains(key) && heldBefore.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;

        internal static void EndFrame()
        {
            heldBefore.Clear();
            heldBefore.UnionWith(keys);
            axes.Clear();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The host registers a builder for each scene number.
        public static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        public static int loaded = -1;
        internal static int next = -1;

        // At the end of the frame every object of the scene is destroyed and the scene is built anew.
        public static void LoadScene(int sceneBuildIndex) => next = sceneBuildIndex;
    }
}
