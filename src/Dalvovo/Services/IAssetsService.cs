namespace Dalvovo.Services
{
    /// <summary>
    /// Global service for the simulation's assets.
    /// </summary>
    public interface IAssetsService : IGlobalService
    {
    }
}
