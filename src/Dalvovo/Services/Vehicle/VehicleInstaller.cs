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
            builder.Register<Dalvovo.Services.Vehicle.VehicleFactory>(Lifetime.Singleton).AsSelf();
            builder.Register<Dalvovo.Services.Vehicle.VehicleService>(Lifetime.Singleton).AsImplementedInterfaces();
        }
    }
}
