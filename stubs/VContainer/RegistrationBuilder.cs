// Stand-in for VContainer's RegistrationBuilder, written from the calls the project makes; not the real library.
using System;
using System.Collections.Generic;

namespace VContainer
{
    /// <summary>One registration being configured: the types it answers and its named parameters.</summary>
    public class RegistrationBuilder
    {
        private readonly Type _implementationType;
        private readonly Lifetime _lifetime;
        private readonly List<Type> _serviceTypes = new List<Type>();
        private readonly List<KeyValuePair<string, object>> _parameters = new List<KeyValuePair<string, object>>();
        private readonly Func<ScopedContainer, Registration, object> _spawn;
        private bool _isEntryPoint;

        /// <param name="spawn">Creates the object; null means "call the type's constructor, then inject".</param>
        internal RegistrationBuilder(Type implementationType, Lifetime lifetime,
                                     Func<ScopedContainer, Registration, object> spawn = null)
        {
            _implementationType = implementationType;
            _lifetime = lifetime;
            _spawn = spawn;
        }

        /// <summary>Also registers the object under <typeparamref name="TInterface"/>.</summary>
        public RegistrationBuilder As<TInterface>()
        {
            return AddServiceType(typeof(TInterface));
        }

        /// <summary>Also registers the object under its own type.</summary>
        public RegistrationBuilder AsSelf()
        {
            return AddServiceType(_implementationType);
        }

        /// <summary>Also registers the object under every interface it implements.</summary>
        public RegistrationBuilder AsImplementedInterfaces()
        {
            foreach (var interfaceType in _implementationType.GetInterfaces())
                AddServiceType(interfaceType);
            return this;
        }

        /// <summary>
        /// Gives <paramref name="value"/> to the constructor parameter, [Inject] method parameter,
        /// [Inject] property or [Inject] field called <paramref name="name"/>.
        /// </summary>
        public RegistrationBuilder WithParameter(string name, object value)
        {
            _parameters.Add(new KeyValuePair<string, object>(name, value));
            return this;
        }

        /// <summary>Makes this an entry point: registered under all its interfaces, created when the container is built.</summary>
        internal RegistrationBuilder AsEntryPoint()
        {
            _isEntryPoint = true;
            return AsImplementedInterfaces();
        }

        private RegistrationBuilder AddServiceType(Type serviceType)
        {
            if (!serviceType.IsAssignableFrom(_implementationType))
                throw new VContainerException(serviceType,
                    $"VContainer: {_implementationType} cannot be registered as {serviceType}, which it does not implement.");
            if (!_serviceTypes.Contains(serviceType))
                _serviceTypes.Add(serviceType);
            return this;
        }

        internal Registration Build()
        {
            var serviceTypes = new List<Type>(_serviceTypes);
            if (serviceTypes.Count == 0)
                serviceTypes.Add(_implementationType);
            return new Registration(_implementationType, _lifetime, serviceTypes, _parameters.ToArray(), _isEntryPoint, _spawn);
        }
    }

    /// <summary>A finished registration, owned by one container.</summary>
    internal sealed class Registration
    {
        internal Type ImplementationType { get; }
        internal Lifetime Lifetime { get; }
        internal IReadOnlyList<Type> ServiceTypes { get; }
        internal IReadOnlyList<KeyValuePair<string, object>> Parameters { get; }
        internal bool IsEntryPoint { get; }

        private readonly Func<ScopedContainer, Registration, object> _spawn;

        internal Registration(Type implementationType, Lifetime lifetime, IReadOnlyList<Type> serviceTypes,
                              IReadOnlyList<KeyValuePair<string, object>> parameters, bool isEntryPoint,
                              Func<ScopedContainer, Registration, object> spawn)
        {
            ImplementationType = implementationType;
            Lifetime = lifetime;
            ServiceTypes = serviceTypes;
            Parameters = parameters;
            IsEntryPoint = isEntryPoint;
            _spawn = spawn;
        }

        /// <summary>Creates a new object (the container decides whether to keep it).</summary>
        internal object Spawn(ScopedContainer container)
        {
            return _spawn != null
                ? _spawn(container, this)
                : Injector.CreateInstance(ImplementationType, container, Parameters);
        }
    }
}
