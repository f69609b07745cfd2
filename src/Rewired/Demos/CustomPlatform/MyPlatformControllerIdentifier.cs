/*
 * Identifies a controller on the custom platform by its vendor id and product id.
 */
using Rewired;

namespace Rewired.Demos.CustomPlatform
{
    public struct MyPlatformControllerIdentifier
    {
        public ushort vendorId;
        public ushort productId;
    }
}
