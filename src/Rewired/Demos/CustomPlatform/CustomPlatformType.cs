using Rewired;
using Rewired.Data.Mapping;

namespace Rewired.Demos.CustomPlatform
{
    /// <summary>
    /// Value 0 identifies this custom platform.
    /// </summary>
    public enum CustomPlatformType
    {
        MyPlatform = 0,
    }
}
