// Unity stand-in: UnityEngine.GameObject, a node of the scene with components and children.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        private readonly List<Component> _components = new List<Component>();
        internal bool Persistent;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(new RectTransform());
            SceneManager.Roots.Add(this);
            foreach (var type in components.Where(type => type != typeof(RectTransform)))
            {
                AddComponent(type);
            }
        }

        public Transform transform
        {
            get { return (Transform)_components[0]; }
        }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only flips the flag; unlike Unity, no OnEnable, OnDisable or first Awake is sent to
            // components.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType);
            Attach(component);
            // Only Awake is sent, and only when active; Unity also sends OnEnable and later Start.
            if (activeInHierarchy)
            {
                (component as MonoBehaviour)?.Send("Awake");
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return _components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Walk(includeInactive).SelectMany(node => node._components.OfType<T>()).ToArray();
        }

        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (!includeInactive && !activeSelf)
            {
                return Enumerable.Empty<GameObject>();
            }
            return new[] { this }.Concat(transform.Children.ToList().SelectMany(child => child.gameObject.Walk(includeInactive)));
        }

        internal GameObject Clone(Transform parent)
        {
            // The copy keeps the same name and its components get no Awake, unlike Unity's
            // Instantiate, which adds a (Clone) suffix and wakes the active copy's scripts.
            var copy = new GameObject(name) { activeSelf = activeSelf };
            copy.transform.SetParent(parent, false);
            foreach (var component in _components.Skip(1))
            {
                copy.Attach(component.Clone());
            }
            foreach (var child in transform.Children.ToList())
            {
                child.gameObject.Clone(copy.transform);
            }
            return copy;
        }

        internal void Detach(Component component)
        {
            _components.Remove(component);
        }

        internal override void OnDestroyed()
        {
            foreach (var child in transform.Children.ToList())
            {
                Destroy(child.gameObject);
            }
            foreach (var component in _components.ToList())
            {
                Destroy(component);
            }
            SceneManager.Roots.Remove(this);
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            _components.Add(component);
        }
    }
}
