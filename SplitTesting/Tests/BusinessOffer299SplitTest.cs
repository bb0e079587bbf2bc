/*
 * Describes a two-group split test with fixed identifiers; Init records the group this instance
 * was assigned, and CurrentGroup reports it afterwards.
 */
using System.Collections.Generic;

namespace SplitTesting.Tests
{
    public class BusinessOffer299SplitTest : ISplitTest
    {
        public SplitTestGroup CurrentGroup { get; private set; }

        /// <summary>
        /// CurrentGroup stays null until Init is called.
        /// </summary>
        public void Init(SplitTestGroup currentGroup)
        {
            CurrentGroup = currentGroup;
        }

        public string Identifier { get; } = "BusinessOffer299";
        public string StorageKey { get; } = "businessOffer299";
        public string PaymentParametersIdentifier { get; } = "BusinessOffer299";

        public class Groups
        {
            public static SplitTestGroup Enabled = new SplitTestGroup("Enabled");
            public static SplitTestGroup Disabled = new SplitTestGroup("Disabled");
        }

        /// <summary>
        /// Holds the same Enabled and Disabled instances declared in Groups, listed in that order.
        /// </summary>
        public IEnumerable<SplitTestGroup> TestGroups { get; } = new[]
        {
            Groups.Enabled,
            Groups.Disabled
        };
    }
}
