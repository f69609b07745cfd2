/*
 * Application-level VContainer scope that first runs its base class's configuration and then
 * registers GamePresenter as a singleton entry point. A boolean guard limits each instance to one
 * Configure pass.
 */
using UnityEngine;
using VContainer;
using VContainer.Unity;
using Dalvovo.Services.Network;

namespace Dalvovo
{
    public class ApplicationLifetimeScope : LifetimeScopeWithInstaller
    {       
        private bool _initialized;
        
        
        protected override void Configure(IContainerBuilder builder)
        {
            // A second Configure call on the same instance only logs a message and registers
            // nothing, so GamePresenter is never registered twice.
            if(_initialized){
                Debug.Log("ApplicationLifetimeScope.Configure estoy intentando volver a inicializarme");
                return;
            }
            _initialized = true;
            base.Configure(builder);          

            builder.RegisterEntryPoint<GamePresenter>(Lifetime.Singleton);
        }        
    }
}
