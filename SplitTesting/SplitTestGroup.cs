/*
 * A split test group named by a string but compared by identity. ==, != and Equals all use
 * ReferenceEquals, so two groups with the same name are unequal, while the hash comes from the
 * name.
 */
using System.Collections.Generic;

namespace SplitTesting
{
    public sealed class SplitTestGroup
    {
        public SplitTestGroup(string groupName)
        {
            GroupName = groupName;
        }
        
        /// <summary>
        /// Distinct from any other group called "None", since equality is by reference.
        /// </summary>
        public static SplitTestGroup None { get; } = new SplitTestGroup("None");

        public string GroupName { get; }

        public override string ToString() { return GroupName; }

        public static bool operator ==(SplitTestGroup obj1, SplitTestGroup obj2)
        {
            return ReferenceEquals(obj1, obj2);
        }

        public static bool operator !=(SplitTestGroup obj1, SplitTestGroup obj2)
        {
            return !(obj1 == obj2);
        }


        public override bool Equals(object obj)
        {
            return ReferenceEquals(this, obj);
        }

        public override int GetHashCode()
        {
            return -528381089 + EqualityComparer<string>.Default.GetHashCode(GroupName);
        }
    }
}
