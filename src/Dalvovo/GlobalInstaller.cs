/*
 * Registers the application-wide pieces: the error handler, the three XML-backed managers, the
 * scene's FSMOwner, and the GlobalOrchestrator, which also receives its service order list.
 */
using Dalvovo.Services.Errors;
using NodeCanvas.StateMachines;
using VContainer;
using VContainer.Unity;

namespace Dalvovo
{
    public class GlobalInstaller : InstallerComponent
    {
        public LoadAssetsFrom loadAssetsFrom;

        public override void Install(IContainerBuilder builder)
        {
            builder.RegisterEntryPoint<ErrorHandler>(Lifetime.Singleton).As<IErrorHandler>();
            builder.RegisterEntryPoint<ConfigurationManager>(Lifetime.Singleton).AsSelf().WithParameter("loadAssetsFrom", loadAssetsFrom);
            builder.RegisterEntryPoint<SimulationManager>(Lifetime.Singleton).AsSelf();
            builder.RegisterEntryPoint<SessionManager>(Lifetime.Singleton).AsSelf();            
            // Resolves an FSMOwner that already exists in the scene hierarchy instead of creating
            // one, and GlobalOrchestrator's constructor needs it.
            builder.RegisterComponentInHierarchy<FSMOwner>();
            // The list is bound by the constructor parameter name initializationServiceOrder and
            // decides the order in which global services initialize.
            builder.RegisterEntryPoint<GlobalOrchestrator>(Lifetime.Singleton).WithParameter("initializationServiceOrder", GlobalServicesInitializationList.SceneInitializationOrder);
        }
    }
}
