/*
 * Two-group split test whose Enabled and Disabled groups are shared static instances. StorageKey
 * is Identifier with a lowercase first letter, and Init records the assigned group.
 */
using System.Collections.Generic;
namespace SplitTesting.Tests
{
    public class BusinessOfferSplitTest : ISplitTest
    {
        public class Groups{
            public static SplitTestGroup Enabled = new SplitTestGroup("Enabled");
            public static SplitTestGroup Disabled = new SplitTestGroup("Disabled");
        }

        public string Identifier => "BusinessOffer";
        public string StorageKey => "businessOffer";
        public string PaymentParametersIdentifier => "BusinessOffer";
        public SplitTestGroup CurrentGroup { get; private set; }
        public void Init(SplitTestGroup currentGroup)
        {
            CurrentGroup = currentGroup;
        }

        /// <summary>
        /// Built anew on each read, but from the same static groups.
        /// </summary>
        public IEnumerable<SplitTestGroup> TestGroups => new[] {
Groups.Enabled, Groups.Disabled};
    }
}
