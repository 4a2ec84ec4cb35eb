// Stand-in for Unity's player loop, the stand-in's one piece of its own: it holds the scene's
// objects and runs their scripts in frames of 0.02 s: Start once, FixedUpdate while time runs,
// Update, InvokeRepeating timers and coroutines on scaled time, then LateUpdate.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class FrameLoop
    {
        public const float frameTime = 0.02f;
        internal static List<GameObject> objects = new List<GameObject>();
        static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static List<Job> jobs = new List<Job>();

        // A coroutine, or a method that InvokeRepeating calls, due when wait has run down.
        class Job
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public string method;
            public float wait, rate;
        }

        public static void Run(float seconds)
        {
            for (int frame = (int)System.Math.Round(seconds / frameTime); frame > 0; frame--)
                Frame();
        }

        static void Frame()
        {
            Time.deltaTime = frameTime * Time.timeScale;
            Time.timeSinceLevelLoad += Time.deltaTime;
            StartNew();
            if (Time.timeScale > 0)
                Call("FixedUpdate");
            Call("Update");
            foreach (Job job in jobs.ToList())
                if (!job.owner.destroyed && job.owner.gameObject.activeSelf && (job.wait -= Time.deltaTime) <= 0)
                {
                    if (job.routine != null)
                        Step(job);
                    else
                    {
                        Invoke(job.owner, job.method);
                        job.wait += job.rate;
                    }
                }
            Call("LateUpdate");
        }

        static List<MonoBehaviour> Behaviours() => objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        // Runs Start on the scripts that have not had it; the host calls it before it hands in an
        // event, since a script has always started before input reaches it.
        public static void StartNew()
        {
            foreach (MonoBehaviour behaviour in Behaviours())
                if (started.Add(behaviour))
                    Invoke(behaviour, "Start");
        }

        static void Call(string method)
        {
            foreach (MonoBehaviour behaviour in Behaviours())
                if (!behaviour.destroyed)
                    Invoke(behaviour, method);
        }

        // Calls the method whatever its access; an IEnumerator that it returns runs as a coroutine.
        internal static bool Invoke(MonoBehaviour behaviour, string method, object value = null)
        {
            MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info == null)
                return false;
            if (info.Invoke(behaviour, info.GetParameters().Length == 0 ? null : new[] { value }) is IEnumerator routine)
                StartCoroutine(behaviour, routine);
            return true;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Job job = new Job { owner = owner, routine = routine };
            jobs.Add(job);
            Step(job);
        }

        // Runs the coroutine to its next yield: null waits a frame, WaitForSeconds its seconds.
        static void Step(Job job)
        {
            if (job.routine.MoveNext())
                job.wait = job.routine.Current is WaitForSeconds delay ? delay.seconds : 0;
            else
                jobs.Remove(job);
        }

        internal static void InvokeRepeating(MonoBehaviour owner, string method, float time, float rate) => jobs.Add(new Job { owner = owner, method = method, wait = time, rate = rate });

        internal static void Clear()
        {
            objects.Clear();
            started.Clear();
            jobs.Clear();
            Time.timeSinceLevelLoad = 0;
        }
    }
}
