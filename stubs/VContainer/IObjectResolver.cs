// Stand-in for VContainer's IObjectResolver, written from the calls the project makes; not the real library.
using System;
using UnityEngine;

namespace VContainer
{
    /// <summary>A built container. It is itself resolvable as <see cref="IObjectResolver"/>.</summary>
    public interface IObjectResolver
    {
        /// <summary>Returns the object registered for <typeparamref name="T"/> (asking parent scopes if needed).</summary>
        T Resolve<T>();

        /// <summary>Returns the object registered for <paramref name="type"/>; <c>IReadOnlyList&lt;X&gt;</c> gives every registration of X.</summary>
        object Resolve(Type type);

        /// <summary>Calls the [Inject] methods and sets the [Inject] properties and fields of an existing object.</summary>
        void Inject(object instance);

        /// <summary>Instantiates <paramref name="prefab"/> and injects every component of the new hierarchy.</summary>
        GameObject Instantiate(GameObject prefab);
    }
}
