// Stand-in for VContainer's Unity registration extensions, written from the calls the project makes; not the real library.
using System;
using UnityEngine;

namespace VContainer.Unity
{
    /// <summary>Registrations for entry points and scene or prefab components.</summary>
    public static class ContainerBuilderUnityExtensions
    {
        /// <summary>
        /// Registers <typeparamref name="T"/> under all its interfaces and makes it an entry point:
        /// created when the container is built, <see cref="IInitializable.Initialize"/> then,
        /// <see cref="IStartable.Start"/> at the next frame.
        /// </summary>
        public static RegistrationBuilder RegisterEntryPoint<T>(this IContainerBuilder builder, Lifetime lifetime = Lifetime.Singleton)
        {
            return builder.Register(new RegistrationBuilder(typeof(T), lifetime).AsEntryPoint());
        }

        /// <summary>
        /// Registers a copy of <paramref name="prefab"/>: made with <c>Object.Instantiate</c> when first
        /// resolved, then its whole hierarchy is injected (the named parameters go to the registered component).
        /// </summary>
        public static RegistrationBuilder RegisterComponentInNewPrefab<T>(this IContainerBuilder builder, T prefab, Lifetime lifetime)
            where T : Component
        {
            if (prefab == null)
                throw new VContainerException(typeof(T), $"VContainer: RegisterComponentInNewPrefab<{typeof(T).Name}>: the prefab is null.");

            return builder.Register(new RegistrationBuilder(typeof(T), lifetime, (container, registration) =>
            {
                var instance = UnityEngine.Object.Instantiate(prefab);
                container.InjectHierarchy(instance.gameObject, instance, registration.Parameters);
                return instance;
            }));
        }

        /// <summary>Registers the <typeparamref name="T"/> found in the scene when first resolved (and injects it).</summary>
        public static RegistrationBuilder RegisterComponentInHierarchy<T>(this IContainerBuilder builder)
            where T : Component
        {
            return builder.Register(new RegistrationBuilder(typeof(T), Lifetime.Scoped, (container, registration) =>
            {
                var found = UnityEngine.Object.FindObjectOfType<T>();
                if (found == null)
                    throw new VContainerException(typeof(T), $"VContainer: RegisterComponentInHierarchy: no {typeof(T)} in the scene.");
                Injector.Inject(found, container, registration.Parameters);
                return found;
            }));
        }
    }
}
