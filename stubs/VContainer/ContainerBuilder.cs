// Stand-in for VContainer's IContainerBuilder and ContainerBuilder, written from the calls the project makes; not the real library.
using System.Collections.Generic;

namespace VContainer
{
    /// <summary>Collects registrations; <c>LifetimeScope.Configure</c> receives one.</summary>
    public interface IContainerBuilder
    {
        /// <summary>Registers <typeparamref name="T"/>, built through its constructor. Registered as itself unless <c>As*</c> says otherwise.</summary>
        RegistrationBuilder Register<T>(Lifetime lifetime);

        /// <summary>Adds a registration made by one of the <c>Register*</c> extensions.</summary>
        RegistrationBuilder Register(RegistrationBuilder registrationBuilder);
    }

    /// <summary>The builder used by <c>LifetimeScope</c>; tests may use it directly.</summary>
    public sealed class ContainerBuilder : IContainerBuilder
    {
        private readonly List<RegistrationBuilder> _registrationBuilders = new List<RegistrationBuilder>();
        private readonly ScopedContainer _parent;

        public ContainerBuilder()
        {
        }

        /// <summary>A builder whose container asks <paramref name="parent"/> for what it lacks.</summary>
        public ContainerBuilder(IObjectResolver parent)
        {
            _parent = parent as ScopedContainer;
        }

        public RegistrationBuilder Register<T>(Lifetime lifetime)
        {
            return Register(new RegistrationBuilder(typeof(T), lifetime));
        }

        public RegistrationBuilder Register(RegistrationBuilder registrationBuilder)
        {
            _registrationBuilders.Add(registrationBuilder);
            return registrationBuilder;
        }

        /// <summary>
        /// Builds the container: creates the entry points, calls their <c>IInitializable.Initialize</c>
        /// now and their <c>IStartable.Start</c> at the start of the next frame.
        /// </summary>
        public IObjectResolver Build()
        {
            var registrations = new List<Registration>(_registrationBuilders.Count);
            foreach (var registrationBuilder in _registrationBuilders)
                registrations.Add(registrationBuilder.Build());

            var container = new ScopedContainer(_parent, registrations);
            container.RunEntryPoints();
            return container;
        }
    }
}
