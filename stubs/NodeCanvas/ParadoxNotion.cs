// Replacement for the design-time attributes of ParadoxNotion (NodeCanvas), written from the project's
// calls: plain markers.
using System;

namespace ParadoxNotion.Design
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RequiredFieldAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CategoryAttribute : Attribute
    {
        public readonly string category;

        public CategoryAttribute(string category) => this.category = category;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class NameAttribute : Attribute
    {
        public readonly string name;

        public NameAttribute(string name) => this.name = name;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DescriptionAttribute : Attribute
    {
        public readonly string description;

        public DescriptionAttribute(string description) => this.description = description;
    }
}
