/*
 * Registers one shared CameraService in the VContainer container, exposed under every interface it
 * implements.
 */
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Services {
    public class CameraInstaller : InstallerComponent
    {
        public override void Install(IContainerBuilder builder)
        {
            builder.Register<CameraService>(Lifetime.Singleton).AsImplementedInterfaces();
        }
    }
}
