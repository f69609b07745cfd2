// Stand-in for VContainer's LifetimeScope, written from the calls the project makes; not the real library.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VContainer.Unity
{
    /// <summary>Points a scope at its parent; set before the child's GameObject is activated.</summary>
    [Serializable]
    public class ParentReference
    {
        /// <summary>The parent scope; null for a root scope.</summary>
        public LifetimeScope Object;
    }

    /// <summary>
    /// A component that builds a container in <c>Awake</c> from <see cref="Configure"/>, asking its parent
    /// scope for what it lacks, and then injects <see cref="autoInjectGameObjects"/>.
    /// </summary>
    public class LifetimeScope : MonoBehaviour
    {
        /// <summary>The parent scope (serialized).</summary>
        public ParentReference parentReference = new ParentReference();

        /// <summary>GameObjects whose whole hierarchy is injected after the build (serialized).</summary>
        public List<GameObject> autoInjectGameObjects = new List<GameObject>();

        /// <summary>The built container; null before <c>Awake</c>.</summary>
        public IObjectResolver Container { get; private set; }

        protected virtual void Awake()
        {
            Build();
        }

        protected virtual void OnDestroy()
        {
            (Container as ScopedContainer)?.Dispose();
        }

        /// <summary>Registers this scope's types.</summary>
        protected virtual void Configure(IContainerBuilder builder)
        {
        }

        /// <summary>Builds (or rebuilds) the container and injects <see cref="autoInjectGameObjects"/>.</summary>
        public void Build()
        {
            IObjectResolver parentContainer = null;
            var parent = parentReference != null ? parentReference.Object : null;
            if (parent != null)
            {
                parentContainer = parent.Container;
                if (parentContainer == null)
                    throw new VContainerException(parent.GetType(),
                        $"VContainer: {name}: parent scope {parent.name} has not built its container yet.");
            }

            (Container as ScopedContainer)?.Dispose();
            var builder = new ContainerBuilder(parentContainer);
            Configure(builder);
            var container = (ScopedContainer)builder.Build();
            Container = container;

            if (autoInjectGameObjects == null)
                return;
            foreach (var target in autoInjectGameObjects)
            {
                if (target != null)
                    container.InjectHierarchy(target, null, null);
            }
        }
    }
}
