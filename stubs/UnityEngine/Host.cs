// A plain stand-in for the Unity engine: the frame loop and scene loading, driven by the host program.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>The host's side: registers scene builders, sets input and runs frames.</summary>
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();

        private static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();

        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static int activeScene;

        internal static int? pendingLoad;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        public static void RegisterScene(int buildIndex, Action build)
        {
            builders[buildIndex] = build;
        }

        public static void SetAxis(string axisName, float value)
        {
            Input.axes[axisName] = value;
        }

        /// <summary>The key is down in the next frame only.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.pressed.Add(key);
        }

        /// <summary>Destroys every object, kept ones too, and builds index 0.</summary>
        public static void NewGame()
        {
            Unload(true);
            Physics.Clear();
            Input.axes.Clear();
            Input.pressed.Clear();
            QuitRequested = false;
            pendingLoad = null;
            Load(0);
        }

        public static void RunFrame()
        {
            StartScripts();
            // FixedUpdate runs exactly once per frame here, unlike Unity, which runs it zero or
            // more times per frame on a fixed timestep.
            Broadcast("FixedUpdate");
            Physics.Step();
            Broadcast("Update");
            Broadcast("LateUpdate");
            Input.pressed.Clear();
            if (pendingLoad is int buildIndex)
            {
                pendingLoad = null;
                Unload(false);
                Load(buildIndex);
            }
        }

        /// <summary>Awake, then Start, for the scripts of active objects that have not had them.</summary>
        private static void StartScripts()
        {
            List<MonoBehaviour> scripts = Scripts();
            foreach (MonoBehaviour script in scripts)
            {
                if (!script.awoken && script.gameObject.activeInHierarchy)
                {
                    script.awoken = true;
                    Call(script, "Awake");
                }
            }
            foreach (MonoBehaviour script in scripts)
            {
                if (script.awoken && !script.started && script.gameObject.activeInHierarchy)
                {
                    script.started = true;
                    Call(script, "Start");
                }
            }
        }

        private static void Unload(bool everything)
        {
            foreach (GameObject obj in objects.ToArray())
            {
                if (obj.transform.parent == null && (everything || !obj.kept))
                {
                    obj.Remove();
                }
            }
        }

        private static void Load(int buildIndex)
        {
            activeScene = buildIndex;
            builders[buildIndex]();
            StartScripts();
        }

        private static List<MonoBehaviour> Scripts()
        {
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (GameObject obj in objects)
            {
                foreach (Component component in obj.Components)
                {
                    if (component is MonoBehaviour script)
                    {
                        scripts.Add(script);
                    }
                }
            }
            return scripts;
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour script in Scripts())
            {
                if (script.started && script.gameObject.activeInHierarchy)
                {
                    Call(script, message);
                }
            }
        }

        /// <summary>Calls the message on the started scripts of an active object.</summary>
        internal static void Send(GameObject obj, string message, object argument)
        {
            foreach (Component component in obj.Components)
            {
                if (component is MonoBehaviour script && script.started && obj.activeInHierarchy)
                {
                    Call(script, message, argument);
                }
            }
        }

        private static void Call(MonoBehaviour script, string message, params object[] arguments)
        {
            Type type = script.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo method))
            {
                method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(type, message)] = method;
            }
            try
            {
                method?.Invoke(script, arguments);
            }
            catch (TargetInvocationException e)
            {
                // The script's exception is rethrown and ends the frame, unlike Unity, which logs
                // it and goes on with the other scripts.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        /// <summary>
        /// Only the build index is kept here; Unity's Scene also carries a name, a path and a load
        /// state.
        /// </summary>
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Loads at the end of this frame: all but the kept objects go, and the index's builder runs again.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            // The load happens after this frame's LateUpdate; Unity also defers it, finishing the
            // load in the next frame.
            Host.pendingLoad = sceneBuildIndex;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = Host.activeScene };
        }
    }
}
