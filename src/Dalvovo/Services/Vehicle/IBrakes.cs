/*
 * Vehicle contract that accepts separate brake and hand brake input values.
 */
namespace Dalvovo.Services.Vehicle
{
    public interface IBrakes
    {
        public void SetBrakesInput(float v);

        public void SetHandBrakeInput(float v);
    }
}
