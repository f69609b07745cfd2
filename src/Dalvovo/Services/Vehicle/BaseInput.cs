/*
 * Base for vehicle components that own a serialized set of input modules and pass the vehicle
 * lifecycle on to each of them. VContainer calls Resolve first, which stores the input service and
 * injects each module. InjectDependencies then hands each module the vehicle and that stored
 * service, so it must come after Resolve. Update, fixed update and shutdown calls are relayed to
 * the modules in array order.
 */
using Rewired;
using Dalvovo.Utils;
using System.Linq;
using UnityEngine;
using VContainer;

namespace Dalvovo.Services.Vehicle
{
    public abstract class BaseInput : BaseVehicleComponent
    {
        protected IVehiclePhysics physicVehicle;
        protected IInputService _inputService;
        
        [SerializeField] private BaseInputModule[] inputModules;
        
        [Inject]
        public virtual void Resolve(IObjectResolver container, IInputService inputService)
        {
            _inputService = inputService; 
            
            for (int i = 0; i < inputModules.Length; i++)
            {
                container.Inject(inputModules[i]);
            }
        }

        protected virtual BaseInputModule[] GetInputModules()
        {
            // Returns the BaseInputModule fields found on this object by reflection, keeping only
            // modules whose MonoBehaviour is enabled.
            return ReflectionUtils.GetAllFields<BaseInputModule>(this).Where(inputModule => inputModule.enabled).ToArray();
        }

        public override void InjectDependencies(IConfigurableVehicle configurableVehicle)
        {
            base.InjectDependencies(configurableVehicle);
            for (int i = 0; i < inputModules.Length; i++)
            {
                inputModules[i].InjectDependencies(configurableVehicle, _inputService);
            }
        }

        public override void InitWithDependencies()
        {
            for (int i = 0; i < inputModules.Length; i++)
            {
                // Modules are initialized only here, after every one of them has received its
                // vehicle and input service.
                inputModules[i].Init();
            }
        }

        public override void OnUpdate()
        {
            for (int i = 0; i < inputModules.Length; i++)
            {
                inputModules[i].OnUpdate();
            }
        }

        public override void OnFixedUpdate()
        {
            for (int i = 0; i < inputModules.Length; i++)
            {
                inputModules[i].OnFixedUpdate();
            }
        }

        public override void Shutdown()
        {
            for (int i = 0; i < inputModules.Length; i++)
            {
                // Dispose is where each module can unsubscribe from input events when the vehicle
                // shuts down.
                inputModules[i].Dispose();
            }
        }
    }
}
