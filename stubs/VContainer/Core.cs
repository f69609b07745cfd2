// Stand-in for VContainer (core types), written from the calls the project makes; not the real library.
using System;

namespace VContainer
{
    /// <summary>How long a registered object lives.</summary>
    public enum Lifetime
    {
        /// <summary>A new object every time it is resolved.</summary>
        Transient,
        /// <summary>One object for the container that owns the registration, shared with child scopes.</summary>
        Singleton,
        /// <summary>One object per container; here the same as <see cref="Singleton"/> in the owning container.</summary>
        Scoped
    }

    /// <summary>Marks a constructor, method, property or field (private ones too) for injection.</summary>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class InjectAttribute : Attribute
    {
    }

    /// <summary>Thrown when a registration is invalid or a type cannot be resolved.</summary>
    public class VContainerException : Exception
    {
        /// <summary>The type that could not be registered or resolved.</summary>
        public Type InvalidType { get; }

        public VContainerException(Type invalidType, string message) : base(message)
        {
            InvalidType = invalidType;
        }
    }
}
