/*
 * Contract for orchestrator plugins: callers drive each plugin through Initialize and Dispose, and
 * the plugin reports readiness, disposal or failure through events that carry either itself or a
 * group code, an error code and a reason.
 */
using VContainer.Unity;

namespace Dalvovo.Orchestrator.Plugins
{
  public delegate void OrchestratorPluginEvent(IOrchestratorPlugin plugin);
  public delegate void SceneryLoaded(string scenery);
  public delegate void OrchestratorPluginErrorEvent(int groupCode, int errorCode, string reason);



  public interface IOrchestratorPlugin
  {
    event OrchestratorPluginEvent OnPluginReady;
    event OrchestratorPluginEvent OnPluginDisposed;
    event OrchestratorPluginErrorEvent OnPluginFailed;

    void Initialize();
    void Dispose();
  }
}
