// Plain stand-in for the Unity engine's GameObject: components, tags and activation, with the
// Awake, OnEnable and OnDisable messages the engine sends when an object is switched on or off.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool keep;

        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            all.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                if (Host.loading)
                {
                    Host.toWake.Add(behaviour);
                }
                else if (activeInHierarchy)
                {
                    Host.Wake(behaviour);
                }
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        internal List<GameObject> Tree()
        {
            List<GameObject> tree = new List<GameObject> { this };
            foreach (Transform child in transform.children)
            {
                tree.AddRange(child.gameObject.Tree());
            }
            return tree;
        }

        internal IEnumerable<MonoBehaviour> Behaviours()
        {
            return components.OfType<MonoBehaviour>().ToList();
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value || destroyed)
            {
                return;
            }
            List<GameObject> tree = Tree();
            List<bool> was = tree.Select(go => go.activeInHierarchy).ToList();
            activeSelf = value;
            if (Host.loading)
            {
                return;
            }
            for (int i = 0; i < tree.Count; i++)
            {
                if (tree[i].activeInHierarchy == was[i])
                {
                    continue;
                }
                foreach (MonoBehaviour behaviour in tree[i].Behaviours())
                {
                    if (value)
                    {
                        Host.Wake(behaviour);
                    }
                    else if (behaviour.awoken && behaviour.enabled)
                    {
                        Host.Send(behaviour, "OnDisable");
                    }
                }
            }
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // Any tag string is accepted, and a tag with no active match gives null; Unity throws
            // when the tag is not defined in its tag list.
            return all.FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);
        }
    }
}
