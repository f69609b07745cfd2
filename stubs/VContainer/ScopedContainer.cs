// Stand-in for VContainer's container, written from the calls the project makes; not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VContainer.Unity;

namespace VContainer
{
    /// <summary>
    /// The built container. Looks a type up in its own registrations, then in its parent's.
    /// Singletons are kept per registration, so one object answers all the types it is registered as.
    /// </summary>
    internal sealed class ScopedContainer : IObjectResolver
    {
        private readonly ScopedContainer _parent;
        private readonly List<Registration> _registrations;
        private readonly Dictionary<Type, List<Registration>> _registrationsByType = new Dictionary<Type, List<Registration>>();
        private readonly Dictionary<Registration, object> _instances = new Dictionary<Registration, object>();
        private readonly List<Registration> _building = new List<Registration>();
        private List<IStartable> _pendingStartables;
        private bool _disposed;

        internal ScopedContainer(ScopedContainer parent, List<Registration> registrations)
        {
            _parent = parent;
            _registrations = registrations;
            foreach (var registration in registrations)
            {
                foreach (var serviceType in registration.ServiceTypes)
                {
                    if (!_registrationsByType.TryGetValue(serviceType, out var list))
                        _registrationsByType[serviceType] = list = new List<Registration>();
                    list.Add(registration);
                }
            }
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        public object Resolve(Type type)
        {
            if (TryResolve(type, out var instance))
                return instance;
            throw new VContainerException(type, $"VContainer: no registration for type {type} in this scope or its parents.");
        }

        public void Inject(object instance)
        {
            if (instance == null)
                throw new ArgumentNullException(nameof(instance));
            Injector.Inject(instance, this, null);
        }

        public GameObject Instantiate(GameObject prefab)
        {
            if (prefab == null)
                throw new ArgumentNullException(nameof(prefab));
            var instance = UnityEngine.Object.Instantiate(prefab);
            InjectHierarchy(instance, null, null);
            return instance;
        }

        /// <summary>
        /// Injects every MonoBehaviour under <paramref name="root"/> (inactive ones too).
        /// <paramref name="registered"/>, if given, gets <paramref name="parameters"/>; the others get none.
        /// </summary>
        internal void InjectHierarchy(GameObject root, Component registered,
                                      IReadOnlyList<KeyValuePair<string, object>> parameters)
        {
            if (registered != null)
                Injector.Inject(registered, this, parameters);
            foreach (var component in root.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (!ReferenceEquals(component, registered))
                    Injector.Inject(component, this, null);
            }
        }

        internal bool TryResolve(Type type, out object instance)
        {
            if (type == typeof(IObjectResolver))
            {
                instance = this;
                return true;
            }

            for (var container = this; container != null; container = container._parent)
            {
                if (container._registrationsByType.TryGetValue(type, out var list))
                {
                    // The last registration of a type wins when a single object is asked for.
                    instance = container.GetInstance(list[list.Count - 1]);
                    return true;
                }
            }

            var elementType = GetCollectionElementType(type);
            if (elementType != null)
            {
                instance = ResolveAll(elementType);
                return true;
            }

            instance = null;
            return false;
        }

        /// <summary>Every registration of <paramref name="elementType"/>, the root scope's first, as an array.</summary>
        private Array ResolveAll(Type elementType)
        {
            var chain = new List<ScopedContainer>();
            for (var container = this; container != null; container = container._parent)
                chain.Insert(0, container);

            var instances = new List<object>();
            foreach (var container in chain)
            {
                if (container._registrationsByType.TryGetValue(elementType, out var list))
                {
                    foreach (var registration in list)
                        instances.Add(container.GetInstance(registration));
                }
            }

            var array = Array.CreateInstance(elementType, instances.Count);
            for (var i = 0; i < instances.Count; i++)
                array.SetValue(instances[i], i);
            return array;
        }

        private static Type GetCollectionElementType(Type type)
        {
            if (!type.IsGenericType)
                return null;
            var definition = type.GetGenericTypeDefinition();
            if (definition == typeof(IReadOnlyList<>) || definition == typeof(IEnumerable<>) ||
                definition == typeof(IReadOnlyCollection<>))
                return type.GetGenericArguments()[0];
            return null;
        }

        /// <summary>Returns the kept object of a registration, creating it if needed. Only the owning container calls this.</summary>
        private object GetInstance(Registration registration)
        {
            if (registration.Lifetime != Lifetime.Transient && _instances.TryGetValue(registration, out var existing))
                return existing;

            if (_building.Contains(registration))
            {
                var chain = string.Join(" -> ", _building.Select(r => r.ImplementationType.Name));
                throw new VContainerException(registration.ImplementationType,
                    $"VContainer: circular dependency: {chain} -> {registration.ImplementationType.Name}");
            }

            _building.Add(registration);
            object instance;
            try
            {
                instance = registration.Spawn(this);
            }
            finally
            {
                _building.Remove(registration);
            }

            if (registration.Lifetime != Lifetime.Transient)
                _instances[registration] = instance;
            return instance;
        }

        /// <summary>
        /// Creates the entry points (and anything registered as IInitializable or IStartable), calls
        /// Initialize now and schedules Start for the start of the next frame.
        /// </summary>
        internal void RunEntryPoints()
        {
            var instances = new List<object>();
            foreach (var registration in _registrations)
            {
                if (registration.IsEntryPoint ||
                    registration.ServiceTypes.Contains(typeof(IInitializable)) ||
                    registration.ServiceTypes.Contains(typeof(IStartable)))
                {
                    instances.Add(GetInstance(registration));
                }
            }

            foreach (var instance in instances)
            {
                if (instance is IInitializable initializable)
                    initializable.Initialize();
            }

            _pendingStartables = instances.OfType<IStartable>().ToList();
            if (_pendingStartables.Count > 0)
                Engine.FrameStarted += OnFrameStarted;
        }

        private void OnFrameStarted()
        {
            Engine.FrameStarted -= OnFrameStarted;
            var startables = _pendingStartables;
            _pendingStartables = null;
            if (_disposed || startables == null)
                return;
            foreach (var startable in startables)
                startable.Start();
        }

        /// <summary>Stops pending Start calls (the scope was destroyed).</summary>
        internal void Dispose()
        {
            // Registered objects that implement IDisposable are not disposed here, unlike
            // VContainer, where disposing a container also disposes the IDisposable objects it
            // created.
            _disposed = true;
            _pendingStartables = null;
            Engine.FrameStarted -= OnFrameStarted;
        }
    }
}
