// A plain stand-in for the Unity engine, not Unity's code: objects, components, transforms and
// coroutines, with only the members that the game's scripts, the example and the tests call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, (position, rotation));

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null);

        /// <summary>
        /// Clones the whole hierarchy with its components and field values; references into the
        /// hierarchy point at the clones. The clone takes the pose, if one is given, and is then
        /// put in the scene, where it gets Awake at once.
        /// </summary>
        static T Clone<T>(T original, (Vector3 position, Quaternion rotation)? pose) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            foreach (GameObject go in source.transform.Tree())
            {
                var copy = new GameObject { name = go.name, layer = go.layer };
                map[go] = copy;
                foreach (Component c in go.components)
                {
                    var cc = (Component)System.Activator.CreateInstance(c.GetType(), true);
                    cc.gameObject = copy;
                    copy.components.Add(cc);
                    map[c] = cc;
                }
            }
            foreach (var pair in map.Where(p => p.Key is Component))
            {
                for (var t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    // Every instance field is copied, private and unserialized ones included,
                    // whereas Unity's Instantiate copies only serialized fields.
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
                    }
                }
            }
            var clone = (GameObject)map[source];
            clone.name += "(Clone)";
            clone.transform.parentTransform = null;
            if (pose != null)
            {
                clone.transform.position = pose.Value.position;
                clone.transform.rotation = pose.Value.rotation;
            }
            Host.Enter(clone);
            return (T)map[original];
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (value is Material m)
            {
                return new Material { color = m.color };
            }
            // An array is not a generic type, so an array field stays shared with the original,
            // whereas Unity gives the clone its own copy of a serialized array.
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)System.Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }

        /// <summary>Marks the object and its children; they leave the scene at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            // A component fails this cast with InvalidCastException, whereas Unity's Destroy
            // removes just that component.
            foreach (GameObject go in ((GameObject)obj).transform.Tree())
            {
                go.destroyed = true;
            }
        }
    }

    public class GameObject : Object
    {
        public int layer;
        internal readonly List<Component> components = new List<Component>();
        internal bool live;
        internal bool destroyed;

        internal GameObject() { }

        /// <summary>A new object is part of the scene; Host.Prefab keeps one out of it.</summary>
        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Host.Enter(this);
        }

        public Transform transform => (Transform)components[0];

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (live)
            {
                Host.Awake(c);
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        internal bool started;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// This returns nothing, whereas Unity returns a Coroutine object that StopCoroutine can
        /// take.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Host.Run(this, routine);
    }

    /// <summary>Local values are kept; world values follow the parent.</summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => parentTransform;
            // Local values stay, so the world pose follows the new parent, whereas Unity's parent
            // setter keeps the world pose and recomputes the local values.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        internal Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition);
            set
            {
                if (parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 scale = parent.lossyScale;
                localPosition = Vector3.Scale(Quaternion.Inverse(parent.rotation) * (value - parent.position), new Vector3(1f / scale.x, 1f / scale.y, 1f / scale.z));
            }
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        internal IEnumerable<GameObject> Tree() => children.SelectMany(c => c.Tree()).Prepend(gameObject);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        internal const float fixedDeltaTime = 0.02f;
        /// <summary>
        /// Time.time is a writable field here, read-only in Unity, and Host.Frame advances it.
        /// </summary>
        public static float time;
        public static float timeScale = 1f;
    }

    public static class Application
    {
        public static void Quit() => Host.quit = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the end of the frame the scene goes and the one registered under this name is built.</summary>
        public static void LoadScene(string sceneName) => Host.pending = sceneName;
    }
}
