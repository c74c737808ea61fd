// Stand-in of the Unity engine: the host side, in place of the player loop. The example and the
// tests register the scenes they build, load one, run frames and give taps through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 0.02f;
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, int frame)> routines = new List<(MonoBehaviour, IEnumerator, int)>();
        static int pendingScene = -1;
        internal static List<GameObject> Objects = new List<GameObject>();
        internal static int Frames;
        internal static bool Loading;

        public static int Scene { get; private set; }
        public static bool QuitRequested { get; internal set; }

        public static void Register(int index, Action build) => scenes[index] = build;

        internal static void RequestLoad(int index) => pendingScene = index;

        /// <summary>
        /// Replaces the scene with a new build of scene <paramref name="index"/>, then wakes its
        /// active objects, as Unity does once a scene's objects all stand.
        /// </summary>
        public static void Load(int index)
        {
            Objects = new List<GameObject>();
            routines.Clear();
            Physics.contacts.Clear();
            Scene = index;
            Loading = true;
            scenes[index]();
            Loading = false;
            foreach (GameObject root in Objects.Where(o => o.transform.parent == null).ToList())
                Awake(root);
            Console.WriteLine("scene " + index + " loaded");
        }

        /// <summary>
        /// One frame: FixedUpdate, the physics step, Update, then the coroutines whose time has
        /// come; a requested scene replaces this one at the end.
        /// </summary>
        public static void Frame()
        {
            Frames++;
            Send("FixedUpdate");
            Physics.Step();
            Send("Update");
            foreach (var r in routines.ToList())
            {
                if (r.frame > Frames && r.owner.gameObject.activeInHierarchy)
                    continue;
                routines.Remove(r);
                if (r.owner.gameObject.activeInHierarchy)
                    Resume(r.owner, r.routine);
            }
            Input.tap = null;
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                Load(index);
            }
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
                Frame();
        }

        /// <summary>
        /// A tap at a screen point, seen by Input for one frame.
        /// </summary>
        public static void Tap(float x, float y)
        {
            Input.tap = new Vector3(x, y, 0);
            Frame();
        }

        internal static void Awake(GameObject root)
        {
            foreach (Transform t in root.transform.Walk().Where(t => t.gameObject.activeInHierarchy).ToList())
                foreach (MonoBehaviour b in t.gameObject.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
                {
                    b.awoken = true;
                    b.Send("Awake");
                }
        }

        /// <summary>
        /// Start comes once, before the first FixedUpdate or Update of an active, enabled script.
        /// </summary>
        static void Send(string message)
        {
            foreach (MonoBehaviour b in Objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
            {
                if (b.isActiveAndEnabled && !b.started)
                {
                    b.started = true;
                    b.Send("Start");
                }
                if (b.isActiveAndEnabled)
                    b.Send(message);
            }
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            bool more = false;
            Guard(() => more = routine.MoveNext());
            if (more)
                routines.Add((owner, routine, Frames + (routine.Current is WaitForSeconds wait
                    ? Math.Max(1, (int)Math.Ceiling(wait.seconds / FrameTime - 0.001f)) : 1)));
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
        }
    }
}
