/*
 * Hosts one assembled vehicle part. It builds a container of the part's components, runs their
 * setup in a fixed order, then relays Unity updates, spawn events and destruction to them. An
 * optional BlackList limits which interfaces can be looked up through GetInteriorComponent.
 */
using System;
using UnityEngine;

namespace Dalvovo.Services.Vehicle
{
    public class BlackList : MonoBehaviour
    {
        private System.Type[] blackList;

        private void Awake()
        {
            // Ensures the array exists before CheckType loops over it.
            blackList ??= new System.Type[0];
        }

        /// <summary>
        /// Either returns true or throws: T must be an interface and must not appear in the list.
        /// </summary>
        public bool CheckType<T>()
        {
            var t = typeof(T);
            if (!t.IsInterface)
                throw new System.ArgumentNullException($"{t.Name} must be an interface");

            for (int i = 0; i < blackList.Length; i++)
            {
                if (blackList[i] == t)
                {
                    throw new ArgumentNullException($"{t.Name} is in the blacklist. It cannot be returned");
                }
            }
            return true;
        }
    }

    public class ConfigurableVehicle : MonoBehaviour, IConfigurableVehicle
    {
        public VehiclePhysics Physics { get; internal set; }
        public VehicleGraphics Graphics { get; internal set; }

        protected Container container;

        [SerializeField]
        private BlackList blackList;

        public virtual bool IsReady()
        {
            return container != null;
        }

        public virtual void Init()
        {
            // IsReady and the update relays key off this assignment, so they stay inactive until
            // Init.
            container = new Container(this);

            // Three separate passes run in order. Every component is initialized before any of
            // them receives the vehicle, and every one has its dependencies before any
            // InitWithDependencies call, so components can rely on each other at that stage.
            container.ForEach(c => { c.Init(); });
            container.ForEach(c => { c.InjectDependencies(this); });
            container.ForEach(c => { c.InitWithDependencies(); });

            // Physics and Graphics must already be set, as PieceCollection does when the part has
            // PHYSIC and GRAPHIC pieces.
            Physics.Init();
            Graphics.Init();
        }

        public virtual void RefreshInternalDependencies()
        {
            container.ForEach(c => c.RefreshDependencies());
        }

        public virtual void OnStartSpawn()
        {
            container.ForEach(c => c.OnStartSpawn());
        }

        public virtual void OnFinishSpawn()
        {
            container.ForEach(c => c.OnFinishSpawn());
        }

        public virtual T GetInteriorComponent<T>() where T : class
        {
            // Without a BlackList every type is allowed; with one, a disallowed type throws
            // instead of returning null.
            if (!CheckType<T>())
                return default(T);

            return container.GetVehicleComponent<T>();
        }

        public virtual bool HasInteriorComponent<T>() where T : class
        {
            return GetInteriorComponent<T>() != null;
        }

        public virtual bool TryGetInteriorComponent<T>(out T component) where T : class
        {
            component = GetInteriorComponent<T>();
            return component != null;
        }

        private bool CheckType<T>()
        {
            return (blackList == null || blackList.CheckType<T>());
        }
        private void FixedUpdate()
        {
            // Unity may call this before Init; nothing runs until the container exists.
            if (container == null)
                return;

            for (int i = 0; i < container.Count; i++)
            {
                container[i].OnFixedUpdate();
            }
        }

        protected virtual void Update()
        {
            if (container == null)
                return;

            for (int i = 0; i < container.Count; i++)
            {
                container[i].OnUpdate();
            }
        }

        private void OnDestroy()
        {
            if (container == null)
                return;

            for (int i = 0; i < container.Count; i++)
            {
                // Components are shut down in container order when this object is destroyed, but
                // only if Init ran.
                container[i].Shutdown();
            }
        }

        public virtual void SetVehiclePhysics(IVehiclePhysics v)
        {
             
        }
    }
}
