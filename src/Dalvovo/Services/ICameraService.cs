namespace Dalvovo.Services
{
    /// <summary>
    /// Scene service for the simulation cameras.
    /// </summary>
    public interface ICameraService : ISceneService
    {
    }
}
