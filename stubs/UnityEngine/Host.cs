// A plain stand-in for the Unity engine, not Unity's code: the host's side of it, the player loop
// that Unity runs. Scenes are registered by name, messages are found by name, Awake goes to every
// object of a scene once it is built, Start before each one's first Update, fixed steps run in
// scaled time, coroutines resume after Update, and destroyed objects leave at the end of the frame.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public static readonly Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static bool quit;
        internal static string pending;
        static bool loading;
        static int frame;
        static float fixedTime;
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(System.Type, string), MethodInfo> messages = new Dictionary<(System.Type, string), MethodInfo>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float until;
            public int frame;
        }

        /// <summary>Every scene object goes; the scene is built, then every object gets Awake.</summary>
        public static void Load(string name)
        {
            objects.Clear();
            routines.Clear();
            Physics.overlaps.Clear();
            loading = true;
            scenes[name]();
            loading = false;
            foreach (Component c in All<Component>())
            {
                Send(c, "Awake");
            }
        }

        /// <summary>Keeps an object and its children out of the scene, as a prefab.</summary>
        public static void Prefab(GameObject go)
        {
            foreach (GameObject part in go.transform.Tree())
            {
                part.live = false;
                objects.Remove(part);
            }
        }

        public static List<T> All<T>() => objects.Where(o => !o.destroyed).SelectMany(o => o.components).OfType<T>().ToList();

        public static void Frame(float deltaTime)
        {
            frame++;
            Time.time += deltaTime * Time.timeScale;
            List<Component> fresh;
            while ((fresh = All<Component>().Where(c => !c.started).ToList()).Count > 0)
            {
                foreach (Component c in fresh)
                {
                    c.started = true;
                    Send(c, "Start");
                }
            }
            for (fixedTime += deltaTime * Time.timeScale; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
            {
                Broadcast("FixedUpdate");
                Physics.Step();
            }
            Broadcast("Update");
            foreach (Routine r in routines.ToList())
            {
                if (r.owner.gameObject.destroyed)
                {
                    routines.Remove(r);
                }
                else if (r.frame < frame && Time.time >= r.until)
                {
                    Resume(r);
                }
            }
            foreach (GameObject go in objects.Where(o => o.destroyed))
            {
                go.transform.parent = null;
            }
            objects.RemoveAll(o => o.destroyed);
            Input.pressed.Clear();
            if (pending != null)
            {
                string name = pending;
                pending = null;
                Load(name);
            }
        }

        internal static void Enter(GameObject go)
        {
            List<GameObject> parts = go.transform.Tree().ToList();
            foreach (GameObject part in parts)
            {
                part.live = true;
                objects.Add(part);
            }
            foreach (GameObject part in parts)
            {
                part.components.ForEach(Awake);
            }
        }

        internal static void Awake(Component c)
        {
            if (!loading)
            {
                Send(c, "Awake");
            }
        }

        static void Broadcast(string message)
        {
            foreach (Component c in All<Component>().Where(c => c.started))
            {
                Send(c, message);
            }
        }

        /// <summary>Calls the named method, private ones too; an exception is logged, as Unity does.</summary>
        internal static void Send(Component c, string message, params object[] args)
        {
            if (!messages.TryGetValue((c.GetType(), message), out MethodInfo method))
            {
                method = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                messages[(c.GetType(), message)] = method;
            }
            if (method == null || c.gameObject.destroyed)
            {
                return;
            }
            try
            {
                method.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                // Only the inner exception's type name and message go to standard error, with no
                // stack trace, whereas Unity's console log keeps the trace.
                System.Console.Error.WriteLine($"{c.GetType().Name}.{message}: {e.InnerException.GetType().Name}: {e.InnerException.Message}");
            }
        }

        internal static void Run(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Resume(r);
        }

        static void Resume(Routine r)
        {
            bool more;
            try
            {
                more = r.body.MoveNext();
            }
            catch (System.Exception e)
            {
                System.Console.Error.WriteLine(e);
                more = false;
            }
            if (!more)
            {
                routines.Remove(r);
                return;
            }
            r.frame = frame;
            // Any yielded value other than WaitForSeconds waits one frame here; Unity would run a
            // yielded IEnumerator as a nested coroutine and wait for it to end.
            r.until = Time.time + (r.body.Current is WaitForSeconds wait ? wait.seconds : 0f);
        }
    }
}
