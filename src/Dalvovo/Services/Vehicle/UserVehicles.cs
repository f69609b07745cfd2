/*
 * Lists the user vehicle kinds, Visual and Dragon8x8.
 */
namespace Dalvovo.Services.Vehicle
{
    public enum UserVehicles
    {
        Visual,
        Dragon8x8
    }
}
