/*
 * Integer Rewired action ids, with one constant for each vehicle action, each tagged with a
 * category and a friendly name. Input service methods take these ids.
 */
using Rewired.Dev;

public static class RewiredActions
{
    [ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "Brake")]
    public const int Brake = 1;

    [ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "Throttle")]
    public const int Throttle = 2;

    [ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "SteeringWheel")]
    public const int SteeringWheel = 3;

    [ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "HandBraje")]
    public const int HandBrake = 4;
}
