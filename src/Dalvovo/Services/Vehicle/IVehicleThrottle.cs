/*
 * Throttle contract: it takes a ratio as input, has normalized and integer readings, and can be
 * blocked through Block and Unblock (which take an object) or ForceUnblock (which takes none).
 */
namespace Dalvovo.Services.Vehicle
{
    public interface IVehicleThrottle
    {
        void SetInput(float ratio);

        float NormalizedThrotle { get; set; }
        
        bool IsBlocked { get; }
        void Block(object obj);
        void Unblock(object obj);
        void ForceUnblock();
        
        int GetThrotle();
    }
}
