// Replacement for the Rewired input library, written from the project's calls (plus a joystick stand-in for the device).

using System;

namespace Rewired
{
    /// <summary>
    /// Marks an int field as holding an action id of the given constants class (an editor hint only).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ActionIdPropertyAttribute : Attribute
    {
        public ActionIdPropertyAttribute(Type type)
        {
            this.type = type;
        }

        public Type type { get; }
    }
}

namespace Rewired.Dev
{
    /// <summary>
    /// Describes an action id constant (an editor hint only).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ActionIdFieldInfoAttribute : Attribute
    {
        public string categoryName;
        public string friendlyName;
    }
}
