// Stand-in for the Unity engine, which no registry serves: the scene, the frame, time, input, the log and
// scene loading. host/ registers the scenes and drives the frames.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static readonly Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();
        internal static double time;
        internal static string sceneToLoad;
        static readonly List<(IEnumerator routine, double resume)> coroutines = new List<(IEnumerator, double)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void Load(string scene)
        {
            objects.Clear();
            coroutines.Clear();
            touching.Clear();
            scenes[scene]();
        }

        // One frame: Start where it has not run, Update, coroutines, OnTriggerEnter2D for the pairs of
        // colliders that have begun to overlap, then what was destroyed leaves, then a scene loads.
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject o in objects.ToArray())
            {
                foreach (Component c in o.components)
                {
                    if (c is MonoBehaviour behaviour) behaviours.Add(behaviour);
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours) Call(behaviour, "Update");
            foreach (var coroutine in coroutines.ToArray())
            {
                if (coroutine.resume > time) continue;
                coroutines.Remove(coroutine);
                Run(coroutine.routine);
            }
            Triggers();
            objects.RemoveAll(o => o.destroyAt <= time);
            if (sceneToLoad != null)
            {
                string scene = sceneToLoad;
                sceneToLoad = null;
                Load(scene);
            }
        }

        // Runs a coroutine to its next yield; it resumes in the first frame after the wait.
        internal static void Run(IEnumerator routine)
        {
            if (!routine.MoveNext()) return;
            double wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
            coroutines.Add((routine, time + wait + 1e-9));
        }

        static void Triggers()
        {
            List<Collider2D> colliders = new List<Collider2D>();
            foreach (GameObject o in objects)
            {
                Collider2D collider = o.GetComponent<Collider2D>();
                if (collider != null && collider.enabled) colliders.Add(collider);
            }
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Vector3 pa = a.transform.position, pb = b.transform.position;
                    if (Mathf.Abs(pa.x - pb.x) >= 1 || Mathf.Abs(pa.y - pb.y) >= 1) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    foreach (Component c in a.gameObject.components.ToArray()) Call(c, "OnTriggerEnter2D", b);
                    foreach (Component c in b.gameObject.components.ToArray()) Call(c, "OnTriggerEnter2D", a);
                }
            }
            touching = now;
        }

        // Start, Update and OnTriggerEnter2D are private in the scripts, so they are found by name.
        static void Call(Component component, string method, params object[] arguments)
        {
            MethodInfo info = component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            info?.Invoke(component, arguments);
        }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    // Mouse button 0 only; host/ sets the state before each frame.
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool buttonDown, button, buttonUp;

        public static bool GetMouseButtonDown(int b) { return b == 0 && buttonDown; }
        public static bool GetMouseButton(int b) { return b == 0 && button; }
        public static bool GetMouseButtonUp(int b) { return b == 0 && buttonUp; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.WriteLine(message);
        }
    }

    public static class Application
    {
        // The scene loads at the end of the frame.
        public static void LoadLevel(string name)
        {
            Engine.sceneToLoad = name;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
