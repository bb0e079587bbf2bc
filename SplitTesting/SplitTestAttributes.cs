/*
 * Marker attributes that tie any code element to a Type it should be removed or renamed with. The
 * constructors store nothing, so the Type is not kept on the instance.
 */
using System;

namespace SplitTesting
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class ShouldBeRemovedWithExperimentAttribute : Attribute
    {
        public ShouldBeRemovedWithExperimentAttribute(Type t) {}
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class ShouldBeRemovedWithFeatureAttribute : Attribute
    {
        public ShouldBeRemovedWithFeatureAttribute(Type t) {}
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class ShouldBeRenamedWithFeatureAttribute : Attribute
    {
        public ShouldBeRenamedWithFeatureAttribute(Type t) {}
    }
}
