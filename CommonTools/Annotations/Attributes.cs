using System;

namespace Common.Annotations
{
    // Marks a parameter that must not be null.
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method)]
    public sealed class NotNullAttribute : Attribute
    {
    }
}

namespace Common.Attributes
{
    // Marks a class that belongs to the FVD program.
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class FVDAttribute : Attribute
    {
    }
}

namespace Common
{
    // The program a component serves; none given (0) is no program in particular.
    public enum ApplicationType
    {
        FV = 1
    }
}
