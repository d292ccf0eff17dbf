// Stand-in for the Unity player loop, physics, scene loading and renderer: the host (example/) registers
// scenes and runs frames; the scripts' own code does the work. Box colliders only, no rigid bodies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameSeconds = 0.02f;
        /// <summary>The objects of the loaded scene, active or not.</summary>
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Call> invokes = new List<Call>();
        static readonly List<Routine> routines = new List<Routine>();
        static List<Action> later = new List<Action>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static float time;
        static float fixedTime;
        static int frame;
        internal static Action pendingScene;

        internal class Call { public MonoBehaviour owner; public string method; public float at, rate; }
        class Routine { public MonoBehaviour owner; public IEnumerator routine; public float at; public int frame; }

        /// <summary>Takes a built object and its children out of the scene, to serve as a prefab.</summary>
        public static GameObject MakePrefab(GameObject prefab)
        {
            objects.Remove(prefab);
            foreach (Transform child in prefab.transform) MakePrefab(child.gameObject);
            return prefab;
        }

        internal static void Clear()
        {
            objects.Clear();
            invokes.Clear();
            routines.Clear();
            later.Clear();
            touching.Clear();
        }

        internal static void Later(Action action) => later.Add(action);

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameSeconds); i > 0; i--) Frame();
        }

        /// <summary>One frame of 0.02 s real time: fixed steps every 0.02 s of game time, then Update.</summary>
        public static void Frame()
        {
            if (pendingScene != null)
            {
                Action load = pendingScene;
                pendingScene = null;
                load();
            }
            frame++;
            List<Action> due = later;
            later = new List<Action>();
            due.ForEach(a => a());
            float step = FrameSeconds * Time.timeScale;
            for (time += step; fixedTime + FrameSeconds <= time + 1e-4f; fixedTime += FrameSeconds)
            {
                Time.deltaTime = FrameSeconds;
                Broadcast("FixedUpdate");
                PhysicsStep();
            }
            Time.deltaTime = step;
            Broadcast("Update");
            foreach (Call call in invokes.ToList())
                if (time >= call.at && call.owner.gameObject.activeInHierarchy && invokes.Contains(call))
                {
                    if (call.rate > 0) call.at += call.rate; else invokes.Remove(call);
                    Send(call.owner, call.method);
                }
            foreach (Routine r in routines.ToList())
                if (!Resume(r)) routines.Remove(r);
        }

        // Coroutines of inactive objects stop.
        static bool Resume(Routine r) => r.owner.gameObject.activeInHierarchy && (frame <= r.frame || time < r.at || Step(r));

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { owner = owner, routine = routine };
            if (Step(r)) routines.Add(r);
        }

        static bool Step(Routine r)
        {
            try
            {
                if (!r.routine.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Debug.Log(e);
                return false;
            }
            r.frame = frame;
            // Only WaitForSeconds delays here, on scaled game time; any other yielded value, a
            // nested coroutine or WaitForFixedUpdate included, resumes on the next frame, unlike
            // Unity, which waits for those.
            r.at = time + (r.routine.Current is WaitForSeconds wait ? wait.seconds : 0);
            return true;
        }

        static void Broadcast(string message)
        {
            List<MonoBehaviour> live = objects.Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
            foreach (MonoBehaviour b in live.Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (MonoBehaviour b in live) Send(b, message);
        }

        /// <summary>Sends a message to every enabled behaviour of an active object, as Unity does.</summary>
        internal static void Send(GameObject target, string message, params object[] args)
        {
            foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList())
                if (b.enabled) Send(b, message, args);
        }

        static void Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo m = Method(b.GetType(), message);
            if (m == null || !b.gameObject.activeInHierarchy) return;
            try
            {
                m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name);
                methods[(type, name)] = m;
            }
            return m;
        }

        static List<Collider> ActiveColliders(int layerMask = -1) => objects
            .Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0)
            .SelectMany(o => o.components.OfType<Collider>()).ToList();

        /// <summary>The collider's box in world space, as its smallest and largest corner.</summary>
        internal static (Vector3, Vector3) Bounds(Collider c)
        {
            Quaternion q = c.transform.rotation;
            Vector3 centre = c.transform.position + q * c.center, half = c.size * 0.5f, extent = Vector3.zero;
            foreach (Vector3 axis in new[] { new Vector3(half.x, 0, 0), new Vector3(0, half.y, 0), new Vector3(0, 0, half.z) })
            {
                Vector3 v = q * axis;
                extent += new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
            }
            return (centre - extent, centre + extent);
        }

        static bool Related(Transform a, Transform b)
        {
            for (Transform t = a; t != null; t = t.parent) if (t == b) return true;
            for (Transform t = b; t != null; t = t.parent) if (t == a) return true;
            return false;
        }

        /// <summary>Colliders that start or stop overlapping send trigger or collision messages to both objects.</summary>
        static void PhysicsStep()
        {
            // Any two overlapping boxes report here, with no rigid body needed and nothing pushed
            // apart, unlike Unity, where messages need a rigid body on one side and solid
            // colliders stop each other; stay and collision-exit messages are never sent.
            List<Collider> colliders = ActiveColliders();
            var boxes = colliders.Select(Bounds).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var ((amin, amax), (bmin, bmax)) = (boxes[i], boxes[j]);
                    // Boxes are compared as world-aligned envelopes, so a box turned 45 degrees
                    // touches more than in Unity, which tests the turned box itself.
                    if (amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z
                        && !Related(colliders[i].transform, colliders[j].transform))
                        now.Add(colliders[i].id < colliders[j].id ? (colliders[i], colliders[j]) : (colliders[j], colliders[i]));
                }
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)))
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a.gameObject, "OnTriggerEnter", b);
                    Send(b.gameObject, "OnTriggerEnter", a);
                }
                else
                {
                    Send(a.gameObject, "OnCollisionEnter", new Collision { collider = b });
                    Send(b.gameObject, "OnCollisionEnter", new Collision { collider = a });
                }
            foreach (var (a, b) in touching.Where(p => !now.Contains(p)))
                if ((a.isTrigger || b.isTrigger) && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
                {
                    Send(a.gameObject, "OnTriggerExit", b);
                    Send(b.gameObject, "OnTriggerExit", a);
                }
            touching = now;
        }

        /// <summary>The nearest collider on the ray; one that the ray starts inside is not hit.</summary>
        internal static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            direction = direction * (1 / direction.magnitude);
            foreach (Collider c in ActiveColliders(layerMask))
            {
                var (min, max) = Bounds(c);
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
                float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
                for (int i = 0; i < 3; i++)
                {
                    if (Math.Abs(d[i]) < 1e-6f)
                    {
                        if (o[i] <= lo[i] || o[i] >= hi[i]) far = float.NegativeInfinity;
                        continue;
                    }
                    float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near >= 0 && near <= far && near <= maxDistance && (hit.collider == null || near < hit.distance))
                    hit = new RaycastHit { collider = c, distance = near };
            }
            return hit.collider != null;
        }

        /// <summary>The renderer stand-in: the screen as text.</summary>
        public static string Show()
        {
            var screen = new StringBuilder();
            foreach (GameObject o in objects.Where(o => o.activeInHierarchy))
            {
                foreach (Component c in o.components.Where(c => c.Shown != null)) screen.AppendLine(c.Shown);
                if (o.tag == "car" || o.tag == "man") screen.AppendLine(o.tag + " " + o.name + " at " + o.transform.position);
            }
            return screen.ToString();
        }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Engine.Raycast(origin, direction, out hitInfo, maxDistance, layerMask);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();

        /// <summary>The host's part: a scene by name, whose build index is its order.</summary>
        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        /// <summary>
        /// An unregistered name gives index -1 and throws ArgumentOutOfRangeException, unlike
        /// Unity, which logs an error and loads nothing.
        /// </summary>
        public static void LoadScene(string sceneName) => LoadScene(scenes.FindIndex(s => s.name == sceneName));

        /// <summary>Takes effect at the next frame and replaces every object.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Action build = scenes[sceneBuildIndex].build;
            Engine.pendingScene = () =>
            {
                Engine.Clear();
                Application.loadedLevel = sceneBuildIndex;
                build();
            };
        }
    }
}
