// Stand-in for UnityEngine.GameObject (Unity engine). Not the real library: written from the game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // Every GameObject ever made, in creation order; FindObjectsOfType walks this.
        internal static readonly List<GameObject> all = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Transform t = new Transform();
            t.gameObject = this;
            components.Add(t);
            all.Add(this);
        }

        // Host-facing: forgets every object and coroutine, as loading a new scene does.
        public static void ClearScene()
        {
            all.Clear();
            MonoBehaviour.running.Clear();
            MonoBehaviour.started.Clear();
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        /// <summary>
        /// Any int is stored in this stub, while Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf { get; private set; } = true;

        // Host-facing: a prefab and everything under it is kept out of the scene
        // (not found by FindObjectsOfType, Camera.main); Instantiate makes live copies.
        public bool isPrefab { get; set; }

        public bool activeInHierarchy
        {
            get
            {
                Transform p = transform.parent;
                return activeSelf && (p == null || p.gameObject.activeInHierarchy);
            }
        }

        internal bool IsLive
        {
            get
            {
                Transform t = transform;
                while (t.parent != null)
                {
                    t = t.parent;
                }
                return !t.gameObject.isPrefab;
            }
        }

        public void SetActive(bool value)
        {
            // Here activation only starts playOnAwake particle systems, while Unity also calls
            // OnEnable and OnDisable on the object's behaviours. Deactivating stops nothing.
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!was && activeInHierarchy)
            {
                ActivateParticles();
            }
        }

        // Unity starts particle systems with playOnAwake when their object becomes active.
        internal void ActivateParticles()
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
            {
                if (p.playOnAwake)
                {
                    p.Play(false);
                }
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            // This stub only constructs and attaches the component. AddComponent itself calls no
            // Awake or OnEnable, unlike Unity.
            Component c = (Component)Activator.CreateInstance(componentType);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
            {
                return default(T);
            }
            T own = GetComponent<T>();
            if (own != null)
            {
                return own;
            }
            foreach (Transform child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Collect(found, includeInactive);
            }
        }

        // Copies this object, its components (shallow) and its children, under parent.
        internal GameObject CloneTree(Transform parent)
        {
            GameObject clone = new GameObject(name);
            clone.layer = layer;
            clone.activeSelf = activeSelf;
            Transform src = transform;
            Transform dst = clone.transform;
            dst.position = src.position;
            dst.rotation = src.rotation;
            dst.localScale = src.localScale;
            if (parent != null)
            {
                dst.SetParent(parent);
            }
            for (int i = 1; i < components.Count; i++)
            {
                Component c = (Component)components[i].ShallowCopy();
                c.gameObject = clone;
                clone.components.Add(c);
            }
            foreach (Transform child in src.children)
            {
                child.gameObject.CloneTree(dst);
            }
            return clone;
        }
    }
}
