namespace Dalvovo.Orchestrator.Plugins
{
    /// <summary>
    /// Plugin that loads the scenes of the configured scenery.
    /// </summary>
    public interface ISceneryLoaderPlugin : IOrchestratorPlugin
    {
    }
}
