// Stand-in of the Unity engine: objects, game objects, components and their transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Destroys the object at the end of the frame, or after delay seconds.
        /// </summary>
        public static void Destroy(Object obj, float delay = 0.0f)
        {
            Engine.pendingDestroys.Add((obj, Time.time + delay));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? ((Component)target).gameObject).kept = true;
        }

        public static GameObject Instantiate(GameObject original)
        {
            return Engine.Copy(original);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Engine.Copy(original);
            copy.transform.position = position;
            // The rotation argument is ignored here because the copy's angles are set to zero,
            // whereas Unity gives the copy that rotation.
            copy.transform.eulerAngles = Vector3.zero;
            return copy;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Live<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool kept;

        public string tag = "Untagged";
        public int layer;

        public Transform transform { get; private set; }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            Engine.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Activating an object calls Awake on its components that have not woken yet.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            Engine.Awaken(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.requiredType) == null)
                {
                    AddComponent(require.requiredType);
                }
            }
            if (componentType == typeof(RectTransform))
            {
                return ReplaceTransform();
            }
            Component component = Attach((Component)Activator.CreateInstance(componentType, true));
            Engine.Awaken(this);
            return component;
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        // UI objects hold a RectTransform in place of their Transform.
        RectTransform ReplaceTransform()
        {
            Transform old = transform;
            RectTransform rect = new RectTransform { position = old.position, eulerAngles = old.eulerAngles };
            components[components.IndexOf(old)] = rect;
            rect.gameObject = this;
            transform = rect;
            rect.SetParent(old.parent);
            old.SetParent(null);
            foreach (Transform child in old.children.ToArray())
            {
                child.SetParent(rect);
            }
            return rect;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that no active object carries gives null here, whereas Unity throws for a tag
            // that is not defined in the project.
            return Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.tag == tag);
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// Positions and angles are kept per object and do not follow the parent, whereas in Unity
        /// moving or turning a parent carries its children with it.
        /// </summary>
        public Vector3 position { get; set; }
        public Vector3 eulerAngles { get; set; }
        public Transform parent { get; private set; }

        /// <summary>
        /// The local x axis after the rotation, turned about z, then x, then y.
        /// </summary>
        public Vector3 right
        {
            get
            {
                Vector3 r = eulerAngles * Mathf.Deg2Rad;
                float sx = Mathf.Sin(r.x), cx = Mathf.Cos(r.x), sy = Mathf.Sin(r.y), cy = Mathf.Cos(r.y), sz = Mathf.Sin(r.z), cz = Mathf.Cos(r.z);
                return new Vector3(cz * cy + sz * sx * sy, sz * cx, -cz * sy + sz * sx * cy);
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform parent)
        {
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100.0f, 100.0f);
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        /// <summary>
        /// Runs the routine to its first yield now, and on from there each frame.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            Engine.Resume(coroutine);
            return coroutine;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int frame;
        internal float wakeTime;
        internal Coroutine waitFor;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type requiredType;

        public RequireComponent(Type requiredComponent)
        {
            requiredType = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
