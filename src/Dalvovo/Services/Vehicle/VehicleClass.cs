/*
 * Lists the vehicle classes A1 through F, plus INSTRUCTOR.
 */
namespace Dalvovo.Services.Vehicle
{
    public enum VehicleClass
    {
        A1,
        A,
        B,
        C1,
        C,
        D1,
        D,
        F,
        INSTRUCTOR
    }
}
