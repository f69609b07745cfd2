namespace Dalvovo.Orchestrator.Plugins
{
    /// <summary>
    /// Plugin that initializes the scene services in order.
    /// </summary>
    public interface IServicesLoaderPlugin : IOrchestratorPlugin
    {
    }
}
