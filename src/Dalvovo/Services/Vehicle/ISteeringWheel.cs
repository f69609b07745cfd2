/*
 * Steering contract: Init sets the dead zone, bias and scale flag, and SetInput passes the wheel
 * value.
 */
namespace Dalvovo.Services.Vehicle
{
    public interface ISteeringWheel
    {
        void Init(float deadZone, float bias, bool scale);
        void SetInput(float steerWheel);
    }
}
