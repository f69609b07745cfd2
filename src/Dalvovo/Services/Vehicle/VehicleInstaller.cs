/*
 * Registers the vehicle factory as a singleton under its own type, and the vehicle service as a
 * singleton under every interface it implements.
 */
using UnityEngine;
using UnityEngine.UI;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Services.Vehicle
{
    public class VehicleInstaller : InstallerComponent
    {
        public override void Install(IContainerBuilder builder)
        {
            builder.Register<VehicleFactory>(Lifetime.Singleton).AsSelf();
            builder.Register<VehicleService>(Lifetime.Singleton).AsImplementedInterfaces();
        }
    }
}
