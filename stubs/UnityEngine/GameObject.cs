// Stand-in for the engine's (Unity's) GameObject and components, written from what the project calls:
// components looked up by type (interfaces too), activation, and the life-cycle messages on waking.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        private readonly List<Component> _components = new List<Component>();

        internal bool _activeSelf = true;
        internal bool _isPrefab;
        internal SceneManagement.Scene _scene;

        public Transform transform { get; }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public GameObject gameObject => this;

        internal IReadOnlyList<Component> Components => _components;

        /// <summary>
        /// A new GameObject lives in the scene that is loading, or in the active one.
        /// </summary>
        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, register: true) { }

        public GameObject(string name, params Type[] components) : this(name, register: true)
        {
            foreach (var type in components) AddComponent(type);
        }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            transform = new Transform();
            transform.Attach(this);
            _components.Add(transform);
            _scene = SceneManagement.SceneManager.CurrentScene;
            if (register) Engine.Register(this);
        }

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy =>
            _activeSelf && !_destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// True for objects that take part in frames: not destroyed, and not part of a prefab asset.
        /// </summary>
        internal bool IsLive => !_destroyed && !transform.root.gameObject._isPrefab;

        public SceneManagement.Scene scene => transform.root.gameObject._scene;

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            var wasActive = activeInHierarchy;
            _activeSelf = value;
            if (!wasActive && activeInHierarchy) Wake();
            else if (wasActive && !activeInHierarchy) Disable();
        }

        /// <summary>
        /// Awake then OnEnable on every component of the active hierarchy that has not had them yet.
        /// </summary>
        internal void Wake()
        {
            if (!IsLive || !activeInHierarchy) return;
            var behaviours = GetComponentsInChildren<Component>().ToList();
            foreach (var component in behaviours) component.Awaken();
            foreach (var component in behaviours) component.EnableIfNeeded();
        }

        private void Disable()
        {
            foreach (var component in GetComponentsInChildren<Component>(true))
                component.DisableIfNeeded();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            var component = AttachComponent(componentType, initialise: true);
            if (IsLive && activeInHierarchy)
            {
                component.Awaken();
                component.EnableIfNeeded();
            }
            return component;
        }

        internal Component AttachComponent(Type componentType, bool initialise)
        {
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only two required types are read here, while Unity's RequireComponent can also
                // name a third, which this stub never adds.
                foreach (var type in new[] { required.m_Type0, required.m_Type1 })
                    if (type != null && GetComponent(type) is null) AddComponent(type);
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.Attach(this);
            if (initialise) FieldSerializer.InitialiseDefaults(component);
            _components.Add(component);
            return component;
        }

        internal void RemoveComponent(Component component) => _components.Remove(component);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => _components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>() => _components.Where(c => !c._destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        /// <summary>
        /// Depth first, in hierarchy order; inactive objects only when asked for.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, found, includeInactive);
            return found.ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) =>
            GetComponentsInChildren<Component>(includeInactive).Where(type.IsInstanceOfType).ToArray();

        private static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go._components.Where(c => !c._destroyed).OfType<T>());
            foreach (var child in go.transform.Children) Collect(child.gameObject, found, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            // Inactive parents are searched too here, while Unity's GetComponentInParent, unless
            // asked to include inactive ones, searches only active GameObjects.
            for (var t = transform; !(t is null); t = t.parent)
            {
                var component = t.gameObject.GetComponent<T>();
                if (component != null) return component;
            }
            return default;
        }

        internal void MarkDestroyed()
        {
            foreach (var child in transform.Children.ToList()) child.gameObject.MarkDestroyed();
            foreach (var component in _components.ToList()) component.DestroyComponent();
            _destroyed = true;
        }
    }

    public class Component : Object
    {
        private GameObject _gameObject;

        public GameObject gameObject => _gameObject;
        public virtual Transform transform => _gameObject.transform;
        public string tag => _gameObject.tag;

        internal bool _awoken;
        internal bool _enabledCalled;
        internal bool _started;

        internal void Attach(GameObject go)
        {
            _gameObject = go;
            name = go.name;
        }

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => _gameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => _gameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();

        internal virtual bool IsEnabledSelf => true;

        internal void Awaken()
        {
            if (_awoken) return;
            _awoken = true;
            Engine.SendMessage(this, "Awake");
        }

        internal void EnableIfNeeded()
        {
            if (_enabledCalled || !_awoken || !IsEnabledSelf || !_gameObject.activeInHierarchy) return;
            _enabledCalled = true;
            Engine.SendMessage(this, "OnEnable");
        }

        internal void DisableIfNeeded()
        {
            if (!_enabledCalled) return;
            _enabledCalled = false;
            Engine.SendMessage(this, "OnDisable");
        }

        internal void DestroyComponent()
        {
            if (_destroyed) return;
            if (_gameObject.IsLive)
            {
                DisableIfNeeded();
                if (_awoken) Engine.SendMessage(this, "OnDestroy");
            }
            Engine.StopCoroutines(this);
            _destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (value) EnableIfNeeded();
                else DisableIfNeeded();
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;

        internal override bool IsEnabledSelf => _enabled;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(System.Collections.IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(routine);
    }
}
