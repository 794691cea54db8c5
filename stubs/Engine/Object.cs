// Stand-in for the Unity engine's Object, GameObject and Component family: plain, with real
// hierarchy, activation and messaging (SendMessage/BroadcastMessage by method name).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string name_ = string.Empty;
        internal bool destroyed_;

        public virtual string name { get { return name_; } set { name_ = value; } }

        /// <summary>
        /// Only this conversion treats a destroyed object as gone; Unity also overloads == and !=,
        /// but here they compare references, so a destroyed object is still unequal to null.
        /// </summary>
        public static implicit operator bool(Object o) { return o != null && !o.destroyed_; }

        public static void Destroy(Object o)
        {
            // Takes effect at once here; Unity delays the actual destruction until after the
            // current Update loop, so the object stays usable for the rest of the frame.
            if (o is GameObject go) go.destroy();
            else if (o is Component c) c.gameObject.removeComponent(c);
            else if (o != null) o.destroyed_ = true;
        }

        /// <summary>Destroys the object after t seconds of frame time.</summary>
        public static void Destroy(Object o, float t) { Engine.destroyLater(o, t); }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components_ = new List<Component>();
        bool activeSelf_ = true;
        readonly Transform transform_;

        /// <summary>
        /// Any string is accepted here; Unity throws when a tag that is not defined in the project
        /// is assigned.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform_ = new Transform();
            transform_.gameObject_ = this;
            components_.Add(transform_);
            Engine.objects_.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return transform_; } }
        public bool activeSelf { get { return activeSelf_; } }
        public bool activeInHierarchy { get { return !destroyed_ && activeSelf_ && (transform_.parent == null || transform_.parent.gameObject.activeInHierarchy); } }

        /// <summary>Made on first use, as the scripts expect every object to have one.</summary>
        public Renderer renderer { get { return GetComponent<Renderer>() ?? AddComponent<Renderer>(); } }

        /// <summary>
        /// Activation only runs Awake across the tree; Unity also sends OnEnable and OnDisable,
        /// which this stub never calls.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelf_ == value) return;
            activeSelf_ = value;
            if (activeInHierarchy) Engine.awakeTree(this);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.objects_)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(string typeName) { return AddComponent(Engine.typeByName(typeName)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject_ = this;
            components_.Add(c);
            if (c is MonoBehaviour mb) Engine.behaviours_.Add(mb);
            if (activeInHierarchy) Engine.awake(c);
            return c;
        }

        public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components_)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string typeName)
        {
            foreach (Component c in components_)
                if (c.GetType().Name == typeName) return c;
            return null;
        }

        public T[] GetComponents<T>() { return components_.OfType<T>().ToArray(); }

        public Component[] GetComponentsInChildren(Type type)
        {
            var found = new List<Component>();
            foreach (GameObject go in transform_.selfAndDescendants())
                if (go.activeInHierarchy) found.AddRange(go.components_.Where(type.IsInstanceOfType));
            return found.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = activeInHierarchy && Engine.deliver(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject go in transform_.selfAndDescendants().ToList())
                if (go.activeInHierarchy && Engine.deliver(go, methodName, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        internal void removeComponent(Component c)
        {
            c.destroyed_ = true;
            components_.Remove(c);
        }

        internal void destroy()
        {
            foreach (GameObject go in transform_.selfAndDescendants().ToList())
            {
                go.destroyed_ = true;
                foreach (Component c in go.components_) c.destroyed_ = true;
                Engine.objects_.Remove(go);
            }
            transform_.parent = null;
        }
    }

    public class Component : Object
    {
        internal GameObject gameObject_;

        public GameObject gameObject { get { return gameObject_; } }
        public Transform transform { get { return gameObject_.transform; } }
        /// <summary>
        /// Adds a Renderer when the object has none, through GameObject.renderer; Unity's shortcut
        /// returns null instead.
        /// </summary>
        public Renderer renderer { get { return gameObject_.renderer; } }
        public string tag { get { return gameObject_.tag; } set { gameObject_.tag = value; } }
        public override string name { get { return gameObject_.name; } set { gameObject_.name = value; } }

        public T GetComponent<T>() where T : class { return gameObject_.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject_.GetComponent(type); }
        public Component GetComponent(string typeName) { return gameObject_.GetComponent(typeName); }
        public T[] GetComponents<T>() { return gameObject_.GetComponents<T>(); }
        public Component[] GetComponentsInChildren(Type type) { return gameObject_.GetComponentsInChildren(type); }

        public void SendMessage(string methodName) { gameObject_.SendMessage(methodName); }
        public void SendMessage(string methodName, SendMessageOptions options) { gameObject_.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value) { gameObject_.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject_.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName) { gameObject_.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObject_.BroadcastMessage(methodName, options); }
        public void BroadcastMessage(string methodName, object value) { gameObject_.BroadcastMessage(methodName, value); }
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { gameObject_.BroadcastMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken_;
        internal bool started_;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.startCoroutine(this, routine); }

        /// <summary>Starts the coroutine method of that name; only these can be stopped by name.</summary>
        public Coroutine StartCoroutine(string methodName) { return Engine.startCoroutine(this, methodName); }
        public void StopCoroutine(string methodName) { Engine.stopCoroutine(this, methodName); }
    }

    public class Transform : Component
    {
        Transform parent_;
        readonly List<Transform> children_ = new List<Transform>();

        /// <summary>
        /// Plain fields: unlike Unity, there is no split into local and world values, so setting
        /// parent or localScale never moves position.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 eulerAngles;

        public Transform parent
        {
            get { return parent_; }
            set
            {
                if (parent_ != null) parent_.children_.Remove(this);
                parent_ = value;
                if (parent_ != null) parent_.children_.Add(this);
                if (gameObject_.activeInHierarchy) Engine.awakeTree(gameObject_);
            }
        }

        public int childCount { get { return children_.Count; } }
        public Transform GetChild(int index) { return children_[index]; }

        /// <summary>A direct child of that name, active or not.</summary>
        public Transform FindChild(string name) { return children_.FirstOrDefault(t => t.name == name); }

        /// <summary>
        /// Adds the angles to eulerAngles without wrapping them; Unity composes a rotation and
        /// reports eulerAngles within 0 to 360 degrees.
        /// </summary>
        public void Rotate(float x, float y, float z) { eulerAngles = new Vector3(eulerAngles.x + x, eulerAngles.y + y, eulerAngles.z + z); }

        internal IEnumerable<GameObject> selfAndDescendants()
        {
            yield return gameObject_;
            foreach (Transform child in children_.ToList())
                foreach (GameObject go in child.selfAndDescendants()) yield return go;
        }
    }

    public class Renderer : Component
    {
        Material material_;

        public bool enabled { get; set; } = true;

        /// <summary>The renderer's own material, made on first use.</summary>
        public Material material
        {
            get { return material_ ?? (material_ = new Material()); }
            set { material_ = value; }
        }
    }
}
