/*
 * Custom Rewired platform identifiers, in which MyPlatform has the value zero.
 */
using Rewired;

namespace Rewired.Demos.CustomPlatform
{
    public enum CustomPlatformType
    {
        MyPlatform = 0,
    }
}
