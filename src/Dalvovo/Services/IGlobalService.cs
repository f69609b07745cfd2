/*
 * Service contracts in which every service reports readiness, or failure with a group code, error
 * code and reason, through events. Global services receive a single GlobalInitialization call,
 * while scene services receive in-scene initialize and finalize calls.
 */
using VContainer.Unity;

namespace Dalvovo.Services
{
    public delegate void ServiceReady(IService service);
    public delegate void ServiceInitializationFailed(IService service, int groupCode, int errorCode, string reason);

    public interface IService
    {
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public string ServiceName { get; }
        public bool IsServiceReady { get; }
    }

    public interface IGlobalService: IService
    {
        public void GlobalInitialization();
    }

    public interface ISceneService: IService
    {
        public void InitializeInScene();
        public void FinalizeInScene();
    }

}
