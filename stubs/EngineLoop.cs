// Stand-in for the game engine's player loop, for the host only: it keeps the scene's objects, runs
// frames of 1/60 s (Start, Update, LateUpdate, due Invokes, coroutines), finds engine messages by
// name, private ones too, and empties the scene between runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float due;
            public float repeat;
        }

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float wake;
        }

        private const float FrameTime = 1f / 60f;
        private const float Epsilon = 0.0001f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static int frameCount;

        /// <summary>
        /// Runs frames for the given seconds.
        /// </summary>
        public static void Step(float seconds)
        {
            for (int i = Mathf.RoundToInt(seconds * 60f); i > 0; i--)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            frameCount++;
            // Time advances by exactly 1/60 s per frame, unlike Unity, where deltaTime is the
            // measured frame time.
            Time.time = frameCount * FrameTime;
            Time.deltaTime = FrameTime;
            foreach (MonoBehaviour b in Running())
            {
                if (!b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in Running())
            {
                Send(b, "Update");
            }
            foreach (MonoBehaviour b in Running())
            {
                Send(b, "LateUpdate");
            }
            foreach (Invocation i in invokes.Where(i => i.due <= Time.time + Epsilon).OrderBy(i => i.due).ToArray())
            {
                if (!invokes.Contains(i))
                {
                    continue;
                }
                if (i.repeat > 0f && i.target != null)
                {
                    i.due += i.repeat;
                }
                else
                {
                    invokes.Remove(i);
                }
                if (i.target != null)
                {
                    Send(i.target, i.method);
                }
            }
            // Coroutines resume here after LateUpdate and the invokes, whereas Unity resumes a
            // coroutine that yielded null after Update and before LateUpdate.
            foreach (Routine r in routines.ToArray())
            {
                if (r.wake <= Time.time + Epsilon)
                {
                    routines.Remove(r);
                    Resume(r);
                }
            }
        }

        /// <summary>
        /// Destroys every object, forgets invokes and coroutines, and sets time back to 0.
        /// </summary>
        public static void Clear()
        {
            foreach (GameObject go in objects.ToArray())
            {
                Object.Destroy(go);
            }
            invokes.Clear();
            routines.Clear();
            Resources.Clear();
            frameCount = 0;
            Time.time = 0f;
            Time.deltaTime = 0f;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        private static MonoBehaviour[] Running()
        {
            return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components)
                .OfType<MonoBehaviour>().Where(b => b.enabled).ToArray();
        }

        /// <summary>
        /// Runs a coroutine to its next yield; a coroutine stops when its object is gone or inactive.
        /// </summary>
        internal static void Resume(Routine r)
        {
            if (r.owner == null || !r.owner.gameObject.activeInHierarchy || !r.body.MoveNext())
            {
                return;
            }
            // Every yield other than WaitForSeconds waits exactly one frame here, whereas Unity
            // waits for a yielded IEnumerator to run to its end.
            r.wake = Time.time + (r.body.Current is WaitForSeconds w ? w.seconds : FrameTime);
            routines.Add(r);
        }

        /// <summary>
        /// Calls a method of the behaviour by name, private ones and those of base classes too.
        /// </summary>
        internal static object Send(MonoBehaviour target, string name, object arg = null)
        {
            if (target == null)
            {
                return null;
            }
            Type type = target.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                }
                methods[(type, name)] = method;
            }
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                // An exception escapes the frame and stops it, whereas Unity logs it and goes on
                // with the other scripts.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
